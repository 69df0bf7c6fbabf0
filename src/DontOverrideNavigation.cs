/*
 * Marks a Selectable whose up or down navigation NavigationControlBlock must leave alone.
 */
using UnityEngine;

public class DontOverrideNavigation : MonoBehaviour
{
	public bool DontOverrideUp;
	public bool DontOverrideDown;
}
