using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class HighlighterGUI : MonoBehaviour {
	
	// The parent which moves around the GUI
	public RectTransform HackHighlighter;

	// The child for the hack highlighter
	public Image HackHighlighterImage;
	public Text HackHighlighterText;
	
	// The child for the hackProgress
	public Image HackProgressImage;
	
	public Image ProgressBarImage;
	
	public Text HackingText;
	
	public Image BadSectorImage;
	public Text BadSectorText;
	public Text BadSectorHackReplacement;
	
	public Image TutorialLabel;
	public Text TutorialText;
	
	// The group for all the hackprogress stuff so its easily enabled/disabled
	public CanvasGroup hackProgressGroup;
	
	public GUIBlipDestroy HackHighlighterBlipOut;
	public GUIBlipDestroy HackProgressBlipOut;
		
	private bool altSectorCol = true;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator BadSectorAlt() {
		while ( altSectorCol ) {
			
			BadSectorImage.color = BadSectorImage.color == Color.white ? Color.red : Color.white;
			BadSectorText.color = BadSectorText.color == Color.white ? Color.red : Color.white;
			
			yield return new WaitForSeconds(0.5f);
		}
	}
}
