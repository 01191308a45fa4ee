using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The nights' own tutorials, each in the night the start program builds, for a player new to them.
/// </summary>
public class NightTutorialTests : NightWorld
{
    public NightTutorialTests() => SignIn();

    static TutorialInfoType Talk => MainMap_TalkBox.Instance == null ? TutorialInfoType.None : MainMap_TalkBox.Instance.GetTutorialIndex;

    // The talk of that tutorial, once up, tapped through.
    static void Answer(TutorialInfoType tutorial)
    {
        World.StepUntil(() => Talk == tutorial);
        CloseTalk();
    }

    // The lightening mode's tutorial: a torch thrown at Fang at once, burning him as its own, then its talk.
    [Fact]
    public void LighteningModeThrowsATorchAtFangAtOnceThenTellsOfIt()
    {
        LoadNight(15);
        float hp = GameService.FangScript.CurrentHP;
        StepUntil(() => GameService.FangScript.CurrentHP < hp, 2f);
        Assert.Equal(hp - 30f, GameService.FangScript.CurrentHP);
        Answer(TutorialInfoType.Night12TutAfterCameraMove);
        Assert.True(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Night12TutAfterCameraMove));
    }

    // The VIP nights' tutorial: the second VIP night tells of the VIP, and the first then no more.
    [Fact]
    public void VipNightTellsOfItsVipOnce()
    {
        LoadNight(17);
        Answer(TutorialInfoType.WiningCondition_DefendVip);
        LoadNight(16);
        Engine.RunSeconds(1f);
        Assert.Equal(TutorialInfoType.None, Talk);
    }
}
