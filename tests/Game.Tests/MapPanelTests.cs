/*
 * Opens each main-map panel from its button and checks both the screen's labels and the data
 * singletons after a press. ToMap marks every tutorial done and sets level progress, so buttons
 * gated by level exist and no tutorial blocks input. Each test grants gems or removes lives before
 * ToMap, so those values are in place when the map loads.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The main map's panels, each opened from its button on the map: abilities upgrade, missions board,
/// more lives, wiki and game options.
/// </summary>
public class MapPanelTests : FrontendWorld
{
    // A player who has done every tutorial and reached levelProgress, on the main map.
    void ToMap(int levelProgress = 0)
    {
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        DataDictionary.Instance.SyncLevelProgress(levelProgress);
        PlayToMainMap();
    }

    /// <summary>
    /// Throws if the path or its UILabel is missing.
    /// </summary>
    static string Label(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

    [Fact]
    public void UpgradeBuysAnAbilityLevelForItsPriceInRedGems()
    {
        // Granting exactly the upgrade's price makes the after-purchase balance known; the first
        // buy raises HpUpgrade to level 1 and costs only red gems.
        int price = SharedDataBase.Instance.fangAbilitySettings.UpgradeCost(FangAbilityType.HpUpgrade);
        DataDictionary.Instance.AddRedGem(price);
        ToMap(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel);
        int redGems = DataDictionary.Instance.RedGem, greenGems = DataDictionary.Instance.GreenGem;
        Press("UpgradeButton");
        Assert.Equal(price.ToString(), Label("Ability/RedGemBuy/Value"));
        Press("Ability/RedGemBuy");
        Assert.Equal(1, SharedDataBase.Instance.fangAbilitySettings.Level(FangAbilityType.HpUpgrade));
        Assert.Equal(redGems - price, (int)DataDictionary.Instance.RedGem);
        Assert.Equal(greenGems, (int)DataDictionary.Instance.GreenGem);
    }

    [Fact]
    public void MissionsBoardPaysAFinishedMissionAndSkipsOneForAGem()
    {
        DataDictionary.Instance.AddGreenGem(1);
        ToMap(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockObjectiveAtLevel);
        var board = TaskMng.Instance.GetCurrentTasks();
        // Setting the second task's progress to its finish threshold makes that task claimable.
        DataDictionary.Instance.ActiveMissionInfo[board[1].Info.TaskID] = board[1].Info.ThresholdValueForFinish;
        Press("ObjectiveButton");
        Assert.Equal(board[1].Info.Reward.Description, Label("Task2/Description"));
        int redGems = DataDictionary.Instance.RedGem;
        Press("Task2/Reward");
        // The claimed reward arrives in red gems some frames later.
        StepUntil(() => DataDictionary.Instance.RedGem == redGems + board[1].Info.Reward.Count);
        // The board takes no press while the row's animations play (two seconds).
        Engine.RunSeconds(2.1f);
        // Skipping the first task costs the one green gem granted at the start, leaving 0, and
        // marks the task finished without paying its red-gem reward.
        Press("Task1/PaySkip");
        Assert.Equal(0, (int)DataDictionary.Instance.GreenGem);
        StepUntil(() => DataDictionary.Instance.FinishedMissionID.Contains(board[0].Info.TaskID));
        Assert.Equal(redGems + board[1].Info.Reward.Count, (int)DataDictionary.Instance.RedGem);
    }

    [Fact]
    public void MoreLivesAreBoughtWithGemsAndShownOnTheHud()
    {
        // Five lost lives leave 0 and a mm:ss countdown; the green gems granted equal
        // PriceForRecoverAtOnce, so the refill shows 5 lives and leaves 0 gems.
        for (int i = 0; i < 5; i++) SharedDataBase.Instance.lives.LoseLife();
        DataDictionary.Instance.AddGreenGem(SharedDataBase.Instance.lives.PriceForRecoverAtOnce);
        ToMap();
        Assert.Equal("0", Label("Hud/Lives"));
        Assert.Matches(@"^\d\d:\d\d$", Label("Hud/LifeRecoverTime"));
        Press("LivesPlus");
        Press("Panel_GetMoreLives(Clone)/BuyButton");
        StepUntil(() => Label("Hud/Lives") == "5");
        // The label holds the key LOC_UI_LIFE_FULL_TEXT exactly as it is written.
        Assert.Equal("LOC_UI_LIFE_FULL_TEXT", Label("Hud/LifeRecoverTime"));
        Assert.Equal(0, (int)DataDictionary.Instance.GreenGem);
    }

    [Fact]
    public void WikiShowsTheEncyclopediaPageByPage()
    {
        var pages = SharedDataBase.Instance.wiki.TutorialInfo;
        ToMap();
        Press("WikiButton");
        // Page 0 shows its localized title, and Next moves to page 1's localized unlock
        // description.
        Assert.Equal(GameLocalization.Localize(pages[0].Title), Label("Panel_Wiki(Clone)/Title"));
        Press("Panel_Wiki(Clone)/NextButton");
        Assert.Equal(GameLocalization.Localize(pages[1].UnlockDescription), Label("Panel_Wiki(Clone)/Description"));
    }

    [Fact]
    public void GameOptionsTurnSoundAndMusicOffInTheSave()
    {
        ToMap();
        Press("GameOptionButton");
        Engine.Step();
        // Each On button turns its setting off and swaps in the Off button; after ReloadSaves both
        // flags read false from the save.
        Press("Panel_GameOption(Clone)/SoundOn");
        Press("Panel_GameOption(Clone)/MusicOn");
        Engine.Step();
        Assert.NotNull(GameObject.Find("Panel_GameOption(Clone)/SoundOff"));
        ReloadSaves();
        Assert.False(GameConfiguration.GetGameSaveInfo(false).enableSoundEffect);
        Assert.False(GameConfiguration.GetGameSaveInfo(false).enableSoundBgm);
    }
}
