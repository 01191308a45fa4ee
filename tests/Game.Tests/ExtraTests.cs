using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The map's jobs that read the inspector data the boot scene gives: the locked item slot bought on
/// the consume panel, the map's tutorial talks closed by the input each waits for.
/// </summary>
public class ExtraMapTests : FrontendWorld
{
    static string Talk => MainMap_TalkBox.Instance.labelTalk.text;

    [Fact]
    public void LockedItemSlotIsBoughtWithRedGems()
    {
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel);
        int price = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemLanPriceCoin(1);
        DataDictionary.Instance.AddRedGem(price);
        PlayToMainMap();
        int redGems = DataDictionary.Instance.RedGem;
        UICamera.Click(FE_MainMap.instance.mapScript.storyList[0].gameObject);
        StepUntil(() => GameObject.Find("Panel_Consume(Clone)/ItemsBar/Slot2") != null);
        Press("Slot2");
        Assert.Equal(price.ToString(), GameObject.Find("ItemLanLock/Coin/Label").GetComponent<UILabel>().text);
        Press("ItemLanLock/YesButton");
        Assert.Equal((int)ConsumeItemType.SLOT_INFO_NONE, (int)DataDictionary.Instance.ItemSlot02);
        Assert.Equal(redGems - price, (int)DataDictionary.Instance.RedGem);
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
    public void UpgradeTutorialLeadsThroughTheUpgradeButtonToABoughtLevel()
    {
        DataDictionary.Instance.NickName = "Me";
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', (int)TutorialInfoType.ResultUpgrade1);
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel);
        DataDictionary.Instance.AddRedGem(SharedDataBase.Instance.fangAbilitySettings.UpgradeCost(FangAbilityType.HpUpgrade));
        PlayToMainMap();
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

/// <summary>The jobs around a night that read the boot scene's inspector data or were built last.</summary>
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
}
