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

    // The combo tutorial of the second night: three villagers dashed through together fill the combo bar, a tap on it
    // starts the combo's effect, then a feed on the villager at his post and more; the first night then counts combos.
    [Fact]
    public void ComboTutorialOfTheSecondNightRunsToItsEndAndTheFirstNightCountsCombos()
    {
        LoadNight(1);
        Answer(TutorialInfoType.ComboSystem_FirstTalk);
        Vector3 row = GameObject.Find("ComboDashPost0").transform.position, post = ComboSystemTutorial.Instance.firstFeedEnemyPos;
        StepUntil(() => Villagers().Count(v => Vector3.Distance(v.transform.position, row) < 1f && v.NavAgent.remainingDistance < 0.5f) == 3);
        Drag(GameService.FangTransform.position, row + (row - GameService.FangTransform.position).normalized * 2f, 10);
        StepUntil(() => Talk == TutorialInfoType.ComboSystem_IntroduceBar);
        UICamera.Click(GameObject.Find("ComboBar"));
        // Its talks ask for a feed on the villager at the other post, then for more: the one left there and the priest.
        StepUntil(() => Talk == TutorialInfoType.ComboSystem_Feed);
        StepUntil(() =>
        {
            if (!ComboSystemTutorial.Instance.IsInTutorial) return true;
            if (GameService.FangScript.playerState == Fang.PlayerState.IDLE)
                Tap(Villagers().Where(v => v.CanBeFed()).OrderBy(v => Vector3.Distance(v.transform.position, post)).First().transform.position);
            return false;
        });
        CloseTalk();
        Assert.True(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ComboSystem_Complete));
        LoadNight(0);
        PlayUntil(() => ComboSystem.Instance != null && ComboSystem.Instance.GetCombos() > 0);
    }
}
