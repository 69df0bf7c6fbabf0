// Stand-in for 2D Toolkit's tk2dSprite, tk2dSlicedSprite and tk2dClippedSprite (tk2d).
using UnityEngine;

public class tk2dSprite : tk2dBaseSprite {
}

public class tk2dSlicedSprite : tk2dBaseSprite {
	public Vector2 dimensions;

	/// <summary>
	/// Only resizes the BoxCollider from dimensions and texel size, whereas tk2d's ForceBuild also
	/// rebuilds the sliced sprite's mesh.
	/// </summary>
	public new void ForceBuild () {
		BoxCollider box = GetComponent<BoxCollider>();
		if (box != null) box.size = new Vector3(dimensions.x * CurrentSprite.texelSize.x, dimensions.y * CurrentSprite.texelSize.y, box.size.z);
	}
}

public class tk2dClippedSprite : tk2dBaseSprite {
	public Rect ClipRect = new Rect(0, 0, 1, 1);
}
