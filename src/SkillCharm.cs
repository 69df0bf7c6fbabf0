/*
 * Holds references to a charm's icon, its anchor line and its orb.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillCharm : MonoBehaviour {

	public Image Icon;
	public RectTransform AnchorLine;	

	public SkillOrb Orb;

}
