// Stand-in for the Audio Toolkit's AudioController: plays an audio ID as an AudioObject in the scene; no sound.
using UnityEngine;

public class AudioController : MonoBehaviour
{
	public static AudioObject Play(string audioID)
	{
		return Play(audioID, Vector3.zero);
	}

	public static AudioObject Play(string audioID, Vector3 worldPosition, Transform parentObj = null)
	{
		// Only an object carrying the audio ID is created here, and no sound plays, unlike the
		// Audio Toolkit, which plays that audio item's clip.
		GameObject go = new GameObject("AudioObject " + audioID);
		go.transform.position = worldPosition;
		if (parentObj != null)
			go.transform.SetParent(parentObj, true);
		AudioObject audioObject = go.AddComponent<AudioObject>();
		audioObject.audioID = audioID;
		return audioObject;
	}

	public static AudioObject Play(string audioID, Transform parentObj, float volume = 1f, float delay = 0f, float startTime = 0f)
	{
		AudioObject audioObject = Play(audioID, parentObj.position, parentObj);
		audioObject.volume = volume;
		audioObject.timeLeft += delay - startTime;
		return audioObject;
	}

	public static bool Stop(string audioID, float fadeOutLength)
	{
		bool found = false;
		foreach (AudioObject audioObject in FindObjectsOfType<AudioObject>())
		{
			if (audioObject.audioID != audioID)
				continue;
			audioObject.Stop(fadeOutLength);
			found = true;
		}
		return found;
	}
}
