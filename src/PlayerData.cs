/*
 * Holds one save slot's player progress, character appearance and run statistics, and moves them
 * to and from ES2 storage. Each value is stored under a tag made of SlotName followed by the
 * field's name. Awake builds the upgrade and character-part dictionaries so lookups work before
 * anything loads. Start can wipe the slot through ResetData, which loads first, overwrites the run
 * state and saves. Load picks a path by IsShowBuild and gameType, fills fields with per-field
 * fallbacks, refreshes the title and day-count text, restores saved bugs into activePrograms and
 * finally sends PostLoad to the listed objects. Save writes only when gameType is Build.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class PlayerData : MonoBehaviour
{
	public GameType gameType;
	public string SlotName;
	public SystemData systemData;
	public AchievementManager achievementManager;
	/// <summary>
	/// When set, Start calls ResetData(false), which still does nothing unless gameType is Build.
	/// </summary>
	public bool resetData;
	
	/// <summary>
	/// Maps each Item's dataName to its upgrade level. It is first built from Resources/Items with
	/// every level at 0, then replaced wholesale if a saved dictionary exists.
	/// </summary>
	public Dictionary<string, int> Upgrades;
	public Dictionary<string, string> CharacterParts;
	public Dictionary<string, int> TutorialsSeen;

	/// <summary>
	/// Persisted. GetBankCount and AddToBank reset a negative value to 0 before using it.
	/// </summary>
	private int Bank;
	/// <summary>
	/// Save does not write Gold, so it lasts in memory until BankTheGold moves it into Bank or
	/// ResetData clears it.
	/// </summary>
	private int Gold;
	private int CharacterXP;
	public int Deaths;
	/// <summary>
	/// Kept one below the number shown: the label prints DaysRemaining+1, so 0 shows "1 DAY
	/// REMAINS" and -1 shows "THE FINAL DAY". GetDaysRemaining clamps at 0, while
	/// GetDaysRemainingActual returns the raw value.
	/// </summary>
	private int DaysRemaining;

	public string CharacterName;
	public int CurrentRun;
	public int BestRun;
	public int TotalHeists;
	public int TotalCompletedHeists;
	public string BestCharacterName;
	public bool IsFemale;
	public ActivePrograms activePrograms;
	/// <summary>
	/// Count of saved bug records that LoadLegacyBugs reads back. SaveLegacyBugs writes the stored
	/// count from its own tally.
	/// </summary>
	private int LegacyBugCount;
	public bool IsDarkSkinned;
	public int AppendageType;
	public float TodaysBestTime;
	public float TodaysBestPercent;
	public int NextHackCost;
	public bool HasStolenBasilisk;
	public bool SeenCredits;

	public bool ShowContinueGameOnTitle;
	
	public int BestTotalDays;
	
	public int SwindleAttempt;
	public int BasilisksStolen;
	public int LifetimeDeaths;

	public int LifetimeHeists;
	public int LifetimeSuccessfulHeists;
	public CanvasGroup BankUI;

	/// <summary>
	/// Each object here gets a PostLoad message after the Build or daily-challenge load has filled
	/// the fields, so receivers can read loaded values.
	/// </summary>
	public List<GameObject> ToTellPostLoad;
	
	public bool isMainMenuOpen;
	
	private int Level;
	/// <summary>
	/// When true, Load defers to LoadShowBuild and Start hides the bank panel.
	/// </summary>
	private bool IsShowBuild;
	public bool GetIsShowBuild()
	{
		return IsShowBuild;
	}
	
	public Text TitleScreenStatText;
	public TextTyper TitleScreenTextTyper;
	
	public Text DaysRemainText;
	
	/// <summary>
	/// Builds the dictionaries before other scripts' Start methods can query upgrades, parts or
	/// tutorials, so lookups find a dictionary even when no load has run.
	/// </summary>
	void Awake()
	{
		PopulateUpgradeDictionary();
		PopulateCharacterPartDictionary();
		TutorialsSeen = new Dictionary<string, int>();
	}
	
	void Start()
	{
		if(resetData == true)
		{
			ResetData(false);
		}
		
		if(IsShowBuild == true && BankUI != null)
		{
			BankUI.alpha = 0.0f;
		}
	}
	
	/// <summary>
	/// CharacterOnly true keeps Bank, Deaths' companion run records, CurrentRun, BestRun and both
	/// names; false clears those too. Deaths, Gold, TotalHeists and the appearance are cleared
	/// either way. Lifetime statistics, BestTotalDays, SwindleAttempt and TutorialsSeen are not
	/// touched, so they survive both kinds of reset.
	/// </summary>
	public void ResetData(bool CharacterOnly)
	{
		if(gameType != GameType.Build)
		{
			return;
		}
		
		// Load must come first: the fields left untouched are then saved with their stored values
		// rather than whatever happens to be in memory.
		Load();
		
		if(CharacterOnly == false)
		{
			Bank = 0;
			Deaths = 0;
			CharacterName = "Henry Beresford";
			CurrentRun = 0;
			BestRun = 0;
			BestCharacterName = "Henry Beresford";
		}
		
		TotalHeists = 0;
		TotalCompletedHeists = 0;
		
		DaysRemaining = 100;
		
		Gold = 0;
		CharacterXP = 0;
		
		Deaths = 0;
		
		IsFemale = false;
		
		LegacyBugCount = 0;
		
		PopulateUpgradeDictionary();
		PopulateCharacterPartDictionary();
		
		IsDarkSkinned = false;
		AppendageType = 0;
		
		TodaysBestTime = 0.0f;
		TodaysBestPercent = 0.0f;
		
		NextHackCost = 500;
		HasStolenBasilisk = false;
		
		SeenCredits = false;
		
		ShowContinueGameOnTitle = false;
		
		// Zeroes any stored bug count before SaveLegacyBugs rewrites it. If activePrograms is
		// null, SaveLegacyBugs returns early and this zero is what stays saved.
		if(ES2.Exists("SwindleData.txt?tag="+SlotName+"LegacyBugCount"))
		{
			ES2.Save(0,  "SwindleData.txt?tag="+SlotName+"LegacyBugCount");
		}
		
		SaveLegacyBugs();
		
		Save();
		
		Debug.Log("ResetData");
	}
	
	/// <summary>
	/// Dictionary.Add throws if two Items share a dataName.
	/// </summary>
	private void PopulateUpgradeDictionary()
	{
		Item[] items = Resources.LoadAll<Item>("Items");
		Upgrades = new Dictionary<string, int>();
		foreach(Item it in items)
		{
			Upgrades.Add(it.dataName, 0);
		}
	}
	
	/// <summary>
	/// Resets all eleven body slots to their male variant 1 attachments. Add cannot collide here
	/// because the dictionary is freshly created.
	/// </summary>
	public void PopulateCharacterPartDictionary()
	{
		CharacterParts = new Dictionary<string, string>();
		CharacterParts.Add("Head", "Head_Male_1");
		CharacterParts.Add("Torso", "Torso_Male_1");
		CharacterParts.Add("LeftArm_upper", "LeftArm_upper_Male_1");
		CharacterParts.Add("LeftArm_lower", "LeftArm_lower_Male_1");
		CharacterParts.Add("RightArm_upper", "RightArm_upper_Male_1");
		CharacterParts.Add("RightArm_lower", "RightArm_lower_Male_1");
		CharacterParts.Add("Hair", "Hair_Male_1");
		CharacterParts.Add("Appendage_Face", "Appendage_Face_Male_1");
		CharacterParts.Add("Nose", "Nose_Male_1");
		CharacterParts.Add("Goggles", "Goggles_Male_1");
		CharacterParts.Add("Scarf", "Scarf_Male_1");
	}
	
	void Update()
	{
	}
	
	/// <summary>
	/// Writes each field under its own tag, so Load can read them one by one and fall back per
	/// field. Bug records and their count are written by SaveLegacyBugs instead.
	/// </summary>
	public void Save()
	{
		if(gameType != GameType.Build)
		{
			return;
		}
		
		ES2.Save(DaysRemaining,  "SwindleData.txt?tag="+SlotName+"DaysRemaining");
		
		ES2.Save(Bank,  "SwindleData.txt?tag="+SlotName+"Bank");
		ES2.Save(Deaths,  "SwindleData.txt?tag="+SlotName+"Deaths");
		ES2.Save(CharacterXP,  "SwindleData.txt?tag="+SlotName+"CharacterXP");
		
		ES2.Save(Upgrades,  "SwindleData.txt?tag="+SlotName+"Upgrades");

		ES2.Save(Level,  "SwindleData.txt?tag="+SlotName+"Level");
		ES2.Save(CharacterName,  "SwindleData.txt?tag="+SlotName+"CharacterName");
		ES2.Save(CurrentRun,  "SwindleData.txt?tag="+SlotName+"CurrentRun");
		ES2.Save(TotalHeists,  "SwindleData.txt?tag="+SlotName+"TotalHeists");
		ES2.Save(TotalCompletedHeists,  "SwindleData.txt?tag="+SlotName+"TotalCompletedHeists");
		ES2.Save(BestRun,  "SwindleData.txt?tag="+SlotName+"BestRun");
		ES2.Save(BestCharacterName,  "SwindleData.txt?tag="+SlotName+"BestCharacterName");
		ES2.Save(IsFemale, "SwindleData.txt?tag="+SlotName+"IsFemale");
		
		ES2.Save(CharacterParts, "SwindleData.txt?tag="+SlotName+"CharacterParts");
		
		ES2.Save(IsDarkSkinned, "SwindleData.txt?tag="+SlotName+"IsDarkSkinned");
		ES2.Save(AppendageType, "SwindleData.txt?tag="+SlotName+"AppendageType");
		
		ES2.Save(TodaysBestTime, "SwindleData.txt?tag="+SlotName+"TodaysBestTime");
		ES2.Save(TodaysBestPercent, "SwindleData.txt?tag="+SlotName+"TodaysBestPercent");
		
		ES2.Save(NextHackCost, "SwindleData.txt?tag="+SlotName+"NextHackCost");
		ES2.Save(HasStolenBasilisk, "SwindleData.txt?tag="+SlotName+"HasStolenBasilisk");
		
		ES2.Save(TutorialsSeen, "SwindleData.txt?tag="+SlotName+"TutorialsSeen");
		
		ES2.Save(SeenCredits, "SwindleData.txt?tag="+SlotName+"SeenCredits");
		
		ES2.Save(ShowContinueGameOnTitle, "SwindleData.txt?tag="+SlotName+"ShowContinueGameOnTitle");
		
		ES2.Save(BestTotalDays, "SwindleData.txt?tag="+SlotName+"BestTotalDays");
		
		ES2.Save(SwindleAttempt, "SwindleData.txt?tag="+SlotName+"SwindleAttempt");
		
		ES2.Save(BasilisksStolen, "SwindleData.txt?tag="+SlotName+"BasilisksStolen");
		ES2.Save(LifetimeDeaths, "SwindleData.txt?tag="+SlotName+"LifetimeDeaths");
		
		ES2.Save(LifetimeHeists, "SwindleData.txt?tag="+SlotName+"LifetimeHeists");
		ES2.Save(LifetimeSuccessfulHeists, "SwindleData.txt?tag="+SlotName+"LifetimeSuccessfulHeists");
		
		Debug.Log("PlayerData SAVED");
	}
	
	/// <summary>
	/// IsShowBuild takes precedence over the daily challenge. The daily-challenge path differs from
	/// this one by not reading DaysRemaining, so DaysRemaining keeps its in-memory value there.
	/// </summary>
	public void Load()
	{
		if(IsShowBuild == true)
		{
			LoadShowBuild();
			return;
		}
		if(gameType == GameType.DailyChallenge)
		{
			LoadDailyChallenge();
			return;
		}
		
		// Each TestData call returns the saved value if its tag exists and the given default
		// otherwise, so a partly written slot still loads.
		DaysRemaining = TestData("DaysRemaining", 100);

		Bank = TestData("Bank", 0);
		Deaths = TestData("Deaths", 0);
		CharacterXP = TestData("CharacterXP", 0);
		
		TestUpgradesData();
		
		Level = TestData("Level", 0);
		// CharacterName falls back to the default character name, while BestCharacterName falls
		// back to an empty string.
		CharacterName = TestData("CharacterName", "Henry Beresford");
		CurrentRun = TestData("CurrentRun", 0);
		BestRun = TestData("BestRun", 0);
		TotalHeists = TestData("TotalHeists", 0);
		TotalCompletedHeists = TestData("TotalCompletedHeists", 0);
		BestCharacterName = TestData("BestCharacterName", "");
		IsFemale = TestData("IsFemale", false);
		
		TestCharacterParts();
		
		IsDarkSkinned = TestData("IsDarkSkinned", false);
		AppendageType = TestData("AppendageType", 0);
		
		NextHackCost = TestData("NextHackCost", 500);
		HasStolenBasilisk = TestData("HasStolenBasilisk", false);
		
		SeenCredits = TestData("SeenCredits", false);
		ShowContinueGameOnTitle = TestData("ShowContinueGameOnTitle", false);
		
		TestTutorialsSeen();
		
		BestTotalDays = TestData("BestTotalDays", 0);
		SwindleAttempt = TestData("SwindleAttempt", 0);
		
		BasilisksStolen = TestData("BasilisksStolen", 0);
		LifetimeDeaths = TestData("LifetimeDeaths", 0);
		
		LifetimeHeists = TestData("LifetimeHeists", 0);
		LifetimeSuccessfulHeists = TestData("LifetimeSuccessfulHeists", 0);
		
		string statString = "";
		// The stats panel appears only after at least one attempt. Only the typer is null-checked,
		// so TitleScreenStatText must be assigned whenever the typer is.
		if(TitleScreenTextTyper != null && SwindleAttempt >= 1)
		{
			statString += "-----------------------------------------\n";
			statString += "> Attempts on the Basilisk\t\t: " + SwindleAttempt + "\n";
			statString += "> Successful Swindles\t\t\t\t: " + BasilisksStolen + "\n";
			// BestTotalDays defaults to 0, which is treated as no record, so the fastest-swindle
			// line is omitted.
			if(BestTotalDays != 0)
			{
				statString += "> Fastest Swindle\t\t\t\t\t: " + BestTotalDays + " days\n";
			}
			statString += "> Total Heists\t\t\t\t\t\t: " + LifetimeHeists + "\n";
			statString += "> Total Successful Heists\t\t: " + LifetimeSuccessfulHeists + "\n";
			statString += "> Total Deaths\t\t\t\t\t\t: " + LifetimeDeaths + "\n";
			statString += "-----------------------------------------";
			TitleScreenStatText.text = statString;
			TitleScreenTextTyper.Restart();
		}
		
		if(DaysRemainText != null)
		{
			// With DaysRemaining 4 this reads "5 DAYS REMAIN". At 0 it reads "1 DAY REMAINS". At
			// -1 the sum is 0 and it reads "THE FINAL DAY".
			DaysRemainText.text = (DaysRemaining+1) + " DAYS REMAIN";
			if((DaysRemaining+1) == 1)
			{
				DaysRemainText.text = (DaysRemaining+1) + " DAY REMAINS";
			}
			if((DaysRemaining+1) == 0)
			{
				DaysRemainText.text = "THE FINAL DAY";
			}
		}
		
		// Runs before the PostLoad messages, so activePrograms already holds the saved bugs when
		// listeners react.
		LoadLegacyBugs();
		
		Debug.Log("Successfully loaded PlayerData. Days remaining: " + DaysRemaining + ", LEVEL is " + GetUpgradeLevel("Airship") + 
			", TOTAL HEISTS is " + TotalHeists + ", LIFETIME HEISTS is " + LifetimeHeists);
		
		// By default SendMessage logs an error for an object that has no PostLoad handler.
		if(ToTellPostLoad != null)
		{
			foreach(GameObject go in ToTellPostLoad)
			{
				go.SendMessage("PostLoad");
			}
		}
	}

	/// <summary>
	/// The overload is chosen by the type of the default, so a tag saved as an int must be read
	/// with an int default. The tag joins SlotName and n with no separator.
	/// </summary>
	public int TestData(string n, int theDefault)
	{
		if(ES2.Exists("SwindleData.txt?tag="+SlotName+n))
		{
			return ES2.Load<int>("SwindleData.txt?tag="+SlotName+n);
		}
		// Logs only when SwindleAttempt has no saved value.
		if(n == "SwindleAttempt")
		{
			Debug.Log("AAHAHAHAHAHAHAHAHAHAH");
		}
		return theDefault;
	}
	
	public bool TestData(string n, bool theDefault)
	{
		if(ES2.Exists("SwindleData.txt?tag="+SlotName+n))
		{
			return ES2.Load<bool>("SwindleData.txt?tag="+SlotName+n);
		}
		return theDefault;
	}
	
	public string TestData(string n, string theDefault)
	{
		if(ES2.Exists("SwindleData.txt?tag="+SlotName+n))
		{
			return ES2.Load<string>("SwindleData.txt?tag="+SlotName+n);
		}
		return theDefault;
	}
	
	/// <summary>
	/// Replaces the whole dictionary with the saved one, so Items missing from the save have no
	/// key. GetUpgradeLevel still returns 0 for them.
	/// </summary>
	public void TestUpgradesData()
	{
		if(ES2.Exists("SwindleData.txt?tag="+SlotName+"Upgrades"))
		{
			Upgrades = ES2.LoadDictionary<string, int>("SwindleData.txt?tag="+SlotName+"Upgrades");
		}
	}
	
	public void TestCharacterParts()
	{
		if(ES2.Exists("SwindleData.txt?tag="+SlotName+"CharacterParts"))
		{
			CharacterParts = ES2.LoadDictionary<string, string>("SwindleData.txt?tag="+SlotName+"CharacterParts");
		}
	}
	
	public void TestTutorialsSeen()
	{
		if(ES2.Exists("SwindleData.txt?tag="+SlotName+"TutorialsSeen"))
		{
			TutorialsSeen = ES2.LoadDictionary<string, int>("SwindleData.txt?tag="+SlotName+"TutorialsSeen");
		}
	}
	
	/// <summary>
	/// Mirrors the Build path of Load but skips DaysRemaining, so the day label shows the in-memory
	/// value plus one.
	/// </summary>
	public void LoadDailyChallenge()
	{
		Bank = TestData("Bank", 0);
		Deaths = TestData("Deaths", 0);
		CharacterXP = TestData("CharacterXP", 0);
		
		TestUpgradesData();
		
		Level = TestData("Level", 0);
		CharacterName = TestData("CharacterName", "Henry Beresford");
		CurrentRun = TestData("CurrentRun", 0);
		BestRun = TestData("BestRun", 0);
		TotalHeists = TestData("TotalHeists", 0);
		TotalCompletedHeists = TestData("TotalCompletedHeists", 0);
		BestCharacterName = TestData("BestCharacterName", "");
		IsFemale = TestData("IsFemale", false);
		
		TestCharacterParts();
		
		IsDarkSkinned = TestData("IsDarkSkinned", false);
		AppendageType = TestData("AppendageType", 0);
		
		NextHackCost = TestData("NextHackCost", 500);
		HasStolenBasilisk = TestData("HasStolenBasilisk", false);
		
		SeenCredits = TestData("SeenCredits", false);
		ShowContinueGameOnTitle = TestData("ShowContinueGameOnTitle", false);
		
		TestTutorialsSeen();
		
		BestTotalDays = TestData("BestTotalDays", 0);
		SwindleAttempt = TestData("SwindleAttempt", 0);
		
		BasilisksStolen = TestData("BasilisksStolen", 0);
		LifetimeDeaths = TestData("LifetimeDeaths", 0);
		
		LifetimeHeists = TestData("LifetimeHeists", 0);
		LifetimeSuccessfulHeists = TestData("LifetimeSuccessfulHeists", 0);

		string statString = "";
		if(TitleScreenTextTyper != null && SwindleAttempt >= 1)
		{
			statString += "-----------------------------------------\n";
			statString += "> Attempts on the Basilisk\t\t: " + SwindleAttempt + "\n";
			statString += "> Successful Swindles\t\t\t\t: " + BasilisksStolen + "\n";
			if(BestTotalDays != 0)
			{
				statString += "> Fastest Swindle\t\t\t\t\t: " + BestTotalDays + " days\n";
			}
			statString += "> Total Heists\t\t\t\t\t\t: " + LifetimeHeists + "\n";
			statString += "> Total Successful Heists\t\t: " + LifetimeSuccessfulHeists + "\n";
			statString += "> Total Deaths\t\t\t\t\t\t: " + LifetimeDeaths + "\n";
			statString += "-----------------------------------------";
			TitleScreenStatText.text = statString;
			TitleScreenTextTyper.Restart();
		}
		
		if(DaysRemainText != null)
		{
			DaysRemainText.text = (DaysRemaining+1) + " DAYS REMAIN";
			if((DaysRemaining+1) == 1)
			{
				DaysRemainText.text = (DaysRemaining+1) + " DAY REMAINS";
			}
			if((DaysRemaining+1) == 0)
			{
				DaysRemainText.text = "THE FINAL DAY";
			}
		}
		
		LoadLegacyBugs();
		
		Debug.Log("Successfully loaded PlayerData. Days remaining: " + DaysRemaining + ", LEVEL is " + GetUpgradeLevel("Airship") + 
			", LIFETIME HEISTS is " + LifetimeHeists);
		
		if(ToTellPostLoad != null)
		{
			foreach(GameObject go in ToTellPostLoad)
			{
				go.SendMessage("PostLoad");
			}
		}
	}
	
	public void LoadShowBuild()
	{
	}
	
	/// <summary>
	/// Clamped view of the raw value: -1 becomes 0.
	/// </summary>
	public int GetDaysRemaining()
	{
		int days = DaysRemaining;
		if(days <= 0)
		{
			days = 0;
		}
		return days;
	}
	
	public void AddToDaysRemaining(int amount)
	{
		DaysRemaining += amount;
	}
	
	/// <summary>
	/// Raw value, which can be negative. See the label rules in Load.
	/// </summary>
	public int GetDaysRemainingActual()
	{
		return DaysRemaining;
	}
	
	public void DeleteData()
	{
	}
	
	/// <summary>
	/// Also corrects a negative Bank in place, so a read can change the value the next Save writes.
	/// </summary>
	public int GetBankCount()
	{
		if(Bank < 0)
		{
			Bank = 0;
		}
		return Bank;
	}
	
	/// <summary>
	/// A negative balance is cleared before adding: a Bank of -50 plus 100 gives 100, not 50.
	/// </summary>
	public void AddToBank(int amount)
	{
		if(Bank < 0)
		{
			Bank = 0;
		}
		
		Bank += amount;
	}
	
	public int GetNextHackCost()
	{
		return NextHackCost;
	}
	
	public void SetNextHackCost(int amount)
	{
		NextHackCost = amount;
	}
	
	public int GetGoldCount()
	{
		return Gold;
	}
	
	/// <summary>
	/// Unlike AddToBank, this does not clamp a negative Bank before adding.
	/// </summary>
	public void BankTheGold()
	{
		Bank += Gold;
		Gold = 0;
	}
	
	public void AddGold(int amount)
	{
		Gold += amount;
	}
	
	public int GetCharacterXP()
	{
		return CharacterXP;
	}
	
	public void SetCharacterXP(int amount)
	{
		CharacterXP = amount;
	}
	
	/// <summary>
	/// Unlike AddToDaysRemaining, this saves at once, subject to Save's Build-only check.
	/// </summary>
	public void ChangeDays(int amount)
	{
		DaysRemaining += amount;
		Save();
	}
	
	public void AddTotalHeists(int amount)
	{
		TotalHeists += amount;
	}
	
	public int GetTotalHeists()
	{
		return TotalHeists;
	}
	
	public int GetLevel()
	{
		return Level;
	}
	
	public void SetLevel(int setTo)
	{
		Level = setTo;
	}
	
	public void SetCharacterName(string newName)
	{
		CharacterName = newName;
	}
	
	public string GetCharacterName()
	{
		return CharacterName;
	}
	
	public void SetBestCharacterName(string newName)
	{
		BestCharacterName = newName;
	}
	
	public string GetBestCharacterName()
	{
		return BestCharacterName;
	}
	
	public int GetCurrentRun()
	{
		return CurrentRun;
	}
	
	public void SetCurrentRun(int setTo)
	{
		CurrentRun = setTo;
	}
	
	public int GetBestRun()
	{
		return BestRun;
	}
	
	public void SetBestRun(int setTo)
	{
		BestRun = setTo;
	}
	
	/// <summary>
	/// Unknown names give 0, because TryGetValue sets the out value to default when the key is
	/// missing.
	/// </summary>
	public int GetUpgradeLevel(string upgradeName)
	{
		int level = 0;
		Upgrades.TryGetValue(upgradeName, out level);
		return level;
	}
	
	/// <summary>
	/// The indexer adds new names instead of throwing.
	/// </summary>
	public void SetUpgradeLevel(string upgradeName, int newLevel)
	{
		Upgrades[upgradeName] = newLevel;
	}
	
	/// <summary>
	/// Unknown slots give null, not the empty string, because TryGetValue overwrites the out value
	/// with default.
	/// </summary>
	public string GetCharacterPart(string slotName)
	{
		string attachmentName = "";
		CharacterParts.TryGetValue(slotName, out attachmentName);
		return attachmentName;
	}
	
	public void SetCharacterPart(string slotName, string attachmentName)
	{
		CharacterParts[slotName] = attachmentName;
	}
	
	/// <summary>
	/// Unknown tutorials give 0. SetTutorialSeenAmount adds new names through the indexer.
	/// </summary>
	public int GetTutorialSeenAmount(string name)
	{
		int amount = 0;
		TutorialsSeen.TryGetValue(name, out amount);
		return amount;
	}
	
	public void SetTutorialSeenAmount(string name, int newLevel)
	{
		TutorialsSeen[name] = newLevel;
	}
	
	public bool IsCharacterFemale()
	{
		return IsFemale;
	}
	
	public void SetCharacterGender(bool lady)
	{
		IsFemale = lady;
	}
	
	public int GetAppendageType()
	{
		return AppendageType;
	}
	
	public void SetAppendageType(int app)
	{
		AppendageType = app;
	}
	
	public bool IsCharacterDarkSkinned()
	{
		return IsDarkSkinned;
	}
	
	public void SetCharacterDarkSkinned(bool dark)
	{
		IsDarkSkinned = dark;
	}
	
	/// <summary>
	/// Writes bugs as one numbered list. First come legacy bugs that are still Free with
	/// ChanceOfDiscovery above 1, then current bugs with positive chance that are Free or Waiting,
	/// with the numbering continuing across both. Two kept legacy bugs and one kept current bug
	/// give records _Bug_0, _Bug_1, _Bug_2 and a count of 3. Older records numbered above the new
	/// count stay stored but are not read, because loading stops at the count.
	/// </summary>
	public void SaveLegacyBugs()
	{
		if(activePrograms == null)
		{
			return;
		}
		int currentBugCount = 0;
		if(activePrograms.allLegacyBugs != null)
		{
			for(int i = 0; i < activePrograms.allLegacyBugs.Count; i++)
			{
				if(activePrograms.allLegacyBugs[i].bugStatus == BugStatus.Free && activePrograms.allLegacyBugs[i].ChanceOfDiscovery > 1.0f)
				{
					ES2.Save(activePrograms.allLegacyBugs[i].cashFlow,  "SwindleData.txt?tag="+SlotName+"_Bug_"+currentBugCount+"_CashFlow");
					ES2.Save(activePrograms.allLegacyBugs[i].Address,  "SwindleData.txt?tag="+SlotName+"_Bug_"+currentBugCount+"_Address");
					ES2.Save(activePrograms.allLegacyBugs[i].ChanceOfDiscovery,  "SwindleData.txt?tag="+SlotName+"_Bug_"+currentBugCount+"_Chance");
					currentBugCount++;
				}
			}
		}
		int startPoint = currentBugCount;
		// i starts at startPoint, so the index into allBugs is i-startPoint. currentBugCount, not
		// i, numbers the records, so skipped bugs leave no gaps.
		for(int i = startPoint; i < activePrograms.allBugs.Count + startPoint; i++)
		{
			if(activePrograms.allBugs[i-startPoint].chanceOfDiscovery > 0.0f)
			{
				if(activePrograms.allBugs[i-startPoint].bugStatus == BugStatus.Free ||
					 activePrograms.allBugs[i-startPoint].bugStatus == BugStatus.Waiting)
				{	
					Debug.Log("Saving bug: _Bug_"+currentBugCount+"_Address");
					// Current bugs store GetCashPerSec() as CashFlow, while legacy bugs keep their
					// stored cashFlow.
					ES2.Save(activePrograms.allBugs[i-startPoint].GetCashPerSec(),  "SwindleData.txt?tag="+SlotName+"_Bug_"+currentBugCount+"_CashFlow");
					ES2.Save(activePrograms.allBugs[i-startPoint].Address,  "SwindleData.txt?tag="+SlotName+"_Bug_"+currentBugCount+"_Address");
					ES2.Save(activePrograms.allBugs[i-startPoint].chanceOfDiscovery,  "SwindleData.txt?tag="+SlotName+"_Bug_"+currentBugCount+"_Chance");
					currentBugCount++;
				}
			}
		}
		
		ES2.Save(currentBugCount,  "SwindleData.txt?tag="+SlotName+"LegacyBugCount");
		Debug.Log("Saved LegacyBugs");
	}
	
	/// <summary>
	/// Appends each saved record to activePrograms.allLegacyBugs, creating the list if needed. It
	/// stops at the first missing CashFlow record and keeps those already added. Status is not
	/// saved, so loaded bugs keep the default BugStatus.
	/// </summary>
	private void LoadLegacyBugs()
	{
		if(activePrograms == null)
		{
			return;
		}
		if(ES2.Exists("SwindleData.txt?tag="+SlotName+"LegacyBugCount") == false)
		{
			Debug.Log("No LegacyBug Save Data Exists");
			return;
		}
		
		LegacyBugCount = 0;
		if(ES2.Exists("SwindleData.txt?tag="+SlotName+"LegacyBugCount") == true)
		{
			LegacyBugCount = ES2.Load<int>("SwindleData.txt?tag="+SlotName+"LegacyBugCount");
		}
		
		if(LegacyBugCount == 0)
		{
			return;
		}
		
		for(int i = 0; i < LegacyBugCount; i++)
		{
			LegacyBug lb = new LegacyBug();
			if(ES2.Exists("SwindleData.txt?tag="+SlotName+"_Bug_"+i+"_CashFlow") == false)
			{
				Debug.Log("No LegacyBug Save Data Exists");
				return;
			}
			lb.cashFlow = ES2.Load<int>("SwindleData.txt?tag="+SlotName+"_Bug_"+i+"_CashFlow");
			lb.Address = ES2.Load<string>("SwindleData.txt?tag="+SlotName+"_Bug_"+i+"_Address");
			lb.ChanceOfDiscovery = ES2.Load<float>("SwindleData.txt?tag="+SlotName+"_Bug_"+i+"_Chance");
			
			if(activePrograms.allLegacyBugs == null)
			{
				activePrograms.allLegacyBugs = new List<LegacyBug>();
			}
			activePrograms.allLegacyBugs.Add(lb);
			// In the Map_01 scene each record is deleted once read, so it loads into that scene
			// only once, while the count tag remains.
			if(Application.loadedLevelName == "Map_01")
			{
				ES2.Delete("SwindleData.txt?tag="+SlotName+"_Bug_"+i+"_CashFlow");
				ES2.Delete("SwindleData.txt?tag="+SlotName+"_Bug_"+i+"_Address");
				ES2.Delete("SwindleData.txt?tag="+SlotName+"_Bug_"+i+"_Chance");
			}
		}
	}
}

/// <summary>
/// Record of a bug carried between saves. Only cashFlow, ChanceOfDiscovery and Address are
/// persisted.
/// </summary>
public class LegacyBug
{
	public int cashFlow;
	public float ChanceOfDiscovery;
	public string Address;
	public BugStatus bugStatus;
}
