/*
 * In Start, sets AnimToPlay once on the chosen track, looping when doLoop is true.
 */
using UnityEngine;

public class PlayAnimOnStart : MonoBehaviour
{
	public SkeletonAnimation theAnim;
	public string AnimToPlay;
	public int Track;
	public bool doLoop;

	void Start ()
	{
		theAnim.state.SetAnimation(Track, AnimToPlay, doLoop);
	}
}
