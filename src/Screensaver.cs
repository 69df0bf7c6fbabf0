/*
 * Bounces a UI element around inside its parent rectangle. Two frames after start it fetches both
 * RectTransforms. On each fixed step it tests the next X move and the next Y move separately
 * against the parent's screen rectangle, and reverses whichever axis would leave it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Screensaver : MonoBehaviour {

	private bool init;
	public RectTransform rect;
	public RectTransform parentRect;
	
	public Vector2 Move = new Vector2(3,2);
	
	// Use this for initialization
	IEnumerator Start () {
		// FixedUpdate does nothing until these two frames pass and the transforms are fetched.
		yield return null;
		yield return null;
		init = true;
		Transform parent = transform.parent;
		
		rect = GetComponent<RectTransform>();
		parentRect = parent.GetComponent<RectTransform>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {	
		if (!init) return;

		Camera c = Camera.main;
		// Move is in the element's local axes; TransformDirection turns it into a world offset.
		// With Move (3,2), a step past the right edge makes x -3 while y stays 2.
		Vector3 moveX = rect.TransformDirection(new Vector3(Move.x, 0, 0));

		if (!RectTransformUtility.RectangleContainsScreenPoint(parentRect, RectTransformUtility.WorldToScreenPoint(c, rect.position + moveX), c)) {
			Move.x = -Move.x;
		}
		
		Vector3 moveY = rect.TransformDirection(new Vector3(0, Move.y, 0));
		if (!RectTransformUtility.RectangleContainsScreenPoint(parentRect, RectTransformUtility.WorldToScreenPoint(c, rect.position + moveY), c)) {
			Move.y = -Move.y;
		}
		
		Vector3 final = rect.TransformDirection(Move);
		
		rect.position += final;
	}
}
