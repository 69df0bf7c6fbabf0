/*
 * Each frame, rebuilds ourText as one block character per character of textToApe, so it forms a
 * solid bar of the same length.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_textBG : MonoBehaviour
{
	public Text ourText;
	public Text textToApe;

	void Start ()
	{
	
	}

	void Update ()
	{
		ourText.text = string.Empty;
		for(int i = 0; i < textToApe.text.Length; i++)
		{
			ourText.text += "█";
		}
	}
}
