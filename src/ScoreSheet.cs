/*
 * Drives the post-heist results panel. Setup stores the manager and event system and highlights
 * Next. Show then applies the heist's effects to the saved player data, fills every label and
 * unlocks achievements, and after that Update reads menu input. Show must follow Setup, since it
 * reads the manager and selects buttons through the stored event system. Show changes the days and
 * heist counts up front: picking Back later undoes them before loading the hub, while Next saves
 * and loads the map. Several end states destroy the Next button and leave Back as the only choice.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ScoreSheet : MonoBehaviour
{
    public CanvasGroup thisCanvas;
    public GameObject UIcontent;
    public Text HeistComplete;
    public Text CharacterName;
    public Text PercentComplete;
    public Text HeistsCompleteNumber;
    public Text DaysRemain;
    public Text DaysRemainingText;
    public Text BankAmount;
    public Text Haul;
    public Text XPBonus;
    public Text GhostBonus;
    public Text AptitudeBonus;
    public Text TotalHaul;
    /// <summary>
    /// Kept from Show so Update can tell a successful basilisk theft apart from other outcomes.
    /// </summary>
    HeistOutcome theOutcome;

    ScoresheetManager scoreSheetManager;
    /// <summary>
    /// Set by Show; until then Update ignores all input.
    /// </summary>
    bool inUse;
    public Button NextButton;
    public Text NextText;
    public Image NextBGBG;
    public Button BackButton;
    public Text BackText;
    public Image BackBGBG;

    EventSystem eventSystem;
    /// <summary>
    /// 0 means Next is highlighted and 1 means Back; Update uses it to pick the scene when the
    /// action button is pressed.
    /// </summary>
    int HorizOptions;
    bool AnotherHeist = true;

    /// <summary>
    /// Set in the successful branch of Show when the ghost bonus is paid, and passed to every bug's
    /// discovery check.
    /// </summary>
    bool isGhost;

    public void Setup(ScoresheetManager mgr, EventSystem e)
    {
        scoreSheetManager = mgr;
        eventSystem = e;
        SelectNext();
        // Turns off the main camera's hue, saturation and value effect while the results are
        // shown.
        Camera.main.GetComponent<CC_HueSaturationValue>().enabled = false;
    }

    void SelectNext()
    {
        // Once Show has destroyed the Next button it compares equal to null, so pressing Left
        // leaves Back highlighted and HorizOptions at 1.
        if (NextButton == null)
        {
            return;
        }
        // Highlighting is done by swapping colours: the selected button gets white text on an
        // opaque black background, the other gets black text on a transparent one.
        eventSystem.SetSelectedGameObject(NextButton.gameObject);
        NextText.color = Color.white;
        NextBGBG.color = new Color(0, 0, 0, 1);

        BackText.color = Color.black;
        BackBGBG.color = new Color(0, 0, 0, 0);
        HorizOptions = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (!inUse)
            return;

        if(cInput.GetButtonDown("Left") || cInput.GetButtonDown("MenuLeft"))
        {
            SelectNext();
            AudioController.Play("UIMove", transform.position, null);
        }
        // Back is the button that every end state keeps, so only Next is checked before it is
        // recoloured.
        if(cInput.GetButtonDown("Right") || cInput.GetButtonDown("MenuRight"))
        {
            eventSystem.SetSelectedGameObject(BackButton.gameObject);
            BackText.color = Color.white;
            BackBGBG.color = new Color(0, 0, 0, 1);
            if (NextButton != null)
            {
                NextText.color = Color.black;
                NextBGBG.color = new Color(0, 0, 0, 0);
            }
            HorizOptions = 1;
            AudioController.Play("UIMove", transform.position, null);
        }
        if (cInput.GetButtonDown("Action") || cInput.GetButtonDown("Jump"))
        {
            // Called first so that it applies to all three scene changes below.
            scoreSheetManager.mainMenuInstantiater.SetOpeningBlocked(true);

            // A successful heist carrying the basilisk takes precedence over the highlighted
            // button, and it clears both bug lists before loading its own scene.
            if (scoreSheetManager.alarmManager.HasBasiliskInPosession && theOutcome == HeistOutcome.Successful) // Go to end/good end
            {
                if (scoreSheetManager.activePrograms.allLegacyBugs != null)
                    scoreSheetManager.activePrograms.allLegacyBugs.Clear();
                if (scoreSheetManager.activePrograms.allBugs != null)
                    scoreSheetManager.activePrograms.allBugs.Clear();

                Resources.UnloadUnusedAssets();
                Application.LoadLevel("StolenBasilisk");
            }
            else if (HorizOptions == 0)
            {
                // Next keeps the counts that Show applied, saves, and goes to the map.
                Resources.UnloadUnusedAssets();
                scoreSheetManager.playerData.Save();
                Application.LoadLevel("Map_01");
            }
            else
            {
                // Back reverses Show's day decrement and both heist count increments, saves, then
                // returns to the hub, so the heist is not counted.
                scoreSheetManager.playerData.ChangeDays(1);
                scoreSheetManager.playerData.AddTotalHeists(-1);
                scoreSheetManager.playerData.LifetimeHeists--;
                scoreSheetManager.playerData.Save();
                Resources.UnloadUnusedAssets();
                Application.LoadLevel("Hub_01");
            }
        }
    }

    public bool isInUse()
    {
        return inUse;
    }

    public void Show(HeistOutcome outcome)
    {
        inUse = true;
        theOutcome = outcome;
        // Applied for every outcome; the Back branch in Update reverses these three changes.
        scoreSheetManager.playerData.ChangeDays(-1);
        scoreSheetManager.playerData.AddTotalHeists(1);
        scoreSheetManager.playerData.LifetimeHeists++;

        scoreSheetManager.baddyPlacementManager.StopLeech();

        // Basilisk theft records the theft, saves at once, and replaces the two buttons with a
        // centred Back button that is pre-selected.
        if (scoreSheetManager.alarmManager.HasBasiliskInPosession && outcome == HeistOutcome.Successful)
        {
            scoreSheetManager.playerData.HasStolenBasilisk = true;
            scoreSheetManager.playerData.BasilisksStolen++;
            scoreSheetManager.playerData.Save();

            // Remove all but back button
            Destroy(NextButton.gameObject);
            BackButton.transform.localPosition = Vector3.zero;

            eventSystem.SetSelectedGameObject(BackButton.gameObject);
            BackText.color = Color.white;
            BackBGBG.color = new Color(0, 0, 0, 1);
            HorizOptions = 1;
        }

        // Uses the same single-button layout when the remaining days have gone below zero, and
        // clears both bug lists as well.
        if (scoreSheetManager.playerData.GetDaysRemainingActual() < 0)
        {
            // Remove all but back button
            Destroy(NextButton.gameObject);
            BackButton.transform.localPosition = Vector3.zero;
            
            eventSystem.SetSelectedGameObject(BackButton.gameObject);
            BackText.color = Color.white;
            BackBGBG.color = new Color(0, 0, 0, 1);
            HorizOptions = 1;

            if (scoreSheetManager.activePrograms.allLegacyBugs != null)
                scoreSheetManager.activePrograms.allLegacyBugs.Clear();
            if (scoreSheetManager.activePrograms.allBugs != null)
                scoreSheetManager.activePrograms.allBugs.Clear();
        }
        // At level 5, dying or finishing with the alarm on sets the Airship upgrade to 4 and also
        // leaves only the Back button.
        if (scoreSheetManager.playerData.GetLevel() == 5)
        {
            if (outcome == HeistOutcome.Dead || scoreSheetManager.alarmManager.IsAlarmOn())
            {
                scoreSheetManager.playerData.SetUpgradeLevel("Airship", 4);

                // Remove all but back button
                Destroy(NextButton.gameObject);
                BackButton.transform.localPosition = Vector3.zero;

                eventSystem.SetSelectedGameObject(BackButton.gameObject);
                BackText.color = Color.white;
                BackBGBG.color = new Color(0, 0, 0, 1);
                HorizOptions = 1;
            }
        }
        // Runs before the outcome switch, which replaces the character on death.
        CheckForAchievements(outcome);

        // Stays 0 on death, so nothing is added to the bank below.
        int harvestedLoot = 0;

        CharacterName.text = scoreSheetManager.playerData.GetCharacterName();

        switch (theOutcome)
        {
            case HeistOutcome.Dead:
                scoreSheetManager.playerData.Deaths++;
                scoreSheetManager.playerData.LifetimeDeaths++;
                scoreSheetManager.playerData.SetCharacterXP(0);
                HeistComplete.text = "HEIST FAILED";
                CharacterName.text += " is deceased.";
                // Shows the run count as it was before it is reset to 0 further down.
                HeistsCompleteNumber.text = scoreSheetManager.playerData.GetCurrentRun().ToString();
                Haul.text = "£0.00 (£" + scoreSheetManager.playerData.GetGoldCount() + " lost)";
                XPBonus.text = "x0";
                GhostBonus.text = "£0.00";
                AptitudeBonus.text = "£0.00";
                TotalHaul.text = "£0.00";
                PercentComplete.text = "0%";
                // The best run and its character name are replaced only when this run is strictly
                // longer.
                if (scoreSheetManager.playerData.GetCurrentRun() > scoreSheetManager.playerData.GetBestRun())
                {
                    scoreSheetManager.playerData.SetBestRun(scoreSheetManager.playerData.GetCurrentRun());
                    scoreSheetManager.playerData.SetBestCharacterName(scoreSheetManager.playerData.GetCharacterName());
                }
                // A death starts a fresh character: a new name and gender from the name generator,
                // a new look, and a run count of 0. XP was already reset above.
                scoreSheetManager.playerData.SetCharacterName(scoreSheetManager.nameGenerator.GenerateNewCharacter());
                scoreSheetManager.playerData.SetCharacterGender(scoreSheetManager.nameGenerator.isFemale);
                scoreSheetManager.characterGenerator.SetupNewCharacter();
                scoreSheetManager.playerData.SetCurrentRun(0);
                break;
            case HeistOutcome.Successful:
                HeistComplete.text = "HEIST COMPLETE";
                scoreSheetManager.playerData.TotalCompletedHeists++;
                int currentGold = scoreSheetManager.playerData.GetGoldCount();
                int currentLevel = scoreSheetManager.playerData.GetLevel();
                // The share of the level's starting worth that was carried out; for example, 900
                // of 1200 gives 75.
                float percentGot = ((float)currentGold / (float)scoreSheetManager.goldLabel.GetInitialWorth()) * 100.0f;
                PercentComplete.text = (int)percentGot + "%";
                // The ghost bonus grows with the cube of the level. For level 2, oc is 3, oc2 is 9
                // and oc3 is 1500 × 1.5 = 2250, giving 9 × 2250 = 20250. Level 0 gives 750.
                int baseAmount = 1500;
                int oc = currentLevel + 1;
                int oc2 = oc * oc;
                float oc3 = (float)baseAmount * (oc / 2.0f);
                int ghostbonus = oc2 * (int)oc3;
                // Paid only when the player did not trigger the alarm and took at least 99 percent
                // after truncation.
                int usedGhostBonus = scoreSheetManager.alarmManager.PlayerTriggeredAlarm == false && (int)percentGot >= 99 ? ghostbonus : 0;
                if (usedGhostBonus != 0)
                    isGhost = true;

                if (scoreSheetManager.playerData.GetLevel() == 4 && isGhost && scoreSheetManager.alarmManager.AreAllEnemiesDead()) // The Ghost!
                {
                    scoreSheetManager.playerData.achievementManager.UnlockAchievement("TheGhost");
                }

                // With no starting worth, the percentage text is replaced by N/A.
                if (scoreSheetManager.goldLabel.GetInitialWorth() == 0)
                    PercentComplete.text = "N/A";

                float bonus = scoreSheetManager.CalculateXPBonus();
                string increased = string.Empty;
                // The XP tag appears only at 80 percent or more and when the player's level equals
                // the Airship upgrade level, matching the XP increment below.
                if (percentGot >= 80.0f && scoreSheetManager.playerData.GetLevel() == scoreSheetManager.playerData.GetUpgradeLevel("Airship"))
                {
                    increased = " [XP increased]";
                }
                XPBonus.text = bonus.ToString("0.00") + "x" + increased;
                // 80 percent or more counts as a success: it adds to lifetime successes and to the
                // current run, and changes the heading.
                if (percentGot >= 80.0f)
                {
                    // Have we reached the max skill level?
                    if (scoreSheetManager.playerData.GetLevel() == scoreSheetManager.playerData.GetUpgradeLevel("Airship"))
                        scoreSheetManager.playerData.SetCharacterXP(scoreSheetManager.playerData.GetCharacterXP() + 1);
                    scoreSheetManager.playerData.LifetimeSuccessfulHeists++;
                    scoreSheetManager.playerData.SetCurrentRun(scoreSheetManager.playerData.GetCurrentRun() + 1);
                    HeistComplete.text = "HEIST SUCCESSFUL";
                }

                if (scoreSheetManager.playerData.GetCurrentRun() == 10) // Lucky streak
                {
                    scoreSheetManager.playerData.achievementManager.UnlockAchievement("LuckyStreak");
                }

                // For example, 1000 gold plus a 200 aptitude bonus at an XP multiplier of 1.6
                // gives (int)(1200 × 1.6) = 1920, plus any ghost bonus.
                int goldTotal = currentGold +
                    scoreSheetManager.mapObjectSpawner.thePlayer.objectInteraction.GetHackAptitudeBonus();
                int earnings = (int)(goldTotal * bonus) + usedGhostBonus;
                harvestedLoot = earnings;

                CharacterName.text = CharacterName.text;
                HeistsCompleteNumber.text = scoreSheetManager.playerData.GetCurrentRun().ToString();
                Haul.text = "£" + currentGold.ToString();
                GhostBonus.text = "£" + usedGhostBonus.ToString();
                TotalHaul.text = "£" + earnings.ToString();
                AptitudeBonus.text = "£" + scoreSheetManager.mapObjectSpawner.thePlayer.objectInteraction.GetHackAptitudeBonus().ToString();
                break;
        }
        // The displayed count is one more than GetDaysRemaining returns; the singular label is
        // used when the display shows 1.
        int tempDays = scoreSheetManager.playerData.GetDaysRemaining() + 1;
        DaysRemain.text = tempDays.ToString();
        if (tempDays == 1)
            DaysRemainingText.text = "DAY REMAINS";
        thisCanvas.alpha = 1;
        inUse = true;

        // Each active bug recomputes its discovery chance from the ghost, all-enemies-dead and
        // alarm flags, and then the legacy bugs are saved.
        foreach (Bug b in scoreSheetManager.activePrograms.allBugs)
        {
            b.DetermineChanceOfDiscovery(isGhost, scoreSheetManager.alarmManager.AreAllEnemiesDead(), scoreSheetManager.alarmManager.IsAlarmOn());
        }
        scoreSheetManager.playerData.SaveLegacyBugs();

        // Earnings go into the bank before the balance is displayed and checked against the
        // 5000000 threshold.
        scoreSheetManager.playerData.AddToBank(harvestedLoot);
        BankAmount.text = "£" + scoreSheetManager.playerData.GetBankCount().ToString();
        if (scoreSheetManager.playerData.GetBankCount() >= 5000000)
        {
            scoreSheetManager.playerData.achievementManager.UnlockAchievement("MoneyBags");
        }

        // Saves everything Show changed; the earlier save covered only the basilisk case.
        scoreSheetManager.playerData.Save();
    }

    /// <summary>
    /// Checks achievement conditions against the heist's loot share, recomputed here from gold and
    /// starting worth. Truncating to int means 99.6 percent does not count as 100.
    /// </summary>
    void CheckForAchievements(HeistOutcome outcome)
    {
        // So close
        int currentGold = scoreSheetManager.playerData.GetGoldCount();
        float percentGot = ((float)currentGold / (float)scoreSheetManager.goldLabel.GetInitialWorth()) * 100.0f;
        if(outcome == HeistOutcome.Dead && (int)percentGot == 100) // Die with 100% loot - "So Close" achievement
        {
            scoreSheetManager.playerData.achievementManager.UnlockAchievement("SoClose");
        }
        if (outcome == HeistOutcome.Successful && scoreSheetManager.playerData.GetLevel() == 0 && (int)percentGot == 100)
        {
            System.DateTime n = System.DateTime.Now;
            if(n.Month == 12 && n.Day == 24) // Christmas Eve
            {
                scoreSheetManager.playerData.achievementManager.UnlockAchievement("YoureAMeanOne");
            }
        }
        // Needs level 0, Airship upgrade 5, at least 99 percent, and a front door that exists, has
        // been opened and is closed again.
        if(outcome == HeistOutcome.Successful && scoreSheetManager.playerData.GetLevel () == 0 &&
            scoreSheetManager.playerData.GetUpgradeLevel("Airship") == 5 && (int)percentGot >= 99 &&
            scoreSheetManager.playerData.activePrograms.alarmManager.mapObjectSpawner.frontDoor != null && !scoreSheetManager.playerData.activePrograms.alarmManager.mapObjectSpawner.frontDoor.isOpen && scoreSheetManager.playerData.activePrograms.alarmManager.mapObjectSpawner.frontDoor.hasBeenOpened)
        {
            scoreSheetManager.playerData.achievementManager.UnlockAchievement("MannersCostNothing");
        }

        // Needs level 4, the alarm raised within the first 30 seconds of the level timer, and at
        // least half the loot.
        if(scoreSheetManager.playerData.GetLevel() == 4 && scoreSheetManager.AlarmOnWithin30Seconds && (int)percentGot >= 50) // Smash and grab
        {
            scoreSheetManager.playerData.achievementManager.UnlockAchievement("SmashGrab");
        }
    }
}
