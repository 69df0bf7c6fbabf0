// Stand-in for Unity's AudioSource, AudioClip and AudioListener (engine): playback state kept in scaled time; no sound.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		float volumeValue = 1f, position, startedAt;
		bool playing, paused;

		public AudioClip clip { get; set; }
		public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public float maxDistance { get; set; } = 500f;

		/// <summary>
		/// Elapsed play time ignores pitch, whereas Unity plays a clip faster or slower as pitch
		/// changes.
		/// </summary>
		float Played { get { return Time.time - startedAt; } }
		float ClipLength { get { return clip != null ? clip.length : 0f; } }

		public bool isPlaying { get { return playing && !paused && clip != null && (loop || Played < ClipLength); } }
		public float time
		{
			get
			{
				if (!playing || paused) return position;
				if (loop && ClipLength > 0f) return Played % ClipLength;
				return Mathf.Min(Played, ClipLength);
			}
			set
			{
				position = value;
				startedAt = Time.time - value;
			}
		}

		public void Play()
		{
			if (playing && !paused) position = 0f;
			startedAt = Time.time - position;
			playing = true;
			paused = false;
		}
		public void Pause()
		{
			if (!playing || paused) return;
			position = time;
			paused = true;
		}
		public void Stop()
		{
			playing = paused = false;
			position = 0f;
		}
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}
}
