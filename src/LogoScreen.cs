/*
 * Update eases the background tint toward a pale red and the stars toward half alpha. DoGlitch
 * waits 7 seconds, then ramps the glitch effect until its intensity passes 0.8. At that point it
 * swaps the logo for the twitter canvas and resets the glitch. After 3 more seconds it ramps the
 * glitch past 0.8 again and ends there.
 */
using UnityEngine;
using System.Collections;

public class LogoScreen : MonoBehaviour {
	public tk2dSprite bg_sprite;
	public tk2dSprite stars;
	private Vector3 bg_vel;
	private float starVel;
	int Phase = 1;
	private float glitchVel;
	public GlitchEffect glitch;
	public CanvasGroup TheLogo;
	public CanvasGroup twitterCanvas;

	// Use this for initialization
	void Start () 
	{
		StartCoroutine("DoGlitch");
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 col = new Vector3(bg_sprite.color.r, bg_sprite.color.g, bg_sprite.color.b);
		col = Vector3.SmoothDamp(col, new Vector3(1f, 0.8f, 0.8f), ref bg_vel, 6);
		bg_sprite.color = new Color(col.x, col.y,col.z,1);

		Color starcol = stars.color;
		starcol.a = Mathf.SmoothDamp(starcol.a, 0.5f, ref starVel, 6);
		stars.color = starcol;
	}

	IEnumerator DoGlitch()
	{
		yield return new WaitForSeconds(7);
		glitch.enabled = true;
		while(Phase == 1)
		{
			glitch.intensity = Mathf.SmoothDamp(glitch.intensity, 1, ref glitchVel, 2);
			if(glitch.intensity > 0.8f)
			{
				
				twitterCanvas.alpha = 1;
				twitterCanvas.GetComponent<LerpLocalPosition>().enabled = true;
				TheLogo.alpha = 0;
				TheLogo.GetComponent<FadeCanvasAlpha>().Stop();
				glitch.intensity = 0;
				Phase = 2;
			}
			yield return null;
		}

		yield return new WaitForSeconds(3);
		while(Phase == 2)
		{
			glitch.intensity = Mathf.SmoothDamp(glitch.intensity, 1, ref glitchVel, 2);
			if(glitch.intensity > 0.8f)
			{
				Phase = 3;
			}
			yield return null;
		}
	}
}
