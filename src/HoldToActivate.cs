/*
 * Implements a hold-to-use prompt. While the player is inside the trigger and holds Action,
 * progress builds for about one second. At that point it sends HoldToActivateComplete to
 * ObjectToTell, once per hold. The prompt text can show the Action binding, with gamepad buttons
 * turned into readable labels.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoldToActivate : MonoBehaviour
{
	private bool ContainsPlayer;
	public CanvasGroup ourCanvasGroup;
	private float holdAmount;
	public Image ProgressBar;
	public GameObject ObjectToTell;
	
	public Text ourText;
	
	public HubManager hubManager;
	public bool keyHint;
	public string initialText;
	
	void Start()
	{
		if (ourText != null){
			initialText = ourText.text;
		}
	}
	
	void Update()
	{
		if (keyHint && ourText != null){
			string t = cInput.GetText("Action");
			// When any joystick is connected, the hint shows the second binding of Action, mapped
			// through GetHumanGamepadText.
			if (Input.GetJoystickNames().Length > 0){
				t = GetHumanGamepadText(cInput.GetText("Action", 2));
			}
			ourText.text = "> HOLD " + t + "\n" + initialText;
		}
		if (ContainsPlayer && cInput.GetButton("Action")){
			// Progress grows by deltaTime, so it takes one second of holding to reach 1.
			holdAmount += 1f * Time.deltaTime;
		}
		else {
			ourCanvasGroup.alpha = 0f;
			holdAmount = 0f;
			// Clearing told here lets the next full hold fire again once the button is let go or
			// the player leaves.
			told = false;
		}
		// This overrides the alpha set above, so the prompt is visible whenever the player is
		// inside the trigger, held or not.
		if (ContainsPlayer){
			ourCanvasGroup.alpha = 1f;
		}
		else {
			ourCanvasGroup.alpha = 0f;
		}
		if (hubManager != null){
			// The prompt is hidden while any hub UI is open.
			if (hubManager.GetIsUIOpen()){
				ourCanvasGroup.alpha = 0f;
			}
		}
		if (cInput.GetButtonUp("Action")){
			holdAmount = 0f;
		}
		// The told flag stops the message being sent every frame while the button stays held past
		// one second.
		if (holdAmount >= 1f && !told){
			// DontRequireReceiver means a target without the method just ignores the message.
			ObjectToTell.SendMessage("HoldToActivateComplete", SendMessageOptions.DontRequireReceiver);
			ourCanvasGroup.alpha = 0f;
			told = true;
		}
		ProgressBar.fillAmount = holdAmount;
	}
	
	private bool told;
	
	void OnTriggerEnter(Collider other){
		if (other.gameObject.CompareTag("Player")){
			ContainsPlayer = true;
		}
	}
	
	void OnTriggerExit(Collider other){
		if (other.gameObject.CompareTag("Player")){
			ContainsPlayer = false;
		}
	}
	
	private string GetHumanGamepadText(string ourButton){
		// Checks go by the end of the binding text, covering both the ButtonN style and the two
		// axis-3 spellings.
		if (ourButton.EndsWith("Button0")){
			return "[A]";
		}
		if (ourButton.EndsWith("Button1")){
			return "[B]";
		}
		if (ourButton.EndsWith("Button2")){
			return "[X]";
		}
		if (ourButton.EndsWith("Button3")){
			return "[Y]";
		}
		if (ourButton.EndsWith("Button4")){
			return "[LB]";
		}
		if (ourButton.EndsWith("Button5")){
			return "[RB]";
		}
		if (ourButton.EndsWith("Button6")){
			return "[Back]";
		}
		if (ourButton.EndsWith("Button7")){
			return "[Start]";
		}
		if (ourButton.EndsWith("Button8")){
			return "[L3]";
		}
		if (ourButton.EndsWith("Button9")){
			return "[R3]";
		}
		if (ourButton.EndsWith("Axis3Negative")){
			return "[Right Trigger]";
		}
		if (ourButton.EndsWith("Axis3Positive")){
			return "[Left Trigger]";
		}
		if (ourButton.EndsWith("Axis 3-")){
			return "[Right Trigger]";
		}
		if (ourButton.EndsWith("Axis 3+")){
			return "[Left Trigger]";
		}
		return "[UNKNOWN INPUT]";
	}
	
}
