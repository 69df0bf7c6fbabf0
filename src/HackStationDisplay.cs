/*
 * Screen where the player spends bank money to gain extra days. Left and Right pick Start or Back,
 * and Action or Jump either buys days or closes the station through hackStation. The text fields
 * are rewritten from playerData every frame, and a short warning panel shows when the bank cannot
 * cover the cost.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class HackStationDisplay : MonoBehaviour {
	public PlayerData playerData;
	private int tempHack = 1000;

	private int HorizOptions;

	public	Button StartButton;
	public Text StartText;
	public	Button BackButton;
	public Text BackText;
	
	public Text BankFunds;
	public Text DaysRemainingText;

	public Text HackCostText;
	
	public HubManager hubManager;

	public EventSystem eventSystem;


	public HackStation hackStation;

	public CanvasGroup NotEnoughFunds;


	// Use this for initialization
	void Start () {


	}

	
	private void SelectStart()
	{
		eventSystem.SetSelectedGameObject(StartButton.gameObject);
		StartText.color = Color.white;
		BackText.color = Color.black;
		
		HorizOptions = 0;
	}

	public void OnEnable() {
		SelectStart();

		hubManager.SetIsUIOpen(true);
				
		NotEnoughFunds.alpha = 0f;
		
		Camera.main.fieldOfView = 42f;
	}
	
	// Update is called once per frame
	void Update () {
		updateText();
		
		if ( cInput.GetButtonDown("Left") || cInput.GetButtonDown("MenuLeft") ) {
			SelectStart();
			AudioController.Play("UIMove", transform.position);
			
		}
		
		if ( cInput.GetButtonDown("Right")|| cInput.GetButtonDown("MenuRight") ) {
			

			eventSystem.SetSelectedGameObject(BackButton.gameObject);
			BackText.color = Color.white;
			StartText.color = Color.black;
			
			HorizOptions = 1;

			AudioController.Play("UIMove", transform.position);
		}
		
		if ( cInput.GetButtonDown("Action") || cInput.GetButtonDown("Jump") ) {
			if ( HorizOptions == 0 ) {
				if ( playerData.GetBankCount() >= playerData.GetNextHackCost() ) {
					// Buying deducts the current cost, adds 2 days and raises the next cost by
					// half, truncated: 1000 becomes 1500, then 2250. The data is saved straight
					// away.
					playerData.AddToBank(playerData.GetNextHackCost()*-1);
					playerData.AddToDaysRemaining(2);
					int amt = (int)(playerData.GetNextHackCost()*1.5f);
					playerData.SetNextHackCost(amt);
					playerData.Save();
					AudioController.Play("UIClear", transform.position);
				} else 
				if ( NotEnoughFunds.alpha == 0f ) {
					StartCoroutine("NotEnoughFundsDisplay");
				}
			}
			else {
				hackStation.CloseDown();
			}
		}
		
		if ( cInput.GetButtonDown("Escape") ) {

			hackStation.CloseDown();
		}
	}

	
	private void updateText() {
		DaysRemainingText.text = playerData.GetDaysRemaining()+" DAYS REMAIN";

		
		if ( playerData.GetDaysRemaining() == 1 ) {
			// Replaces the plural text so a single day reads correctly.
			DaysRemainingText.text = "1 DAY REMAINS";
		}
		
		HackCostText.text = "HACK.COST :: £" + playerData.GetNextHackCost();
		
		BankFunds.text = "BANK: £ " + playerData.GetBankCount();
	}
	
	IEnumerator NotEnoughFundsDisplay() {
		NotEnoughFunds.alpha = 1f;

		AudioController.Play("UIError", transform.position);
		
		yield return new WaitForSeconds(1.5f);
		
		NotEnoughFunds.alpha = 0f;
	}
	
}
