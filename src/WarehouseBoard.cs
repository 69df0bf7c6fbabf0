/*
 * Builds a random company name for a sign at Start by joining one entry from each of two word
 * lists with a space. It sizes a sliced sprite and the Text label from the name's length, then
 * picks a random font and a neon colour. Each list method rebuilds its list on every call and
 * returns an entry drawn with an integer Random.Range, whose upper bound is exclusive. Only the
 * core colour of the chosen NeonSetting is applied.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WarehouseBoard : MonoBehaviour {

	/// <summary>
	/// Both lists are recreated inside their Get methods, so these fields hold only the last built
	/// list and never accumulate entries across calls.
	/// </summary>
	private List<string> FirstBit;
	private List<string> SecondBit;

	/// <summary>
	/// Start writes the label's text, width, font and colour, and the sprite's dimensions.
	/// </summary>
	public Text theLabel;
	public tk2dSlicedSprite theSprite;

	/// <summary>
	/// Each entry is one colour scheme. Start applies the coreColour of a randomly picked entry to
	/// the label text.
	/// </summary>
	public List<NeonSetting> neonSettings;

	public List<Font> theFonts;

	// Use this for initialization
	void Start () 
	{
		// The space is always inserted, so two-word entries give longer names: "Ye Olde Whale Oil"
		// has 17 characters.
		theLabel.text = GetRandomFirstBit() + " " + GetRandomSecondBit();
		// The width is 100 per character and negative: 17 characters give dimensions (-1700, 700).
		// The height is fixed at 700 whatever the text.
		theSprite.dimensions = new Vector2(theLabel.text.Length * -100, 700);
		// Negating the width and dividing by 3.4 gives the label a positive width: -1700 becomes
		// 1700 / 3.4 = 500, applied relative to the current anchors.
		theLabel.rectTransform.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, - theSprite.dimensions.x / 3.4f);
		// Random.Range(0, 0) returns 0, so an empty neonSettings list makes the colour lookup
		// below throw; the same holds for theFonts.
		int cID = Random.Range(0, neonSettings.Count);

		// Font and colour come from separate random indices, so any font can pair with any colour
		// scheme.
		theLabel.font = theFonts[Random.Range(0,theFonts.Count)];
		theLabel.color = neonSettings[cID].coreColour;
	}

	// Update is called once per frame
	void Update () 
	{
		
	}

	string GetRandomFirstBit ()
	{
		// A fresh list is allocated and filled each time, so every call pays for the full build
		// before drawing one entry.
		FirstBit = new List<string> ();
		FirstBit.Add ("Firman's");
		FirstBit.Add ("Marshall's");
		FirstBit.Add ("DogBite");
		FirstBit.Add ("Mother's");
		FirstBit.Add ("Daddy's");
		FirstBit.Add ("Herman's");
		FirstBit.Add ("Herman Bros.");
		FirstBit.Add ("Olde");
		FirstBit.Add ("Ye Olde");
		FirstBit.Add ("Crazy");
		FirstBit.Add ("ACE");
		FirstBit.Add ("Best");
		FirstBit.Add ("Allard");
		FirstBit.Add ("Banks");
		FirstBit.Add ("Aurora");
		FirstBit.Add ("Basilisk");
		FirstBit.Add ("Vitro");
		FirstBit.Add ("Tetro");
		FirstBit.Add ("Schaffer");
		FirstBit.Add ("Quest");
		FirstBit.Add ("Kistlar");
		FirstBit.Add ("Queen");
		FirstBit.Add ("King");
		FirstBit.Add ("Duke");
		FirstBit.Add ("Earl");
		FirstBit.Add ("Butler");
		FirstBit.Add ("Baker");
		FirstBit.Add ("Central");
		FirstBit.Add ("Empire");
		FirstBit.Add ("Victoria");
		FirstBit.Add ("Youngs");
		FirstBit.Add ("Benjo");
		FirstBit.Add ("Bricky");
		FirstBit.Add ("Mutton");
		FirstBit.Add ("Batty");
		FirstBit.Add ("Fang");
		FirstBit.Add ("Mystery");
		FirstBit.Add ("Church");
		FirstBit.Add ("Collie");
		FirstBit.Add ("Shangle");
		FirstBit.Add ("Damfino");
		FirstBit.Add ("Bear");
		FirstBit.Add ("Dog");
		FirstBit.Add ("Knocker");
		FirstBit.Add ("SolviLia");
		FirstBit.Add ("Puzzle");
		FirstBit.Add ("Gal");
		FirstBit.Add ("Sneaker");
		FirstBit.Add ("Morb");
		FirstBit.Add ("Half-Rat");
		FirstBit.Add ("Kruger");
		FirstBit.Add ("Meater");
		FirstBit.Add ("Nanty");
		FirstBit.Add ("Shunter");
		FirstBit.Add ("Chump");
		FirstBit.Add ("Parish");
		FirstBit.Add ("Stumble");
		FirstBit.Add ("Abbess");
		FirstBit.Add ("Abbot");
		FirstBit.Add ("Alderman");
		FirstBit.Add ("Beak");
		FirstBit.Add ("Betty");
		FirstBit.Add ("Blackleg");
		FirstBit.Add ("Blagger");
		FirstBit.Add ("Blow");
		FirstBit.Add ("Blue");
		FirstBit.Add ("Bonnet");
		FirstBit.Add ("Arrow");
		FirstBit.Add ("Broad");
		FirstBit.Add ("Bull");
		FirstBit.Add ("Shiv");
		FirstBit.Add ("Cly");
		FirstBit.Add ("Cove");
		FirstBit.Add ("Crabshell");
		FirstBit.Add ("Cracksman");
		FirstBit.Add ("Derby");
		FirstBit.Add ("Deuce");
		FirstBit.Add ("Hog");
		FirstBit.Add ("Dillo");
		FirstBit.Add ("Dipper");
		FirstBit.Add ("Dollymop");
		FirstBit.Add ("Don");
		FirstBit.Add ("Dookin");
		FirstBit.Add ("Drum");
		FirstBit.Add ("Duce");
		FirstBit.Add ("Duckett");
		FirstBit.Add ("Duffer");
		FirstBit.Add ("Dumplin");
		FirstBit.Add ("Fancy");
		FirstBit.Add ("Fawney");
		FirstBit.Add ("Finny");
		FirstBit.Add ("Flag");
		FirstBit.Add ("Flash");
		FirstBit.Add ("Flue");
		FirstBit.Add ("Flummut");
		FirstBit.Add ("Gaff");
		FirstBit.Add ("Gallies");
		FirstBit.Add ("Gammon");
		FirstBit.Add ("Garret");
		FirstBit.Add ("Gatter");
		FirstBit.Add ("Gegor");
		FirstBit.Add ("Gen");
		FirstBit.Add ("Glock");
		FirstBit.Add ("Haybag");
		FirstBit.Add ("Hykey");
		FirstBit.Add ("Irons");
		FirstBit.Add ("Jack");
		FirstBit.Add ("Jemmy");
		FirstBit.Add ("Jerry");
		FirstBit.Add ("Jolly");
		FirstBit.Add ("Jump");
		FirstBit.Add ("Lackin");
		FirstBit.Add ("Ladybird");
		FirstBit.Add ("Laycock");
		FirstBit.Add ("Lugger");
		FirstBit.Add ("Lurker");
		FirstBit.Add ("Lurk");
		FirstBit.Add ("Lush");
		FirstBit.Add ("Macer");
		FirstBit.Add ("Mag");
		FirstBit.Add ("Mauley");
		FirstBit.Add ("Meck");
		FirstBit.Add ("Milltag");
		FirstBit.Add ("Miltonian");
		FirstBit.Add ("Moucher");
		FirstBit.Add ("Neddy");
		FirstBit.Add ("Outsider");
		FirstBit.Add ("Pack");
		FirstBit.Add ("Pall");
		FirstBit.Add ("Palmer");
		FirstBit.Add ("Pig");
		FirstBit.Add ("Pitt");
		FirstBit.Add ("Pogue");
		FirstBit.Add ("Racket");
		FirstBit.Add ("Rampsman");
		FirstBit.Add ("Ruffles");
		FirstBit.Add ("Saddle");
		FirstBit.Add ("Salt Box");
		FirstBit.Add ("Scran");
		FirstBit.Add ("Screever");
		FirstBit.Add ("Scurf");
		FirstBit.Add ("Slum");
		FirstBit.Add ("Shoful");
		FirstBit.Add ("Shirkster");
		FirstBit.Add ("Skyrocket");
		FirstBit.Add ("Snell");
		FirstBit.Add ("Snide");
		FirstBit.Add ("Speeler");
		FirstBit.Add ("Spike");
		FirstBit.Add ("Toff");
		FirstBit.Add ("Toffken");
		FirstBit.Add ("Tealeaf");
		FirstBit.Add ("Teviss");
		FirstBit.Add ("Toke");
		FirstBit.Add ("Twirl");
		FirstBit.Add ("Twist");
		FirstBit.Add ("Voker");
		FirstBit.Add ("Yack");
		FirstBit.Add ("Yennap");

		// Random.Range(0, Count) yields 0 to Count − 1, so every entry, including the last, can be
		// drawn with equal chance.
		return FirstBit [Random.Range (0, FirstBit.Count)];
	}

	string GetRandomSecondBit ()
	{
		// Built the same way as the first list; only the entry set differs.
		SecondBit = new List<string> ();
		SecondBit.Add ("Fisheries");
		SecondBit.Add ("Whale Oil");
		SecondBit.Add ("DogMeat");
		SecondBit.Add ("Coggery");
		SecondBit.Add ("Steam");
		SecondBit.Add ("Real Ale");
		SecondBit.Add ("Brewers");
		SecondBit.Add ("Industries");
		SecondBit.Add ("Fishing");
		SecondBit.Add ("Mechanicals");
		SecondBit.Add ("Technologies");
		SecondBit.Add ("Transport");
		SecondBit.Add ("Auto Parts");
		SecondBit.Add ("Automotive");
		SecondBit.Add ("Manufacturing");
		SecondBit.Add ("Chemicals");
		SecondBit.Add ("Construction");
		SecondBit.Add ("Soft");
		SecondBit.Add ("Mining");
		SecondBit.Add ("Dairies");
		SecondBit.Add ("Farms");
		SecondBit.Add ("Stores");
		SecondBit.Add ("Forestry");
		SecondBit.Add ("Oil");
		SecondBit.Add ("Gas");
		SecondBit.Add ("Contractors");
		SecondBit.Add ("Industrial");
		SecondBit.Add ("Logging");
		SecondBit.Add ("Timber");
		SecondBit.Add ("Paper Mills");
		SecondBit.Add ("Marine");
		SecondBit.Add ("Processing");
		SecondBit.Add ("Natural Gas");
		SecondBit.Add ("Oil & Gas");
		SecondBit.Add ("Valves");
		SecondBit.Add ("Sprockets");
		SecondBit.Add ("Gears");
		SecondBit.Add ("Pharmaceutical");
		SecondBit.Add ("Utilities");
		SecondBit.Add ("Printing");
		SecondBit.Add ("Railroads");
		SecondBit.Add ("Railways");
		// Transport is added a second time here, so it is drawn twice as often as any entry that
		// appears once.
		SecondBit.Add ("Transport");
		SecondBit.Add ("Steel");
		SecondBit.Add ("Irons");
		SecondBit.Add ("Telecoms");
		SecondBit.Add ("Tobacco");
		SecondBit.Add ("Trucking");
		SecondBit.Add ("Haulage");
		SecondBit.Add ("Vegetables");
		SecondBit.Add ("Fruits");
		SecondBit.Add ("Liquor");
		SecondBit.Add ("Aerospace");
		SecondBit.Add ("Bio-Tech");
		SecondBit.Add ("Cargo");
		SecondBit.Add ("Shipping");
		SecondBit.Add ("Online");
		SecondBit.Add ("Wholesale");
		SecondBit.Add ("Cosmetics");
		SecondBit.Add ("Furs");
		SecondBit.Add ("Fine Fur");
		SecondBit.Add ("Garments");
		SecondBit.Add ("Gaslight");
		SecondBit.Add ("Metalworks");
		SecondBit.Add ("Military");
		SecondBit.Add ("Toys");
		SecondBit.Add ("Pulp");
		SecondBit.Add ("Plastics");
		SecondBit.Add ("Petroleum");
		SecondBit.Add ("Commercial");
		SecondBit.Add ("Computing");
		SecondBit.Add ("Arms");
		SecondBit.Add ("Electrics");
		SecondBit.Add ("Energies");
		SecondBit.Add ("Textiles");
		SecondBit.Add ("Radios");
		SecondBit.Add ("Semiconductors");
		SecondBit.Add ("Bicycles");
		SecondBit.Add ("Converters");
		SecondBit.Add ("Transformers");
		SecondBit.Add ("Terraforming");
		SecondBit.Add ("Implants");
		SecondBit.Add ("Bio-Mods");
		SecondBit.Add ("Jackings");
		SecondBit.Add ("Security");
		SecondBit.Add ("Harvesting");
		SecondBit.Add ("Trades");
		SecondBit.Add ("Vetinary");
		SecondBit.Add ("Medical");
		SecondBit.Add ("Petrochemicals");
		SecondBit.Add ("Concretes");
		SecondBit.Add ("Glass");
		SecondBit.Add ("Stoneworks");
		SecondBit.Add ("Ironworks");
		SecondBit.Add ("Ironmongers");
		SecondBit.Add ("Packing");
		SecondBit.Add ("Tools");
		SecondBit.Add ("Hardware");
		SecondBit.Add ("Machinery");
		SecondBit.Add ("Vidscreens");
		SecondBit.Add ("Wireless");
		SecondBit.Add ("Air Couriers");
		SecondBit.Add ("Couriers");
		SecondBit.Add ("Freight");
		SecondBit.Add ("Postal");
		SecondBit.Add ("Express");
		SecondBit.Add ("Delivery");
		SecondBit.Add ("Warehousing");
		SecondBit.Add ("Wooleries");
		SecondBit.Add ("Uranium");
		SecondBit.Add ("Financial");
		SecondBit.Add ("Lushery");
		SecondBit.Add ("Workhouses");

		// The drawn entry becomes the second half of the sign name after the space.
		return SecondBit [Random.Range (0, SecondBit.Count)];
	}
}

/// <summary>
/// Serializable so that WarehouseBoard's public list of these can be edited and saved per instance
/// in the inspector.
/// </summary>
[System.Serializable]
public class NeonSetting
{
	/// <summary>
	/// Set directly as the label's text colour when this entry is drawn.
	/// </summary>
	public Color coreColour;
	public Color GradientFrom;
	public Color GradientTo;
	public Color OutlineColour;
}
