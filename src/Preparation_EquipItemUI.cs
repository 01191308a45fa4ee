/*
 * Shows or hides an equipment popup by playing a sound and the in or out clip. Showing it also
 * makes the three empty-slot sprites fully transparent.
 */
using UnityEngine;


public class Preparation_EquipItemUI : MonoBehaviour
{

    public Panel_Consume sceneManager;

    public UILabel labelDescription;
    public UISprite emptyitemSelect1, emptyitemSelect2, emptyitemSelect3;

    public AnimationClip clipIn, clipOut;

    public string strEmptyUnlock = "LOC_UI_PREPARATION_UNLOCKBYDLC_TEXT";

    public void ToggleShow(bool bShow)
    {
        if (bShow)
        {
            SoundData.Play(SoundData.SoundType.Popup);
            // Stopping first cuts off a clip that is still running, so a quick show/hide toggle
            // starts the new clip cleanly.
            animation.Stop();
            animation.Play(clipIn.name);
            InitUI();
        }
        else
        {
            SoundData.Play(SoundData.SoundType.Popdown);
            animation.Stop();
            animation.Play(clipOut.name);
        }
    }

    private void InitUI()
    {
        HideFakeItemSelect();
    }

    public void HideFakeItemSelect()
    {
        // Color.clear hides the sprites by transparency while leaving their objects active.
        emptyitemSelect1.color = Color.clear;
        emptyitemSelect2.color = Color.clear;
        emptyitemSelect3.color = Color.clear;
    }

    private void OnClickEmptyItem1() { }
    private void OnClickEmptyItem2() { }
    private void OnClickEmptyItem3() { }
}
