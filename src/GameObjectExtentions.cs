/*
 * Extension methods for GameObject: a recursive layer assignment, and an upward search of the
 * parent chain for the nearest tagged object.
 */
using UnityEngine;

public static class GameObjectExtentions
{
	public static void SetLayerRecursive(this GameObject o, int layer)
	{
	    int oldLayer = o.layer;
	    o.layer = layer;
	    foreach(Transform t in o.transform)
		{
	        // A child already on a different layer is skipped, and so is its whole subtree.
	        if(t.gameObject.layer == oldLayer)
	            SetLayerRecursive(t.gameObject, layer);
		}
	}

	public static GameObject FindParentWithTag( this GameObject obj, string tag, bool incluedSelf = false) {
		Transform t;

		if(incluedSelf){
			t = obj.transform;
		} else {
			t = obj.transform.parent;
		}

		while (t != null) {
			if (t.tag == tag) {
				return t.gameObject;
			} else {
				t = t.transform.parent;				
			}
		}

		return null;
    }

}
