/*
 * End-of-game screen. Start loads saved data, builds the report text and unlocks achievements
 * based on heists, the teleporter upgrade and deaths. Once the canvas fades above 0.9 alpha, the
 * text is typed out one character at a time. Any confirm or back input resets the run data, saves
 * it and moves to the credits.
 */
using UnityEngine;
using System.Collections;

public class FinalReport : MonoBehaviour
{
	public PlayerData playerData;

	public UnityEngine.UI.Text DataText;
	public CanvasGroup theCanvasGroup;

	private bool StartedTyping = false;

	private string theText;

	// Use this for initialization
	void Start ()
	{
		playerData.Load();
		SetText();

		if (playerData.GetUpgradeLevel("Teleporter") == 0)
		{
			playerData.achievementManager.UnlockAchievement("TheHardWay");
		}

		if (playerData.GetTotalHeists() <= 100)
		{
			playerData.achievementManager.UnlockAchievement("StolenTime");
		}
		if (playerData.Deaths == 0)
		{
			playerData.achievementManager.UnlockAchievement("SpringHeeledJack");
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (cInput.GetButtonDown("Action") || cInput.GetButtonDown("Jump") || cInput.GetButtonDown("Escape") || cInput.GetButtonDown("GamepadStart"))
		{
			// Resets before saving, so the saved data holds the reset state.
			playerData.ResetData(false);
			playerData.Save();
			Application.LoadLevel("Credits");          
		}

		if (theCanvasGroup.alpha > 0.9f &&
			!StartedTyping)
		{
			StartCoroutine("ShowText");
			StartedTyping = true;
		}

	}

	public void SetText()
	{
		Debug.Log("Final Report Post Load");
		string newBest = string.Empty;

		// A best of zero means none has been recorded yet, so any total counts as a new best.
		if (playerData.BestTotalDays == 0 || playerData.GetTotalHeists() < playerData.BestTotalDays)
		{
			newBest = " [NEW BEST]";
		}

		int best = playerData.GetBestRun();
		// With no best run stored, the current total is used instead.
		if (best == 0)
		{
			best = playerData.GetTotalHeists();
		}

		string cleanText = string.Empty;
		cleanText += "> Best Thief: " + playerData.GetBestCharacterName() + "\n";
		cleanText += "> Best Run: " + best + " heists\n";
		cleanText += "> Thieves Lost: " + playerData.Deaths + "\n";
		cleanText += "> Total Heists: " + playerData.GetTotalHeists() + newBest + "\n";
		cleanText += "> Basilisk Stolen by: " + playerData.GetCharacterName() + "\n";
		cleanText += "> Days Remaining: " + playerData.GetDaysRemaining() + "\n";
		cleanText += "> Cash Remaining: £" + playerData.GetBankCount() + "\n";
		cleanText += "--------------------------------------\n\n";
		cleanText += "> FINAL RANK: " + GetRank();

		theText = cleanText;
    
		// Runs after the text is built, so the [NEW BEST] tag is judged against the old best
		// before it is overwritten.
		if (playerData.BestTotalDays == 0 || playerData.GetTotalHeists() < playerData.BestTotalDays)
		{
			playerData.BestTotalDays = playerData.GetTotalHeists();
			playerData.Save();
		}
	}

	private IEnumerator ShowText()
	{
		yield return new WaitForSeconds(4f);

		for (int i = 0; i < theText.Length; i++)
		{
			DataText.text += theText[i];

			AudioController.Play("Typewriter", transform);
			// Each character waits a random 40 to 80 ms.
			yield return new WaitForSeconds(UnityEngine.Random.Range(0.04f, 0.08f));
		}
	}

	private string GetRank()
	{
		// Score is heists plus deaths; for example, 120 + 10 = 130 gives A. Scores of 100 or less
		// get A+, up to 150 get A, up to 200 get B, up to 250 get C, and anything higher gets D-.
		int theScore = 0;

		theScore += playerData.GetTotalHeists();
		theScore += playerData.Deaths;

		if (theScore <= 100)
		{
			return "A+";
		}
		if (theScore > 100 && theScore <= 150)
		{
			return "A";
		}
		if (theScore > 150 && theScore <= 200)
		{
			return "B";
		}
		if (theScore > 200 && theScore <= 250)
		{
			return "C";
		}

		return "D-";
	}
}
