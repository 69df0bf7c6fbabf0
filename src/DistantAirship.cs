/*
 * Starts four looping skeleton animations on tracks 0 to 3 so the idle, propellers, cogs and flag
 * play together.
 */
using UnityEngine;

public class DistantAirship : MonoBehaviour {
    public SkeletonAnimation ourAnim;

    void Start() {
        ourAnim.state.SetAnimation(0, "Idle_01", true);
        ourAnim.state.SetAnimation(1, "Propellors_01", true);
        ourAnim.state.SetAnimation(2, "Cogs_01", true);
        ourAnim.state.SetAnimation(3, "Flag_01", true);
    }


    void Update() {
    }
}
