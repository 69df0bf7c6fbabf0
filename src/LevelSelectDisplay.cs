/*
 * Lets the player pick one of six districts and start a heist there. Up and Down go through
 * SetLevel, which clamps the selection and stores it in playerData. SetLevel also calls updateText
 * to refresh the description, the map target and the highlight colours. Left and Right choose
 * between Start and Back. Districts above the owned "Airship" upgrade level show as locked and
 * cannot be started. Starting goes through LevelSelect_GO, which updates the save data and loads
 * the next scene, unless no days remain, in which case the failure scene loads instead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelSelectDisplay : MonoBehaviour {
	public PlayerData playerData;
	private int level;
	/// <summary>
	/// Upper bound for level; the switches in SetMapPos and SetDesctiptions cover indexes 0 to 5.
	/// </summary>
	private int maxLevels = 6;

	private int HorizOptions;

	public Text MainLevelIdentifier;

	public LevelSelectDoor door;

	public List<Text> levels;
	public List<Image> nubbins;
	public List<Text> nubbinTexts;
	public List<Image> levelTextBGs;

	public Color offNubbinColour;

	public InstantiateMainMenu mainMenuInstantiater;
	
	public	Button StartButton;
	public Text StartText;
	public	Image StartBGBG;

	public	Button BackButton;
	public Text BackText;
	public	Image BackBGBG;

	public Text DescriptionText;
	
	public HubManager hubManager;

	public EventSystem eventSystem;

	public ScrollRect ourScrollRect;
	public Vector2 ourDesiredPosition;
	public Image MapImage;

	public Color MapImageDefaultColour;
	public Color MapImageLockedColour;

	/// <summary>
	/// Set by LevelSelect_GO so a second press during the asynchronous load does not repeat it.
	/// </summary>
	private bool startedLevelSelect = false;



	// Use this for initialization
	void Start () {
		// Opens on the district whose index equals the owned upgrade level, the highest one
		// SetDesctiptions treats as unlocked.
		level = playerData.GetUpgradeLevel("Airship");
		playerData.SetLevel(level);
		updateText();
		
		SelectStart();

		Debug.Log("owned level: " + playerData.GetUpgradeLevel("Airship"));
	}
	
	
	private void SelectStart()
	{
		eventSystem.SetSelectedGameObject(StartButton.gameObject);
		StartText.color = Color.white;
		StartBGBG.color = new Color(0f,0f,0f,1f);

		BackText.color = Color.black;
		// Back is shown as unselected by a fully transparent background rather than by hiding it.
		BackBGBG.color = new Color(0f,0f,0f,0f);
		
		HorizOptions = 0;
	}

	public void OnEnable() {
		SelectStart();

		updateText();

		hubManager.SetIsUIOpen(true);
		
		Camera.main.fieldOfView = 42f;
	}
	
	// Update is called once per frame
	void Update () {
		if ( cInput.GetButtonDown("Up") || cInput.GetButtonDown("MenuUp") ) { SetLevel(-1); }
		if ( cInput.GetButtonDown("Down") || cInput.GetButtonDown("MenuDown") ) { SetLevel(1); }

		if ( cInput.GetButtonDown("Left") || cInput.GetButtonDown("MenuLeft") ) {
			SelectStart();
			AudioController.Play("UIMove", transform.position);
			
		}
		
		if ( cInput.GetButtonDown("Right")|| cInput.GetButtonDown("MenuRight") ) {
			

			eventSystem.SetSelectedGameObject(BackButton.gameObject);
			BackText.color = Color.white;
			BackBGBG.color = new Color(0f,0f,0f,1f);

			StartText.color = Color.black;
			StartBGBG.color = new Color(0f,0f,0f,0f);
			
			HorizOptions = 1;

			AudioController.Play("UIMove", transform.position);
		}
		
		if ( cInput.GetButtonDown("Action") || cInput.GetButtonDown("Jump") ) {
			if ( HorizOptions == 0) {
				// With no days left, starting clears both bug lists and loads the failure scene;
				// the early return skips the beep below.
				if ( playerData.GetDaysRemaining() <= 0 ) {
					if ( playerData.activePrograms.allLegacyBugs != null ) {
						playerData.activePrograms.allLegacyBugs.Clear();
					}
					if ( playerData.activePrograms.allBugs != null ) {
						playerData.activePrograms.allBugs.Clear();
					}
					Application.LoadLevel("FAIL_aiSwitchedOn");
					return;
				}
				else
				if ( playerData.GetUpgradeLevel("Airship") >= level ) {
					LevelSelect_GO();
					
				}
				
				
				AudioController.Play("InterfaceBeep", transform.position);
			}
			else {
				door.CloseDown();
				// Closing clears the hub's UI flag that OnEnable set.
				hubManager.SetIsUIOpen(false);
				
				AudioController.Play("InterfaceBeep", transform.position);
			}
		}
		
		if ( cInput.GetButtonDown("Escape") ) {
			door.CloseDown();
			hubManager.SetIsUIOpen(false);
			
			AudioController.Play("InterfaceBeep", transform.position);
		}

	
		// Moves the scroll view 10% of the remaining distance each frame, e.g. going from 0
		// towards 1 it reads 0.1, then 0.19. The component's AudioSource, started by SetLevel,
		// stops once the view is within 0.04 of the target.
		ourScrollRect.normalizedPosition = Vector2.Lerp(ourScrollRect.normalizedPosition,ourDesiredPosition,0.1f);

		if ( Vector2.Distance(ourScrollRect.normalizedPosition,ourDesiredPosition) < 4f/100f ) {
			if ( audio.isPlaying ) {
				audio.Stop();
			}
		}
	}
	
	public void SetLevel(int by)
	{
		
		// Keeps one playback of the attached AudioSource running while the map scrolls; Update
		// stops it near the target.
		if ( !audio.isPlaying ) {
			audio.Play ();
		}

		level += by;
		
		// Clamps to 0..maxLevels-1, so pressing Up on district 0 stays on 0.
		if ( level  < 0 ) { level = 0; }
		if ( level > maxLevels-1 ) { level = maxLevels - 1; }
		
		AudioController.Play("InterfaceBeep", transform.position);
		
		updateText();
		playerData.SetLevel(level);
	}
	
	private void updateText() {
		SetDesctiptions();

		SetMapPos();


		// Every list is highlighted by matching its index to level, so levels needs an entry for
		// each of the six indexes.
		MainLevelIdentifier.text = levels[level].text;
		
		for ( int i = 0; i < nubbins.Count; ++i ) {
			if ( i == level ) {
				nubbins[i].color = Color.black;
			} else {
				nubbins[i].color = offNubbinColour;
			}
		}
		
		for ( int i = 0; i < nubbinTexts.Count; ++i ) {
			if ( i == level ) {
				nubbinTexts[i].color = Color.white;
			} else {
				nubbinTexts[i].color = Color.black;
			}
		}
		
		for ( int i = 0; i < levelTextBGs.Count; ++i ) {
			if ( i == level ) {
				levelTextBGs[i].color = Color.black;
			} else {
				levelTextBGs[i].color = new Color(0f,0f,0f,0f);
			}
		}

		for ( int i = 0; i < levels.Count; ++i ) {
			if ( i == level ) {
				levels[i].color = Color.white;
			} else {
				levels[i].color = Color.black;
			}
		}
	}
	
	
	public void LevelSelect_GO() {
		if (startedLevelSelect) {
			return;
		}

		startedLevelSelect = true;
		audio.Stop ();
		
		// Stops the Pause button from opening the main menu while the next scene loads.
		mainMenuInstantiater.SetOpeningBlocked(true);
		
		DescriptionText.text = "[ NOW LOADING ]";
		DescriptionText.fontSize = 50;
		DescriptionText.fontStyle = FontStyle.Bold;
		AudioController.Play("UITeleporterGo", transform.position);
		string nextLevel = "Map_01";
		
		// The first five starts load the TeleporterCU scene instead of the map. A count of 4
		// becomes 5 and goes there, and a count of 5 goes straight to Map_01.
		if ( playerData.GetTutorialSeenAmount("TeleporterCU") < 5 ) {
			playerData.SetTutorialSeenAmount("TeleporterCU",playerData.GetTutorialSeenAmount("TeleporterCU")+1);
			nextLevel = "TeleporterCU";
		}
		
		// SwindleAttempt only grows on a start made before any heist has been counted.
		if ( playerData.GetTotalHeists() == 0 ) {
			playerData.SwindleAttempt ++;
			Debug.Log ("INCREASED ATTEMPTS now: " + playerData.SwindleAttempt);
		}
		
		// Spends a day and counts the heist, then saves before the scene load begins.
		playerData.ChangeDays(-1);
		playerData.AddTotalHeists(1);

		playerData.LifetimeHeists++;
		
		playerData.Save();
		
		Resources.UnloadUnusedAssets();
		Application.LoadLevelAsync(nextLevel);
	}
	
	
	private void SetMapPos() {
		// Normalized scroll positions for each district's place on the map; any other level leaves
		// the previous target in place.
		switch ( level ) {
		case 0: ourDesiredPosition = new Vector2(0.35f,0.57f); break;
		case 1: ourDesiredPosition = new Vector2(1f,0.4f); break;
		case 2: ourDesiredPosition = new Vector2(0.65f,0.1f); break;
		case 3: ourDesiredPosition = new Vector2(0f,0.63f); break;
		case 4: ourDesiredPosition = new Vector2(0.25f,1f); break;
		case 5: ourDesiredPosition = new Vector2(0.57f,0.73f); break;
		}		
	}
	
	private void SetDesctiptions() {
		switch ( level ) {
		case 0: DescriptionText.text = "Nestled in the underbelly of Old London Town, where Big Ben's chimes strike hardest, lies a vast network of ramshackle housing known as “The Slums”. Oligarchs of New Belgravia and The Ruling Elite have squeezed the proletariat well out of the capital’s booming property market, and as such, desolate little shanty towns crop up wherever there's space.\n\nThere's simple pickings here for a thief with low morals and lower expectations, but no one's getting rich robbing the poor."; break;
		case 1: DescriptionText.text = "Lined along the banks of the Thames is a vast array of colossal warehouses, each docked to the river to allow easy import and export of goods around the world. London's fantastical industrial growth means practically everything from cogs to hackChips is manufactured and shipped from here.\n\nBuilding owners, increasingly wary of the threat posed by London's underground tealeaf circuit, have invested in next-Gen technology to secure their premises."; break;
		case 2: DescriptionText.text = "After Belgravia fell into disrepute, those fortunate enough to have been born into coin, or to have the dearth of character necessary to cheat it from others, moved to the luxurious mansions of 'New Belgravia'. Row after row of elegant manors, each and every one owned by the sort of repugnant cretin you wouldn't want to give a second glance.\n\nThey covet their cash in an unholy fashion, and will spend what they can to keep their hoard from the delicate fingers of London's thieving community. Tread carefully."; break;
		case 3: DescriptionText.text = "London's rich, useless and pathetic alike all trawl the seedy fleshpots for their nightly kicks. The biggest and most lucrative is the Entertainment Zone's 'Casino Town'. These private clubs are completely crooked; the games are bent and the croupiers are on the take. Thousands upon thousands of pounds are funnelled through each casino computer system each and every day.\n\nRisky business for sure, but the take's likely worth it if you've got the tallywags."; break;
		case 4: DescriptionText.text = "Since the Banking Crisis of 1842, you'll be hard pushed to find anyone with much sympathy for The Bankers. Stuffing their own pockets with exuberant bonuses and jamming their bellies with finest swan meat, while those they made suffer rot and decay in the gutters.\n\nHere's where the true power lies, and with it, the richest vein of cold hard cash in the city. Stay hidden, or the chushers'll be on you quick sharp."; break;
		case 5: DescriptionText.text = "If this 'Artificial' Intelligence is activated, London will be transformed into an inescapable Surveillance State, necessitating gainful employment for each and every one of the city's scurrying little tea-leaves. The Devil's Basilisk is being constructed in the heart of the Police District, shifted round each night to a new, secure location.\n\nWARNING: Failing The Swindle will see your Security clearance for this district revoked.\n\nGet in. Get it. Get out."; break;
		}
		
		
		// Applied after the switch, so the locked message replaces the district text whenever
		// level exceeds the owned upgrade level.
		if ( level > playerData.GetUpgradeLevel("Airship") ) {
			DescriptionText.text = "[LOCKED] : Upgrade security clearance to access this District.";
			MapImage.color = MapImageLockedColour;
		} else {
			MapImage.color = MapImageDefaultColour;
		}
	}
}
