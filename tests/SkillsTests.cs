/*
 * Tests of the workbench skill menu: buying a level, refusals for lack of money or a missing
 * earlier level, and switching category tabs. SkillsJob.Open opens the menu with a given bank, and
 * navigation is driven through key presses, SkillsJob.Move axes and SkillsJob.Submit.
 */
using UnityEngine;
using Xunit;

public class SkillsTests
{
	[Fact]
	public void BuyingALevelAtTheWorkbenchTakesTheCostAndSavesTheLevel()
	{
		string dir = TestData.Folder();
		Scene.Begin(dir);
		SkillUIManager skills = SkillsJob.Open(2500);
		Assert.True(skills.GetComponentInParent<WorkBench>().hubManager.GetIsUIOpen());
		// Joystick1Button5 switches from the Agility tab to Tools, where BombCount is selected, as
		// the tab test shows.
		Scene.Press(KeyCode.Joystick1Button5);
		SkillsJob.Move("Vertical", -1f);
		SkillsJob.Submit();
		SkillsJob.Move("Horizontal", 1f);
		SkillsJob.Submit();
		// Starting from 2500, the purchase leaves £1,500, so it cost 1000.
		Assert.Equal("£1,500", skills.moneyDisplay.text);
		Scene.Press(KeyCode.Escape);
		Assert.False(skills.IsMenuInFocus);
		Assert.False(skills.GetComponentInParent<WorkBench>().hubManager.GetIsUIOpen());
		Assert.Empty(PlayerLoop.exceptions);

		// A fresh scene on the same folder reloads bank 1500 and BombCount level 1 from the save.
		Scene.Begin(dir);
		PlayerData saved = NewCharacterJob.Profile();
		saved.Load();
		Assert.Equal(1500, saved.GetBankCount());
		Assert.Equal(1, saved.GetUpgradeLevel("BombCount"));
	}

	[Fact]
	public void TooLittleMoneyAndAMissingEarlierLevelAreRefused()
	{
		Scene.Begin(TestData.Folder());
		SkillUIManager skills = SkillsJob.Open(500);
		SkillsJob.Move("Vertical", -1f);
		// From Agility, with 500 in the bank, the first buy is refused for money; the second
		// Submit dismisses that popup.
		SkillsJob.Submit();
		Assert.Contains("Not enough money", skills.popupWindow.Message.text);
		SkillsJob.Submit();
		SkillsJob.Move("Vertical", -1f);
		SkillsJob.Submit();
		// The chain refusal hides Button2, and neither refusal changes the bank or MovementSpeed.
		Assert.Contains("Previous skill in chain not owned", skills.popupWindow.Message.text);
		Assert.False(skills.popupWindow.Button2.gameObject.activeSelf);
		Assert.Equal(500, skills.playerData.GetBankCount());
		Assert.Equal(0, skills.playerData.GetUpgradeLevel("MovementSpeed"));
		Assert.Empty(PlayerLoop.exceptions);
	}

	[Fact]
	public void CategoryKeysSwitchThePanelThroughTheTabs()
	{
		Scene.Begin(TestData.Folder());
		SkillUIManager skills = SkillsJob.Open(0);
		PanelRoot root = Object.FindObjectOfType<PanelRoot>();
		Assert.Equal("Agility", root.currentPanel.name);
		Transform agility = root.currentPanel;
		Scene.Press(KeyCode.Joystick1Button5);
		Assert.Equal("Tools", root.currentPanel.name);
		Assert.True(root.currentPanel.GetComponent<CanvasGroup>().interactable);
		Assert.Equal("BombCount", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		PlayerLoop.Seconds(1f);
		// After one second the old panel has faded to alpha 0 and the new one shows at 1.
		Assert.Equal(0f, agility.GetComponent<CanvasGroup>().alpha);
		Assert.Equal(1f, root.currentPanel.GetComponent<CanvasGroup>().alpha);
		// Joystick1Button4 goes back to Agility and selects MovementSpeed.
		Scene.Press(KeyCode.Joystick1Button4);
		Assert.Equal("Agility", root.currentPanel.name);
		Assert.Equal("MovementSpeed", UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name);
		Assert.Empty(PlayerLoop.exceptions);
	}
}
