/*
 * Groups a set of UI Selectables into a block that is linked to the blocks above and below it, and
 * rewrites Unity navigation so that leaving a block and coming back lands on a remembered element.
 * ResetNavigationData gathers the block's Selectables and any per-element rule components, then
 * points the neighbours' edge links at this block's default object. Each frame Update tracks the
 * last selected element inside the block. When selection moves into a neighbour, Update points
 * that neighbour's edge links back at that element, or at a manually chosen one. Select performs
 * the rewrite and skips elements whose rule forbids it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

public class NavigationControlBlock : MonoBehaviour {
	
	public NavigationControlBlock NavigateUp;
	public NavigationControlBlock NavigateDown;
	public List<Selectable> childObjects;
	public List<DontOverrideNavigation> withRules;
	/// <summary>
	/// Built from withRules and keyed by the Selectable on the same GameObject as each rule.
	/// </summary>
	public Dictionary<Selectable, DontOverrideNavigation> SelectableToRules;
	public Transform SearchRoot;
	
	public Selectable defaultObject;
		
	private Selectable lastFromThisBlock;
	
	public EventSystem events;
	public enum SelectDirection { Up, Down }
	
	public bool inThisBlock;
	
	public bool manuallySet;
	
	public Selectable manualSelectedObject;
	
	// Use this for initialization
	void Awake () {
		// With false, only the neighbours are pointed at this block's default, and this block's
		// own edge links are left as they are.
		ResetNavigationData(false);
	}
	
	public void ResetNavigationData(bool duringRuntime = true) {
		events = EventSystem.current;
		if (SearchRoot == null) {
			// With no SearchRoot the search starts at this object. Only active objects are
			// collected, so elements enabled later need another ResetNavigationData call.
			childObjects = new List<Selectable>(transform.GetComponentsInChildren<Selectable>());
			withRules = new List<DontOverrideNavigation>(transform.GetComponentsInChildren<DontOverrideNavigation>());
		} else {
			childObjects = new List<Selectable>(SearchRoot.GetComponentsInChildren<Selectable>());
			withRules = new List<DontOverrideNavigation>(SearchRoot.GetComponentsInChildren<DontOverrideNavigation>());
		}
		
		SelectableToRules = new Dictionary<Selectable, DontOverrideNavigation>();
		
		foreach (DontOverrideNavigation dnr in withRules) {
			Selectable s = dnr.GetComponent<Selectable>();
			// Each rule must sit on a GameObject that has a Selectable. A null key or the same
			// Selectable twice makes Add throw.
			SelectableToRules.Add (s, dnr);
		}
		
		// Elements of the upper block get selectOnDown set to defaultObject, and elements of the
		// lower block get selectOnUp.
		if (NavigateUp != null && defaultObject != null) {
			NavigateUp.Select(defaultObject, SelectDirection.Up);
		}
		
		if (NavigateDown != null && defaultObject != null) {
			NavigateDown.Select(defaultObject, SelectDirection.Down);
		}
		
		if (duringRuntime) {
			if (NavigateUp != null && NavigateUp.defaultObject != null) {
				Select(NavigateUp.defaultObject, SelectDirection.Down);
			}
			
			if (NavigateDown != null && NavigateDown.defaultObject != null) {
				Select(NavigateDown.defaultObject, SelectDirection.Up);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		GameObject selected = events.currentSelectedGameObject;
		if (selected == null) {
			return;
		}
		
		Selectable s = selected.GetComponent<Selectable>();
		// Remembering the selection here is what lets a return from a neighbour land on the same
		// element.
		if (s != null && childObjects.Contains(s)) {
			lastFromThisBlock = s;
			inThisBlock = true;
		} else if (inThisBlock) {
			if (NavigateUp != null && NavigateUp.Contains (s)) {
				// manuallySet chooses the element given to ChangeSelected over the last one
				// selected in this block.
				NavigateUp.Select(manuallySet ? manualSelectedObject : lastFromThisBlock, SelectDirection.Up);
			}
			
			if (NavigateDown != null && NavigateDown.Contains (s)) {
				NavigateDown.Select(manuallySet ? manualSelectedObject : lastFromThisBlock, SelectDirection.Down);
			}
			inThisBlock = false;
		} else {
			inThisBlock = false;
		}
		
	}
	
	public bool Contains(Selectable selected) {
		return selected != null && childObjects .Contains(selected);
	}
	
	/// <summary>
	/// Up means this block is the upper neighbour, so its selectOnDown links are rewritten. Down
	/// rewrites selectOnUp. Every element in childObjects is changed unless its rule exempts it.
	/// </summary>
	public void Select(Selectable selected, SelectDirection dir) {
		NavigationControlBlock otherBlock = null;
		
		if (dir == SelectDirection.Up) {
			otherBlock = NavigateDown;
		} else {
			otherBlock = NavigateUp;
		}
		
		foreach (Selectable s in childObjects) {
			if (SelectableToRules.ContainsKey(s)) {
				// Up rewrites down links, so DontOverrideDown exempts the element; Down is
				// exempted by DontOverrideUp.
				if (dir == SelectDirection.Up && SelectableToRules[s].DontOverrideDown) {
					continue;
				} else if (dir == SelectDirection.Down && SelectableToRules[s].DontOverrideUp) {
					continue;
				}
			}
			
			// Navigation is a struct, so it is copied, edited and assigned back; editing the copy
			// alone would change nothing.
			Navigation nav = s.navigation;
			
			if (dir == SelectDirection.Up) {
				nav.selectOnDown = selected;
			} else {
				nav.selectOnUp = selected;
			}
			
			s.navigation = nav;
		}
	}
	
	/// <summary>
	/// Only stores the element. It is used only while manuallySet is true.
	/// </summary>
	public void ChangeSelected(Selectable selected) {
		this.manualSelectedObject = selected;
	}
}
