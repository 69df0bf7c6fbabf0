/*
 * At Start, moves this object under the descendant of theRoot whose name is childName.
 */
using UnityEngine;

public class SetAsChildOf : MonoBehaviour {

	public  Transform theRoot;
	public string childName;
	// Use this for initialization
	void Start () {
		transform.parent = theRoot.FindInChildren(childName);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
