/*
 * Draws the night progress bar. SetProgress moves the slider and slides the icon along x to p
 * times barFullSize, so 0.5 with a size of 300 puts it at 150. SetWaveNumber shows the night as a
 * one-based number, or the tutorial label in tutorial mode.
 */
#region Using Directives
using UnityEngine;
#endregion

public class Wave_Bar : MonoBehaviour
{
	#region Fields

	public UISlider progressSlider;
	public UISprite icon;
	public float barFullSize;
	public UILabel waveNumber;
	public UILabel labelText;
	private Vector3 iconPostion;
	private float processPos;

	#endregion

	#region Private Functions

	private void Start()
	{
		progressSlider.sliderValue = 0f;
		// -1 makes the first SetProgress with a value from 0 to 1 always apply.
		processPos = -1f;
		SetWaveNumber(GameConfiguration.nightIndexGlobal);
	}

	public void SetProgress(float p)
	{
		// Skips nearly equal values, so an unchanged progress does no UI work.
		if (!Mathf.Approximately(p, processPos))
		{
			processPos = p;
			progressSlider.sliderValue = p;
			iconPostion = icon.transform.localPosition;
			iconPostion.x = p * barFullSize;
			icon.transform.localPosition = iconPostion;
		}
	}

	public void SetWaveNumber(int i)
	{
		if (GameConfiguration.isTutorialMode)
		{
			labelText.text = "LOC_UI_IN_GAME_HUD_TUTORIAL";
			waveNumber.text = string.Empty;
		}
		else
		{
			labelText.text = "LOC_UI_IN_GAME_HUD_NIGHT";
			waveNumber.text = (i + 1).ToString();
		}
	}

	#endregion
}
