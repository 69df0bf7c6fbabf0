/*
 * One buyable level of a skill in a skill-tree UI. Each LateUpdate reflects player data: the
 * toggle is on once this level is owned, and the icon is dimmed when the player can't afford the
 * level. Selection by mouse hover or by navigation reports the node to SkillUIManager. Navigation
 * selection also scrolls the orb's scrollbar. Submit or click opens a buy or error popup based on
 * SkillUIManager.CanBuy, and the Yes button buys the skill. The input methods are public and are
 * called from outside.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SkillNode : MonoBehaviour {

	public Image Icon;
	public Image IconSelected;
	public RectTransform AnchorLine;	

	public SkillOrb Orb;
	public SkillCharm Charm;

	public Selectable Selectable;

	public SkillNode next;

	public int skillLevelIndex;
	public Item skillItem;
	public Item.ItemLevel skillItemLevel;

	public Image CantAffordHighlight;

	private bool wasMouseOver;

	PlayerData playerData;
	
	// Use this for initialization
	public void Start () {
		playerData = FindObjectOfType<PlayerData>();
	}
	
	// Update is called once per frame
	public void LateUpdate () {
		{
			// With skillLevelIndex 1, an upgrade level of 2 turns the toggle on and a level of 1
			// turns it off. Selectable must be a Toggle, or the cast gives null and isOn throws.
			int dataLevel = this.playerData.GetUpgradeLevel(skillItem.dataName);
			(Selectable as Toggle).isOn = skillLevelIndex < dataLevel;
		}
		
		// When the bank is short of the cost, an owned level still shows its icon. An unowned
		// level hides its icon and gets a dark overlay at alpha 0.47.
		if (playerData.GetBankCount() < this.skillItemLevel.cost) {
			if (this.skillItem.GetLevel(this.skillItemLevel) < this.playerData.GetUpgradeLevel(this.skillItem.dataName)) {
				Icon.enabled = true;
				this.CantAffordHighlight.color = new Color(0, 0, 0, 0);
			} else {
				Icon.enabled = false;
				this.CantAffordHighlight.color = new Color(0, 0, 0, 0.47f);
			}
		} else {
			Icon.enabled = true;
			this.CantAffordHighlight.color = new Color(0, 0, 0, 0);
		}
	}
	
	/// <summary>
	/// Waits one frame, then eases the scrollbar toward the orb's scrollValue at 8 units per second
	/// of fixed time, so it takes about an eighth of a second.
	/// </summary>
	public IEnumerator Scroll () {
		bool isDone = false;
		float time = 0;
		float from = Orb.scrollbar.value;
		
		yield return null;
		
		while (!isDone) {
			time += Time.fixedDeltaTime * 8f;
			
			Orb.scrollbar.value = Mathf.Lerp(from,Orb.scrollValue, time);
			// Stops when the lerp reaches the target or as soon as this node loses selection.
			if (time >= 1 || (EventSystem.current.currentSelectedGameObject != Selectable.gameObject)) {
				isDone = true;
			}
			yield return new WaitForFixedUpdate();
		}
	}	
	
	void Select() {
		// Both Select and Action do nothing while the popup is open.
		if (SkillUIManager.Instance.popupWindow.isActive) {
			return;
		}
		
		// Scrolls only for non-mouse selection, only when focus is not being forced, and only if
		// this node really is the current selection.
		if (!this.mouseInteraction && !SkillUIManager.Instance.isForceingFocus && EventSystem.current.currentSelectedGameObject == this.Selectable.gameObject) {
			StartCoroutine(Scroll());
		}
		SkillUIManager.Instance.OnSelectSkillNode(this.skillItem, this.skillItemLevel, this);
		AudioController.Play("UISelect", this.transform.position, null);
	}
	
	void Action() {
		if (SkillUIManager.Instance.popupWindow.isActive) {
			return;
		}
		
		// The orb's down link is pointed at this node, so moving down from the orb comes back
		// here.
		Navigation navigation1 = this.Orb.Selectable.navigation;
		navigation1.selectOnDown = this.Selectable;
		this.Orb.Selectable.navigation = navigation1;
		// CanBuy and BuySkill take no arguments, so they act on state held by SkillUIManager
		// rather than on this node.
		switch (SkillUIManager.Instance.CanBuy ())
		{
		case SkillUIManager.CanBuyReturn.Yes:
			// No has a null callback and only closes the popup; Yes calls OnYes.
			SkillUIManager.Instance.popupWindow.Show ("// BUY UPGRADE?", "Buy [ " + this.skillItem.itemName + " " + this.skillItemLevel.levelName + " ]?", this.skillItemLevel.iconThumbnail, "No", null, "Yes", new System.Action (this.OnYes));
			AudioController.Play("UIClear", this.transform.position, null);
			break;
		case SkillUIManager.CanBuyReturn.NoMoney:
			SkillUIManager.Instance.popupWindow.Show ("// ERROR", "You cant buy [ " + this.skillItem.itemName + " " + this.skillItemLevel.levelName + " ]. Not enough money in your account.", this.skillItemLevel.iconThumbnail, "OK", null, null, null);
			AudioController.Play("UIError", this.transform.position, null);
			break;
		case SkillUIManager.CanBuyReturn.NoPrerequisite:
			SkillUIManager.Instance.popupWindow.Show ("// ERROR", "You cant buy [ " + this.skillItem.itemName + " " + this.skillItemLevel.levelName + " ]. Previous skill in chain not owned.", this.skillItemLevel.iconThumbnail, "OK", null, null, null);
			AudioController.Play("UIError", this.transform.position, null);
			break;
		case SkillUIManager.CanBuyReturn.AlreadyOwn:
			SkillUIManager.Instance.popupWindow.Show ("// ERROR", "You cant buy [ " + this.skillItem.itemName + " " + this.skillItemLevel.levelName + " ]. Already owned.", this.skillItemLevel.iconThumbnail, "OK", null, null, null);
			AudioController.Play("UIError", this.transform.position, null);
			break;
		}
		// Plays on every call after the sound for the chosen case, including the error cases.
		AudioController.Play("UIConfirm", this.transform.position, null);
		this.wasMouseOver = false;
		Debug.Log ("Action", this);
	}
	
	/// <summary>
	/// Set by OnMouseEnter and cleared by OnMouseExit; it tells hover selection apart from
	/// navigation.
	/// </summary>
	bool mouseInteraction;
	
	public void OnMouseEnter () {
		mouseInteraction = true;
		Select();
	}	
	
	public void OnMouseExit () {
		mouseInteraction = false;
	}
		
	public void OnPointerClick() {
		this.Action();
	}
		
	public void OnSelect() {
		this.Select();
	}
	
	public void OnSubmit() {
		this.Action();
	}
	
	/// <summary>
	/// Stops a running Scroll when selection leaves this node.
	/// </summary>
	public void OnDeselect() {
		this.StopAllCoroutines();
	}

	public void OnYes() {
		SkillUIManager.Instance.BuySkill();
	}
}
