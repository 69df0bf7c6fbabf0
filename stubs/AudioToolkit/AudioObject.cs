// Stand-in for the Audio Toolkit's AudioObject: one playing audio ID; it ends itself after its (missing) clip.
using UnityEngine;

public class AudioObject : MonoBehaviour
{
	public const float clipLength = 1f;

	public string audioID;
	public float volume = 1f;
	public float pitch = 1f;
	internal float timeLeft = clipLength;

	public void Stop(float fadeOutLength)
	{
		timeLeft = Mathf.Min(timeLeft, fadeOutLength);
	}

	void Update()
	{
		timeLeft -= Time.unscaledDeltaTime;
		if (timeLeft <= 0f)
			Destroy(gameObject);
	}
}
