/*
 * Keeps one InputManager and registers the game's named keys and axes with cInput once per run.
 * Instance creates a GameObject on demand. Start destroys any other manager and, through the
 * static HasStarted flag, sets bindings only the first time. Update copies the raw D-pad axes into
 * DpadX and DpadY each frame for other code to read.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	private static bool HasStarted;
	
	private static InputManager instance;
	
	public float DpadX, DpadY;
	
	public static InputManager Instance
	{
		get
		{
			// Creating the manager here assigns instance before the new object's Start runs, so
			// that Start finds itself as the instance and carries on.
			if (instance == null)
			{
				GameObject go = new GameObject("0 InputManager");
				instance = go.AddComponent<InputManager>();
			}
			
			return instance;
		}
	}
	
	void Update()
	{
		DpadX = Input.GetAxisRaw("DPadHorizontal");
		DpadY = Input.GetAxisRaw("DPadVertical");
	}

	// Use this for initialization
	void Start ()
	{
		// Any manager other than the current instance removes itself, so only one reads the D-pad.
		if (instance != null && instance != this)
		{
			DontDestroyOnLoad(gameObject);
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		
		// HasStarted is static, so bindings are set once per run even if the instance is later
		// replaced.
		if (HasStarted) return;
		HasStarted = true;
		
		// Duplicates are needed because several actions share keys: A drives Left and
		// CategoryLeft, and Joystick1Button4 drives Sneak, CategoryLeft and LB.
		cInput.allowDuplicates = true;

		cInput.SetKey("Left","A","Joy1 Axis 1-");
		cInput.SetKey("Right","D","Joy1 Axis 1+");
		cInput.SetKey("Up","W","Joy1 Axis 2-");
		cInput.SetKey("Down","S","Joy1 Axis 2+");
		// Each axis names its negative action first and its positive action second, as with
		// Left/Right and Down/Up.
		cInput.SetAxis("PadHorizontal", "Left", "Right");
		cInput.SetAxis("PadVertical", "Down", "Up");
		cInput.deadzone = 0.9f;

		cInput.SetKey("Action", "B","Joystick1Button3");
		cInput.SetKey("Jump", "Space", "Joystick1Button0");
		cInput.SetKey("Sneak", "LeftShift", "Joystick1Button4");
		cInput.SetKey("Attack", "M", "Joystick1Button2");
		cInput.SetKey("CategoryLeft", "A", "Joystick1Button4");
		cInput.SetKey("CategoryRight", "D", "Joystick1Button5");

		cInput.SetKey("Debug", "F12");
		cInput.SetKey("Tools", "N", "Joy1 Axis 3-");
		cInput.SetKey("ToolsAlt", "Joy1 Axis 3+");
		cInput.SetKey("UseTool", "V", "Joystick1Button1");
		cInput.SetKey("UseTeleportTool", "Joystick1Button9", "Joystick1Button9");
		
		cInput.SetKey("Escape", "Escape", "Joystick1Button1");
		cInput.SetKey("GamepadStart", "Joystick1Button7");
		cInput.SetKey("Pause", "Escape", "Joystick1Button7");
		cInput.SetKey("Inventory", "F1");
		cInput.SetKey("Back", "Escape");
		
		cInput.SetKey("QuickSkip", "Period");
		cInput.SetKey("RT", "Joy1 Axis 3-");
		cInput.SetKey("LT", "Joy1 Axis 3+");
		cInput.SetKey("RB", "Joystick1Button5");
		cInput.SetKey("LB", "Joystick1Button4");
		
		// Menu Stuff
		cInput.SetKey("MenuSelect", "Return", "Joystick1Button0");
		cInput.SetKey("joypad_B", "Joystick1Button1");
		cInput.SetKey("MenuUp", "UpArrow", "Joy1 Axis 7+");
		cInput.SetKey("MenuDown", "DownArrow", "Joy1 Axis 7-");
		cInput.SetKey("MenuLeft", "LeftArrow", "Joy1 Axis 6-");
		cInput.SetKey("MenuRight", "RightArrow", "Joy1 Axis 6+");

		cInput.ForbidKey(KeyCode.Joystick1Button6);
		cInput.ForbidKey(KeyCode.Joystick1Button7);
		cInput.ForbidKey(KeyCode.Joystick1Button8);
		cInput.ForbidKey(KeyCode.Joystick1Button9);
		
		cInput.SetKey("UICategoryLeft", Keys.Xbox1BumperLeft);
		cInput.SetKey("UICategoryRight", Keys.Xbox1BumperRight);
		cInput.SetKey("UISelect", Keys.Xbox1A);
		cInput.SetKey("UICancel", Keys.Xbox1B, Keys.Xbox1Back);
		
		cInput.SetKey("UINavLeft", Keys.Xbox1LStickLeft, Keys.Xbox1DPadLeft);
		cInput.SetKey("UINavRight", Keys.Xbox1LStickRight, Keys.Xbox1DPadRight);
		// Same negative-then-positive order for the UI navigation axes.
		cInput.SetAxis("UINavHorizontal", "UINavLeft", "UINavRight");
		cInput.SetKey("UINavUp", Keys.Xbox1LStickUp, Keys.Xbox1DPadUp);
		cInput.SetKey("UINavDown", Keys.Xbox1LStickDown, Keys.Xbox1DPadDown);
		cInput.SetAxis("UINavVertical", "UINavDown", "UINavUp");
	}
}
