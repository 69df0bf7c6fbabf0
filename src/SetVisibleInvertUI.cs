/*
 * Shows its GameObject when passed false and hides it when passed true.
 */
using UnityEngine;

public class SetVisibleInvertUI : MonoBehaviour
{
	public void SetVisible (bool toggle)
	{
		gameObject.SetActive(!toggle);
	}
}
