/*
 * Tests the player's state rules by building the shared data by hand, feeding level results and
 * mission progress through the game's own callers, then calling ReloadSaves to check what a fresh
 * load gives back. The first two tests mix in-memory checks with checks after a reload, so each
 * reload proves the values reached the save. The third sets every saved DataDictionary member by
 * reflection to a sample value, saves, reloads and compares text dumps taken before and after.
 * Every test relies on World having reset the singletons first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts._SharedData;
using Assets.Scripts._SharedData.MissionSystem;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>The player's state and its rules, through the game's callers, saved and loaded back.</summary>
public class StateTests : World
{
    /// <summary>The shared data the level results read, as the boot leaves it (made here without the scene).</summary>
    static SharedDataBase SharedData()
    {
        var go = new GameObject("SharedDataBase");
        // Inactive before any AddComponent, so Unity delays Awake on the added components and
        // their fields are filled here instead.
        go.SetActive(false);
        var db = go.AddComponent<SharedDataBase>();
        // Publishes db as the static singleton that the level-result and mission code read.
        typeof(SharedDataBase).GetProperty("Instance").SetValue(null, db);
        db.lives = go.AddComponent<LifeSystem>();
        db.levelData = go.AddComponent<LevelData>();
        db.levelData.MaxNightCount = 10;
        db.fangAbilitySettings = go.AddComponent<FangAbilitySettings>();
        db.fangAbilitySettings.ConsumeItemService = go.AddComponent<ConsumeItemService>();
        // The one listed item unlocks after level 2, which the first result below reaches; the
        // test expects three of it afterwards.
        db.fangAbilitySettings.ConsumeItemService.infoList = new[] { new ConsumeItemService.ItemInfo { itemType = ConsumeItemType.SleepingBomb, unlockAfterLevel = 2 } };
        db.ratingData = go.AddComponent<RatingData>();
        db.tasks = go.AddComponent<MissionSystemData>();
        return db;
    }

    [Fact]
    public void LevelResultPaysAndAdvancesAndIsSavedAndLoadedBack()
    {
        SharedData();
        var d = DataDictionary.Instance;
        // Level progress starts at 1, so the first level result can advance it to 2.
        d.SyncLevelProgress(1);
        GameConfiguration.nightIndexGlobal = 1;
        // Rewards of the night being left; the assertions below expect the red gems, green gems
        // and bonus stage to follow from these values.
        var night = new RatingData.RatingDataNight();
        night.reward.regularRewardVitae = 10;
        night.reward.oneYesVitae = 1;
        night.reward.twoYesVitae = 2;
        night.reward.threeYesVitae = 3;
        night.reward.threeYesEssence = 4;
        night.reward.scoreForBonus = 500;
        GameConfiguration.ratingDataNight = night;

        // Score 600 is over scoreForBonus 500, so the bonus stage opens; the visit date and the
        // kill count of 7 are expected to be saved as given.
        LocalServerReturn.OnLeaveALevel(1, 1, 5, new Dictionary<int, ObscuredInt>(), new Dictionary<int, ObscuredInt>(), 600, 2, d.ActiveMissionInfo,
            new Dictionary<int, string> { { 1, "240101" } }, 7);
        Assert.Equal(1, (int)d.CanBonusStage);
        // Drops every in-memory state; each value asserted next must come from the save.
        ReloadSaves();
        // The reload replaced the instance, so the old reference is stale.
        d = DataDictionary.Instance;
        Assert.Equal(13 + 5, (int)d.RedGem);
        Assert.Equal(0, (int)d.GreenGem);
        Assert.Equal(2, (int)d.GlobleLevelProgress);
        Assert.Equal(6, (int)d.LifeSystemLeftLives);
        Assert.Equal(3, (int)d.ConsumeItemInfo[(int)ConsumeItemType.SleepingBomb]);
        Assert.Equal(7, (int)d.KilledEnemyCount);
        Assert.Equal("240101", (string)d.CommomDataList[DataDictionary.CommomData.LastVisitDate]);

        // Level 1 was finished with 2 before; this result reports 3 and is expected to pay the
        // green gems (threeYesEssence 4).
        d.LevelSmiles[1] = 2;
        LocalServerReturn.OnLeaveALevel(1, 1, 0, null, null, 400, 3, d.ActiveMissionInfo, null, 0);
        Assert.Equal(18 + 10 + 3, (int)d.RedGem);
        Assert.Equal(4, (int)d.GreenGem);
        // Replaying a finished level leaves the progress at 2, and score 400, under 500, closes
        // the bonus stage.
        Assert.Equal(2, (int)d.GlobleLevelProgress);
        Assert.Equal(0, (int)d.CanBonusStage);

        GameConfiguration.nightIndexGlobal = 2;
        // The kill count adds up: 7 saved plus 2 gives 9.
        LocalServerReturn.OnLeaveALevel(2, 0, 4, null, null, 900, 3, d.ActiveMissionInfo, null, 2);
        Assert.Equal(31 + 4, (int)d.RedGem);
        Assert.Equal(2, (int)d.GlobleLevelProgress);
        Assert.Equal(9, (int)d.KilledEnemyCount);
    }

    [Fact]
    public void MissionsCountAsTheGameReportsAndPayWhenClosed()
    {
        // Extracts the XML resources that LoadObjective needs.
        XmlWrapper.ExtractFromResouce();
        var db = SharedData();
        // Private loader called by reflection, as the boot would call it.
        typeof(SharedDataBase).GetMethod("LoadObjective", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(db, null);
        var tasks = TaskMng.Instance;
        tasks.Init();
        Assert.Equal(new[] { 1, 2 }, tasks.GetCurrentTasks(true).ConvertAll(t => t.Info.TaskID));

        tasks.MakeProgress(ETASKTYPE.KillNInOneDash, 2);
        tasks.MakeProgress(ETASKTYPE.KillNByFeed, 1);
        tasks.MakeProgress(ETASKTYPE.KillNByFeed, 1);
        // Clears the per-level progress: the one-dash kills of task 1 go back to 0 while the two
        // feed kills of task 2 stay.
        tasks.ClearLvProgress();
        Assert.Equal(0, tasks.GetTaskInfo(1).CurrentProgress());
        Assert.Equal(2, tasks.GetTaskInfo(2).CurrentProgress());

        // 3 then 1 is expected to complete task 1.
        tasks.MakeProgress(ETASKTYPE.KillNInOneDash, 3);
        tasks.MakeProgress(ETASKTYPE.KillNInOneDash, 1);
        Assert.True(tasks.GetTaskInfo(1).IsCompleted());
        Assert.True(tasks.IsAnyCompletedTask());
        Assert.False(tasks.CloseTask(1, true));

        // After the reload the closed task's reward (100 red gems) is there, its slot is empty
        // (shown as 0) and task 2 keeps its progress.
        ReloadSaves();
        Assert.Equal(100, (int)DataDictionary.Instance.RedGem);
        Assert.Equal(new[] { 0, 2, 0 }, tasks.GetCurrentTasks().ConvertAll(t => t == null ? 0 : t.Info.TaskID));
        Assert.Equal(2, tasks.GetTaskInfo(2).CurrentProgress());
        // Reaching level 2 is expected to fill the empty slots with tasks 4 and 3.
        DataDictionary.Instance.SyncLevelProgress(2);
        Assert.Equal(new[] { 4, 2, 3 }, tasks.GetCurrentTasks().ConvertAll(t => t.Info.TaskID));
    }

    // Every part of the player's state that SaveAndLoad writes, set to a value of its type, comes back
    // the same after a new start.
    [Fact]
    public void EverySavedPartOfThePlayersStateLoadsBackTheSame()
    {
        // Each name must match exactly one DataDictionary member, or Single throws.
        string[] saved = { "VipRank", "CurFangModelStyle", "GreenGem", "RedGem", "LifeSystemLeftLives", "LifeSystemLeftSeconds", "LifeSystemMaxValue",
            "FreeGemLeftSeconds", "FreeGemRewardType", "FreeGemRewardCount", "AbilityItemInfo", "ConsumeItemInfo", "ItemsUsedInGame",
            "ItemsPurchasedByRedGemInGame", "SpecialUnlockInfo", "PlayerID", "DebrisNumber", "ActiveMissionInfo", "FinishedMissionID",
            "OwnedFangModelStyleLise", "LevelScore", "LevelSmiles", "LevelFinishedBonus", "GlobleLevelProgress", "GlobleAneraProgress",
            "GlobleBridgeProgress", "ItemSlot01", "ItemSlot02", "ItemSlot03", "CommomDataList", "KilledEnemyCount", "LifeSystemTimeStamp",
            "NickName", "LeaderboardTopNNames", "LeaderboardTopNScores", "LeaderboardTop1Data", "PlayerXRankingOfLeaderboard",
            "PlayerXScoreOfLeaderboard", "LevelLimitRanksOfLeaderboard", "PlayerSelfRankingInLeaderboard", "PlayerSelfScoreInLeaderboard",
            "TimeStampOfGetLeaderboardTop1Data", "TimeStampOfGetLevelLeaderboard", "WakingNedInfo", "EnableWakingNed" };
        var members = saved.Select(name => typeof(DataDictionary).GetMember(name).Single()).ToArray();
        foreach (var member in members)
        {
            if (member is FieldInfo field) field.SetValue(DataDictionary.Instance, Sample(field.FieldType));
            else ((PropertyInfo)member).SetValue(DataDictionary.Instance, Sample(((PropertyInfo)member).PropertyType));
        }
        // Compared as text so that obscured values and collections compare by content.
        string[] before = members.Select(Dump).ToArray();
        SaveAndLoad.DoSave();
        ReloadSaves();
        Assert.Equal(before, members.Select(Dump).ToArray());
    }

    /// <summary>
    /// Builds a value of type: ints give 7, strings give "x 7", enums give 1. Any other type is
    /// made empty and given one sample entry, recursing on its generic arguments, e.g. a
    /// Dictionary&lt;int, List&lt;ObscuredInt&gt;&gt; gets {7:[7]}. It must be a dictionary or list
    /// with a parameterless constructor, or the cast throws.
    /// </summary>
    static object Sample(Type type)
    {
        if (type == typeof(ObscuredInt) || type == typeof(int)) return type == typeof(int) ? 7 : (object)(ObscuredInt)7;
        if (type == typeof(ObscuredString) || type == typeof(string)) return type == typeof(string) ? "x 7" : (object)(ObscuredString)"x 7";
        if (type.IsEnum) return Enum.ToObject(type, 1);
        var made = Activator.CreateInstance(type);
        var of = type.GetGenericArguments();
        if (made is IDictionary map) map.Add(Sample(of[0]), Sample(of[1]));
        else ((IList)made).Add(Sample(of[0]));
        return made;
    }

    /// <summary>
    /// Reads the member off the current DataDictionary.Instance, so the same members give the
    /// after-reload values.
    /// </summary>
    static string Dump(MemberInfo member) => member.Name + "=" + Dump(member is FieldInfo field ? field.GetValue(DataDictionary.Instance) : ((PropertyInfo)member).GetValue(DataDictionary.Instance));

    /// <summary>
    /// Renders obscured values by their plain values and walks collections recursively; strings are
    /// matched before IEnumerable so they are quoted rather than split into characters.
    /// </summary>
    static string Dump(object value) => value switch
    {
        ObscuredInt number => ((int)number).ToString(),
        ObscuredString text => "'" + (string)text + "'",
        string text => "'" + text + "'",
        IDictionary map => "{" + string.Join(",", map.Keys.Cast<object>().Select(key => Dump(key) + ":" + Dump(map[key]))) + "}",
        IEnumerable list => "[" + string.Join(",", list.Cast<object>().Select(Dump)) + "]",
        _ => value.ToString(),
    };
}
