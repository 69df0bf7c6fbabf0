/*
 * Holds the parts of a skill category panel that SkillUIManager fills in and selects.
 */
using UnityEngine;
using UnityEngine.UI;

public class LayoutSkillPanel : MonoBehaviour
{
	public Text CategoryName;
	public Image CategoryGliph;
	public string overrideSkillFolderName;
	public Selectable DefaultControl;
}
