using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The map's jobs that read the inspector data the boot scene gives (the locked item slot bought on
/// the consume panel, the map's tutorial talks closed by the input each waits for, the upgrade
/// tutorial paid with the red gems the earlier ones leave), a spent life recovering on the HUD and
/// the refused VIP pack.
/// </summary>
public class ExtraMapTests : FrontendWorld
{
    static string Talk => MainMap_TalkBox.Instance.labelTalk.text;

    static string Label(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

    [Fact]
    public void LockedItemSlotIsBoughtWithRedGems()
    {
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel);
        int price = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemLanPriceCoin(1);
        DataDictionary.Instance.AddRedGem(price);
        PlayToMainMap();
        int redGems = DataDictionary.Instance.RedGem;
        UICamera.Click(FE_MainMap.instance.mapScript.storyList[0].gameObject);
        StepUntil(() => GameObject.Find("Panel_Consume(Clone)/ItemsBar/Slot2") != null);
        Press("Slot2");
        Assert.Equal(price.ToString(), Label("ItemLanLock/Coin/Label"));
        Press("ItemLanLock/YesButton");
        Assert.Equal((int)ConsumeItemType.SLOT_INFO_NONE, (int)DataDictionary.Instance.ItemSlot02);
        Assert.Equal(redGems - price, (int)DataDictionary.Instance.RedGem);
    }

    [Fact]
    public void SpentLifeComesBackAfterItsRecoveryTimeOnTheHud()
    {
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        // A life spent (as a replay of a lost night spends it).
        SharedDataBase.Instance.lives.LoseLife();
        PlayToMainMap();
        Engine.RunSeconds(1.1f);
        Assert.Equal("4", Label("Hud/Lives"));
        Assert.Matches("^0[67]:[0-5][0-9]$", Label("Hud/LifeRecoverTime"));
        // The first recovery time (seven minutes) goes by.
        DataDictionary.Instance.LifeSystemTimeStamp -= 7 * 60 + 1;
        Engine.RunSeconds(1.1f);
        Assert.Equal("5", Label("Hud/Lives"));
        Assert.Equal("LOC_UI_LIFE_FULL_TEXT", Label("Hud/LifeRecoverTime"));
    }

    [Fact]
    public void TimeAwayPastALifesRecoveryCountsTowardTheNextLife()
    {
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        SharedDataBase.Instance.lives.LoseLife();
        SharedDataBase.Instance.lives.LoseLife();
        PlayToMainMap();
        // Twenty minutes away: the first life takes seven, the next fourteen, so one minute is left of it.
        DataDictionary.Instance.LifeSystemTimeStamp -= 20 * 60;
        Engine.RunSeconds(1.1f);
        Assert.Equal("4", Label("Hud/Lives"));
        Assert.Matches("^(01:00|00:5[0-9])$", Label("Hud/LifeRecoverTime"));
    }

    [Fact]
    public void VipPackOnTheMapIsRefusedAndGrantsNothing()
    {
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        PlayToMainMap();
        Press("VipButton");
        Assert.Equal(StoreInfoScript.ProductIdentifierList["VIP1"], Label("Panel_Vip(Clone)/Price"));
        Press("Panel_Vip(Clone)/BuyButton");
        Assert.True(BasePaymentsService.IsDoingPurchase);
        StepUntil(() => !BasePaymentsService.IsDoingPurchase);
        Assert.True(MessageBox.FindExisted().MainUI.Target.activeInHierarchy);
        Assert.False(DataDictionary.Instance.IsVip(1));
        Assert.DoesNotContain(1, DataDictionary.Instance.OwnedFangModelStyleLise);
        Assert.NotNull(GameObject.Find("Panel_Vip(Clone)/BuyButton"));
    }

    [Fact]
    public void MapTutorialTalksAndWaitsForTheNightToBeTapped()
    {
        // A player with a name (else the rename dialog has the first turn).
        DataDictionary.Instance.NickName = "Me";
        PlayToMainMap();
        Engine.RunSeconds(2f);
        Assert.Equal(GameLocalization.Localize("LOC_TUTORIAL_MAPTUTORIAL2"), Talk);
        Press("TalkBoxButton");
        Engine.RunSeconds(2f);
        Assert.Equal(GameLocalization.Localize("LOC_TUTORIAL_MAPTUTORIAL3TAPLEVEL"), Talk);
        // Only the night's node gets through.
        Press("ShopButton");
        Assert.Null(GameObject.Find("Panel_Shop(Clone)"));
        UICamera.Click(FE_MainMap.instance.mapScript.storyList[0].gameObject);
        Assert.False(GameConfiguration.enableInputFilter);
        Assert.True(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.MapTutorial3TapLevel));
        StepUntil(() => loaded.Contains("FE_Loading"));
    }

    [Fact]
    public void NamelessPlayerNamesHimselfInTheMapsDialog()
    {
        PlayToMainMap();
        // The program's `type NameInput Nosferatu`.
        GameObject.Find("RenameDialog/MainUI/NameInput").GetComponent<UIInput>().text = "Nosferatu";
        Press("RenameDialog/MainUI/ConfirmButton");
        StepUntil(() => GameObject.Find("MessageBox/MainUI/Button01") != null);
        Press("MessageBox/MainUI/Button01");
        Assert.Null(GameObject.Find("RenameDialog"));
        Engine.RunSeconds(2f);
        Assert.Equal(GameLocalization.Localize("LOC_TUTORIAL_MAPTUTORIAL2"), Talk);
        Assert.Equal("Nosferatu", server.State.Players[DataDictionary.Instance.PlayerID].NickName);
        ReloadSaves();
        Assert.Equal("Nosferatu", (string)DataDictionary.Instance.NickName);
    }

    [Fact]
    public void UpgradeTutorialIsFinishedWithTheRedGemsTheEarlierTutorialsLeave()
    {
        DataDictionary.Instance.NickName = "Me";
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', (int)TutorialInfoType.ResultUpgrade1);
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel);
        PlayToMainMap();
        // The day's reward (taken on Play), the first objective's and a red gem of the nights', less the
        // item the first preparation's tutorial buys.
        TaskMng.Instance.CloseTask(1, true);
        DataDictionary.Instance.AddRedGem(1);
        Assert.True(Panel_Consume.PayAndAddItem(ConsumeItemType.ConsumeItem_Gain, MainMap_Shop.MoneyType.RedGem,
            SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceCoin(ConsumeItemType.ConsumeItem_Gain)));
        Engine.RunSeconds(2f);
        Assert.Equal(GameLocalization.Localize("LOC_TUTORIAL_RESULTUPGRADE1"), Talk);
        Press("UpgradeButton");
        Engine.RunSeconds(2f);
        Assert.Equal(GameLocalization.Localize("LOC_TUTORIAL_UPGRADE1"), Talk);
        Press("Ability/RedGemBuy");
        Assert.Equal(1, SharedDataBase.Instance.fangAbilitySettings.Level(FangAbilityType.HpUpgrade));
        Engine.RunSeconds(2f);
        Assert.Equal(GameLocalization.Localize("LOC_TUTORIAL_CONGRATULATEUPGRADE"), Talk);
        Press("TalkBoxButton");
        Assert.False(GameConfiguration.enableInputFilter);
    }
}

/// <summary>The first won night's result talk, a priest's golden coin (debris) and the bonus stage after a won night.</summary>
public class ExtraNightTests : NightWorld
{
    [Fact]
    public void FirstWonNightsResultTalkIsClosedWithATap()
    {
        SignIn();
        LoadNight();
        PlayUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
        StepUntil(() => MainMap_TalkBox.Instance != null && MainMap_TalkBox.Instance.labelTalk.text == GameLocalization.Localize("LOC_TUTORIAL_RESULT1"));
        UICamera.Click(GameObject.Find("Panel_TalkBox(Clone)/TalkBoxButton"));
        Assert.False(GameConfiguration.enableInputFilter);
        Assert.True(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Result1));
    }

    [Fact]
    public void PriestsGoldenCoinPickedUpCountsADebrisOnTheHud()
    {
        // The server's golden enemies' event is on as the boot asks for the version: the night's priest comes.
        server.GoldenEnemy = true;
        Application.LoadLevel("FE_BootUp");
        StepUntil(() => Application.loadedLevelName == "FE_Loading");
        LoadNight();
        PlayUntil(() => DataDictionary.Instance.DebrisNumber == 1, e => e.prefabID == BaseEnemy.PrefabID.O);
        Assert.Equal(1, server.State.Players[DataDictionary.Instance.PlayerID].Debris);
        StepUntil(() => GameObject.Find("DebrisUIInGame/CurrentCount").GetComponent<UILabel>().text == "1", 1f);
    }

    // Waits on the result page for done, closing the items-unlocked panel it puts up on the way.
    static void OnResultPage(Func<bool> done) => StepUntil(() =>
    {
        if (IG_HUDPage.Instance.unlockPanelScript.GetComponent<UIPanel>().enabled) UICamera.Click(GameObject.Find("IG_HUD_UnlockPanel/CloseButton"));
        return done();
    }, 30f);

    [Fact]
    public void BonusStageAfterAWonNightPlaysTheRewardWaveOnce()
    {
        const string page = "Result_Panel_result_main_Story(Clone)/";
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        SignIn();
        LoadNight();
        PlayUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
        OnResultPage(() => GameObject.Find(page + "buttonNext") != null);
        // The page offers the bonus stage and waits for the choice once its rewards are shown.
        Assert.NotNull(GameObject.Find(page + "buttonNext1"));
        Engine.RunSeconds(3f);
        int redGems = DataDictionary.Instance.RedGem;
        UICamera.Click(GameObject.Find(page + "buttonNext"));
        Assert.Equal(UIManager.UIPage.INGAME, GameService.CurrentUIManager.CurrentPage);
        // Once the camera has shown the whole level and is back on Fang, he dashes to the nearest of the reward wave's coins (a dash at a time) and eats it.
        StepUntil(() => GameService.FangScript.InputControl.getCanRespondInput(), 5f);
        Engine.RunSeconds(1f);
        for (int i = 0; i < 3 && GameService.CurrentScoreManager.eatCoins == 0; i++)
        {
            Coin coin = UnityEngine.Object.FindObjectsOfType(typeof(Coin)).Cast<Coin>().Where(c => c.gameObject.activeInHierarchy)
                .OrderBy(c => Vector3.Distance(c.transform.position, GameService.FangTransform.position)).First();
            Drag(GameService.FangTransform.position, coin.transform.position, 10);
            Engine.RunSeconds(1f);
        }
        Assert.True(GameService.CurrentScoreManager.eatCoins > 0);
        int coins = GameService.CurrentScoreManager.eatCoins;
        // The wave's time over, the result page is back, the bonus left with its coins kept and not offered again.
        OnResultPage(() => GameObject.Find(page + "buttonNext2") != null && DataDictionary.Instance.CanBonusStage == 0);
        Assert.True(DataDictionary.Instance.RedGem >= redGems + coins);
        Assert.Equal(1, (int)DataDictionary.Instance.LevelFinishedBonus[0]);
        Assert.Null(GameObject.Find(page + "buttonNext1"));
    }
}
