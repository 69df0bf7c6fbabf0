/*
 * Makes a GoombaBaddy halt and start its detonation animation once the player comes within 5
 * units. It stops movement, plays a sound, sets idle on track 0 and the attack on track 30, and
 * lights the bomb light.
 */
using UnityEngine;

public class BikeBot : MonoBehaviour
{
	public Ear ourEar;
	public SkeletonAnimation ourAnim;
	public GoombaBaddy thisBaddy;
	public ExplodingObject explodingObject;
	public Health ourHealth;
	public Light bombLight;
	private bool isExploding;
	public AngledFOV ourFOV;
	
	// Use this for initialization
	private void Start()
	{
	}
	
	// Update is called once per frame
	private void Update()
	{
		if (ourHealth.isDead)
		{
			return;
		}
		if (Vector3.Distance(transform.position, thisBaddy.playerHealth.myTransform.position) <= 5f && !isExploding)
		{
			DoStop();
			AudioController.Play("BikeBotBoom", transform);
			ourAnim.state.SetAnimation(0, "Idle_01", true);
			ourAnim.state.SetAnimation(30, "Attack_01", false);
			bombLight.enabled = true;
			// Latches so the sequence starts only once.
			isExploding = true;
		}
		if (isExploding)
		{
			return;
		}
	}
	
	private void DoStop()
	{
		thisBaddy.Stop();
		thisBaddy.SetBehaviour(BaddyBehaviour.Stopped);
	}
}
