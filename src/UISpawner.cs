/*
 * Adds the UI scene to the running level and parents its named root canvas under this object.
 * Scale and rotation are set to identity during the load and restored after parenting, so the
 * canvas takes them on. The menu starts out of focus, and a male character gets the male
 * SwindlePerson sprite.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UISpawner : MonoBehaviour
{
    public string UISceneName;
    public string RootCanvasName;
    public Transform PlayerBody;
	public Sprite MaleUIVariant;

    IEnumerator Start()
    {
        var scale = transform.localScale;
        var rot = transform.rotation;
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;
        Application.LoadLevelAdditive(UISceneName);
        // LoadLevelAdditive completes at the end of the frame, so the canvas can only be found
        // after this yield.
        yield return null;

        Transform root = GameObject.Find(RootCanvasName).transform;
        root.SetParent(transform);
        transform.localScale = scale;
        transform.rotation = rot;
        Debug.Log(Application.loadedLevelName);
        
        var skillMan = FindObjectOfType<SkillUIManager>();
        if(skillMan != null)
        {
            skillMan.IsMenuInFocus = false;
        }
		
		if(!playerData.IsCharacterFemale())
        {
			var theSwindlePersonUI = root.FindInChildren("SwindlePerson").GetComponent<Image>();
			theSwindlePersonUI.sprite = MaleUIVariant;
		}
    }

	public PlayerData playerData;
}
