/*
 * Holds the inspector references for the bot-confuse overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class BotConfuseGUI : MonoBehaviour
{
	public Image BGimage;
	public Text RunBotConfuseText;
	public Text ConfusedText;
	public Image ProgressBar;
	public CanvasGroup canvasGroup;
	public GlitchSize confusedGlitch;
}
