using UnityEngine;
using UnityEngine.UI;

public class RawImageTextureScroll : MonoBehaviour {
	public Vector2 scrollSpeed;
	public RawImage theRawImage;
	public Vector2 offset;
	public bool IgnoreTimeScale;
	public float ResetPosTo = -1;
	
	void Awake () {
		theRawImage.uvRect = new Rect(offset.x, offset.y, 1f, 1f);
	}
	
	void Update () {
		
		// The position our uv rect should be at
		offset += scrollSpeed * (IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);

		// Set up a rect to scroll
		theRawImage.uvRect = new Rect(offset.x, offset.y, 1f, 1f);
		if(offset.y > 0.5f)
		{
			offset.y = ResetPosTo;
		}
	}
}
