// Stand-in for spine-unity's SkeletonAnimation: builds the skeleton and animation state from Resources/Spine/<skeletonName>.json and advances them each frame (Spine).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SkeletonAnimation : MonoBehaviour {
	public string skeletonName;
	public string AnimationName;
	public bool loop;
	public float timeScale = 1;
	[System.NonSerialized] Spine.Skeleton _skeleton;
	[System.NonSerialized] Spine.AnimationState _state;

	public Spine.Skeleton skeleton { get { if (_skeleton == null) Initialize(); return _skeleton; } }
	public Spine.AnimationState state { get { if (_state == null) Initialize(); return _state; } }

	public void Initialize () {
		Spine.SkeletonData data = Spine.SkeletonData.Load(skeletonName);
		_skeleton = new Spine.Skeleton(data);
		_state = new Spine.AnimationState(data);
		if (!string.IsNullOrEmpty(AnimationName)) _state.SetAnimation(0, AnimationName, loop);
	}

	/// <summary>
	/// No mesh is built for the MeshRenderer here, unlike spine-unity, which draws the skeleton
	/// each frame.
	/// </summary>
	void Update () {
		state.Update(Time.deltaTime * timeScale);
		skeleton.UpdateWorldTransform();
	}
}
