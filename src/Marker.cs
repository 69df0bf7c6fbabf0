/*
 * Points a UI marker from the owner's goggles toward a target. Setup must run before the first
 * Update, since Update reads the target and goggles unguarded. Each frame refreshes the distance
 * label, switches visibility while goggles are active, and moves and rotates the marker toward the
 * target on the XY plane.
 */
using UnityEngine;
using UnityEngine.UI;

public class Marker : MonoBehaviour 
{
	Transform ourTarget;
	Transform ourOwner;
	
	public	Image			iconBit;
	public	Image			arrowBit;
	public	Text			label;
	public	CanvasGroup		theCanvas;
	
	public	Sprite			computerIconSprite;
	public	Sprite			securityIconSprite;
	
	bool visible;
	Goggles ownerGoggles;
	
	int DistanceToTarget;
	
	public Color ComputerColour;
	public Color SecurityColour;
	
	public Transform ourTransform;
	public RectTransform ourRectTransform;
	
	public LayerMask mask;
	
	MarkerType ourType;
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateDistance();
		
		// If the Goggles owner has active goggles, then handle visibility, otherwise leave the markers in their current state
		if (ownerGoggles.GetGogglesStatus())
		{
			// Hides within 15 m and shows beyond it; at exactly 15 the current state is kept.
			if (visible && DistanceToTarget < 15)
			{
				setVisibility(false);
			}
			if (!visible && DistanceToTarget > 15)        
			{                                               
				setVisibility(true);
			}
		}

		
		Vector3 target_Pos = ourTarget.position;
		Vector3 owner_Pos = ourOwner.position;
		
		// Squash out the z values
		target_Pos.z = 0f;
		owner_Pos.z = 0f;
		
		// Get the direction
		Vector3 vecToTarget = (target_Pos - owner_Pos).normalized;
		
		// Clamp
		float clampMargin = 0.9f;
		
		// Each normalized component is capped at ±0.9 before scaling by 300, so the marker stays
		// within 270 units of centre per axis. A target straight right gives (1,0), then (0.9,0),
		// then (270,0).
		if (vecToTarget.x < -clampMargin)
		{
			vecToTarget.x = -clampMargin;
		}
		if (vecToTarget.x > clampMargin)
		{
			vecToTarget.x = clampMargin;
		}
		if (vecToTarget.y < -clampMargin)
		{
			vecToTarget.y = -clampMargin;
		}
		if (vecToTarget.y > clampMargin)
		{
			vecToTarget.y = clampMargin;
		}
		
		// Reposition
		transform.localPosition = vecToTarget * 300f;
		
		
		// Reorientate
		float angle = Mathf.Atan2(target_Pos.y - owner_Pos.y, target_Pos.x - owner_Pos.x);
		angle *= Mathf.Rad2Deg;
		// The arrow is turned 90 degrees less than the direction angle: a target straight above
		// gives atan2(1,0) = 90 and so zero rotation.
		arrowBit.transform.rotation = Quaternion.Euler(0f, 0f, angle-90);
	}
	
	public void Setup(Goggles theOwnerGoggles, Transform theTarget, MarkerType type, bool Visible, Renderer targetRenderer, Transform parentUI)
	{
		ourTarget = theTarget;
		ourOwner = theOwnerGoggles.transform;
		ownerGoggles = theOwnerGoggles;
		
		transform.SetParent(parentUI);
		
		ourType = type;
		
		// Set type-specific appearance
		switch (type) 
		{
			case MarkerType.Computer:
			{
				iconBit.sprite = computerIconSprite;
				arrowBit.color = ComputerColour;
				iconBit.color = ComputerColour;
				break;
			}
			
			case MarkerType.Exit:
			{
				arrowBit.color = new Color(0f, 1f, 0.4f, 1f);
				break;
			}
			
			case MarkerType.SecurityStation:
			{
				iconBit.sprite = securityIconSprite;
				arrowBit.color = SecurityColour;
				iconBit.color = SecurityColour;
				break;
			}
		}
		
		
		// Copies the arrow colour onto the icon for every type, so Exit icons get the green too
		// and unlisted types keep the prefab's arrow colour.
		iconBit.color = arrowBit.color;
		
		// Set visilbity
		setVisibility(Visible);
	}

	public void UpdateDistance()
	{
		if (ourTarget == null || ourOwner == null) return;
		
		// Truncated to whole metres and measured in 3D with z included, unlike the flattened
		// direction in Update.
		int distance = (int)Vector3.Distance(ourTarget.position, ourOwner.position);
		
		label.text = distance + "m";
		DistanceToTarget = distance;
	}

	public void setVisibility(bool on)
	{
		theCanvas.alpha = (float)(on ? 1 : 0);
		
		visible = on;
	}

	public Transform GetTarget()
	{
		return ourTarget;
	}
}
