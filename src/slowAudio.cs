using UnityEngine;

public class slowAudio : MonoBehaviour {

    public float audioPitch;
    void Start()
    {
        audioPitch = audio.pitch;
    }
    

    // Update is called once per frame
    void Update () {
        audio.pitch = audioPitch * Time.timeScale;
	}    
    void OnDestroy()
    {
        audio.pitch = 1; // ensure that sounds with TimeIsSlowed are reset to normal when this destroys
    }
    public void Play()
    {
        audio.Play();
    }
    public void Stop()
    {
        audio.Stop();
    }
}
