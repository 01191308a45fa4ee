using System;
using System.Linq;
using Assets.Scripts._SharedData.MissionSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// A night's pages and data as a player past the tutorials meets them: the result page after the
/// bonus stage, a night that goes on past its first minutes, revives that cost gems and the
/// survival page of a run that won nothing.
/// </summary>
public class NightPageTests : NightWorld
{
    public NightPageTests()
    {
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        SignIn();
    }

    static void Press(string path) => UICamera.Click(GameObject.Find(path));

    // A button of the story result page, null while hidden.
    static GameObject ResultButton(string name) => GameObject.Find("Result_Panel_result_main_Story(Clone)/" + name);

    // Waits on the result page for done, closing the items-unlocked panel it puts up on the way.
    static void OnResultPage(Func<bool> done) => StepUntil(() =>
    {
        if (IG_HUDPage.Instance.unlockPanelScript.GetComponent<UIPanel>().enabled) Press("IG_HUD_UnlockPanel/CloseButton");
        return done();
    }, 60f);

    [Fact]
    public void ResultPageComesBackAfterABonusStageWithoutCoins()
    {
        LoadNight();
        PlayUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
        OnResultPage(() => ResultButton("buttonNext") != null);
        Assert.NotNull(ResultButton("buttonNext1"));
        Engine.RunSeconds(3f);
        UICamera.Click(ResultButton("buttonNext"));
        Assert.Equal(UIManager.UIPage.INGAME, GameService.CurrentUIManager.CurrentPage);
        // Fang eats none of the bonus coins; the wave's time over, the page is back with its buttons.
        OnResultPage(() => ResultButton("buttonNext2") != null);
        Assert.Equal(0, GameService.CurrentScoreManager.eatCoins);
        Assert.NotNull(ResultButton("buttonNext"));
        Assert.NotNull(ResultButton("buttonReplay"));
    }

    [Fact]
    public void NightWhoseVillagersOutliveItsFirstTenMinutesStillEnds()
    {
        LoadNight();
        Engine.RunSeconds(660f);
        Assert.Equal(UIManager.UIPage.INGAME, GameService.CurrentUIManager.CurrentPage);
        Assert.False(GameConfiguration.isInRewardPhase);
        PlayUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
        Assert.True(IG_ResultPage2_MenuLogic.Instance.GetIsWinStoryMode());
    }

    // Fang takes a blow he doesn't survive, then lies dead until the resurrection panel shows.
    static void Die()
    {
        GameService.FangScript.DecreaseHP(BaseEnemy.PrefabID.T, GameService.FangScript.MaxHP);
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESURRECTION);
    }

    [Fact]
    public void RevivesCostMoreGemsEachTimeAndWithoutThemOpenTheShop()
    {
        LoadNight();
        int first = SharedDataBase.Instance.fangAbilitySettings.GetRevivalCost(GameConfiguration.reviveTimes);
        Assert.True(first > 0);
        DataDictionary.Instance.AddGreenGem(first - DataDictionary.Instance.GreenGem);
        Die();
        Press("ReviveButton");
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME);
        Assert.Equal(0, (int)DataDictionary.Instance.GreenGem);

        StepUntil(() => !GameService.FangScript.IsInvincible);
        Die();
        Assert.True(SharedDataBase.Instance.fangAbilitySettings.GetRevivalCost(GameConfiguration.reviveTimes) > first);
        Press("ReviveButton");
        Assert.NotNull(GameObject.Find("Panel_Shop(Clone)/CloseButton"));
    }

    [Fact]
    public void SurvivalPageOfARunThatWonNothingEndsWithItsButtons()
    {
        Host.Scenes.EnsurePersistent();
        Assert.True(SharedDataBase.Instance.levelData.SetSurvivalToLoad(0));
        Application.LoadLevel("FE_Loading");
        StepUntil(() => Application.loadedLevelName == "S1_GY_Arena" && GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME);
        GameService.FangScript.DecreaseHP(BaseEnemy.PrefabID.T, GameService.FangScript.MaxHP);
        StepUntil(() => IG_ResultPage2_MenuLogic.Instance.IsPanelActive(IG_ResultPage2_MenuLogic.PANELTYPE.MAIN));
        var page = IG_ResultPage2_MenuLogic.Instance.GetResultPagePanels[1].GetComponent<IG_ResultPage2_mainSurvive>();
        // No chest to tap: a tap on the page goes on to the leaderboard and the buttons.
        Engine.RunSeconds(10f);
        Assert.False(page.ChestBoxObject.object1.activeInHierarchy);
        Press("Result_Panel_result_main_Survive(Clone)/ScreenButton");
        StepUntil(() => page.buttons.activeInHierarchy, 10f);
    }
}

/// <summary>An item bought on the consume panel before a night, used in it as the use-item tutorial asks.</summary>
public class NightItemTests : FrontendWorld
{
    [Fact]
    public void ItemBoughtBeforeANightIsUsedInIt()
    {
        // A player past every tutorial but the use-item one, whose item slots are open.
        char[] status = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length).ToCharArray();
        status[(int)TutorialInfoType.UseItem_UseItem] = status[(int)TutorialInfoType.UseItem_Complete] = '0';
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string(status);
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel);
        ConsumeItemType item = SharedDataBase.Instance.tutorialData.itemTypeOfUseItem;
        DataDictionary.Instance.AddGreenGem(SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceLifeEssence(item));
        PlayToMainMap();
        UICamera.Click(FE_MainMap.instance.mapScript.storyList[0].gameObject);
        StepUntil(() => Panel_Consume.Instance != null && GameObject.Find("Item01") != null);
        // Bought with green gems, the item goes into the first slot.
        var row = Array.Find(Panel_Consume.Instance.itemStore.ItemUnitList.ToArray(), unit => unit.GetComponent<UI_Prepare_ItemStore_Item>().ItemType == item);
        UICamera.Click(row.transform.Find("GreenGemBuy/Button").gameObject);
        Assert.Equal((int)item, (int)DataDictionary.Instance.ItemSlot01);
        int count = DataDictionary.Instance.ConsumeItemInfo[(int)item];
        Press("HuntButton");

        // In the night the talk asks for the item; a tap on its slot uses it.
        StepUntil(() => MainMap_TalkBox.Instance != null && MainMap_TalkBox.Instance.GetTutorialIndex == TutorialInfoType.UseItem_UseItem);
        Press("Slot1");
        Assert.Equal(count - 1, (int)DataDictionary.Instance.ConsumeItemInfo[(int)item]);
        Assert.True(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.UseItem_UseItem));
        Assert.True(GameService.FangScript.IsImmunity);
        // Fang shows his outline for as long as the item table says.
        var edge = GameService.FangTransform.GetComponentInChildren<FXEdgeEffect>();
        Engine.RunSeconds(1f);
        Assert.Equal(edge.edgeMaterial, edge.GetComponent<SkinnedMeshRenderer>().material);
        Assert.Equal(0, Engine.ExceptionCount);
    }
}

/// <summary>The missions board's tutorial, once the player reaches it, collects the first mission the tutorial night finished.</summary>
public class ObjectiveTutorialTests : NightWorld
{
    [Fact]
    public void ObjectiveTutorialCollectsTheMissionTheTutorialNightsDashFinished()
    {
        Application.LoadLevel("FE_BootUp");
        StepUntil(() => Application.loadedLevelName == "01_GY_ZXY" && GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.INGAME);
        // The tutorial night as its talks ask: each talk tapped on, the villager fed on, the three in a row dashed through.
        StepUntil(() =>
        {
            if (Application.loadedLevelName != "01_GY_ZXY") return Application.loadedLevelName == "FE_MainMap";
            BaseEnemy[] villagers = Villagers();
            switch (GameService.InstanceTutorialFlow.CurrentTutorial.type)
            {
                case TutorialFlow.OperateType.Talk:
                    UICamera.Click(GameObject.Find("TutorialScreenButton"));
                    break;
                case TutorialFlow.OperateType.FeedEnemy:
                    if (villagers.Length == 1) Tap(villagers[0].transform.position);
                    break;
                case TutorialFlow.OperateType.DashUntilKillAll:
                    if (villagers.Length == 3) Drag(GameService.FangTransform.position, villagers.OrderBy(v => v.transform.position.x).Last().transform.position + Vector3.right);
                    break;
            }
            Engine.RunSeconds(0.5f);
            return false;
        });
        TaskDecomposer first = TaskMng.Instance.GetCurrentTasks()[0];
        Assert.True(first.IsCompleted());

        // Nights later, on the map, the tutorial opens the board and waits for that mission's reward.
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockObjectiveAtLevel);
        DataDictionary.Instance.NickName = "Me";
        MainMap_TalkBox.CompleteTutorial(TutorialInfoType.MapTutorial3TapLevel);
        Application.LoadLevel("FE_MainMap");
        StepUntil(() => MainMap_TalkBox.Instance != null && MainMap_TalkBox.Instance.GetTutorialIndex == TutorialInfoType.ObjectiveStepIn);
        UICamera.Click(GameObject.Find("ObjectiveButton"));
        StepUntil(() => MainMap_TalkBox.Instance.GetTutorialIndex == TutorialInfoType.ObjectiveStepOut);
        UICamera.Click(GameObject.Find("Task1/Reward"));
        Assert.True(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.ObjectiveStepOut));
        Assert.False(GameConfiguration.enableInputFilter);
        StepUntil(() => DataDictionary.Instance.FinishedMissionID.Contains(first.Info.TaskID));
    }
}
