/*
 * Builds NGUI objects by hand and drives them with UICamera.Click and the engine clock. It checks
 * that a UIButtonMessage reaches GameOptionBehvr unless the tutorial's input filter blocks it, and
 * that JumpingNumberLabel settles on its target.
 */
using UnityEngine;
using Xunit;

/// <summary>Presses on NGUI buttons and NGUI tweens, through the game's screens and tweens.</summary>
public class NguiTests : World
{
    [Theory]
    [InlineData(false, FE_MainMap.InputFilterType.None, true)]
    [InlineData(true, FE_MainMap.InputFilterType.Others, true)]
    [InlineData(true, FE_MainMap.InputFilterType.Dash, false)]
    public void PressOnSoundOffReachesTheOptionsScreenUnlessTheTutorialFiltersIt(bool tutorialFilter, FE_MainMap.InputFilterType allowed, bool handled)
    {
        var options = new GameObject("GameOption").AddComponent<GameOptionBehvr>();
        var button = new GameObject("SoundOff");
        button.transform.parent = options.transform;
        // On click the button sends "SoundOff" to the options object.
        var message = button.AddComponent<UIButtonMessage>();
        message.target = options.gameObject;
        message.functionName = "SoundOff";
        GameConfiguration.enableAudioEffect = true;
        // The cases are: no filter, handled; a filter allowing Others, handled; a filter allowing
        // only Dash, blocked, so sound effects stay on.
        GameConfiguration.enableInputFilter = tutorialFilter;
        if (tutorialFilter) new GameObject("TalkBox").AddComponent<MainMap_TalkBox>(); // a filter is on while a tutorial talks
        GameConfiguration.inputFilterType = allowed;

        UICamera.Click(button);
        // A handled click turns sound effects off, and ReloadSaves shows that the change was
        // saved.
        Assert.Equal(!handled, GameConfiguration.enableAudioEffect);
        ReloadSaves();
        Assert.Equal(!handled, GameConfiguration.GetGameSaveInfo().enableSoundEffect);
    }

    [Fact]
    public void JumpingNumberSettlesDigitByDigitOnItsTarget()
    {
        var score = new GameObject("score").AddComponent<UILabel>();
        var jump = JumpingNumberLabel.Begin(score.gameObject, 1f, 345);
        Engine.RunSeconds(0.5f);
        // At 0.5 s the label has two digits ending in 5, the target's last digit; by 1.1 s it
        // reads 345 and the component is disabled.
        Assert.Matches("^[1-9]5$", score.text);
        Engine.RunSeconds(0.6f);
        Assert.Equal("345", score.text);
        Assert.False(jump.enabled);

        var none = new GameObject("none").AddComponent<UILabel>();
        // A target of 0 shows "0" within two frames.
        JumpingNumberLabel.Begin(none.gameObject, 1f, 0);
        Engine.RunFrames(2);
        Assert.Equal("0", none.text);
    }
}
