using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The nights as the start program builds them (FE_Loading, the tutorial night, the first story
/// night) with the first commit's scripts, driven by the frame loop and played with taps as the
/// device gives them; a new save for each test and the server stand-in in-process.
/// </summary>
public class NightTests : NightWorld
{
    [Fact]
    public void FangFeedingOnVillagersRaisesTheScoreAndTheCoinsAsScoreDataSays()
    {
        LoadNight();
        ScoreManager score = GameService.CurrentScoreManager;
        ScoreData data = SharedDataBase.Instance.scoreData;
        BaseEnemy fed = null;
        // Feeds on a villager that stands apart, so that Fang's dash and feed meet no other one,
        // then stands while its coins drop and fly to the counter.
        Action feed = () =>
        {
            int feeds = score.feedCount;
            PlayUntil(() => score.feedCount > feeds, e =>
            {
                Vector3 from = GameService.FangTransform.position, to = e.transform.position;
                bool apart = Villagers().All(o => o == e || (Vector3.Distance(o.transform.position, to) > 4f && DistanceToSegment(o.transform.position, from, to) > 2f));
                if (apart) fed = e;
                return apart;
            });
            Engine.RunSeconds(3f);
        };

        feed();
        int feedScore = Mathf.RoundToInt(fed.scoreByKilled * data.feedScore.basicScore);
        Assert.Equal(1, score.feedCount);
        Assert.Equal(feedScore, score.feedScore);
        Assert.Equal(0, score.feedComboScore);
        Assert.Equal(fed.dropCoinByKilled, score.eatCoins);

        // The second feed in a row: the combo score, and the bonus coins of the one-feed combo.
        feed();
        Assert.Equal(2, score.feedCount);
        Assert.Equal(2 * feedScore, score.feedScore);
        Assert.Equal(data.feedScore.comboScore, score.feedComboScore);
        Assert.Equal(2 * fed.dropCoinByKilled + data.GetFeedDropCoin(1), score.eatCoins);
        Assert.Equal(feedScore * 2 + data.feedScore.comboScore, score.GetScoreForDisplay());
        Assert.Equal(0, Engine.ExceptionCount);
    }

    static float DistanceToSegment(Vector3 point, Vector3 a, Vector3 b)
    {
        Vector3 ab = b - a;
        float t = Mathf.Clamp01(Vector3.Dot(point - a, ab) / Mathf.Max(ab.sqrMagnitude, 1e-6f));
        return Vector3.Distance(point, a + ab * t);
    }

    [Fact]
    public void FarmerChasingFangRaisesHisAlertMarker()
    {
        Host.Scenes.EnsurePersistent();
        Assert.True(SharedDataBase.Instance.levelData.SetLevelToLoad(2));
        Application.LoadLevel("FE_Loading");
        StepUntil(() => Application.loadedLevelName == "04_GY_Night3" && GameService.FangScript != null
            && GameService.FangScript.GetFarmerChaseStatus() != Fang.FarmerChaseStatus.None);
    }

    [Fact]
    public void TutorialFinishedGoesOnToTheMapAndTheNextStartToTheMainMenu()
    {
        Application.LoadLevel("FE_BootUp");
        StepUntil(() => Application.loadedLevelName == "01_GY_ZXY" && GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME);
        // The talk: one tap shows all its text, the next goes on to the feed.
        UICamera.Click(GameObject.Find("TutorialScreenButton"));
        Engine.RunSeconds(0.5f);
        UICamera.Click(GameObject.Find("TutorialScreenButton"));
        StepUntil(() => GameService.InstanceTutorialFlow.CurrentStep == 1);
        Tap(Villagers().Single().transform.position);
        // The next talk brings three villagers in a row; a line drawn over them kills them all in one dash.
        StepUntil(() => GameService.InstanceTutorialFlow.CurrentStep == 2);
        Engine.RunSeconds(0.5f);
        UICamera.Click(GameObject.Find("TutorialScreenButton"));
        Engine.RunSeconds(0.5f);
        UICamera.Click(GameObject.Find("TutorialScreenButton"));
        StepUntil(() => GameService.InstanceTutorialFlow.CurrentStep == 3 && Villagers().Length == 3);
        Drag(GameService.FangTransform.position, Villagers().OrderBy(v => v.transform.position.x).Last().transform.position + Vector3.right);
        StepUntil(() => Application.loadedLevelName == "FE_MainMap");
        Assert.Equal("1", (string)DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialResult]);

        Engine.Reset();
        ReloadSaves();
        Application.LoadLevel("FE_BootUp");
        StepUntil(() => Application.loadedLevelName == "FE_Mainmenu");
    }

    [Fact]
    public void WonNightSendsTheResultAndTheProgressAdvances()
    {
        SignIn();
        LoadNight();
        Assert.Equal(0, (int)DataDictionary.Instance.GlobleLevelProgress);
        PlayUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
        StepUntil(() => DataDictionary.Instance.GlobleLevelProgress == 1);

        GameServer.Player player = server.State.Players[DataDictionary.Instance.PlayerID];
        Assert.Equal(EnemyWaveSpawner.Instance.totalKillCount, player.KilledEnemies);
        Assert.Equal(GameService.CurrentScoreManager.finalScoreForDisplay, player.LevelScores[0]);
        Assert.True(IG_ResultPage2_MenuLogic.Instance.IsPanelActive(IG_ResultPage2_MenuLogic.PANELTYPE.MAIN));
        ReloadSaves();
        Assert.Equal(1, (int)DataDictionary.Instance.GlobleLevelProgress);
    }
}
