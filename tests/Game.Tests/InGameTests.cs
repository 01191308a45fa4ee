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
        LoadNight();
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
    public void WonNightThatRaisesTheRankShowsTheRankingPopupThatSharesAndCloses()
    {
        // Last seen second behind a rival whose score the night's beats.
        server.State.Players["1"] = new GameServer.Player { Id = "1", NickName = "Rival", LevelScores = { [0] = 1 } };
        server.State.Players[DataDictionary.Instance.PlayerID].NickName = DataDictionary.Instance.NickName = "Me";
        DataDictionary.Instance.PlayerSelfRankingInLeaderboard[0] = 2;
        WinFirstNight();
        StepUntil(() => GameObject.Find("Ranking(Clone)/Base/ExText") != null);
        Assert.Equal(GameLocalization.instance.CheckSpecialSymbol("LOC_UI_LEADERBOARD_EXCEED", new System.Collections.Generic.List<string> { "1" }),
            GameObject.Find("Ranking(Clone)/Base/ExText/ExLabel").GetComponent<UILabel>().text);

        // Its share tells the night's number and score; its close hides it.
        StepUntil(() => !DataDictionary.Instance.DisableButtonMessage);
        Press("Ranking(Clone)/Base/ShareButton");
        Assert.Equal("我在第1夜得了" + DataDictionary.Instance.GetLevelScore(0) + "分，你能超过我吗？", SShareSDK.Instance.sharedMessages[^1]);
        Press("Ranking(Clone)/Base/CloseButton");
        Assert.Null(GameObject.Find("Ranking(Clone)/Base"));
    }

    [Fact]
    public void ResultPagesLeaderboardInvitesWithTheInvitationText()
    {
        WinFirstNight();
        Press("InnerLeaderBoardPanel(Clone)/MainUI/InviteButton");
        Assert.Equal(GameLocalization.instance.Get("LOC_FREE_COIN_SNS_SHARE_01"), SShareSDK.Instance.sharedMessages[^1]);
    }

    [Fact]
    public void UpgradeOnTheResultPageBuysAnAbilityLevelAndItsBackReturnsToThePage()
    {
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel);
        DataDictionary.Instance.AddRedGem(1000);
        WinFirstNight();
        Press(ResultPage + "buttonUpgrade");
        Press("Panel_Upgrade(Clone)/Page/DragPlane/Ability/RedGemBuy");
        Assert.Equal(1, SharedDataBase.Instance.fangAbilitySettings.Level(FangAbilityType.HpUpgrade));
        Press("Panel_Upgrade(Clone)/BackButton");
        Assert.Null(GameObject.Find("Panel_Upgrade(Clone)"));
        Assert.NotNull(GameObject.Find(ResultPage + "buttonNext"));
    }

    [Fact]
    public void NightsShopPausesTheNightAndItsCloseResumesIt()
    {
        LoadNight(1);
        Press("btnBuyRealMoney");
        Assert.Equal(0f, Time.timeScale);
        Press("Panel_Shop(Clone)/CloseButton");
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(UIManager.UIPage.INGAME, GameService.CurrentUIManager.CurrentPage);
    }

    [Fact]
    public void PauseMenuResumesRestartsAndQuitsToTheMap()
    {
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockPauseMenuAtLeveln);
        LoadNight();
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

    // Fang takes a blow he doesn't survive, then lies dead until the resurrection panel shows.
    static void Die()
    {
        GameService.FangScript.DecreaseHP(BaseEnemy.PrefabID.T, GameService.FangScript.MaxHP);
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESURRECTION);
    }

    [Fact]
    public void DeadFangRevivesWithGemsWithoutThemTheShopRefusesAndJumpsTheNight()
    {
        // A revive that costs more gems than the player has.
        SharedDataBase.Instance.revivalCost.revivalA = 100;
        int cost = SharedDataBase.Instance.fangAbilitySettings.GetRevivalCost(GameConfiguration.reviveTimes);
        LoadNight(1);
        int greenGems = DataDictionary.Instance.GreenGem;
        Die();
        // Too few gems: the shop, whose gem pack the store refuses.
        Press("ReviveButton");
        Press("Panel_Shop(Clone)/GemPack1");
        StepUntil(() => !BasePaymentsService.IsDoingPurchase);
        Press("Panel_Shop(Clone)/CloseButton");
        Assert.Equal(UIManager.UIPage.RESURRECTION, GameService.CurrentUIManager.CurrentPage);

        DataDictionary.Instance.AddGreenGem(cost);
        Press("ReviveButton");
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME);
        Assert.Equal(greenGems, (int)DataDictionary.Instance.GreenGem);
        Assert.Equal(GameService.FangScript.MaxHP, GameService.FangScript.CurrentHP);

        // Dead again when the revive's invincibility is over: the night is jumped for its unlock price.
        StepUntil(() => !GameService.FangScript.IsInvincible);
        Die();
        LevelData.SCENEINFO scene;
        SharedDataBase.Instance.levelData.GetStorySceneInfo(1, out scene);
        DataDictionary.Instance.AddGreenGem(scene.payEssenceToUnlock);
        Press("btnJumpNight");
        StepUntil(() => IG_ResultPage2_MenuLogic.Instance.IsPanelActive(IG_ResultPage2_MenuLogic.PANELTYPE.MAIN) && IG_ResultPage2_MenuLogic.Instance.GetIsWinStoryMode());
        Assert.Equal(greenGems, (int)DataDictionary.Instance.GreenGem);
    }

    [Fact]
    public void EnteringANightAndRetryingAfterGivingUpEachCostALife()
    {
        // Entering the night spends a life, and so does hunting again.
        int lives = DataDictionary.Instance.LifeSystemLeftLives;
        LoadNight();
        Assert.Equal(lives - 1, (int)DataDictionary.Instance.LifeSystemLeftLives);
        Die();
        Press("CancelButton");
        StepUntil(() => GameObject.Find("Panel_Consume(Clone)/HuntButton") != null);
        Press("Panel_Consume(Clone)/HuntButton");
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME);
        Assert.Equal(lives - 2, (int)DataDictionary.Instance.LifeSystemLeftLives);

        // Given up again, the lost night's panel goes back to the map.
        Die();
        Press("CancelButton");
        StepUntil(() => GameObject.Find("Panel_Consume(Clone)/BackButton") != null);
        Press("Panel_Consume(Clone)/BackButton");
        StepUntil(() => Application.loadedLevelName == "FE_MainMap");
    }

    [Fact]
    public void ItemOfferedInDangerIsUsedOnFang()
    {
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel);
        DataDictionary.Instance.ItemSlot01 = (int)ConsumeItemType.MultiKill;
        DataDictionary.Instance.ConsumeItemInfo[(int)ConsumeItemType.MultiKill] = 1;
        LoadNight(2);
        // Fang near his end: the next blow of a farmer who attacks him would kill him.
        GameService.FangScript.DecreaseHP(BaseEnemy.PrefabID.T, GameService.FangScript.MaxHP - 2);
        StepUntil(() => IG_HUDPage.Instance.useItemDlgScript.GetComponent<UIPanel>().enabled);
        int killed = EnemyWaveSpawner.Instance.totalKillCount;
        // The scope bomb around Fang kills the enemies about him.
        Press("UseButton");
        StepUntil(() => EnemyWaveSpawner.Instance.totalKillCount > killed, 5f);
        Assert.Equal(0, (int)DataDictionary.Instance.ConsumeItemInfo[(int)ConsumeItemType.MultiKill]);
        Assert.False(GameService.FangScript.IsDead(true));
    }

    [Fact]
    public void ItemThatRanOutIsBoughtWithGemsInTheNightAndUsed()
    {
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel);
        DataDictionary.Instance.ItemSlot01 = (int)ConsumeItemType.Armor;
        DataDictionary.Instance.ConsumeItemInfo[(int)ConsumeItemType.Armor] = 0;
        int price = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceCoin(ConsumeItemType.Armor);
        DataDictionary.Instance.AddRedGem(price);
        int redGems = DataDictionary.Instance.RedGem;
        LoadNight();
        // Bought in bullet time, the night goes on in bullet time.
        ((BulletTimeManager)UnityEngine.Object.FindObjectOfType(typeof(BulletTimeManager))).BeginGlobalScale(0.3f, 10f);
        Press("Slot1");
        Press("btnRedGem");
        Assert.Equal(0.3f, Time.timeScale);
        Assert.Equal(redGems - price, (int)DataDictionary.Instance.RedGem);
        Assert.Equal(1, (int)DataDictionary.Instance.ItemsPurchasedByRedGemInGame[(int)ConsumeItemType.Armor]);
        Assert.Equal(1, (int)DataDictionary.Instance.ItemsUsedInGame[(int)ConsumeItemType.Armor]);
        Assert.True(GameService.FangScript.IsImmunity);
    }
}
