/*
 * Header of a skill chain, holding the scrollbar value that brings the chain into view. Start
 * takes the horizontal scrollbar of the enclosing ScrollRect. A click reports the item to
 * SkillUIManager and scrolls there, unless the mouse is over the orb or focus is being forced.
 * Hovering selects the orb through the EventSystem.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillOrb : MonoBehaviour {
	
	public float scrollValue;
	public Item skillItem;
	public Selectable Selectable;
	
	public Scrollbar scrollbar;
	
	public Color unselectedColour;
	public Color selectedColour;
	public Image theImage;
	
	private bool wasMouseOver;

	// Use this for initialization
	void Start () {
		// Throws if no parent has a ScrollRect.
		ScrollRect rect = transform.GetComponentInParent<ScrollRect>();
		scrollbar = rect.horizontalScrollbar;
	}
	
	public void OnClick() {		
		SkillUIManager.Instance.OnSelectSkillCharm(skillItem);
		
		if (!wasMouseOver && !SkillUIManager.Instance.isForceingFocus) {
			StartCoroutine(Scroll());
		}

		wasMouseOver = false;
	}
	
	public void OnMouseOver() {
		wasMouseOver = true;
		EventSystem.current.SetSelectedGameObject(gameObject);
	}
	
	public void OnMouseExit() {
		wasMouseOver = false;
	}
	
	public IEnumerator Scroll() {
		
		bool isDone = false;
		float time = 0;
		float from = scrollbar.value;
		
		while (!isDone) {
			// Mathf.Lerp clamps time at 1, so the last step lands exactly on scrollValue. Going
			// from 0.2 to 0.6, the value is 0.4 when time reaches 0.5.
			time += Time.deltaTime * 8f;
			
			scrollbar.value = Mathf.Lerp(from,scrollValue, time);
			if (time >= 1 || (EventSystem.current.currentSelectedGameObject != Selectable.gameObject)) {
				isDone = true;
			}
			yield return null;
		}
	}
}
