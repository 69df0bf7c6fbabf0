using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ToolkitMenuManager : MonoBehaviour {
	
	private static ToolkitMenuManager _instance = null;
	public static ToolkitMenuManager Instance
	{
		get
		{
			//If we already have an instance, then just return it.
			if (_instance != null)
			{
				return _instance;
			}
			else
			{
				//if this if check isn't done, the new GO gets created before we can find the old one.
				GameObject go = GameObject.Find("/"+typeof(ToolkitMenuManager).ToString());
				//if we don't have a reference to this on the object, then lets make it.
				if (go == null)
				{
					go = new GameObject(typeof(ToolkitMenuManager).ToString());
					_instance = go.AddComponent<ToolkitMenuManager>();
					DontDestroyOnLoad(go);
				}
				else
				{
					//set our internal instance reference to the one on the object it already existed on.
					_instance = go.GetComponent<ToolkitMenuManager>();
				}
				return _instance;
			}
		}
	}


	private List<ToolkitMenu> display = new List<ToolkitMenu>();
	
	public void Show(ToolkitMenu menu)
	{
		if (menu != null)
		{			
			if (display.Contains(menu))
				return;

			StopAllCoroutines();
			foreach (ToolkitMenu tempmenu in display.ToArray())
				StartCoroutine(_Hide(tempmenu));
	
			display.Add(menu);
		
			StartCoroutine(_Show(menu));
		}		
	}
	
	public void ShowPermanently(ToolkitMenu menu)
	{
		if (menu != null)
		{
			if (display.Contains(menu))
			{
				StopAllCoroutines();
				StartCoroutine(_Show(menu));
				return;
			}
			
			display.Add(menu);
			
			StopAllCoroutines();
			StartCoroutine(_Show(menu));
		}
	}
	
	public void Hide(ToolkitMenu menu)
	{
		StopAllCoroutines();
		if (menu != null)
		{
			StartCoroutine(_Hide(menu));
		}
	}
	
	private IEnumerator _Hide(ToolkitMenu menu)
	{
		while ( menu.scale > 0 )
		{
			yield return new WaitForEndOfFrame();
			menu.scale -= 0.3f;
			menu.angle = (1 - menu.scale) * 30;
		}
		
		menu.scale = 0;
		menu.angle = 0;
		
		display.Remove(menu);
	}
	
	private IEnumerator _Show(ToolkitMenu menu)
	{
		while ( menu.scale < 1 )
		{
			yield return new WaitForEndOfFrame();
			menu.scale += 0.1f;
			menu.angle = (1 - menu.scale) * 30;
		}
		
		menu.scale = 1;
		menu.angle = 0;
	}
	
	private static void TranslateGUI(float x, float y)
	{
		Matrix4x4 translateMatrix;
		translateMatrix = new Matrix4x4();
		translateMatrix.SetTRS(new Vector3(x, y, 0), Quaternion.identity, Vector3.one);
		GUI.matrix *= translateMatrix;
	}
	
	private static void RotateGUI(float a)
	{
		Matrix4x4 rotationMatrix;
		rotationMatrix = new Matrix4x4();
		rotationMatrix.SetTRS(Vector3.zero, Quaternion.Euler(0, 0, a), Vector3.one);
		GUI.matrix *= rotationMatrix;
	}
	
	private static void ScaleGUI(float s)
	{
		Matrix4x4 scaleMatrix;
		scaleMatrix = new Matrix4x4();
		scaleMatrix.SetTRS(Vector3.zero, Quaternion.identity, Vector3.one*s);
		GUI.matrix *= scaleMatrix;
	}
}
