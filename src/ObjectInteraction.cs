/*
 * Lets the player hack nearby objects and operate doors, and runs the bad-sector minigame during a
 * hack. Each unpaused, non-sneaking frame, Update mirrors the sensor to the facing side and, when
 * grounded, calls Interact. Interact ends a hack when Action is released, toggles a door when it
 * is pressed, or picks the first hackable object in the sensor, shows its highlight and starts the
 * hack. While the target is being hacked, HandleHacking raises HackPercent and now and then
 * demands a direction, and wrong input on a security station, mine or laser sets it off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObjectInteraction : MonoBehaviour {
	
	public 	Sensor 	sensor;
	public 	SolviLiaCharacterController characterController;
	
	private float initialSensorOffset = 0f;
	
	public LayerMask mask;
	
	public LayerMask BlockAttackMask;
	
	private bool	 	isInBadSector = false;
	private float 	ChanceOfBadSector = 0.2f;
	private string	BadSectorKey = "Up";
	
	private HackableObject 	theHackableObject;
	private HighlighterGUI	highlighterGUI;
	
	private int HackSkillUpgrade = 0;
	private int HackSpeedUpgrade = 0;
	public int HackAptitudeUpgrade = 0;
	private int HackAptitudeBonus = 0;
	
	public float hackSpeedMultiplier;
	
	/// <summary>
	/// Caches GetComponent&lt;HackableObject&gt; per sensed object, including null results, so each
	/// object is looked up once.
	/// </summary>
	Dictionary<GameObject, HackableObject> goToHack = new Dictionary<GameObject, HackableObject>(); 
	
	private bool	HackDisplayed = false;
	private bool 	displayingHackProgress = false;
	
	/// <summary>
	/// Set false when a bad sector starts and true once the stick rests inside the deadzone, so a
	/// stick already tilted cannot answer it.
	/// </summary>
	private bool 	GamePadHasBeenZeroSinceBadSector = false;
	
	/// <summary>
	/// Starting a hack needs Action held with this true; it is cleared when a hack starts and set
	/// again only when Action is released, giving one hack start per press.
	/// </summary>
	public bool		hasLiftedAction = true;

	public Rigidbody myRigidbody;
	public Transform myTransform;
	
	/// <summary>
	/// Seconds left before another bad sector may roll; set to 1 when one starts and counted down
	/// only while none is showing.
	/// </summary>
	private	float	BadSectorFrameRateTest = 0f;
	
	// Use this for initialization
	void Start () {
	
		initialSensorOffset = sensor.myTransform.localPosition.x;
		
		// highlighterGUI is only looked up in Map_01; elsewhere it stays null and both Display
		// methods return at once.
		if(Application.loadedLevelName == "Map_01")
		{		
			highlighterGUI = GameObject.Find("_Highlighter").GetComponent<HighlighterGUI>();
		}
		
		PlayerData playerData = characterController.playerData;
		
		HackSkillUpgrade = playerData.GetUpgradeLevel("HackSkill");
		HackSpeedUpgrade = playerData.GetUpgradeLevel("HackSpeed");
		HackAptitudeUpgrade = playerData.GetUpgradeLevel("HackAptitude");
		
		// Maps the HackSpeed level through Maths.GetFloatAsBetween with the ranges 0–3 and 0.75–2;
		// HandleHacking multiplies the hack rate by the result.
		hackSpeedMultiplier = Maths.GetFloatAsBetween(HackSpeedUpgrade, 0f, 3f, 0.75f, 2f);
	}
	
	public void AddToHackAptitudeBonus(int amount)
	{
		HackAptitudeBonus += amount;
	}
	
	public int GetHackAptitudeBonus()
	{
		return HackAptitudeBonus;
	}
	
	/// <summary>
	/// Moves the hack highlight to t's screen position plus Offset, labels it with the target's
	/// ObjectType and blips it in or out; a null t leaves the position where it was.
	/// </summary>
	private void DisplayInteractionOpportunity(Transform t, Vector3 Offset, bool on)
	{
		if(highlighterGUI == null) return;
		
		if(t != null)
		{
			highlighterGUI.HackHighlighterImage.rectTransform.position = RectTransformUtility.WorldToScreenPoint(null, t.position);
			highlighterGUI.HackHighlighterImage.transform.localPosition += Offset;
		}
		
		if(theHackableObject != null)
			highlighterGUI.HackHighlighterText.text = "hack(" + theHackableObject.ObjectType + ")";
		
		if(!on) 
		{
			highlighterGUI.HackHighlighterBlipOut.BlipOut();
			HackDisplayed = false;
		}
		else 
		{
			highlighterGUI.HackHighlighterBlipOut.BlipIn();
			HackDisplayed = true;
		}
	}
	
	private void DisplayHackProgress(Transform t, Vector3 Offset, bool on)
	{
		if(highlighterGUI == null) return;

		displayingHackProgress = on;
		
		if(t != null)
		{
			highlighterGUI.HackProgressImage.rectTransform.position = RectTransformUtility.WorldToScreenPoint(null, t.position);
			RectTransform r = highlighterGUI.HackProgressImage.rectTransform;
			r.localPosition += Offset;
		}
		
		// Showing or hiding the progress bar also clears any pending bad sector, so every hack
		// starts and ends outside one.
		isInBadSector = false;
		if(on) highlighterGUI.HackProgressBlipOut.BlipIn();
		else highlighterGUI.HackProgressBlipOut.BlipOut();
	}
	
	void Update()
	{
		if(PauseManager.Instance.IsPaused() == true) return;
		if(characterController.CharacterState == CharacterState.Sneaking) return;
		
		// Mirrors the sensor about the player: an initial x of 1.5 becomes -1.5 when facing left.
		if(characterController.CurrentFacingDirection == CharacterDirection.Left)
			sensor.myTransform.localPosition = new Vector3(-initialSensorOffset, sensor.myTransform.localPosition.y, 0);
		else
			sensor.myTransform.localPosition = new Vector3(initialSensorOffset, sensor.myTransform.localPosition.y, 0);
		
		
		if(characterController.IsOnGround || characterController.IsOnSlope)
		{
			
			Interact();
			
		}
		else
			DisplayInteractionOpportunity(null, Vector3.zero, false);
		
		if(theHackableObject != null && !theHackableObject.isHacked && theHackableObject.beingHacked)
		{
			DisplayInteractionOpportunity(null, Vector3.zero, false);
            highlighterGUI.ProgressBarImage.fillAmount  = theHackableObject.HackPercent;
			HandleHacking();
		}
		
		// A target lost while still in the Hacking state returns the character to Idle.
		if(theHackableObject == null && characterController.CharacterState == CharacterState.Hacking)
			CancelAction();
	}
	
	private void Interact()
	{
		if(cInput.GetButtonUp("Action"))
		{
			
			// Releasing Action mid-hack sets off the object when its name starts with
			// SecurityStation, Mine or Laser.
			if(theHackableObject != null && theHackableObject.gameObject.name.StartsWith("SecurityStation") && theHackableObject.beingHacked )
			{
				characterController.mapo.alarmManager.SetAlarm(true, false);
			}
			
			if(theHackableObject != null && theHackableObject.beingHacked && theHackableObject.gameObject.name.StartsWith("Mine"))
			{
				theHackableObject.GetComponent<Mine>().StartCountdown();
			}
			
			if(theHackableObject != null && theHackableObject.beingHacked && theHackableObject.gameObject.name.StartsWith("Laser"))
			{
				theHackableObject.GetComponent<Laser>().Activate(true);
			}
			
			CancelAction();
			hasLiftedAction = true;
			isInBadSector = false;
			
			myRigidbody.isKinematic = false;
			
			return;
		}
		
		if(characterController.playerHealth.isDead)
		{
			CancelAction();
			return;
		}
		
		// On a press, the first door or open door in the sensor takes it and the method returns
		// before any hack search.
		foreach(GameObject theObject in sensor.contents)
		{
			if(theObject == null) continue;
				
			if(theObject.layer == LayerMask.NameToLayer("Doors") || 
				theObject.layer == LayerMask.NameToLayer("OpenDoors"))
			{
				
				if(cInput.GetButtonDown("Action"))
				{
					InteriorDoor id = theObject.GetComponent<InteriorDoor>();
					
					if(id != null)
					{
						
						
						if(sensor.ContainsNameStartsWith("Mine") && id.isOpen == true)
							return;
						
						id.OnAction(transform);
					}
					
					return;
				}
			}
		}
		
		int checkedCount = 0;
		// Iterates a copy because RemoveFromSensor below can change sensor.contents.
		foreach(GameObject theObject in sensor.contents.ToArray())
		{
			
			checkedCount++;
			
			// Drops the current target once it has left the sensor, so the next object can be
			// considered.
			if(theHackableObject != null)
			{
				if(!sensor.Contains(theHackableObject.gameObject))
				{
					theHackableObject = null;
				}
			}
			
			if(theHackableObject == null)
			{
				
				// Uses the cached component when present, else fetches and caches it; a null
				// result leaves no target and the loop moves on.
				if(theObject != null && !goToHack.TryGetValue(theObject, out theHackableObject))
				{
					theHackableObject = theObject.GetComponent<HackableObject>();
					goToHack.Add(theObject, theHackableObject);
				}
				
			}
			
			if(theHackableObject != null)
			{
				
				// The checks run in order: missing skill, then hacked or inactive, then beyond
				// allowableDistance, then not Idle. Only a target that passes all of them shows
				// the highlight.
				if(!HasHackSkillRequired())
				{	
					theHackableObject.DisplayLockedMessage(characterController.tileMap.mapObjectSpawner.alarmManager);
					
					sensor.RemoveFromSensor(theHackableObject.gameObject);
					
					theHackableObject = null;
				}
				else if(theHackableObject.isHacked || !theHackableObject.isActive) 
				{
					sensor.RemoveFromSensor(theHackableObject.gameObject);
					
					CancelAction();
					theHackableObject = null;
				}
				else if(Vector3.Distance(myTransform.position, theHackableObject.myTransform.position) > theHackableObject.allowableDistance)
				{
					DisplayInteractionOpportunity(theHackableObject.myTransform, theHackableObject.HackGUIOffset, false);
				}
				else if(characterController.CharacterState != CharacterState.Idle)
				{
					DisplayInteractionOpportunity(theHackableObject.myTransform, theHackableObject.HackGUIOffset, false);
				}
				else	
				{
					if(displayingHackProgress == false)
					{
						DisplayInteractionOpportunity(theHackableObject.myTransform, theHackableObject.HackGUIOffset, true);
					}
					
					if(cInput.GetKey("Action") && hasLiftedAction)
					{
						hasLiftedAction = false;
						
						if(myRigidbody.isKinematic == false)
						{
							myRigidbody.velocity = new Vector3(0,0,0);
							myRigidbody.isKinematic = true;
						}

						DisplayHackProgress(theHackableObject.myTransform, theHackableObject.HackGUIOffset, true);
						theHackableObject.ActionHack(characterController);
						return;
					}	
					// Stops at the first idle, in-range candidate, leaving it as the target so the
					// hide below does not run.
					break;
				}
				 
			}
			

		}
		
		// Hides the highlight only when every sensed object was checked and no target is held,
		// which includes an empty sensor with no target.
		if(checkedCount == sensor.contents.Count && theHackableObject == null)
		{
			DisplayInteractionOpportunity(null, Vector3.zero, false);
		}
		
		return;
	}
	
	
	/// <summary>
	/// Hides the progress bar, sends OnActionUp to every object in the sensor, returns the
	/// character to Idle and forgets the target.
	/// </summary>
	private void CancelAction()
	{		
		if(theHackableObject != null)
			DisplayHackProgress(theHackableObject.myTransform, theHackableObject.HackGUIOffset, false);
		
		foreach(GameObject theObject in sensor.contents)
		{
			if(theObject == null) continue;
			theObject.SendMessage("OnActionUp" , SendMessageOptions.DontRequireReceiver);
		}
		
		if(characterController.CharacterState != CharacterState.Idle) characterController.CharacterState = CharacterState.Idle;
		
		theHackableObject = null;
	}
	
	public void OnHackComplete()
	{
		CancelAction();
		characterController.CharacterState = CharacterState.Idle;
	}
	
	private void HandleHacking()
	{
				
		if(theHackableObject == null) return;
		
        // Normal hacking restores the plain progress UI, advances progress and may start a bad
        // sector.
        if(isInBadSector == false)
        {
			
			GamePadHasBeenZeroSinceBadSector = true;
			highlighterGUI.BadSectorHackReplacement.enabled = false;
			highlighterGUI.HackingText.enabled = true;
			highlighterGUI.BadSectorImage.canvasRenderer.SetAlpha(0f);
			highlighterGUI.BadSectorText.canvasRenderer.SetAlpha(0f);
            highlighterGUI.ProgressBarImage.color = Color.black;
            highlighterGUI.HackProgressImage.color = Color.white;

            if(theHackableObject.HackPercent < 1)
            {				
                // Progress per second is 0.4 × ThisObjectHackSlowdown × hackSpeedMultiplier; with
                // both at 1, a hack from 0 takes 2.5 seconds.
                theHackableObject.HackPercent += (0.4f * theHackableObject.ThisObjectHackSlowdown) * Time.deltaTime * hackSpeedMultiplier;
            }
			else
			{				
				theHackableObject.Hacked();
				return;
			}
			
			BadSectorFrameRateTest -= 1 * Time.deltaTime;
			
			// After the timer runs out this rolls 20% each frame, but a bad sector needs more than
			// 17.5% progress; at 60 fps one usually follows within a few frames.
			if(BadSectorFrameRateTest <= 0 && Random.value <= ChanceOfBadSector)
			{
				if(theHackableObject.HackPercent > 0.175f)
				{
					isInBadSector = true;
					
					BadSectorKey = GetBadSectorDir();
					
					
					
					if(!theHackableObject.gameObject.name.StartsWith("SecurityStation") && !theHackableObject.gameObject.name.StartsWith("Mine") && !theHackableObject.gameObject.name.StartsWith("Laser"))
						AudioController.Play("BadSector",myTransform);
					else
						AudioController.Play("SecureNode",myTransform);
					
					GamePadHasBeenZeroSinceBadSector = false;
					BadSectorFrameRateTest = 1f;
					
				}
			}
			
        }
        else
        {
			highlighterGUI.BadSectorHackReplacement.enabled = true;
			
			if(!theHackableObject.gameObject.name.StartsWith("SecurityStation") && !theHackableObject.gameObject.name.StartsWith("Mine") && !theHackableObject.gameObject.name.StartsWith("Laser"))
				highlighterGUI.BadSectorHackReplacement.text = "[BAD SECTOR]";
			else
				highlighterGUI.BadSectorHackReplacement.text = "[SECURE NODE]";
				
			highlighterGUI.HackingText.enabled = false;
			highlighterGUI.BadSectorImage.canvasRenderer.SetAlpha(1f);
			highlighterGUI.BadSectorText.canvasRenderer.SetAlpha(1f);
			
			highlighterGUI.BadSectorText.text = "> PRESS '" + BadSectorKey.ToUpper() + "'";
			highlighterGUI.BadSectorText.transform.localScale = new Vector3(Random.Range(0.9f,1.1f), Random.Range(0.9f,1.1f), 1);
			
			
			highlighterGUI.ProgressBarImage.color = Color.red;
            highlighterGUI.HackProgressImage.color = Color.black;
			

			// The right input only counts once the stick has returned to the deadzone since the
			// bad sector started.
			if(GetBadSectorInput(BadSectorKey) && GamePadHasBeenZeroSinceBadSector)
			{
				isInBadSector = false;
				AudioController.Play("BadSectorOK",myTransform);
			}
			
			// && binds tighter than ||, so each line pairs a button press with the asked-for key
			// being a different one.
			if(cInput.GetButtonDown("Up") && BadSectorKey != "Up" || 
				cInput.GetButtonDown("Down") && BadSectorKey != "Down" ||
				cInput.GetButtonDown("Left") && BadSectorKey != "Left" ||
				cInput.GetButtonDown("Right") && BadSectorKey != "Right")
			{
				WhoopsButterFingers();
			}
			
			// Holding the stick more than 0.3 off the asked axis also counts as a mistake: for Up,
			// x = 0.5 or y = -0.4 calls WhoopsButterFingers every frame it persists.
			if(checkDpadInput(BadSectorKey) == false)
			{
				WhoopsButterFingers();
			}
			
        }
		
		if(isInBadSector && Mathf.Abs(characterController.inputControler.MovementStick.x) <= characterController.playerData.systemData.systemDataSettings.Deadzone
			&& Mathf.Abs(characterController.inputControler.MovementStick.y) <= characterController.playerData.systemData.systemDataSettings.Deadzone)
		{
			GamePadHasBeenZeroSinceBadSector = true;
		}
			
		
	}
	
	/// <summary>
	/// Only security stations, mines and lasers react to a mistake; for other objects the bad
	/// sector simply stays until answered.
	/// </summary>
	void WhoopsButterFingers()
	{
		if(theHackableObject.gameObject.name.StartsWith("SecurityStation"))
		{
			characterController.mapo.alarmManager.SetAlarm(true, false);
			characterController.playerData.achievementManager.UnlockAchievement("ButterFingers");
		}
		
		if(theHackableObject.gameObject.name.StartsWith("Mine"))
		{
			theHackableObject.GetComponent<Mine>().StartCountdown();
		}
		
		if(theHackableObject.gameObject.name.StartsWith("Laser"))
		{
			theHackableObject.GetComponent<Laser>().Activate(true);
		}
	}
	
	/// <summary>
	/// Returns false when the stick leans beyond 0.3 across or against direction b; any other key,
	/// or a stick near centre, passes.
	/// </summary>
	private bool checkDpadInput(string b)
	{
		
		if(b == "Up")
			if(Mathf.Abs(characterController.inputControler.MovementStick.x) > 0.3f ||
				characterController.inputControler.MovementStick.y < -0.3f)
				return false;
		
		if(b == "Down")
			if(Mathf.Abs(characterController.inputControler.MovementStick.x) > 0.3f ||
				characterController.inputControler.MovementStick.y > 0.3f)
				return false;
		
		if(b == "Right")
			if(Mathf.Abs(characterController.inputControler.MovementStick.y) > 0.3f ||
				characterController.inputControler.MovementStick.x < -0.3f)
				return false;
		
		if(b == "Left")
			if(Mathf.Abs(characterController.inputControler.MovementStick.y) > 0.3f ||
				characterController.inputControler.MovementStick.x > 0.3f)
				return false;
		
		return true;
	}
	
	/// <summary>
	/// Accepts the button, or the stick past the deadzone toward the key, with the deadzone raised
	/// to at least 0.3: a 0.2 setting becomes 0.3, so x = 0.35 answers Right.
	/// </summary>
	private bool GetBadSectorInput(string BadSectorKey)
	{
		if(cInput.GetButtonDown(BadSectorKey)) return true;
	
		float DEADZONE = characterController.playerData.systemData.systemDataSettings.Deadzone;
		
		if(DEADZONE < 0.3f) DEADZONE = 0.3f;
		
		if(characterController.inputControler.MovementStick.x > DEADZONE && BadSectorKey == "Right") return true;
		if(characterController.inputControler.MovementStick.x < -DEADZONE && BadSectorKey == "Left") return true;
		if(characterController.inputControler.MovementStick.y > DEADZONE && BadSectorKey == "Up") return true;
		if(characterController.inputControler.MovementStick.y < -DEADZONE && BadSectorKey == "Down") return true;
	
		return false;
	}
	
	public bool HasHackSkillRequired()
	{
		if(HackSkillUpgrade >= theHackableObject.SkillLevelRequired) return true;
		
		return false;
	}
	
	private string GetBadSectorDir()
	{
		// Integer Random.Range excludes its upper bound, so dir is 0 to 3 and each direction has a
		// one-in-four chance.
		int dir = Random.Range(0,4);
		
		switch(dir)
		{
		case 0:
			return "Up";
		case 1:
			return "Down";
		case 2:
			return "Left";
		case 3:
			return "Right";
		}
		
		return "Up";
	}
	
	public bool NextToDoor()
	{
		RaycastHit hit;
		// Casts 4 units along the facing direction from 2 units above the player, against mask;
		// only a solid Doors or Windows collider counts.
		if(Physics.Raycast(myTransform.position + new Vector3(0, 2, 0), ((characterController.CurrentFacingDirection == CharacterDirection.Right) ? Vector3.right : Vector3.left), out hit, 4f, mask))
		{
			if(!hit.collider.isTrigger)
			{
				if(hit.collider.gameObject.layer == LayerMask.NameToLayer("Doors")
					|| hit.collider.gameObject.layer == LayerMask.NameToLayer("Windows"))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	private void MangleBadSectorText(string info)
	{
		string newText = info;
		if(Random.Range(0f,1f) < 0.5f)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder(info);
			int position = Random.Range(0, info.Length-1);
			sb.Remove(position, 1);
			int num = Random.Range(0, 26);
			char let = (char)(97 + num);
			sb.Insert(position, let.ToString().ToUpper());
			newText = sb.ToString();
		}
		highlighterGUI.BadSectorText.text = newText;
	}
}
