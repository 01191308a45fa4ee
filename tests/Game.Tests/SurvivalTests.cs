using UnityEngine;
using Xunit;

/// <summary>
/// The survival arena chosen on the main map and played until Fang dies: its result page with the
/// score and the reward, and the score sent to the server stand-in.
/// </summary>
public class SurvivalTests : FrontendWorld
{
    [Fact]
    public void ArenaOnTheMapIsPlayedUntilFangDiesAndItsScoreAndRewardAreKept()
    {
        // A player who has done the tutorials and reached the night that opens the arena.
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', System.Enum.GetValues(typeof(TutorialInfoType)).Length);
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.levelData.arenaLevels[0].unlockAfterLevel);
        DataDictionary.Instance.SyncAneraProgress(1);
        PlayToMainMap();
        UICamera.Click(FE_MainMap.instance.mapScript.survivalList[0].gameObject);
        StepUntil(() => GameObject.Find("HuntButton") != null);
        Press("HuntButton");
        StepUntil(() => Application.loadedLevelName == "S1_GY_Arena" && GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME);
        int redGems = DataDictionary.Instance.RedGem;

        // Fang feeds until the score reaches the first reward, then stands until the hunters kill him.
        ScoreManager score = GameService.CurrentScoreManager;
        int criteria = SharedDataBase.Instance.survivalReward.rewardLists[0].content[0].scoreCriteria;
        NightWorld.PlayUntil(() => IG_ResultPage2_MenuLogic.Instance.IsPanelActive(IG_ResultPage2_MenuLogic.PANELTYPE.MAIN),
            villager => score.GetScoreForDisplay() < criteria);
        var page = IG_ResultPage2_MenuLogic.Instance.GetResultPagePanels[1].GetComponent<IG_ResultPage2_mainSurvive>();
        StepUntil(() => page.ChestBoxObject.object1.activeInHierarchy);
        Press(page.ChestBoxObject.object1.name);
        StepUntil(() => page.buttons.activeInHierarchy);

        int finalScore = score.finalScoreForDisplay, level = FaceBookLeadboardScript.ArenaLeadBoardIndexBegin;
        SurvivalRewardItemData reward = SharedDataBase.Instance.survivalReward;
        Assert.Equal(finalScore.ToString(), page.ChestBoxObject.label1.text);
        Assert.True(reward.RewardVitae > 0);
        Assert.Equal(reward.RewardVitae.ToString(), page.rewardObj.GetComponent<Result_WidgetList>().label1.text);
        Assert.Equal(redGems + reward.RewardVitae, (int)DataDictionary.Instance.RedGem);
        Assert.Equal(finalScore, server.State.Players[DataDictionary.Instance.PlayerID].LevelScores[level]);
        Assert.Equal(finalScore, DataDictionary.Instance.GetLevelScore(level));
    }
}
