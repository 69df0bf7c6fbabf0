/*
 * Picks background music for the level returned by PlayerData.GetLevel. Start loads a calm clip
 * and its matching alarm clip from that level's folder, and any level outside 1 to 5 uses the
 * Level0 folder. PlayMusic and StopMusic start and pause the source, and SetAlarmedMusic swaps to
 * the alarm clip at the same play position, which Update then fades up over the following frames.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
    public PlayerData playerData;
    public AudioSource musicPlayer;
    public AudioClip ourAlarmMusic;
    /// <summary>
    /// Number of numbered calm and alarm pairs in each level folder; the track number is drawn from
    /// 1 to this count.
    /// </summary>
    public int SecLevel0TrackCount = 1;
    public int SecLevel1TrackCount = 1;
    public int SecLevel2TrackCount = 1;
    public int SecLevel3TrackCount = 1;
    public int SecLevel4TrackCount = 1;
    public int SecLevel5TrackCount = 1;

    bool fadeUpAlarmVolume = false;
    float fadeUpAlarmVolumeTo = 1f;

	// Use this for initialization
	void Start () {
        string TrackNamesFolder = "";
        int TrackNameNum = 0;
        if (playerData.GetLevel() == 1) // SecLevel1 
        {
            TrackNamesFolder = "Audio/Music/Level1";
            TrackNameNum = 1;
            
        }
        else if (playerData.GetLevel() == 2) // SecLevel2 
        {
            TrackNamesFolder = "Audio/Music/Level2";
            TrackNameNum = 2;
        }
        else if (playerData.GetLevel() == 3) // SecLevel3 
        {
            TrackNamesFolder = "Audio/Music/Level3";
            TrackNameNum = 3;
        }
        else if (playerData.GetLevel() == 4) // SecLevel4 
        {
            TrackNamesFolder = "Audio/Music/Level4";
            TrackNameNum = 4;
        }
        else if (playerData.GetLevel() == 5) // SecLevel5 
        {
            TrackNamesFolder = "Audio/Music/Level5";
            TrackNameNum = 5;
        }
        else
        {
            TrackNamesFolder = "Audio/Music/Level0";
            TrackNameNum = 0;
        }
        // A level outside 0 to 5 keeps a count of 1 here, not SecLevel0TrackCount, even though it
        // loads from the Level0 folder.
        int trackCount = 1;
        switch (playerData.GetLevel())
        {
          case (0): trackCount = SecLevel0TrackCount; break;
          case (1): trackCount = SecLevel1TrackCount; break;
          case (2): trackCount = SecLevel2TrackCount; break;
          case (3): trackCount = SecLevel3TrackCount; break;
          case (4): trackCount = SecLevel4TrackCount; break;
          case (5): trackCount = SecLevel5TrackCount; break;
        } 
        int trackChoice = Random.Range(1, trackCount + 1 );
        // Example: level 2 with trackChoice 2 loads Audio/Music/Level2/2_Calm_2 and
        // Audio/Music/Level2/2_Alarm_2; sharing trackChoice keeps the pair matched.
        musicPlayer.clip = Resources.Load(TrackNamesFolder + "/" + TrackNameNum + "_Calm_" + trackChoice ) as AudioClip;        
        ourAlarmMusic = Resources.Load( TrackNamesFolder + "/" + TrackNameNum + "_Alarm_" + trackChoice) as AudioClip;
	
	}

	// audiosource plays
	public void PlayMusic () {
		musicPlayer.Play();
	}

	public void StopMusic () {
		musicPlayer.Pause();
	}

	/// <summary>
	/// Carries the play position over so the alarm version picks up where the calm one was, then
	/// starts it silent so Update can fade it up to the volume the source had.
	/// </summary>
	public void SetAlarmedMusic () {
        float oldtime = musicPlayer.time;
		musicPlayer.clip = ourAlarmMusic;
        musicPlayer.time = oldtime;
		musicPlayer.Play ();
        // The current volume is saved as the fade target before being zeroed.
        fadeUpAlarmVolumeTo = musicPlayer.volume;
        musicPlayer.volume = 0f;
		fadeUpAlarmVolume = true;
	}


	// Update is called once per frame
	void Update () {
        if (fadeUpAlarmVolume)
        {
            // Each frame closes 35% of the remaining gap; toward a target of 1 the volume goes 0,
            // 0.35, 0.58, 0.73 and so on.
            musicPlayer.volume = Mathf.Lerp(musicPlayer.volume, fadeUpAlarmVolumeTo, 0.35f);
            if (musicPlayer.volume >= fadeUpAlarmVolumeTo)
            {
                fadeUpAlarmVolume = false;
            }
        }
	}
}
