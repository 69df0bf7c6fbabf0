/*
 * Runs the upgrade screen. Awake rebuilds one panel per definition, keys the panels by name, loads
 * player data and keeps the panel hidden until a coroutine shows it. Each frame, Update refreshes
 * the money and heist texts, lets Escape or Start close the popup or the menu, puts back a lost
 * selection and turns the category keys into Move events. Category toggles call OnSelectCatagory
 * and OnCatagoryChanged, which make only the chosen panel interactable and point
 * NavigationControlBlock at it. Skill nodes call OnSelectSkillNode, which stores the item, level
 * and node that CanBuy and BuySkill then read.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// SetCategory picks one of these sprites from the category string it receives.
/// </summary>
[System.Serializable()]
public class CategoryGlyphs
{
    public Sprite AgilityGlyph;
    public Sprite AbilitiesGlyph;
    public Sprite ToolsGlyph;
    public Sprite GogglesGlyph;
    public Sprite MiscGlyph;
}

public class SkillUIManager : MonoBehaviour
{
    /// <summary>
    /// Awake builds one panel for each entry, and CategoryTitle becomes that panel's GameObject
    /// name, which is the key OnCatagoryChanged looks up, so titles must be unique and must match
    /// the names of the Selectables passed to it.
    /// </summary>
    [System.Serializable()]
    public class PanelDefinition
    {
        public string CategoryTitle;
        public Sprite CategoryGliph;

        public string OverrideFolderName;
    }

    /// <summary>
    /// Awake assigns this, so the most recent Awake wins, and nothing here clears it.
    /// </summary>
    public static SkillUIManager Instance;
    public CategoryGlyphs CategoryGlyphs;
	/// <summary>
	/// Gates Escape handling and category navigation in Update; UISpawner sets it false once the
	/// scene is loaded.
	/// </summary>
	public bool IsMenuInFocus = true;
	public Text categoryTitle;
	public Image categoryGlyph;
    public Text skillTitle;
    public Text skillSubTitle;
	public Text skillDetail;
	public Text skillCost;
	public Image skillGlyph;
	public Text moneyDisplay;
	public Text playerBreakout;
	public Text playerHeistCount;
	public Toggle defaultCategory;
	public PlayerData playerData;
	
    /// <summary>
    /// SetUIActive saves the input module's repeat rate here and SetUIInactive writes it back; the
    /// 10 only applies if SetUIInactive runs first.
    /// </summary>
    float eventSpeed = 10f;

    void Awake()
    {
        Instance = this;
        // Panels left in the list from the editor are destroyed before the rebuild, and null slots
        // are skipped, so afterwards the list holds only generated panels.
        foreach (Selectable s in Panels)
        {
            if (s == null)
                continue;
            DestroyImmediate(s.gameObject);
        }
        Panels.Clear();
        foreach (var pd in PanelDefinitons)
        {
            var inst = Instantiate(PanelPrefab) as RectTransform;
            // worldPositionStays is false, so the prefab keeps its local offset and scale instead
            // of its world placement.
            inst.SetParent(PanelRoot, false);

			var panel = inst.GetComponent<LayoutSkillPanel>();
			
			// The title is both the visible label and the GameObject name that becomes the
			// nameToPanel key.
			string title = pd.CategoryTitle;
			panel.CategoryName.text = title;
			inst.name = title;
			panel.CategoryGliph.sprite = pd.CategoryGliph;
			panel.CategoryGliph.SetNativeSize();
			panel.overrideSkillFolderName = pd.OverrideFolderName;

			Panels.Add(inst.GetComponent<Selectable>());
        }

        // Dictionary.Add throws on a repeated key, so two definitions with the same title stop
        // Awake at this loop.
        nameToPanel = new Dictionary<string, Selectable>();
        foreach (Selectable s in Panels)
        {
            nameToPanel.Add(s.name, s);
            // Every panel starts non-interactable; OnCatagoryChanged enables exactly one.
            s.interactable = false;
            s.gameObject.SetActive(true);
        }


        SkillPanel.alpha = 0f;
        StartCoroutine(SetupPanelAlpha());


        playerData = FindObjectOfType<PlayerData>();

        // When the scene has no PlayerData, a standalone one is created so that Load and every
        // later call have a target.
        if(playerData == null)
        {
            GameObject lonePlayerData = new GameObject("_PlayerData");
            playerData = lonePlayerData.AddComponent<PlayerData>();
        }

        playerData.Load();

        SetDetailsUp();

		popupWindow.gameObject.SetActive(true);

    }
	
	

    /// <summary>
    /// Half a second after Awake, shows the panel and turns the default category toggle on; if it
    /// was off, this fires its value-changed handlers.
    /// </summary>
    IEnumerator SetupPanelAlpha()
    {
        yield return new WaitForSeconds(0.5f);
        SkillPanel.alpha = 1f;
        defaultCategory.isOn = true;
    }

    public void SetDetailsUp()
    {
        // The format groups thousands and keeps one digit, e.g. 1234567 shows "£1,234,567" and 0
        // shows "£0".
        moneyDisplay.text = "£" + playerData.GetBankCount().ToString("#,##0");

        playerBreakout.text = string.Format("{0}", playerData.CharacterName);

        if (playerData.GetCurrentRun() == 1)
        {
            playerHeistCount.text = string.Format("(1 successful heist)");
        }
        else
        {
            playerHeistCount.text = string.Format("({0} successful heists)", playerData.GetCurrentRun());
        }
    }

    /// <summary>
    /// Must alternate with SetUIInactive, because the saved rate is whatever the module holds when
    /// this runs; a second call in a row would save the lowered 4.
    /// </summary>
    public void SetUIActive()
    {
        IsMenuInFocus = true;
        eventSpeed = EventSystem.current.gameObject.GetComponent<StandaloneInputModule>().inputActionsPerSecond;
        EventSystem.current.gameObject.GetComponent<StandaloneInputModule>().inputActionsPerSecond = 4f;

		var es = EventSystem.current;
		if(es.lastSelectedGameObject != null)
		{
			// If FindComponentInParents returns null for the last selected object, selection moves
			// to the default category toggle.
			var parentScreenPanel = es.lastSelectedGameObject.transform.FindComponentInParents<SkillUIManager>();
			if(parentScreenPanel == null)
			{
				es.SetSelectedGameObject(defaultCategory.gameObject);
			}
		}

    }
    public void SetUIInactive()
    {
        IsMenuInFocus = false;
        EventSystem.current.gameObject.GetComponent<StandaloneInputModule>().inputActionsPerSecond = eventSpeed;
    }

	public void Update()
	{
        // Runs every frame, so a change to the bank shows without an explicit refresh.
        SetDetailsUp();

        if(IsMenuInFocus)
        {
            // Escape first hides an open popup and only closes the menu when no popup is open;
            // either way the rest of the frame is skipped.
            if(cInput.GetButtonDown("Escape") || cInput.GetButtonDown("GamepadStart"))
            {
                if(popupWindow.isActive)
                {
                    popupWindow.Hide();
                    return;
                }
                else
                {
                    Close();
                    return;
                }
            }
        }

        

		if (IsMenuInFocus && !popupWindow.isActive)
		{
			var es = EventSystem.current;
			es.sendNavigationEvents = true;
			
			// A lost selection is restored to the last selected object, or otherwise to the
			// default toggle; isForceingFocus is true only while this reselect runs.
			if (es.currentSelectedGameObject == null)
			{
				isForceingFocus = true;
				if (es.lastSelectedGameObject != null)
				{
					es.SetSelectedGameObject(es.lastSelectedGameObject);
				}
				else
				{
					es.SetSelectedGameObject(defaultCategory.gameObject);
				}
				isForceingFocus = false;
			}
			
			// The key sends a Move to the current category toggle so that its navigation can
			// choose the neighbour, and then raises value-changed with true.
			if (cInput.GetKeyDown("UICategoryLeft"))
			{
				var ev = new AxisEventData(es);
				ev.moveDir = MoveDirection.Left;
				currentCategory.OnMove(ev);
				(currentCategory as Toggle).onValueChanged.Invoke(true);
			}
			else if (cInput.GetKeyDown("UICategoryRight"))
			{
				var ev = new AxisEventData(es);
				ev.moveDir = MoveDirection.Right;
				currentCategory.OnMove(ev);
				(currentCategory as Toggle).onValueChanged.Invoke(true);
			}
		}
		else
		{
            // Out of focus, navigation events are switched off unless the popup is open, in which
            // case they stay on so the popup can still be navigated.
            if(!popupWindow.isActive)
            {
                var es = EventSystem.current;
                es.sendNavigationEvents = false;
            }
            else
            {
                var es = EventSystem.current;
                es.sendNavigationEvents = true;
            }
		}
	}

    public List<PanelDefinition> PanelDefinitons;

    public RectTransform PanelRoot;
    public RectTransform PanelPrefab;
    public List<Selectable> Panels;
    Dictionary<string, Selectable> nameToPanel;

    public CanvasGroup SkillPanel;

    /// <summary>
    /// A string that matches no case leaves the title and glyph unchanged.
    /// </summary>
    public void SetCategory(string category)
    {
        switch(category)
        {
            case "Agility":
                categoryTitle.text = "Agility";
                categoryGlyph.sprite = CategoryGlyphs.AgilityGlyph;
                break;
            case "Abilities":
                categoryTitle.text = "Abilities";
                categoryGlyph.sprite = CategoryGlyphs.AbilitiesGlyph;
                break;
            case "Tools":
                categoryTitle.text = "Tools";
                categoryGlyph.sprite = CategoryGlyphs.ToolsGlyph;
                break;
            case "Goggles":
                categoryTitle.text = "Goggles";
                categoryGlyph.sprite = CategoryGlyphs.GogglesGlyph;
                break;
            case "Misc":
                categoryTitle.text = "Misc";
                categoryGlyph.sprite = CategoryGlyphs.MiscGlyph;
                break;
        }
    }

    /// <summary>
    /// The lookup uses the selected object's name, so a name with no matching panel throws
    /// KeyNotFoundException. On a match, only that panel becomes interactable, the navigation
    /// search root and default point at it, its DefaultControl is selected, and navigation data is
    /// reset.
    /// </summary>
    public void OnCatagoryChanged(Selectable selected)
    {
        foreach (Selectable s in Panels)
        {
            s.interactable = false;
        }
        var toActivate = nameToPanel[selected.name];
        toActivate.interactable = true;

        var navControl = PanelRoot.GetComponent<NavigationControlBlock>();
        navControl.SearchRoot = toActivate.transform;
        var lsp = toActivate.GetComponent<LayoutSkillPanel>().DefaultControl;
        navControl.defaultObject = lsp;

        lsp.Select();

        navControl.ResetNavigationData(true);
    }

    /// <summary>
    /// The first OnSelectCatagory call plays no sound; every later call plays UIMove.
    /// </summary>
    bool FirstOnSelectCat = true;
    Selectable currentCategory;
    internal bool isForceingFocus;
    public PopupWindow popupWindow;

	public void OnSelectCatagory(Selectable selected)
	{
		currentCategory = selected;
		// Expects a Toggle; any other Selectable gives null here, and the next line then throws.
		var toggle = selected as Toggle;
        toggle.isOn = true;



        if(!FirstOnSelectCat)
        {
			AudioController.Play("UIMove", transform.position, null);
        }
        else
        {
            FirstOnSelectCat = false;
        }
	}



    /// <summary>
    /// Shows progress as the stored level over the number of levels, e.g. "2 / 5". It stores
    /// nothing, so BuySkill still acts on the last node selected.
    /// </summary>
    internal void OnSelectSkillCharm(Item skillItem)
    {
        skillTitle.text = skillItem.itemName;
        skillSubTitle.text = string.Empty;
        int currentLevel = playerData.GetUpgradeLevel(skillItem.dataName);
        skillCost.text = currentLevel + " / " + skillItem.itemLevels.Count;
        skillDetail.text = skillItem.itemDescription;
        skillGlyph.sprite = skillItem.itemThumbnail;
        skillGlyph.SetNativeSize();

		AudioController.Play("UISmallOK", transform.position, null);
    }

    Item skillItem;
    Item.ItemLevel skillItemLevel;
    SkillNode currentNode;

    internal void OnSelectSkillNode(Item skillItem, Item.ItemLevel skillItemLevel, SkillNode node)
    {
        skillTitle.text = skillItem.itemName;
        skillSubTitle.text = skillItemLevel.levelName;
        float cost = skillItemLevel.cost;
		// "#,##0" groups thousands and keeps one digit, so 2500 shows "£2,500" and a cost of 0
		// shows "£0".
		skillCost.text = "£" + cost.ToString("#,##0");
        skillDetail.text = skillItemLevel.levelDescription;
        skillGlyph.sprite = skillItem.itemThumbnail;
        skillGlyph.SetNativeSize();

        // These three fields are what CanBuy and BuySkill act on.
        this.skillItem = skillItem;
        this.skillItemLevel = skillItemLevel;
        currentNode = node;
    }

    /// <summary>
    /// Buys only the level that follows the stored one: the stored level must equal GetLevel for
    /// the selected level, and the bank must cover the cost. For example, with stored 2, GetLevel
    /// 2, cost 1500 and bank 2000, the bank becomes 500 and the stored level 3. If either check
    /// fails, nothing happens.
    /// </summary>
    public void BuySkill()
    {
        if(skillItem != null && skillItemLevel != null)
        {
            int ownedLevel = playerData.GetUpgradeLevel(skillItem.dataName);
            if (ownedLevel == skillItem.GetLevel(skillItemLevel))
            {

                if (skillItemLevel.cost <= playerData.GetBankCount())
                {
                    AudioController.Play("UIBoughtUpgrade", transform.position, null);
					// Requires a Bloom component on the main camera.
					Camera.main.GetComponent<Bloom>().bloomIntensity = 2f;
                    ownedLevel++;
                    // The cast to int drops any fraction of the cost before it is subtracted.
                    playerData.AddToBank(-(int)skillItemLevel.cost);
                    playerData.SetUpgradeLevel(skillItem.dataName, ownedLevel);
                    playerData.Save();
                    SetDetailsUp();
                    
                    // After a purchase, Down from this node's orb leads to the next node.
                    if(currentNode.next != null)
					{
						var orb = currentNode.Orb;
						var nav = orb.Selectable.navigation;
						nav.selectOnDown = currentNode.next.Selectable;
						orb.Selectable.navigation = nav;
					}
                }
            }

        }

    }

    public enum CanBuyReturn
    {
        Yes,
        AlreadyOwn,
        NoMoney,
        NoPrerequisite
    }

	/// <summary>
	/// Uses the same checks as BuySkill. Equal levels give Yes or NoMoney, a node below the stored
	/// level gives AlreadyOwn, and a node above it gives NoPrerequisite, which is also returned
	/// when nothing is selected. For example, stored 3 with node 1 gives AlreadyOwn, and node 4
	/// gives NoPrerequisite.
	/// </summary>
	public CanBuyReturn CanBuy()
	{
		if(skillItem != null && skillItemLevel != null)
		{
			int ownedLevel = playerData.GetUpgradeLevel(skillItem.dataName);
			if(ownedLevel == skillItem.GetLevel(skillItemLevel))
			{
				if(skillItemLevel.cost <= playerData.GetBankCount())
				{
					return CanBuyReturn.Yes;
				}
				else
				{
					return CanBuyReturn.NoMoney;
				}
			}
			else if(skillItem.GetLevel(skillItemLevel) < ownedLevel)
			{
				return CanBuyReturn.AlreadyOwn;
			}
			else
			{
				return CanBuyReturn.NoPrerequisite;
			}
		}
		return CanBuyReturn.NoPrerequisite;
	}

    public void Close()
    {
        // With RequireReceiver, Unity logs an error if neither this object nor any parent has a
        // CloseDown method.
        SendMessageUpwards("CloseDown", SendMessageOptions.RequireReceiver);
    }
}
