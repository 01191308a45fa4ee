/*
 * Runs a first start from boot and checks what each front-end step leaves in the data singletons
 * and in loaded, which records scene names in the order they load. PlayToMainMap carries the
 * player through the boot, movie, main menu and daily reward; the tests then press map objects and
 * poll with StepUntil wherever a load or a purchase finishes later.
 */
using System.IO;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The front-end jobs as the start program joins them: the boot to the main menu, Play through the
/// daily reward to the main map, and the map's night, shop and consume panel. Each test is a first
/// start on a new device, with the server stand-in in-process.
/// </summary>
public class FrontendTests : FrontendWorld
{
    [Fact]
    public void PlayTakesTheDailyRewardAndOpensTheMainMap()
    {
        var reward = SharedDataBase.Instance.dailyRewards.Rewards[0];
        // Index 0 before Play and -1 after it show that the first daily reward was claimed.
        Assert.Equal(0, (int)DataDictionary.Instance.DailyRewardRewardIndex);
        int redGems = DataDictionary.Instance.RedGem;
        PlayToMainMap();
        Assert.Equal(-1, (int)DataDictionary.Instance.DailyRewardRewardIndex);
        // The red gem gain asserted next holds only because the first reward's type is Red.
        Assert.Equal(ConsumeItemType.Red, (ConsumeItemType)reward.RewardType);
        Assert.Equal(redGems + reward.Count, (int)DataDictionary.Instance.RedGem);
        Assert.Equal(new[] { "FE_BootUp", "FE_PlayMovie", "FE_Mainmenu", "FE_MainMap" }, loaded);
    }

    [Fact]
    public void FirstNightOnTheMapLoadsIt()
    {
        PlayToMainMap();
        UICamera.Click(FE_MainMap.instance.mapScript.storyList[0].gameObject);
        StepUntil(() => loaded.Contains("FE_Loading"));
        // The first story node loads 02_GY_Night1 through FE_Loading.
        Assert.Equal("02_GY_Night1", GameConfiguration.loadLevelName);
    }

    [Fact]
    public void GemPackInTheShopIsRefused()
    {
        PlayToMainMap();
        int greenGems = DataDictionary.Instance.GreenGem;
        Press("ShopButton");
        Press("GemPack1");
        // IsDoingPurchase is set right after the press and cleared later; the refused purchase
        // shows a message box and leaves green gems unchanged.
        Assert.True(BasePaymentsService.IsDoingPurchase);
        StepUntil(() => !BasePaymentsService.IsDoingPurchase);
        Assert.True(MessageBox.FindExisted().MainUI.Target.activeInHierarchy);
        Assert.Equal(greenGems, (int)DataDictionary.Instance.GreenGem);
    }

    [Fact]
    public void ConsumePanelBuysAnItemWithCoins()
    {
        // Progress at unlockItemAtLevel opens the item slots, and the 1000 extra red gems cover
        // the price.
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel);
        DataDictionary.Instance.AddRedGem(1000);
        PlayToMainMap();
        UICamera.Click(FE_MainMap.instance.mapScript.storyList[0].gameObject);
        StepUntil(() => Panel_Consume.Instance != null && GameObject.Find("Item01") != null);
        int redGems = DataDictionary.Instance.RedGem;
        // The first preparation's tutorial: the night's goal, the item slot, then buying an item.
        Engine.RunSeconds(3f);
        Press("TalkBoxButton");
        Press("HuntButton");
        // Hunt does not load while the tutorial still runs; choosing the slot and buying with red
        // gems finish it and mark Boost1 complete.
        Assert.DoesNotContain("FE_Loading", loaded);
        Press("ItemsBar/Slot1");
        Press("Item01/RedGemBuy/Button");
        Assert.True(MainMap_TalkBox.IsTutorialComplete(TutorialInfoType.Boost1));
        ObscuredInt count;
        Assert.True(DataDictionary.Instance.ConsumeItemInfo.TryGetValue((int)ConsumeItemType.ConsumeItem_Gain, out count));
        Assert.Equal(1, (int)count);
        int price = SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.GetItemPriceCoin(ConsumeItemType.ConsumeItem_Gain);
        // Exactly one ConsumeItem_Gain is bought, and its coin price is taken from the red gems.
        Assert.Equal(redGems - price, (int)DataDictionary.Instance.RedGem);
        Press("HuntButton");
        StepUntil(() => loaded.Contains("FE_Loading"));
    }

    [Fact]
    public void PreparationOpensTheUpgradePageAndThePickersBackClosesItEquippingNothing()
    {
        // Every tutorial is marked done so that no talk box catches the presses.
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', System.Enum.GetValues(typeof(TutorialInfoType)).Length);
        DataDictionary.Instance.SyncLevelProgress(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel);
        PlayToMainMap();
        UICamera.Click(FE_MainMap.instance.mapScript.storyList[0].gameObject);
        StepUntil(() => Panel_Consume.Instance != null && GameObject.Find("Item01") != null);
        Press("Panel_Consume(Clone)/UpgradeButton");
        Assert.NotNull(GameObject.Find("Panel_Upgrade(Clone)"));
        Press("Panel_Upgrade(Clone)/BackButton");
        Assert.Null(GameObject.Find("Panel_Upgrade(Clone)"));
        Assert.NotNull(GameObject.Find("Panel_Consume(Clone)/HuntButton"));

        Preparation_EquipItemUI picker = Panel_Consume.Instance.equipItemUI;
        Press("ItemsBar/Slot1");
        // The picker's in clip plays on Slot1 and its out clip on Back, and slot 1 is left at
        // SLOT_INFO_NONE.
        Assert.True(picker.animation.IsPlaying(picker.clipIn.name));
        Press("ItemStore/BackButton");
        Assert.True(picker.animation.IsPlaying(picker.clipOut.name));
        Assert.Equal((int)ConsumeItemType.SLOT_INFO_NONE, (int)DataDictionary.Instance.ItemSlot01);
    }
}
