/*
 * Spins named wheel bones on a baddy's skeleton each LateUpdate according to its behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class WheeledBaddy : MonoBehaviour {

	public Baddy thisBaddy;

	public SkeletonAnimation skeletonAnim;

	public List<string> WheelBoneNames;
	List<Spine.Bone> WheelBones;

	float WheelSpeed = 200.0f;

	public float direction = 1f;

	void Start () {

		WheelBones = new List<Spine.Bone>();
		foreach(string names in WheelBoneNames) {
			WheelBones.Add(skeletonAnim.skeleton.FindBone(names));
		}
	}

	void LateUpdate () {

		if( thisBaddy.GetBehaviour() == BaddyBehaviour.Walking) {
			foreach(Spine.Bone w in WheelBones) {
				// Walking spins at 200 degrees per second times direction; running triples that,
				// and a dead baddy has every wheel reset to zero.
				w.rotation -= WheelSpeed * Time.deltaTime * direction;
			}
		}

		if( thisBaddy.GetBehaviour() == BaddyBehaviour.Running) {
			foreach(Spine.Bone w in WheelBones) {
				w.rotation -= WheelSpeed * 3f * Time.deltaTime * direction;
			}
		}


		if( thisBaddy.GetBehaviour() == BaddyBehaviour.Dead) {
			foreach(Spine.Bone w in WheelBones) {
				w.rotation = 0f;
			}
		}
	}
}
