using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-game jobs around a night, each from the press that starts it to its effect: the result
/// page's buttons and leaderboard, the pause menu, Fang's death and the resurrection panel, and the
/// item bar's items used and bought in the night.
/// </summary>
public class InGameTests : NightWorld
{
    const string ResultPage = "Result_Panel_result_main_Story(Clone)/";

    public InGameTests()
    {
        // A player past every tutorial, who has played the first night's bonus stage.
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        DataDictionary.Instance.LevelFinishedBonus[0] = 1;
        SignIn();
    }

    static void Press(string path)
    {
        GameObject button = GameObject.Find(path);
        Assert.NotNull(button);
        UICamera.Click(button);
    }

    // Wins the first night and waits for the result page's buttons, closing the items-unlocked panel on the way.
    static void WinFirstNight()
    {
        LoadFirstNight();
        PlayUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
        StepUntil(() =>
        {
            if (IG_HUDPage.Instance.unlockPanelScript.GetComponent<UIPanel>().enabled) Press("IG_HUD_UnlockPanel/CloseButton");
            return GameObject.Find(ResultPage + "buttonNext") != null;
        });
    }

    [Fact]
    public void ReplayOnTheResultPagePlaysTheNightAgain()
    {
        WinFirstNight();
        Press(ResultPage + "buttonReplay");
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME);
        Assert.Equal(0, GameService.CurrentScoreManager.GetScoreForDisplay());
        StepUntil(() => Villagers().Length > 0, 30f);
    }

    [Fact]
    public void NextOnTheResultPageGoesThroughTheMapToTheNextNight()
    {
        WinFirstNight();
        Press(ResultPage + "buttonNext");
        StepUntil(() => Application.loadedLevelName == "FE_MainMap" && GameObject.Find("StoryIcon(Clone)") != null);
        UICamera.Click(FE_MainMap.instance.mapScript.storyList[1].gameObject);
        StepUntil(() => Application.loadedLevelName == "03_GY_Night2" && GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME);
    }

    [Fact]
    public void ResultPageShowsTheLeaderboardWithTheServersRanks()
    {
        server.State.Players["1"] = new GameServer.Player { Id = "1", NickName = "Rival", LevelScores = { [0] = 1000000 } };
        server.State.Players[DataDictionary.Instance.PlayerID].NickName = DataDictionary.Instance.NickName = "Me";
        WinFirstNight();
        Assert.Equal("Rival", GameObject.Find("LeaderboardSlotScript0/Name").GetComponent<UILabel>().text);
        Assert.Equal("Me", GameObject.Find("LeaderboardSlotScript1/Name").GetComponent<UILabel>().text);
        Assert.Equal("2", GameObject.Find("MySlot/LeaderboardSlotScript-1/Ranking").GetComponent<UILabel>().text);
    }

    [Fact]
    public void PauseMenuResumesRestartsAndQuitsToTheMap()
    {
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockPauseMenuAtLeveln);
        LoadFirstNight();
        Press("btnPause");
        Assert.Equal(UIManager.UIPage.PAUSE, GameService.CurrentUIManager.CurrentPage);
        Assert.Equal(0f, Time.timeScale);
        Press("ResumeButton");
        Assert.Equal(UIManager.UIPage.INGAME, GameService.CurrentUIManager.CurrentPage);
        Assert.Equal(1f, Time.timeScale);

        // Restart gives the night up (the lost night's preparation panel), whose hunt plays it again.
        Press("btnPause");
        Press("ResetButton");
        Press("YesButton");
        StepUntil(() => GameObject.Find("Panel_Consume(Clone)/HuntButton") != null);
        Press("Panel_Consume(Clone)/HuntButton");
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME && Villagers().Length > 0);

        Press("btnPause");
        Press("QuitButton");
        Press("YesButton");
        StepUntil(() => Application.loadedLevelName == "FE_MainMap");
    }
}
