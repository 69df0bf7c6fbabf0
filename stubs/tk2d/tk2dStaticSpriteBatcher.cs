// Stand-in for 2D Toolkit's tk2dStaticSpriteBatcher and tk2dBatchedSprite: holds the batched sprites and flags (tk2d).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dStaticSpriteBatcher : MonoBehaviour {
	[System.Flags]
	public enum Flags { None = 0, GenerateCollider = 1, FlattenDepth = 2, SortToCamera = 4 }

	public tk2dBatchedSprite[] batchedSprites;
	public Flags flags;

	public void SetFlag (Flags flag, bool value) {
		flags = value ? flags | flag : flags & ~flag;
	}

	/// <summary>
	/// Empty here, whereas tk2d's Build creates the combined mesh from batchedSprites.
	/// </summary>
	public void Build () {
	}
}

public class tk2dBatchedSprite {
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId;
	public Vector3 baseScale = Vector3.one;
	public Matrix4x4 relativeMatrix = Matrix4x4.identity;
	public Color color = Color.white;
	public tk2dBaseSprite.Anchor anchor;
	public int renderLayer;
}
