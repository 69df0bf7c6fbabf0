/*
 * Binds a UI slider to a float setting keyed by this object's name, stepping it by increments on
 * left or right while it is the selected entry of an active menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class btn_setSlider : MonoBehaviour 
{
	public	Slider			ourSlider;
	public	float			increments;
	public	BasicMenu		ourMenu;
	public	float			clampMin;
	public	float			clampMax = 1f;
	
	// Use this for initialization
	void Start () 
	{
		float t = ourMenu.systemData.GetFloat(gameObject.name);
		
		// A stored -1 is taken as unset and starts the slider at 1.
		if (t == -1) t = 1f;
		
		ourSlider.value = t;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(ourMenu.inUse)
		{
			if (ourMenu.buttons[ourMenu.GetPosInList()].gameObject == gameObject) 
			{
				HandleSlider();
			}
		}
		// Runs every frame, even when this entry is not selected, keeping the slider within
		// clampMin and clampMax.
		if (ourSlider.value < clampMin)
		{
			ourSlider.value = clampMin;
		}
		if (ourSlider.value > clampMax)
		{
			ourSlider.value = clampMax;
		}
	}
	
	private void HandleSlider()
	{
		if (cInput.GetButtonDown("Left") || Input.GetKeyDown(KeyCode.LeftArrow) || cInput.GetButtonDown("MenuLeft"))
		{
			ourSlider.value -= increments;
			ourMenu.systemData.SetFloat(gameObject.name, ourSlider.value);
			AudioController.Play("UIMove", transform.position);
		}
		if (cInput.GetButtonDown("Right") || Input.GetKeyDown(KeyCode.RightArrow) || cInput.GetButtonDown("MenuRight"))
		{
			ourSlider.value += increments;
			ourMenu.systemData.SetFloat(gameObject.name, ourSlider.value);
			AudioController.Play("UIMove", transform.position);
		}
	}
}
