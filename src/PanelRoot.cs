/*
 * Switches between child panels by name, fading the old panel out and the new one in through their
 * CanvasGroups. Awake indexes every direct child by name and hides it. ChangeTo starts both fades
 * and keeps the category toggles non-interactable until the incoming fade finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PanelRoot : MonoBehaviour {
		
	private Dictionary<string, Transform> lookup;
	
	public Transform currentPanel;
	
	public CanvasGroup CategoryToggles;

	// Use this for initialization
	void Awake () {
		lookup = new Dictionary<string, Transform>();
		
		foreach (Transform child in transform) {
			// Each child needs a CanvasGroup and a unique name; a duplicate name makes Add throw.
			lookup.Add (child.name, child);
			
			child.GetComponent<CanvasGroup>().alpha = 0;
			child.GetComponent<CanvasGroup>().interactable = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	internal void ChangeTo (string category) {
		CategoryToggles.interactable = false;
		
		if (currentPanel) {
			StartCoroutine(DisablePanel(currentPanel));
		}
	
		// An unknown category throws KeyNotFoundException after the current panel has already
		// begun fading out.
		Transform t = lookup[category];
		
		StartCoroutine(EnablePanel(t));
		
		currentPanel = t;
	}
	
	IEnumerator DisablePanel (Transform currentPanel) {
		CanvasGroup canvas = currentPanel.GetComponent<CanvasGroup>();
		
		CanvasGroup group = currentPanel.GetComponent<CanvasGroup>();
		group.interactable = false;
		
		// At 3 per second the fade-out takes about a third of a second. Interactivity is cut at
		// once, before the fade starts.
		for (float t = 1; t >= 0; t -= Time.deltaTime * 3) {
			canvas.alpha = t;
			yield return null;
		}
		canvas.alpha = 0;
	}
	
	IEnumerator EnablePanel (Transform currentPanel) {
		CanvasGroup canvas = currentPanel.GetComponent<CanvasGroup>();
		
		CanvasGroup group = currentPanel.GetComponent<CanvasGroup>();
		group.interactable = true;
		
		// At 2 per second the fade-in takes about half a second. Only then are the category
		// toggles enabled again.
		for (float t = 0; t <= 1; t += Time.deltaTime * 2) {
			canvas.alpha = t;
			yield return null;
		}
		canvas.alpha = 1;
		
		CategoryToggles.interactable = true;
	}
}
