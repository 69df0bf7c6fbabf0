/*
 * Shows a short results panel for show builds and compares this heist against the day's best
 * stored in player data. Show fills the labels once, resets the character on death, updates the
 * day's best when it is beaten, and saves. Update then waits for Jump to load the map. Setup must
 * run first because Show reads everything through the manager.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class ShowBuildScoresheet : MonoBehaviour {

    public Text heistStateText;
    public Image heistStateImage;
    public Text yourHaul;
    public Text yourTime;
    public Text todaysBest;

    public ScoresheetManager scoreSheetManager;

    HeistOutcome theOutcome;

    bool inUse;
    bool isShowing;

    EventSystem eventSystem;

	// Use this for initialization
	void Start () {
	
	}

    public void Setup(ScoresheetManager mgr, EventSystem e)
    {
        scoreSheetManager = mgr;
        eventSystem = e;
    }
	
	// Update is called once per frame
	void Update () {
        if (!inUse)
            return;

        // Only Jump continues; no other input is read.
        if (cInput.GetButtonDown("Jump")) // Continue game
        {
            Resources.UnloadUnusedAssets();
            Application.LoadLevel("Map_01");
        }
	}

    public void Show(HeistOutcome outcome)
    {
        // A second call is ignored.
        if (inUse)
            return;
        inUse = true;
        // Stays 0 on death, so a failed heist scores 0 in the comparison below.
        float percentGot = 0;

        theOutcome = outcome;

        switch (theOutcome)
        {
            case HeistOutcome.Dead:
                // Starts the endless red flashing of the heading.
                StartCoroutine("FlashFailed");
                heistStateText.text = "HEIST FAILED";
                yourHaul.text = "HAUL: £0 (0%)";
                // A death replaces the character with a new name, gender and look, and resets the
                // run to 0.
                scoreSheetManager.playerData.SetCharacterName(scoreSheetManager.nameGenerator.GenerateNewCharacter());
                scoreSheetManager.playerData.SetCharacterGender(scoreSheetManager.nameGenerator.isFemale);
                scoreSheetManager.characterGenerator.SetupNewCharacter();
                scoreSheetManager.playerData.SetCurrentRun(0);
                break;
            case HeistOutcome.Successful:
                string flashingText = string.Empty;

                heistStateText.text = "> HEIST COMPLETE";
                int currentGold = scoreSheetManager.playerData.GetGoldCount();
                percentGot = ((float)currentGold / (float)scoreSheetManager.goldLabel.GetInitialWorth()) * 100.0f;

                // 80 percent or more changes the heading to successful; the haul line shows the
                // untruncated percentage.
                if (percentGot >= 80.0f)
                {
                    heistStateText.text = "> HEIST SUCCESSFUL";
                }
                yourHaul.text = "> Your Haul: £" + scoreSheetManager.playerData.GetGoldCount() + " (" + percentGot + "%)";

                break;
        }

        // Minutes and seconds of the level timer; for example, 125.7 seconds shows as 02:05.
        string ms = Mathf.Floor(scoreSheetManager.LevelTimer / 60).ToString("00");
        string sec = Mathf.Floor(scoreSheetManager.LevelTimer % 60).ToString("00");
        yourTime.text = "> Your Time: " + ms + ":" + sec;
        // The score is percent per second: 100 percent in 50 seconds gives 2.0.
        float comparativeScore = percentGot / scoreSheetManager.LevelTimer;
        float comparativeBestScore = scoreSheetManager.playerData.TodaysBestPercent / scoreSheetManager.playerData.TodaysBestTime;
        Debug.Log("OUR SCORE: " + comparativeScore + ". CURRENTBEST: " + comparativeBestScore);
        Debug.Log("Today's Best Time: " + scoreSheetManager.playerData.TodaysBestTime);

        // When both this heist and the stored best reached 100 percent, the faster rate wins.
        // Otherwise a strictly higher percentage wins, and a tie keeps the stored best.
        if(percentGot == 100 && scoreSheetManager.playerData.TodaysBestPercent == 100)
        {
            if(comparativeScore > comparativeBestScore)
            {
                todaysBest.text = "NEW TOP HEIST!";
                scoreSheetManager.playerData.TodaysBestTime = scoreSheetManager.LevelTimer;
                scoreSheetManager.playerData.TodaysBestPercent = percentGot;
            }
            else
            {
                string msb = Mathf.Floor(scoreSheetManager.playerData.TodaysBestTime / 60).ToString("00");
                string secb = Mathf.Floor(scoreSheetManager.playerData.TodaysBestTime % 60).ToString("00");
                todaysBest.text = "> Today's Best Score: 100% in " + msb + ":" + secb;
            }
        }
        else if(percentGot > scoreSheetManager.playerData.TodaysBestPercent)
        {
            todaysBest.text = "NEW TOP HEIST!";
            scoreSheetManager.playerData.TodaysBestTime = scoreSheetManager.LevelTimer;
            scoreSheetManager.playerData.TodaysBestPercent = percentGot;
        }
        else
        {
            string msb = Mathf.Floor(scoreSheetManager.playerData.TodaysBestTime / 60).ToString("00");
            string secb = Mathf.Floor(scoreSheetManager.playerData.TodaysBestTime % 60).ToString("00");
            // The stored percentage is truncated for display.
            todaysBest.text = "> Today's Best Score: " + (int)scoreSheetManager.playerData.TodaysBestPercent + "% in " + msb + ":" + secb;
        }

        scoreSheetManager.playerData.Save();
    }

    IEnumerator FlashFailed()
    {
        while(true)
        {
            // Each second the image alternates between white and red and the text between black
            // and red, until the object is gone.
            heistStateImage.color = heistStateImage.color == Color.white ? Color.red : Color.white;
            heistStateText.color = heistStateText.color == Color.black ? Color.red : Color.black;
            yield return new WaitForSeconds(1);
        }
    }
}
