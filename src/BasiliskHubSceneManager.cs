/*
 * An empty MonoBehaviour; its Start and Update do nothing.
 */
using UnityEngine;

public class BasiliskHubSceneManager : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
