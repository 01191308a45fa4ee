/*
 * Switches the HP slider's foreground to the poison bar while blooding mode or the garlic effect
 * is active, and to the normal bar otherwise. Update polls the condition and rebuilds only when it
 * differs from currentUsePoison.
 */
#region Using Directives
using UnityEngine;
#endregion

public class ProgressBar : MonoBehaviour
{
	#region Fields

	public Transform foregroundNormal;
	public Transform foregroundPoison;
	private bool currentUsePoison = true;

	#endregion

	#region Private Functions

	private void Start()
	{
		SetProgressBarTexture();
	}

	private void Update()
	{
		bool shouldUsePoison = GameConfiguration.isBloodingMode() ||
								GameService.FangScript.ItemFxOnFang.timerForGarlicAffect > 0f;

		if (shouldUsePoison != currentUsePoison)
		{
			SetProgressBarTexture();
		}
	}

	/// <summary>
	/// Rebuilds the foreground by rerunning Start.
	/// </summary>
	private void ReplayReset()
	{
		Start();
	}

	/// <summary>
	/// Repoints the slider at the chosen foreground and forces a redraw, so the fill shows at once
	/// instead of on a later update.
	/// </summary>
	private void SetProgressBarTexture()
	{
		UISlider hpSlider = GetComponent<UISlider>();
		bool disappearCondition = GameConfiguration.isBloodingMode();

		if (GameService.FangScript)
		{
			disappearCondition = disappearCondition || GameService.FangScript.ItemFxOnFang.timerForGarlicAffect > 0f;
		}

		if (disappearCondition)
		{
			foregroundPoison.gameObject.SetActive(true);
			foregroundNormal.gameObject.SetActive(false);
			hpSlider.ResetForeground(foregroundPoison);
			hpSlider.ForceUpdate();
			currentUsePoison = true;
		}
		else
		{
			foregroundPoison.gameObject.SetActive(false);
			foregroundNormal.gameObject.SetActive(true);
			hpSlider.ResetForeground(foregroundNormal);
			hpSlider.ForceUpdate();
			currentUsePoison = false;
		}
	}

	#endregion
}
