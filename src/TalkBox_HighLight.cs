/*
 * Sets the highlight sprite to a lit mark or a black one by sprite name, and applies a given scale
 * to a separate object's local transform.
 */
using UnityEngine;

public class TalkBox_HighLight : MonoBehaviour
{
    public GameObject scaleObj;
    public UISprite spriteHighLight;
    string strHighLight = "tutorialMark_HighLight_Normal";
    string strBlack = "tutorialMark_Black";

    public void ShowHighLight(bool bShow)
    {
        if (bShow)
            spriteHighLight.spriteName = strHighLight;
        else
            spriteHighLight.spriteName = strBlack;
    }
    public void SetScale(Vector3 scale)
    {
        scaleObj.transform.localScale = scale;
    }
}
