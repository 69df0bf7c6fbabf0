/*
 * Extension methods for searching Transform hierarchies: a name search among descendants, a
 * depth-first collection of every descendant that also works under inactive objects, and a search
 * for a component from this object upward.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public static class TransformExtentions {

	public static Transform FindInChildren(this Transform t, string name){

		// An inactive object's descendants are gathered by walking the hierarchy by hand. The
		// active branch uses GetComponentsInChildren, whose results include t itself, so only that
		// branch can return t.
		if(!t.gameObject.activeInHierarchy){

			var array = t.GetArrayOfAllChildrenWhilstInactive();

			foreach(Transform tt in array)
			{
				if(tt.name == name){
					return tt;
				}
			}

		}else{
			var children = t.GetComponentsInChildren<Transform>();

			foreach(Transform tt in children)
			{
				if(tt.name == name){
					return tt;
				}
			}
		}
		return null;
	}


	public static Transform[] GetArrayOfAllChildrenWhilstInactive(this Transform t){

		var list = t.GetListOfAllChildrenWhilstInactive();

		return list.ToArray();
	}

	public static List<Transform> GetListOfAllChildrenWhilstInactive(this Transform t, List<Transform> list = null){
		if(list == null)
		{
			list = new List<Transform>();
		}
		// Each child is added before its own descendants, which gives pre-order. The same list is
		// passed down so that one list collects everything.
		foreach(Transform child in t){
			list.Add(child);
			child.GetListOfAllChildrenWhilstInactive(list);
		}

		return list;
	}

	public static T FindComponentInParents<T> (this Transform transform) where T : Component
	{
		// The search starts on this transform, so a component on the object itself wins over one
		// on a parent.
		Transform t = transform;

		while (t != null)
		{
			T tc = t.GetComponent<T>();
			
			if (tc != null)
			{
				return tc;
			}
			
			t = t.parent;
		}
		
		return null;
	}

}
