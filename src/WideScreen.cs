/*
 * Shows or hides the top and bottom widescreen bars by setting their alpha to 1 or 0. Both bars
 * start hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class WideScreen : MonoBehaviour
{
	public Image WS_bottom;
	public Image WS_top;

	public PlayerData playerData;

	void Start()
	{
		WS_bottom.canvasRenderer.SetAlpha(0);
		WS_top.canvasRenderer.SetAlpha(0);
	}

	void Update()
	{
		
	}

	public void DoWideScreen(bool on)
	{
		// When GetIsShowBuild is true, the bars keep whatever alpha they already have.
		if (playerData.GetIsShowBuild())
			return;

		int setOn = (on == true) ? 1 : 0;
		WS_bottom.canvasRenderer.SetAlpha(setOn);
		WS_top.canvasRenderer.SetAlpha(setOn);
	}
}
