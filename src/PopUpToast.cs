/*
 * Shows a mission popup that slides in, fades its widgets in, fires a celebration effect partway
 * through, then slides away. PopUpMessage sets the text and stars and starts the sequence. Update
 * steps through sequenceId: 0 shows, 1 leaves, 2 stops. Time is deltaTime divided by the current
 * BulletTimeManager scale, and pausing the game resets the popup.
 */
#region Using Directives
using UnityEngine;
#endregion

public class PopUpToast : MonoBehaviour
{
	#region Fields

	//Generic time propety
	public bool showPopUp;
	/// <summary>
	/// Counts down from timeForShow in step 0, then from timeForDispear in step 1.
	/// </summary>
	private float timeCounter;
	private int sequenceId;

	//popup mission
	public UILabel popLabel;
	public UISprite popStar1;
	public UISprite popStar2;
	public UISprite popStar3;

	public AudioClip clipAppear;
	public FxInstanceLoader fx_celebration;

	//Magic Time Propery
	public float timeForShow = 2f;
	public float timeForFxShow = 0.5f;
	/// <summary>
	/// Starts true so the effect cannot fire before the first PopUpMessage clears it.
	/// </summary>
	private bool hasShowFx = true;
	public float timeForDispear = 2f;
	public float popupWidth = 125f;
	public float popupHeight = 76f;
	public float magicHeight = -170f;
	private Vector3 tempPos = Vector3.zero;

	#endregion

	#region Private Functions

	private void Start()
	{
		tempPos = transform.localPosition;
		// Adding 9999 parks the popup far outside the visible area.
		tempPos.y = magicHeight + 9999f;
		transform.localPosition = tempPos;
	}

	public void ReplayReset()
	{
		tempPos = transform.localPosition;
		tempPos.y = magicHeight + 9999f;
		transform.localPosition = tempPos;

		showPopUp = false;
		sequenceId = 2;
		timeCounter = 0f;
	}

	private void Update()
	{
		if (showPopUp)
		{
			if (GameConfiguration.isPauseGame)
			{
				// Setting sequenceId to 2 lets the switch below stop the popup on this same frame.
				ReplayReset();
			}

			switch (sequenceId)
			{
				case 0:
					timeCounter -= Time.deltaTime / BulletTimeManager.GetCurrentScale(false);
					tempPos = transform.localPosition;
					// Lerps from the current position each frame with a growing t, so motion
					// eases. With timeForShow at 2 and the counter at 1.5, t is 0.25.
					tempPos.y = Mathf.Lerp(tempPos.y, magicHeight - popupHeight / 2f, 1 - (timeCounter / timeForShow));
					transform.localPosition = tempPos;
					SetAlphaOfChild(1 - (timeCounter / timeForShow));

					// Fires once after timeForFxShow has elapsed; with the defaults of 2 and 0.5,
					// that is when the counter reaches 1.5.
					if (!hasShowFx && timeCounter <= (timeForShow - timeForFxShow))
					{
						hasShowFx = true;
						fx_celebration.ForcePlayParticle(true);
					}

					if (timeCounter <= 0f)
					{
						timeCounter = timeForDispear;
						sequenceId = 1;
					}
					break;
				case 1:
					timeCounter -= Time.deltaTime / BulletTimeManager.GetCurrentScale(false);
					tempPos = transform.localPosition;
					// t is measured against timeForShow while the counter starts from
					// timeForDispear. With both at the default 2, t runs from 0 to 1.
					tempPos.y = Mathf.Lerp(tempPos.y, magicHeight - popupHeight * 4f, 1 - (timeCounter / timeForShow));
					transform.localPosition = tempPos;
					if (timeCounter < 0f)
					{
						sequenceId = 2;
					}
					break;
				case 2:
					showPopUp = false;
					break;
			}
		}
	}

	/// <summary>
	/// A hardLevel of 0, 1 or 2 shows one (middle), two or three stars; any other value leaves the
	/// stars as they were.
	/// </summary>
	public void PopUpMessage(string popTexture, int hardLevel, string popMessage = "")
	{
		showPopUp = true;
		timeCounter = timeForShow;
		sequenceId = 0;

		tempPos = transform.localPosition;
		tempPos.y = magicHeight + popupHeight / 2f;
		transform.localPosition = tempPos;

		popLabel.text = popMessage;

		switch (hardLevel)
		{
			case 0:
				popStar1.enabled = false;
				popStar2.enabled = true;
				popStar3.enabled = false;
				break;
			case 1:
				popStar1.enabled = true;
				popStar2.enabled = true;
				popStar3.enabled = false;
				break;
			case 2:
				popStar1.enabled = true;
				popStar2.enabled = true;
				popStar3.enabled = true;
				break;
		}

		// Starts fully transparent so that SetAlphaOfChild can fade the widgets in.
		SetAlphaOfChildByValue(0f);
		hasShowFx = false;
		NGUITools.PlaySound(clipAppear);
	}

	/// <summary>
	/// Moves each widget's alpha toward 1 by t. GetComponentsInChildren also returns widgets on
	/// this object itself.
	/// </summary>
	public void SetAlphaOfChild(float t)
	{
		var widgets = GetComponentsInChildren<UIWidget>();

		foreach (var widget in widgets)
		{
			var widgetColor = widget.color;
			widgetColor.a = Mathf.Lerp(widgetColor.a, 1f, t);
			widget.color = widgetColor;
		}
	}

	public void SetAlphaOfChildByValue(float alpha)
	{
		var widgets = GetComponentsInChildren<UIWidget>();

		foreach (var widget in widgets)
		{
			var widgetColor = widget.color;
			widgetColor.a = alpha;
			widget.color = widgetColor;
		}
	}

	#endregion
}
