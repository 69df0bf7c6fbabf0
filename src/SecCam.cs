/*
 * Puts a security camera into its disabled state: vision off and looping disabled animation.
 */
using UnityEngine;

public class SecCam : MonoBehaviour {

	public SecCamFOV ourFOV;

	public bool isDisabled = false;

	public SkeletonAnimation ouranim;

	public void Disable(bool on)
	{
		isDisabled = true;

		ourFOV.IsEnabled = false;

		ouranim.state.SetAnimation(0, "Disabled_01", true);
	}
}
