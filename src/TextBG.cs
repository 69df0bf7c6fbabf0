/*
 * Every frame, sizes a background image to fit a UI Text, working from the font size, the text's
 * scale and either its character count or its longest line and line count.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextBG : MonoBehaviour
{
	public Image theImage;
	public Text theText;
	float initialy;
	int longestLine;
	public bool ignoreY = true;
	int yMultiplier = 1;

	void Start()
	{
		initialy = theImage.rectTransform.sizeDelta.y;
		Debug.Log("TEXTBG is being used on " + gameObject.name + ". REMOVE IT, it's slow and shit");
	}

	void Update()
	{
		float amnt = theText.text.Length;
		if(!ignoreY)
		{
			yMultiplier = CountLinesInString(theText.text);
			amnt = longestLine * 2;
		}
		// Width is fontSize × scale.x × amount × 0.55 ÷ lines, and height is fontSize × scale.y ×
		// lines. For example, font 20 at scale 1 with ten characters on one line gives 110 × 20.
		theImage.rectTransform.sizeDelta = new Vector2((theText.fontSize * theText.rectTransform.localScale.x * amnt) * .55f / yMultiplier, (theText.fontSize * theText.rectTransform.localScale.y * yMultiplier));
	}

	int CountLinesInString(string s)
	{
        int count = 1;
        int start = 0;
        int length = 0;
        int lineStart = 0;
	    // Counts lines as newline characters plus one. It also raises longestLine as a side
	    // effect, which Update reads right after the call; longestLine is never lowered.
	    while ((start = s.IndexOf('\n', start)) != -1)
        {
	        length = start - lineStart;
	        if (length > longestLine)
	            longestLine = length + 1;
	        count++;
	        start++;
	        lineStart = start;
	    }
	    length = s.Length - lineStart;
	    if (length > longestLine)
	        longestLine = length + 1;
	    return count;
	}
}
