// Job skills: the upgrade screen opened at the workbench; a level bought from the bank and saved; refusals for too little money and a missing earlier level.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class SkillsJob
{
	/// <summary>
	/// Each inner array is one category. Its first entry is the title of the tab, the panel and the
	/// PanelDefinition. The remaining entries are skill item names in orb order. Fill, Setup and
	/// Run all read this layout, so a new skill goes after the title and never in first place.
	/// </summary>
	public static readonly string[][] Categories = { new[] { "Agility", "MovementSpeed", "DoubleJumping", "WallJumping" }, new[] { "Tools", "BombCount", "RemoteDetonate", "BugCount" } };

	/// <summary>
	/// Reuses the object's EventTrigger when GetComponent finds one, so several calls on the same
	/// object add entries to one trigger instead of stacking triggers.
	/// </summary>
	static void On(GameObject go, EventTriggerType id, UnityEngine.Events.UnityAction<BaseEventData> call)
	{
		EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
		var entry = new EventTrigger.Entry { eventID = id };
		entry.callback.AddListener(call);
		trigger.triggers.Add(entry);
	}

	/// <summary>
	/// Builds the template that Setup assigns to SkillUIManager.PanelPrefab. It holds the category
	/// title text, a glyph image and a scrollbar bound to the ScrollRect as its horizontal bar.
	/// </summary>
	static RectTransform PanelPrefab()
	{
		GameObject panel = PlayerLoop.Prefab("Panel", typeof(RectTransform), typeof(Selectable), typeof(CanvasGroup), typeof(LayoutSkillPanel), typeof(ScrollRect));
		// A default Navigation has mode None, so neither the panel nor its scrollbar (set the same
		// way below) can be reached by pad or arrow navigation. Focus stays on orbs, nodes and
		// tabs.
		panel.GetComponent<Selectable>().navigation = new Navigation();
		LayoutSkillPanel layout = panel.GetComponent<LayoutSkillPanel>();
		layout.CategoryName = Scene.Add<Text>("Name", panel.transform);
		layout.CategoryGliph = Scene.Add<Image>("Glyph", panel.transform);
		Scrollbar bar = Scene.Add<Scrollbar>("Scrollbar", panel.transform);
		bar.navigation = new Navigation();
		panel.GetComponent<ScrollRect>().horizontalScrollbar = bar;
		return (RectTransform)panel.transform;
	}

	static void Fill(Selectable panel, Item[] items)
	{
		// The panel's name must equal a category title, or First throws. For the panel "Tools"
		// this gives BombCount, RemoteDetonate and BugCount. Each of those must also match the
		// dataName of one of the loaded Items.
		string[] names = Categories.First(c => c[0] == panel.name).Skip(1).ToArray();
		for (int i = 0; i < names.Length; i++)
		{
			Item item = items.First(it => it.dataName == names[i]);
			SkillOrb orb = Scene.Add<SkillOrb>(item.dataName, panel.transform);
			// Orbs sit 10 units apart on x. Their scroll value spreads the index over 0 to 1, so
			// the three orbs of a category get 0, 0.5 and 1.
			orb.transform.position = new Vector3(10f * i, 0f, 0f);
			orb.skillItem = item;
			orb.scrollValue = i / (names.Length - 1f);
			Button button = orb.gameObject.AddComponent<Button>();
			button.onClick.AddListener(orb.OnClick);
			orb.Selectable = button;
			// Only the first orb's button becomes the panel's default control.
			if (i == 0) panel.GetComponent<LayoutSkillPanel>().DefaultControl = button;
			SkillNode last = null;
			for (int l = 0; l < item.itemLevels.Count; l++)
			{
				SkillNode node = Scene.Add<SkillNode>(item.itemLevels[l].levelName, orb.transform);
				// Level nodes hang below their orb, 5 units apart. Level index l sits at -5 × (l +
				// 1), so levels 0, 1 and 2 sit at -5, -10 and -15.
				node.transform.localPosition = new Vector3(0f, -5f * (l + 1), 0f);
				node.Orb = orb;
				node.skillItem = item;
				node.skillItemLevel = item.itemLevels[l];
				node.skillLevelIndex = l;
				node.Selectable = node.gameObject.AddComponent<Toggle>();
				node.Icon = Scene.Add<Image>("Icon", node.transform);
				node.CantAffordHighlight = Scene.Add<Image>("Shade", node.transform);
				node.gameObject.AddComponent<DontOverrideNavigation>().DontOverrideUp = true;
				// Select, Deselect and Submit reach the node's own handlers through EventTriggers,
				// because a Toggle alone does not forward them.
				On(node.gameObject, EventTriggerType.Select, e => node.OnSelect());
				On(node.gameObject, EventTriggerType.Deselect, e => node.OnDeselect());
				On(node.gameObject, EventTriggerType.Submit, e => node.OnSubmit());
				// Each node points to the following level through next, giving a chain from level
				// 0 upward. The last node's next stays unset.
				if (last != null) last.next = node;
				last = node;
			}
		}
	}

	/// <summary>
	/// Sets the popup 100 units below the origin. Its two buttons sit 5 units either side, and each
	/// click is forwarded to the popup's OnButton1 or OnButton2.
	/// </summary>
	static PopupWindow Popup(Transform parent)
	{
		PopupWindow popup = Scene.Add<PopupWindow>("Popup", parent);
		Transform t = popup.transform;
		t.position = new Vector3(0f, -100f, 0f);
		popup.window = Scene.Add<Button>("Window", t);
		popup.window.navigation = new Navigation();
		popup.Title = Scene.Add<Text>("Title", t);
		popup.Message = Scene.Add<Text>("Message", t);
		popup.Icon = Scene.Add<Image>("Icon", t);
		popup.IconParent = popup.Icon.gameObject;
		popup.Button1 = Scene.Add<Button>("Button1", t);
		popup.Button1.transform.localPosition = new Vector3(-5f, 0f, 0f);
		popup.Button1Text = Scene.Add<Text>("Text", popup.Button1.transform);
		popup.Button1.onClick.AddListener(popup.OnButton1);
		popup.Button2 = Scene.Add<Button>("Button2", t);
		popup.Button2.transform.localPosition = new Vector3(5f, 0f, 0f);
		popup.Button2Text = Scene.Add<Text>("Text", popup.Button2.transform);
		popup.Button2.onClick.AddListener(popup.OnButton2);
		return popup;
	}

	public static SkillUIManager Setup(int? bank)
	{
		PlayerData data = NewCharacterJob.Profile();
		data.Load();
		EventSystem events = Scene.Add<EventSystem>("EventSystem");
		events.gameObject.AddComponent<StandaloneInputModule>();
		Scene.Add<InputManager>("0 InputManager");
		Camera cam = Scene.Add<Camera>("Main Camera");
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<Bloom>();
		cam.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		cam.gameObject.AddComponent<CameraManager>();
		HubManager hub = Scene.Add<HubManager>("HubManager");
		hub.playerData = data;
		GameObject player = new GameObject("Player");
		player.tag = "Player";
		player.AddComponent<Rigidbody>().isKinematic = true;
		player.AddComponent<BoxCollider>();
		// The player exists with its controller disabled; Run later reports whether that
		// controller is taking character input.
		player.AddComponent<SolviLiaCharacterController>().enabled = false;

		WorkBench bench = Scene.Add<WorkBench>("WorkBench");
		bench.hubManager = hub;
		HoldToActivate zone = Scene.Add<HoldToActivate>("HoldZone", bench.transform);
		zone.gameObject.AddComponent<BoxCollider>().isTrigger = true;
		zone.ourCanvasGroup = zone.gameObject.AddComponent<CanvasGroup>();
		zone.ProgressBar = Scene.Add<Image>("Progress", zone.transform);
		zone.hubManager = hub;
		zone.ObjectToTell = bench.gameObject;
		UISpawner spawner = bench.gameObject.AddComponent<UISpawner>();
		spawner.UISceneName = "SkillsUI";
		spawner.RootCanvasName = "SkillsCanvas";
		spawner.playerData = data;

		RectTransform root = Scene.Add<RectTransform>("SkillsCanvas");
		bench.workshopUI = root;
		Scene.Add<Image>("SwindlePerson", root);
		GameObject screen = new GameObject("SkillScreen");
		// Components added to an inactive object do not run Awake until it is activated, so every
		// field set below is in place before SkillUIManager.Awake runs at the SetActive(true)
		// further down.
		screen.SetActive(false);
		Transform s = screen.transform;
		s.SetParent(root, false);
		SkillUIManager skills = screen.AddComponent<SkillUIManager>();
		skills.SkillPanel = screen.AddComponent<CanvasGroup>();
		skills.skillTitle = Scene.Add<Text>("SkillTitle", s);
		skills.skillSubTitle = Scene.Add<Text>("SkillSubTitle", s);
		skills.skillDetail = Scene.Add<Text>("SkillDetail", s);
		skills.skillCost = Scene.Add<Text>("SkillCost", s);
		skills.skillGlyph = Scene.Add<Image>("SkillGlyph", s);
		skills.moneyDisplay = Scene.Add<Text>("Money", s);
		skills.playerBreakout = Scene.Add<Text>("Name", s);
		skills.playerHeistCount = Scene.Add<Text>("Heists", s);
		skills.popupWindow = Popup(s);
		skills.PanelRoot = Scene.Add<RectTransform>("Panels", s);
		skills.PanelPrefab = PanelPrefab();
		// Adds one PanelDefinition per category, titled with the category's first entry.
		skills.PanelDefinitons.AddRange(Categories.Select(c => new SkillUIManager.PanelDefinition { CategoryTitle = c[0] }));

		TabGroup tabs = Scene.Add<TabGroup>("Tabs", s);
		tabs.gameObject.AddComponent<CanvasGroup>();
		ToggleGroup group = tabs.gameObject.AddComponent<ToggleGroup>();
		for (int i = 0; i < Categories.Length; i++)
		{
			Toggle toggle = Scene.Add<Toggle>(Categories[i][0], tabs.transform);
			toggle.transform.position = new Vector3(10f * i, 10f, 0f);
			toggle.group = group;
			// toggle is declared inside the loop body, so each lambda captures its own tab rather
			// than the last one created.
			toggle.onValueChanged.AddListener(a => skills.OnCatagoryChanged(toggle));
			On(toggle.gameObject, EventTriggerType.Select, e => skills.OnSelectCatagory(toggle));
		}
		// The first tab is the default for both the TabGroup and the manager, and the event system
		// selects it first.
		tabs.defaultToggle = skills.defaultCategory = tabs.transform.GetChild(0).GetComponent<Toggle>();
		events.firstSelectedGameObject = skills.defaultCategory.gameObject;
		Scene.Add<SkillUIPadControls>("PadControls", s).toggle = skills.defaultCategory;

		screen.SetActive(true); // the skills screen loads the profile (SkillUIManager.Awake)
		// Adding the difference sets the bank to the asked amount: asking 500 over a loaded 120
		// adds 380. A null bank leaves the loaded amount. This step runs after activation, so it
		// follows the profile load.
		if (bank != null) data.AddToBank(bank.Value - data.GetBankCount()); // the job's premise, in memory
		Item[] items = Resources.LoadAll<Item>("Items");
		// The panels are filled only after activation. Each panel gets its orbs and level nodes
		// from the Items under Resources.
		foreach (Selectable panel in skills.Panels) Fill(panel, items);
		NavigationControlBlock tabBlock = tabs.gameObject.AddComponent<NavigationControlBlock>();
		tabBlock.defaultObject = skills.defaultCategory;
		// Navigating up from the panel area hands focus to the tab block, whose default object is
		// the first category.
		skills.PanelRoot.gameObject.AddComponent<NavigationControlBlock>().NavigateUp = tabBlock;
		skills.PanelRoot.gameObject.AddComponent<PanelRoot>();
		return skills;
	}

	public static SkillUIManager Open(int? bank)
	{
		SkillUIManager skills = Setup(bank);
		// Waits one second, holds B for 1.1 seconds, releases it, then waits two frames. Run's
		// output describes this as holding Action at the workbench.
		PlayerLoop.Seconds(1f);
		Input.SetKey(KeyCode.B, true);
		PlayerLoop.Seconds(1.1f);
		Input.SetKey(KeyCode.B, false);
		PlayerLoop.Frames(2);
		return skills;
	}

	public static void Move(string axis, float value)
	{
		// The axis is held for one frame and then zeroed for one, so each Move is a single step
		// and the next call starts from rest.
		Input.SetAxis(axis, value);
		PlayerLoop.Frame();
		Input.SetAxis(axis, 0f);
		PlayerLoop.Frame();
	}

	public static void Submit()
	{
		// Works like Move: the button is down for one frame and up for one.
		Input.SetButton("Submit", true);
		PlayerLoop.Frame();
		Input.SetButton("Submit", false);
		PlayerLoop.Frame();
	}

	public static string Shown(SkillUIManager s)
	{
		PopupWindow p = s.popupWindow;
		GameObject selected = EventSystem.current.currentSelectedGameObject;
		// Shows the selected object's name in brackets (empty brackets if nothing is selected),
		// then title, subtitle, cost and money. The popup's title and message are added only while
		// it is active.
		return "[" + (selected == null ? "" : selected.name) + "] " + s.skillTitle.text + " / " + s.skillSubTitle.text + " / " + s.skillCost.text + ", money " + s.moneyDisplay.text
			+ (p.isActive ? "; popup \"" + p.Title.text + " " + p.Message.text + "\"" : "");
	}

	public static string Nodes(string item)
	{
		// A node counts as owned when its toggle is on. Otherwise it counts as can't afford when
		// its shade has alpha above 0, and as affordable when it does not.
		return item + ": " + string.Join(", ", Object.FindObjectsOfType<SkillNode>().Where(n => n.skillItem.dataName == item)
			.Select(n => n.name + ((n.Selectable as Toggle).isOn ? " owned" : n.CantAffordHighlight.color.a > 0f ? " can't afford" : " affordable")));
	}

	public static void Run(Options o)
	{
		List<string> keys = Scene.Keys(o);
		SkillUIManager skills = Open(o.Number("bank"));
		PanelRoot panels = Object.FindObjectOfType<PanelRoot>();
		Scene.Out.WriteLine("held Action at the workbench: " + skills.playerBreakout.text + " " + skills.playerHeistCount.text + ", in focus " + skills.IsMenuInFocus + ", hub UI open " + skills.GetComponentInParent<WorkBench>().hubManager.GetIsUIOpen()
			+ ", player input " + (Object.FindObjectOfType<SolviLiaCharacterController>().ShouldProcessCharacterInput ? "on" : "off") + "; category " + panels.currentPanel.name + ": " + Shown(skills));
		// Given keys, each press is reported through this callback. Without keys, the scripted
		// Presses run instead.
		if (keys != null) Scene.Press(keys, () =>
		{
			GameObject selected = EventSystem.current.currentSelectedGameObject;
			// The orb is found by walking up from the selected object, so selecting either an orb
			// or one of its level nodes lists that item's nodes.
			SkillOrb orb = selected == null ? null : selected.GetComponentInParent<SkillOrb>();
			return "category " + panels.currentPanel.name + (skills.IsMenuInFocus ? "" : " (screen closed)") + ": " + Shown(skills) + (orb == null ? "" : " | " + Nodes(orb.skillItem.dataName));
		});
		else Presses(skills);
		Scene.Out.WriteLine("popup " + skills.popupWindow.isActive + ", in focus " + skills.IsMenuInFocus + ", hub UI open " + skills.GetComponentInParent<WorkBench>().hubManager.GetIsUIOpen());
		Scene.Begin(o.Data);
		// A fresh profile is loaded here, so the saved line shows what reached storage, not the
		// in-memory data used by the screen.
		PlayerData data = NewCharacterJob.Profile();
		data.Load();
		Scene.Out.WriteLine("saved: bank " + data.GetBankCount() + ", " + string.Join(", ", Categories.SelectMany(c => c.Skip(1)).Select(i => i + " level " + data.GetUpgradeLevel(i))));
	}

	static void Presses(SkillUIManager skills)
	{
		PlayerData data = skills.playerData;
		PanelRoot panels = Object.FindObjectOfType<PanelRoot>();
		// RB moves to the next category. Submit then acts on its first orb, BombCount.
		Scene.Press(KeyCode.Joystick1Button5);
		Scene.Out.WriteLine("RB: category " + panels.currentPanel.name + ": " + Shown(skills));
		Submit();
		Scene.Out.WriteLine("submit on the orb: " + Shown(skills) + " | " + Nodes("BombCount"));
		Move("Vertical", -1f);
		Submit();
		Scene.Out.WriteLine("down, submit: " + Shown(skills));
		// The bank is read before choosing Yes, so the output shows the purchase as a
		// before-and-after pair.
		int before = data.GetBankCount();
		Move("Horizontal", 1f);
		Submit();
		Scene.Out.WriteLine("Yes: bank " + before + " -> " + data.GetBankCount() + ", BombCount level " + data.GetUpgradeLevel("BombCount") + ": " + Shown(skills) + " | " + Nodes("BombCount"));
		Move("Vertical", -1f);
		Submit();
		Scene.Out.WriteLine("down, submit on level 2: " + Shown(skills));
		// Per the output label, this Submit answers the popup's OK before moving down to level 3.
		Submit();
		Move("Vertical", -1f);
		Submit();
		Scene.Out.WriteLine("OK, down, submit on level 3: " + Shown(skills));
		Scene.Press(KeyCode.Escape);
		Scene.Press(KeyCode.Escape);
		// Uses Write with no newline, so the WriteLine that follows in Run finishes this line with
		// the popup and focus state.
		Scene.Out.Write("Escape twice: ");
	}
}
