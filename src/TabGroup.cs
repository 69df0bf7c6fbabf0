/*
 * Tracks the active category of a tab strip. On Start it hands its CanvasGroup to the scene's
 * PanelRoot and turns on the default toggle. ChangeCategory forwards to PanelRoot.ChangeTo only
 * when a toggle turns on with a new category, so off events and repeats are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TabGroup : MonoBehaviour {
	
	public Toggle defaultToggle;

	public PanelRoot panelRoot;

	public string currentCategory;

	// Use this for initialization
	void Start ()
	{
		panelRoot = FindObjectOfType<PanelRoot>();

		if(panelRoot != null)
		{
			panelRoot.CategoryToggles = GetComponent<CanvasGroup>();
		}

		foreach (Toggle toggle in GetComponentsInChildren<Toggle>())
			toggle.onValueChanged.AddListener(a => ChangeCategory(a, toggle.name));
		defaultToggle.isOn = true;
		// Invoked explicitly because setting isOn raises the event only when the value actually
		// changes.
		defaultToggle.onValueChanged.Invoke(true);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	internal void ChangeCategory(bool a, string category)
	{
        if (a && currentCategory != category)
        {
			currentCategory = category;
            if (panelRoot != null)
            {
				panelRoot.ChangeTo(currentCategory);
                Debug.Log("Change Cat");
            }
        }
	}

	public void OnMove(BaseEventData eventData)
	{
		Debug.LogError(eventData);
	}
}
