/*
 * Places the level bar's widgets horizontally using the position percentages computed by the base
 * class. It also colours each smile and the bonus icon depending on whether the given score
 * reaches its threshold.
 */
using UnityEngine;

public class Prepartion_LevelSmileBar : Prepartion_LevelSmileBar_BaseClass
{
	
	public float sliderPositionMin = 0.0f;
	public float sliderPositionMax;

    protected override Vector3 GetIconPosition(Vector3 iconDefaultPosition, float percent)
    {
        Vector3 position = iconDefaultPosition;
        // Only x changes; e.g. min 0, max 400, percent 0.5 gives x = 200, and y and z keep the
        // icon's current values.
        position.x = sliderPositionMin + sliderPositionMax * percent;
        return position;
    }

    public override void ShowProgressBarAtScore(int uiScore)
    {
        // The base call must run first: it caps the score and computes positionPercentMy, which
        // the slider reads next.
        base.ShowProgressBarAtScore(uiScore);
        slider.sliderValue = positionPercentMy;
        
        Vector3 position;
        if (myBestScore)
        {
            position = GetIconPosition(myBestScore.transform.localPosition, positionPercentMy);
            myBestScore.transform.localPosition = position;
            myBestScore.label2.text = myScore.ToString();
        }

        // smileList is indexed directly, so it needs at least three entries.
        position = GetIconPosition(smileList[0].transform.localPosition, positionPercent1);
        smileList[0].transform.localPosition = position;
        // The base class forces scoreForOneYes to be at least 1, so the first label is blank
        // exactly when that threshold is 1.
        smileList[0].label1.text = score1 > 1 ? score1.ToString() : string.Empty;
        // IsScoreForSmile returns 0, 1 or 2 for the highest smile reached, so >= 0, >= 1 and >= 2
        // colour the first, second and third smiles.
        if (smileList[0].sprite1)
            smileList[0].sprite1.spriteName = IsScoreForSmile(uiScore) >= 0 ? strSmileColor : strSmileGreyy;

        position = GetIconPosition(smileList[1].transform.localPosition, positionPercent2);
        smileList[1].transform.localPosition = position;
        smileList[1].label1.text = score2.ToString();
        if (smileList[1].sprite1)
            smileList[1].sprite1.spriteName = IsScoreForSmile(uiScore) >= 1 ? strSmileColor : strSmileGreyy;

        position = GetIconPosition(smileList[2].transform.localPosition, positionPercent3);
        smileList[2].transform.localPosition = position;
        smileList[2].label1.text = score3.ToString();
        if (smileList[2].sprite1)
            smileList[2].sprite1.spriteName = IsScoreForSmile(uiScore) >= 2 ? strSmileColor : strSmileGreyy;

        position = GetIconPosition(bonus.transform.localPosition, positionPercentBonus);
        bonus.transform.localPosition = position;
        if (bonus.sprite1)
            bonus.sprite1.spriteName = IsScoreForBonus(uiScore) >= 0 ? "score_bg" : "score_bg_grey";
    }
}
