using System;
using UnityEngine;
using Xunit;

/// <summary>Part 5: the upgrade tutorial after night 3, bought with the red gems the earlier tutorials leave.</summary>
public class UpgradeTutorialTests : FrontendWorld
{
    static string Talk => MainMap_TalkBox.Instance.labelTalk.text;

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

/// <summary>Part 6: the bonus stage's chest, its life essence given to the player's green gems.</summary>
public class BonusChestTests : NightWorld
{
    [Fact]
    public void ChestsLifeEssenceGoesToTheGreenGemsInTheSave()
    {
        const string page = "Result_Panel_result_main_Story(Clone)/";
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        SignIn();
        LoadNight();
        PlayUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
        StepUntil(() =>
        {
            if (IG_HUDPage.Instance.unlockPanelScript.GetComponent<UIPanel>().enabled) UICamera.Click(GameObject.Find("IG_HUD_UnlockPanel/CloseButton"));
            return GameObject.Find(page + "buttonNext") != null;
        }, 30f);
        Engine.RunSeconds(3f);
        int greenGems = DataDictionary.Instance.GreenGem;
        UICamera.Click(GameObject.Find(page + "buttonNext"));
        StepUntil(() => GameObject.Find("chest") != null && GameService.FangScript.InputControl.getCanRespondInput(), 10f);
        // A chest that rolls its life essence.
        Chest chest = GameObject.Find("chest").GetComponent<Chest>();
        chest.chestAttribute.chestRatioCoin = 0;
        Tap(chest.transform.position);
        Assert.True(GameService.CurrentScoreManager.eatLifeEssence > 0);
        int essence = GameService.CurrentScoreManager.eatLifeEssence;
        StepUntil(() => DataDictionary.Instance.CanBonusStage == 0, 30f);
        ReloadSaves();
        Assert.Equal(greenGems + essence, (int)DataDictionary.Instance.GreenGem);
    }
}
