/*
 * Shows a mouth attachment chosen from the character's sex and a mood, and returns to the Default
 * mood once the given number of seconds runs out.
 */
using UnityEngine;

public class MouthManager : MonoBehaviour {

	Mood ourMood;
	
	public SkeletonAnimation ourAnim;
	
	public SolviLiaCharacterController characterController;
	
	float TimeToDefault;

	bool isFemale = true;
	
	void Start ()
	{
		isFemale = characterController.playerData.IsCharacterFemale();
		ourMood = Mood.Default;
	}
	
	void Update ()
	{
		if (ourMood != Mood.Default)
		{
			if (TimeToDefault <= 0)
			{
				SetMood(Mood.Default, 0);
			}else{
				TimeToDefault -= 1 * Time.deltaTime;
			}
		}
	}
	
	public void SetMood(Mood m, float timeToDefault)
	{
		ourMood = m;
		TimeToDefault = timeToDefault;
		
		SetMouth();
	}
	
	void SetMouth ()
	{
		// For example, Happy on a female character puts mouths/Mouth_Female_Happy into the Mouth
		// slot.
		string mouthString = "mouths/Mouth_" + (isFemale ? "Female" : "Male") + "_" + ourMood.ToString();
		
		ourAnim.skeleton.SetAttachment("Mouth", mouthString);
	}
}
