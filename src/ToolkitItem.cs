/*
 * Animates one icon of the radial toolkit menu. ToolkitMenu creates it, calls Setup and sets
 * isSelected every frame. Update eases colours and scales toward either the selected or the
 * unselected look. When the menu closes, the selected item runs DisappearSelected: it leaves the
 * toolkit UI, shrinks flat and destroys itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class ToolkitItem : MonoBehaviour
{

	public string command;
	public string displayName;

	public bool isSelected;
	
	private Vector3 fillSpriteInitialSize;
	private Vector3 iconInitialSize;

	public Color selectedColour;
	public Color unselectedColour;

	public Image FillSprite;
	public Image IconSprite;
	public Text theText;
	public Image theImage;

	private Vector3 initialLocalPos;
	private Vector3 initialLocalScale;

	private Vector3 initialTextLocalPos;

	public bool isDisappearing;

	public PlayerToolkit playerToolkit;

	public List<Sprite> toolSprites;

	/// <summary>
	/// Rest sizes are recorded before the item collapses to a zero-height scale of (6,0,0), so the
	/// unselected Lerp in Update grows it back into view.
	/// </summary>
	void Start()
	{
		fillSpriteInitialSize = FillSprite.transform.localScale;
		
		initialLocalPos = transform.localPosition;
		initialLocalScale = transform.localScale;

		iconInitialSize = IconSprite.transform.localScale;

		initialTextLocalPos = theText.transform.localPosition;

		transform.localScale = new Vector3(6,0,0);

	}
	
	void Update()
	{
		// While paused, all animation freezes where it is.
		if (PauseManager.Instance.IsPaused()){
			return;
		}

		// An item still shrinking from an earlier close is removed at once if the toolkit is
		// opened again.
		if (isDisappearing && playerToolkit.toolkitOpen)
		{
			Destroy(gameObject);
		}

		if (isSelected)
		{
			FillSprite.color = Color.Lerp(FillSprite.color, selectedColour, .1f);
			
			// Lerp factors apply per frame, not per second. Here 20% of the remaining gap toward
			// 1.8 times the rest size closes each frame.
			FillSprite.transform.localScale = Vector3.Lerp(FillSprite.transform.localScale, fillSpriteInitialSize*1.8f, .2f);
			
			Color tempCol = FillSprite.color;
			// A new random alpha every frame makes the fill flicker, between 0.95 and 1 when
			// selected and between 0.8 and 1 when not.
			tempCol.a = Random.Range(0.95f,1f);
			FillSprite.color = tempCol;
			
			IconSprite.transform.localScale = Vector3.Lerp(IconSprite.transform.localScale, new Vector3(iconInitialSize.x * 2.2f, iconInitialSize.y * 2.2f, iconInitialSize.z), .04f);
			theText.color = Color.Lerp(theText.color, Color.black, .2f);
						
			theImage.color = Color.white;

			Glitching();
			// During DisappearSelected the coroutine owns the item's scale, so it isn't pulled
			// back to 1.15 here.
			if (!isDisappearing){
				transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1.15f,1.15f,1f), .3f);
			}
		}
		else
		{
			FillSprite.color = Color.Lerp(FillSprite.color, unselectedColour, .1f);
			
			FillSprite.transform.localScale = Vector3.Lerp(FillSprite.transform.localScale, fillSpriteInitialSize, .2f);
			Color tempCol = FillSprite.color;
			tempCol.a = Random.Range(0.8f, 1f);
			FillSprite.color = tempCol;

			IconSprite.transform.localScale = Vector3.Lerp(IconSprite.transform.localScale, iconInitialSize, .2f);
			transform.localScale = Vector3.Lerp(transform.localScale, initialLocalScale, .6f);
		
			theText.color = Color.Lerp(theText.color, Color.white, .2f);
			theImage.color = Color.black;
		}
	}
	float timeToNextResize = 0;
	Vector3 nextScale;
	float nextSpeed;
	/// <summary>
	/// The countdown uses unscaled time, so it keeps running whatever the time scale. At zero it
	/// picks new random values and a new interval of 0.01 to 0.7 seconds.
	/// </summary>
	void Glitching(){
		if (timeToNextResize <= 0)
		{
			nextScale = new Vector3(Random.Range(1.2f,1.4f), Random.Range(1.3f,1.4f), 1);
			timeToNextResize = Random.Range(.01f, .7f);
			nextSpeed = Random.Range(.05f,.5f);
		}
		else{
			timeToNextResize -= 1*Time.unscaledDeltaTime;
		}
	}



	public void Setup(string theCommand, string theDisplayName)
	{
		command = theCommand;
		displayName = theDisplayName;
		// The sprite is matched by its asset name equal to the command. List.Find returns null
		// when nothing matches.
		IconSprite.sprite = toolSprites.Find(item => item.name == theCommand);
		
		theText.text = displayName;
	}
	
	public void DeclarePlayerToolkit(PlayerToolkit p)
	{
		playerToolkit = p;
	}
	
	public IEnumerator DisappearSelected()
	{
		transform.localScale = initialLocalScale * 1.15f;
		
		isDisappearing = true;
		// Reparenting to the toolkit UI's parent keeps the item visible after Close deactivates
		// the toolkit UI.
		transform.SetParent(playerToolkit.toolkitUI.transform.parent);
	
		yield return new WaitForSeconds(.4f);
		AudioController.Play("HUD_itemGo", transform.position);

		// Closes 80% of the height gap each frame. With a rest y of 1, the start is 1.15, then
		// 0.23, then 0.046, so the loop ends after two frames.
		while ( transform.localScale.y > .1f )
		{
			transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(1.7f,0f,1f), .8f);
			
			yield return null;
		}
		Destroy(gameObject);
	}

}
