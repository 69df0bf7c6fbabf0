/*
 * Holds a list entry's background image, its text and its index in the list, for other code to
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIElement : MonoBehaviour
{
	public Image bgImage;
	public Text theText;
	public int positionInList;

	void Start()
	{
		
	}

	void Update()
	{
		
	}
}
