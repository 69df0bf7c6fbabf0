/*
 * Fills the shared input state from cInput each frame, unless the character's input is overridden
 * or not under player control. Joystick axes 6 and 7 can then force the stick to full ±1.
 */
using UnityEngine;

public class PlayerInputControler : BaseCharacterInputControler {

	float mouseAimAngle;
	public float Sensitivity = 2f;
	public float mouseXAccumilator;
	public float xVel;

	void Start(){
	}

	public override void UpdateInput ()
	{
		if (characterControler.inputOverridden) 
			return;

		if (!characterControler.underPlayerControl)
			return;

		JumpHeld = cInput.GetKey("Jump");

		MovementStick = new Vector2(cInput.GetAxisRaw("PadHorizontal"),cInput.GetAxisRaw("PadVertical"));

		// These checks run after the pad read and win over it. For example, axis 6 beyond the
		// deadzone turns a stick x of 0.3 into 1, and a later check on the same axis overwrites an
		// earlier one.
		if (Input.GetAxis ("Joy1 Axis 6") < (-1) * characterControler.playerData.systemData.systemDataSettings.Deadzone) {
			MovementStick.x = -1;
		}
		
		if (Input.GetAxis ("Joy1 Axis 6") > (1) * characterControler.playerData.systemData.systemDataSettings.Deadzone) {
			MovementStick.x = 1;
		}
		
		if (Input.GetAxis ("Joy1 Axis 7") < (-1) * characterControler.playerData.systemData.systemDataSettings.Deadzone) {
			MovementStick.y = -1;
		}
		
		if (Input.GetAxis ("Joy1 Axis 7") > (1) * characterControler.playerData.systemData.systemDataSettings.Deadzone) {
			MovementStick.y = 1;
		}
	}
}
