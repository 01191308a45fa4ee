/*
 * Circular variant of the level smile bar. After the base class computes the score percentages, it
 * maps them onto the circle's slider range and fills the smile score labels and star sprites. It
 * also rotates the bonus icon to its point on the circle and picks the icon's localized background
 * sprite.
 */
using UnityEngine;

public class prepartion_LevelSmileBar_Circle : Prepartion_LevelSmileBar_BaseClass
{
	public Transform pointOfCircle;
	public float circleSliderBegin = 0.1f;
	public float circleSliderEnd = 0.9f;
	
	bool barBeginFromSmile{get{return Mathf.Approximately(smile1ConstPositionPercent,0f);}}
	#region override LevelSmileBar
	protected override void Awake ()
	{
		base.Awake();
		// Moves the bonus object to the circle point in world space, but only when all three
		// references exist.
		if(bonus && bonus.object1 && pointOfCircle){
			bonus.object1.transform.position = pointOfCircle.position;
		}

	}
	public override void ShowProgressBarAtScore (int uiScore)
	{
		base.ShowProgressBarAtScore (uiScore);
		
		var type = WiningConditionManager.WiningType;
		// shake stays -1 unless the win condition is reaching a score. In that case it is float1
		// rounded, minus one; for example, float1 = 3 gives 2, the third smile.
		int shake = -1;
		switch(type){
		case WiningConditionType.GetEnoughScore:
			shake = Mathf.RoundToInt(WiningConditionManager.Parameters.float1) -1;
			break;
		default:
			break;
		}
		
		slider.sliderValue = TransferFromPositionPercent( positionPercentMy);
		
		
		if(myBestScore){
			myBestScore.label2.text = myScore.ToString();
		}
		
		// A collected smile shows a blank space in place of its score and shows its sprite. The
		// smile chosen by shake is skipped here and handled below.
		smileList[0].label1.text = hasGetSmile1?" ":score1.ToString();
		if(smileList[0].sprite1 && shake != 0){
			smileList[0].sprite1.gameObject.SetActive(hasGetSmile1);
		}
		smileList[1].label1.text = hasGetSmile2?" ":score2.ToString();
		if(smileList[1].sprite1 && shake != 1){
			smileList[1].sprite1.gameObject.SetActive(hasGetSmile2);
		}
		smileList[2].label1.text = hasGetSmile3?" ":score3.ToString();
		if(smileList[2].sprite1 && shake != 2){
			smileList[2].sprite1.gameObject.SetActive(hasGetSmile3);
		}
		
		// The target smile always shows its sprite, coloured if collected and grey if not, and
		// object1 appears only when it is collected.
		if(type == WiningConditionType.GetEnoughScore && shake >= 0 && shake <= 2){
			bool get = shake == 1 ? hasGetSmile2:
					shake == 2 ? hasGetSmile3:
					hasGetSmile1;
			smileList[shake].sprite1.gameObject.SetActive(true);
			smileList[shake].sprite1.spriteName = get? strStarColor:strStarGreyy;
			smileList[shake].object1.SetActive(get);
		}
		
		var rot = GetIconRotation(positionPercentBonus);
		if(bonus.object2){
			bonus.object2.transform.localRotation = Quaternion.Euler(rot);
		}
		
		if(bonus.sprite1){
			string bgSpriteName = hasGetBonus?"result_0003_Bunus02":"result_0002_Bunus-01";
			// When the current language is chinese, the sprite name gets a _cn suffix.
			if(GameLocalization.instance && GameLocalization.instance.currentLanguage == "chinese"){
				bgSpriteName = bgSpriteName + "_cn";
			}
			bonus.sprite1.spriteName = bgSpriteName;
		}
	}
	#endregion
	
	Vector3 GetIconRotation(float percent)
	{
		var s = TransferFromPositionPercent(percent);
		var xx = 0.5f - s;
		// Converts the slider position to a z angle of (0.5 - s) * 360 degrees. So s = 0.5 gives 0
		// degrees, and s = 0.9 gives -144.
		xx = xx*90f/(0.25f);
		return new Vector3(0,0,xx);
	}
	
	/// <summary>
	/// Clamps the percent to 0..1 and maps it linearly into circleSliderBegin..circleSliderEnd.
	/// With the defaults, 0.5 becomes 0.1 + 0.8*0.5 = 0.5.
	/// </summary>
	float TransferFromPositionPercent(float positionPercent)
	{
		positionPercent = Mathf.Clamp01(positionPercent);
		return circleSliderBegin + (circleSliderEnd - circleSliderBegin)*positionPercent;
	}
}
