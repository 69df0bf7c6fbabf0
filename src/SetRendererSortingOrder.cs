/*
 * Applies sortingOrder to the renderer once in Start; later edits to the field are ignored.
 */
using UnityEngine;

public class SetRendererSortingOrder : MonoBehaviour {
	public int sortingOrder;

	void Start () 
	{
		renderer.sortingOrder = sortingOrder;
	}
}
