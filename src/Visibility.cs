/*
 * Holds whether the object can be seen. When the cheat flag is set, GetVisibility always reports
 * false.
 */
using UnityEngine;

public class Visibility : MonoBehaviour {

	public Health ourHealth;
	public bool VisibilityCheat = false;

	private bool Visible = true;

	public void SetVisibility (bool on) {
		Visible = on;
	}

	public bool GetVisibility () {
		if (VisibilityCheat)
			return false;
		return Visible;
	}
}
