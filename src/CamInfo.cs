/*
 * Four seconds after start, builds a camera caption from the character name and run number, then
 * in about 13% of frames shows it with one character replaced at random.
 */
using UnityEngine;
using System.Collections;

public class CamInfo : MonoBehaviour
{

	public UnityEngine.UI.Text ourLabel;

	public PlayerData playerData;

	private string info = string.Empty;

	// Use this for initialization
	IEnumerator Start ()
	{
		yield return new WaitForSeconds(4f);
		info = "CAM_" + playerData.GetCharacterName().ToUpper() + " [" + playerData.GetCurrentRun() + "]";
		// Spaces become underscores, for example "CAM_NAME X [3]" becomes "CAM_NAME_X_[3]".
		info = info.Replace(" ", "_");
		info = "// " + info;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (info == string.Empty)
		{
			return;
		}

		string output = info;

		if (UnityEngine.Random.Range(0f, 1f) < 0.13f)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(output);
			// The integer upper bound is exclusive, so the final character is never replaced.
			int charIndex = UnityEngine.Random.Range(0, output.Length - 1);
			sb.Remove(charIndex, 1);

			int r = UnityEngine.Random.Range(0, 26);
			// The replacement is a random letter from A to Z.
			char c = (char)((int)'a' + r);
			sb.Insert(charIndex, c.ToString().ToUpper());

			output = sb.ToString();
		}


		ourLabel.text = output;
	}
}
