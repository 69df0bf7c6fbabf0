/*
 * Arranges ToolkitItems on a circle inside the toolkit UI and turns it as the player changes the
 * selection. Add instantiates items under playerToolkit.toolkitUI. Update runs only while the
 * toolkit is open and the game is unpaused: it positions every item, flags the one at selected,
 * reads input and eases the menu in. ActionCurrentTool applies the selected item's command. Close
 * destroys the other items and hands the selected one to its own exit animation.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ToolkitMenu : MonoBehaviour {
	
	public bool mainMenu = true;
	public string menuName = "ToolkitMenu";
	public float iconSize = 64f;
	/// <summary>
	/// Recomputed every Update from the camera's field of view, so the radius follows the camera.
	/// </summary>
	private float spacing = 12f;
	public float speed = 8f;
	public Rect tooltipSize = new Rect(0, 0, 150, 40);

	public ToolkitItem ItemPrefab;
	public List<ToolkitItem> toolkitItems;

	/// <summary>
	/// Index into toolkitItems, wrapped by updateInput.
	/// </summary>
	public int selected;

	public int desiredTop;
	public int previousSelected;
	
	public Vector3 drawOffset;
	
	//positioning
	[HideInInspector] 
	public float scale = 0;
	/// <summary>
	/// scale and angle are stepped by ToolkitMenuManager's _Show and _Hide. The angle in Update is
	/// a local variable that shadows this field.
	/// </summary>
	[HideInInspector] 
	public float angle = 0;
    private float rotationFactor = 1;

    public PlayerToolkit playerToolkit;
	private Camera mainCam;

    /// <summary>
    /// The list is created in Awake so Add works even before Start.
    /// </summary>
    private void Awake()
    {
		toolkitItems = new List<ToolkitItem>();
    }

	private void Start()
    {
		mainCam = Camera.main;
    }

    public void Add(string command, string displayname)
	{
		ToolkitItem newIcon = (ToolkitItem)Instantiate(ItemPrefab, this.transform.position, Quaternion.identity);
		newIcon.gameObject.name = "ToolkitItem_" + command;
		newIcon.transform.SetParent(playerToolkit.toolkitUI.transform);
		
		// Scale is reset after parenting. ToolkitItem.Start later collapses it so it grows in.
		newIcon.transform.localScale = new Vector3(1,1,1);
		newIcon.Setup(command, displayname);
		toolkitItems.Add(newIcon);
    }

	public void Open()
	{
		foreach (ToolkitItem toolkiticon in toolkitItems.ToArray())
		{
			Destroy(toolkiticon.gameObject);
		}
		
		playerToolkit.toolkitUI.gameObject.SetActive(true);

		// The menu starts at zero scale, tilted 40 degrees. Update lerps it back to full size and
		// upright.
		transform.localScale = new Vector3(0,0,0);
		transform.eulerAngles = new Vector3(0,0,40);
	}
	
	public void Close()
	{
		foreach (ToolkitItem toolkiticon in toolkitItems.ToArray())
		{
			if (!toolkiticon.isSelected)
			{
				Destroy(toolkiticon.gameObject);
			}
			else
			{
				// The selected item runs its own coroutine, so its exit outlives the Clear below.
				toolkiticon.DeclarePlayerToolkit(playerToolkit);
				toolkiticon.StartCoroutine("DisappearSelected");
			}
		}
		toolkitItems.Clear();

		playerToolkit.toolkitUI.gameObject.SetActive(false);
	}

    public void Update()
    {
		if (!playerToolkit.toolkitOpen){
			return;
		}
		if (PauseManager.Instance.IsPaused()){
			return;
		}

		// One slot's angle is 2π divided by the count. For 4 items that is π/2, with a radius of 4
		// times spacing.
		float angle = Mathf.PI * 2 / toolkitItems.Count;
		
		float radius = (spacing)*toolkitItems.Count;
		
		for (int i = 0; i < toolkitItems.Count; i++)
		{
			// Subtracting selected's slots puts the selected item at π/2, the top. With 4 items
			// and selected 1, item 2 sits at π and item 0 at 0.
			float p = angle * i + (Mathf.PI/2) - angle*selected;
			// After a press of Left, selected has grown by one and AngleToMoveBy is one full slot.
			// Adding it back places every item where it stood before the press, and as
			// AngleToMoveBy decays the items slide into their new slots.
			if (rotationFactor < 0)
			{
				p -= AngleToMoveBy;
			}
			else
			{
				p += AngleToMoveBy;
			}
			float PosX = Mathf.Cos(p) * radius - iconSize/2f;
			float PosY = Mathf.Sin(p) * radius - iconSize/2f;
			toolkitItems[i].transform.localPosition = new Vector3(PosX, PosY, 0);
			
			if (i == selected)
			{
				toolkitItems[i].isSelected = true;
			}
			else
			{
				toolkitItems[i].isSelected = false;
			}
			
			// World rotation is zeroed every frame, so icons stay upright while the menu itself
			// rotates.
			toolkitItems[i].transform.eulerAngles = new Vector3(0,0,0);
		}
		
		updateInput();
		
		spacing = Maths.GetFloatAsBetween(mainCam.fieldOfView, 24f, 50f, 1.8f, 1.8f);

		
		transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1,1,1), .13f);
		transform.eulerAngles = Vector3.Lerp(transform.eulerAngles, new Vector3(0,0,0), .13f);
	}

    /// <summary>
    /// Acts on every item flagged selected. "Cancel" only plays a sound, "Goggles" toggles instead
    /// of setting a tool, and an unknown command does nothing.
    /// </summary>
    public void ActionCurrentTool()
    {
        foreach (ToolkitItem toolkiticon in toolkitItems)
        {
            if (toolkiticon.isSelected)
            {

                switch (toolkiticon.command)
                {
					case "Cancel":
						AudioController.Play("HUD_cancel", transform.position);
						break;

                    case "Melee":
						playerToolkit.SetCurrentToolkitTool(ToolkitTools.Melee);
                        break;

                    case "Bombs":
						playerToolkit.SetCurrentToolkitTool(ToolkitTools.Bombs);
                        break;

                    case "Goggles":
						AudioController.Play("HUD_beep", transform.position);
						playerToolkit.goggles.ToggleGoggles();
                        break;

                    case "Purge":
						playerToolkit.SetCurrentToolkitTool(ToolkitTools.Purge);
                        break;

                    case "Flashlight":
						playerToolkit.SetCurrentToolkitTool(ToolkitTools.Flashlight);
                        break;

					case "RemoteDet":
						playerToolkit.SetCurrentToolkitTool(ToolkitTools.RemoteDet);
						break;
					case "BotConfuse":
						playerToolkit.SetCurrentToolkitTool(ToolkitTools.BotConfuse);
						break;
					case "Bug":
						playerToolkit.SetCurrentToolkitTool(ToolkitTools.Bug);
						break;
					case "EMP":
						playerToolkit.SetCurrentToolkitTool(ToolkitTools.LocalEMP);
						break;
					case "Teleporter":
						playerToolkit.SetCurrentToolkitTool(ToolkitTools.Teleporter);
						break;
                }
				
            }
        }

    }
	
	private void updateInput()
	{
		if (cInput.GetButtonDown("Left") || cInput.GetButtonDown("CategoryLeft") || cInput.GetButtonDown("MenuLeft"))
		{
			selected++;
			moveIconsNicely(1);
			
			AudioController.Play("HUD_moveToolkit", transform);
		}
		if (cInput.GetButtonDown("Right") || cInput.GetButtonDown("CategoryRight") || cInput.GetButtonDown("MenuRight"))
		{
			selected--;
			moveIconsNicely(-1);
			
			AudioController.Play("HUD_moveToolkit", transform);
		}	
		
		// Wrapping follows both checks: with 5 items, pressing Left at index 4 gives 5, which
		// becomes 0.
		if (selected < 0)
		{
			selected = toolkitItems.Count-1;
		}
		if (selected >= toolkitItems.Count )
		{
			selected = 0;
		}
	}

	//Tween to target position nicelyyy
	public bool iconsRotating = false;
	
	public void moveIconsNicely(int direction)
	{
		iconsRotating = true;
		rotationFactor = direction;
		// Stopping the running slide makes a new press restart from a full slot.
		StopAllCoroutines();
		StartCoroutine(_MoveIconsNicely());
	}
	
	float AngleToMoveBy;
	public IEnumerator _MoveIconsNicely()
	{
		// Shrinks by 20% per frame. For 8 items, π/4 (about 0.785) drops below 0.1 after 10
		// frames, which plays the click once, and the loop ends when the value is about 0.
		AngleToMoveBy = (2f*Mathf.PI)/toolkitItems.Count;
		Clicked=false;
		while (AngleToMoveBy > 0 && !Mathf.Approximately(AngleToMoveBy, 0))
		{
			AngleToMoveBy = Mathf.Lerp(AngleToMoveBy, 0, .2f);
			if  (AngleToMoveBy < .1f && !Clicked)
			{
				
				AudioController.Play("HUD_click", transform);
				Clicked=true;
			}
			yield return null;
		}
		AngleToMoveBy = 0;
		iconsRotating = false;
		
	}
	
	


	public void Show()
	{
	}

	public void Hide()
	{
	}

	/// <summary>
	/// Makes sure each slide plays the click only once.
	/// </summary>
	private bool Clicked = false;

}
