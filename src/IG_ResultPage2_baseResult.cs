using UnityEngine;

/// <summary>
/// Base of the result pages (story and survival) that IG_ResultPage2_MenuLogic switches between:
/// the PanelObject hooks, the buttons both pages have, and the jump of a step's animation to its
/// end when the player skips ahead.
/// </summary>
public class IG_ResultPage2_baseResult : PanelObject
{
    public virtual void OnClickNextLevel()
    {
        IG_ResultPage2_MenuLogic.Instance.OnClickNextLevel();
    }

    protected void OnClickReplay()
    {
        IG_ResultPage2_MenuLogic.Instance.OnClickReplay();
    }

    protected void OnClickUpgrade()
    {
        IG_ResultPage2_MenuLogic.Instance.ShowUIUpgrade();
    }

    /// <summary>
    /// Puts the clip at its last frame.
    /// </summary>
    protected void SampleAnimation(Animation anim, string clipName)
    {
        anim.Play(clipName);
        anim[clipName].time = anim[clipName].length;
    }

    /// <summary>
    /// Puts the NGUI tweens of target at their end.
    /// </summary>
    protected void SampleAnimation(GameObject target, PlayNGUI_Action playNgui)
    {
        playNgui.GotoEnd(target);
    }
}
