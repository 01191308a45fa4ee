/*
 * Plays the front end from boot by pressing named objects, checking menus, options, social
 * sign-in, map nodes, mail, the leaderboard, the billboard, the ticker, the debris exchange and
 * server rewards. Results are read from the data singletons and from an in-process game server,
 * whose State each test fills before it acts. The social identity comes from the SOCIAL_*
 * environment variables, so Dispose clears them and logs the share SDK out before the base
 * teardown; otherwise one test's sign-in would carry into the next. Many steps poll with
 * StepUntil, because server answers and panel changes land frames later.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

/// <summary>
/// The front end's objects as the start program's scenes hold them, each reached with taps from the
/// boot: the main menu's VIP, help and about; the back key; the bundles' manager; the options' sound,
/// music, notification, language and social sign-in; the map's stars, bridge, mail box, debris
/// exchange, free gems and the rewards and New Year pack the server gives.
/// </summary>
public class FrontSceneTests : FrontendWorld
{
    public override void Dispose()
    {
        foreach (string setting in new[] { "SOCIAL_USER_ID", "SOCIAL_USER_NAME", "SOCIAL_FRIENDS" })
            Environment.SetEnvironmentVariable(setting, null);
        SShareSDK.Instance.Logout();
        base.Dispose();
    }

    // A player who has done every tutorial and reached levelProgress, on the main map.
    void ToMap(int levelProgress = 0)
    {
        // Writes one '1' per TutorialInfoType value, which marks every tutorial done; a new enum
        // value lengthens the string automatically.
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        DataDictionary.Instance.SyncLevelProgress(levelProgress);
        PlayToMainMap();
    }

    static GameObject Find(string path) => GameObject.Find(path);
    /// <summary>
    /// Throws if the path is missing or has no UILabel, so tests check with Find first wherever the
    /// object may not exist yet.
    /// </summary>
    static string Label(string path) => Find(path).GetComponent<UILabel>().text;

    [Fact]
    public void MainMenuOffersTheVipPackAndOpensHelpAndAbout()
    {
        Press("VipButton");
        Press("Panel_Vip(Clone)/BuyButton");
        // Waits for the asynchronous purchase to end, after which the player is still not VIP
        // level 1.
        StepUntil(() => !BasePaymentsService.IsDoingPurchase);
        Assert.False(DataDictionary.Instance.IsVip((ObscuredInt)1));
        Press("Panel_Vip(Clone)/CloseButton");
        Assert.Null(Find("Panel_Vip(Clone)"));
        Press("HelpButton");
        Press("Help/CloseButton");
        Assert.Null(Find("Help"));
        Press("AboutButton");
        Assert.NotNull(Find("About/Text"));
    }

    [Fact]
    public void BackKeyAsksToQuitAndYesQuits()
    {
        // The key is held for one Step so the back handler sees it, then released before the
        // dialog's No is pressed.
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        Engine.ReleaseKey(KeyCode.Escape);
        Press("QuitConfirm/NoButton");
        Assert.Null(Find("QuitConfirm"));
        Assert.False(Engine.QuitRequested);
        Engine.PressKey(KeyCode.Escape);
        Engine.Step();
        // The second Escape opens the confirm again, and Yes must set QuitRequested.
        Press("QuitConfirm/YesButton");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void BundlesManagerChecksTheVersionAtBootOnTheGameServersAddress()
    {
        Assert.NotNull(AssetBundlesManager.instance);
        // At boot the manager stores the latest bundle version in PlayerPrefs under
        // keyForBundlesVersion.
        Assert.Equal(AssetBundlesUtility.GetLatestVersion(null), PlayerPrefs.GetInt("keyForBundlesVersion"));
        // Bundle URLs are built on the game server's URL, which here is the in-process server's
        // URL.
        Assert.StartsWith(server.Url, AssetBundlesUtility.MakeBundleUrl(new AssetBundlesDataBase.BundlesDataPair { fileName = "06_VL_Night1" }));
    }

    [Fact]
    public void OptionsMuteSoundAndMusicAndSwitchTheNotification()
    {
        ToMap();
        Press("GameOptionButton");
        Engine.Step();
        Press("SoundOn");
        Press("MusicOn");
        // Each button toggles its setting: sound goes off (volume 0), music mutes the first
        // front-end source, and notifications turn on, which swaps in the NotificationOn button.
        Press("NotificationOff");
        Engine.Step();
        Assert.Equal(0f, AudioListener.volume);
        Assert.True(FrontendPersistent.instance.FrontEndSource[0].mute);
        Assert.True(GameConfiguration.GetGameSaveInfo(false).EnableNotification);
        Assert.NotNull(Find("NotificationOn"));
        // SoundOff restores full volume.
        Press("SoundOff");
        Engine.Step();
        Assert.Equal(1f, AudioListener.volume);
    }

    [Fact]
    public void LanguageButtonsSwitchTheScreensTexts()
    {
        ToMap();
        Press("GameOptionButton");
        Engine.Step();
        Assert.Equal("夜幕降临", Label("Notification/Label"));
        Assert.NotNull(Find("UpgradeButton/Localization/Chinese"));
        // Each button is named for the current language and switches to the other one: Chineselan
        // gives the English text and the English localization child, and Englishlan below returns
        // currentLanguage to "chinese".
        Press("Chineselan");
        Engine.Step();
        Assert.Equal("Night has fallen", Label("Notification/Label"));
        Assert.NotNull(Find("UpgradeButton/Localization/English"));
        Assert.Null(Find("UpgradeButton/Localization/Chinese"));
        Press("Englishlan");
        Engine.Step();
        Assert.Equal("chinese", GameLocalization.instance.currentLanguage);
    }

    [Fact]
    public void SocialSignInFailsWithoutAUserThenSignsInAndOut()
    {
        ToMap();
        Press("GameOptionButton");
        Engine.Step();
        // With no SOCIAL_USER_ID set, the sign-in fails and a pop box offers a retry.
        Press("FacebookLogOff");
        StepUntil(() => Find("FacebookLogin/PopBox") != null);
        Assert.Equal("登录失败，请稍后再试。", Label("PopBox/Description"));
        Assert.Equal("重试", Label("PopBox/Button/Label"));
        // Setting the user ID and name before the retry lets the second attempt succeed and store
        // the ID in the save info.
        Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "1001");
        Environment.SetEnvironmentVariable("SOCIAL_USER_NAME", "Vlad");
        Press("PopBox/Button");
        StepUntil(() => FacebooklLogin.Instance.IsLogin && Find("FacebookLogin") == null);
        Assert.Equal("1001", GameConfiguration.GetGameSaveInfo(false).SocialUserID);
        Engine.Step();
        // FacebookLogOn followed by the pop box's button signs out and clears the saved social
        // user ID to an empty string.
        Press("FacebookLogOn");
        Press("PopBox/Button");
        Assert.False(FacebooklLogin.Instance.IsLogin);
        Assert.Equal(string.Empty, GameConfiguration.GetGameSaveInfo(false).SocialUserID);
    }

    [Fact]
    public void MapNodesShowTheSmilesWon()
    {
        // Night 1 is won with 3 smiles and night 2 with 1, and progress 2 opens both; won stars
        // are white and the rest clear, so night 2 lights only Star1 and the unplayed night 3
        // lights none.
        DataDictionary.Instance.LevelSmiles[0] = 3;
        DataDictionary.Instance.LevelSmiles[1] = 1;
        ToMap(2);
        Assert.Equal(Color.white, Find("Night1/StoryIcon(Clone)/Stars/Star3").GetComponent<UISprite>().color);
        Assert.Equal(Color.white, Find("Night2/StoryIcon(Clone)/Stars/Star1").GetComponent<UISprite>().color);
        Assert.Equal(Color.clear, Find("Night2/StoryIcon(Clone)/Stars/Star2").GetComponent<UISprite>().color);
        Assert.Equal(Color.clear, Find("Night3/StoryIcon(Clone)/Stars/Star1").GetComponent<UISprite>().color);
    }

    [Fact]
    public void MapNodeShowsTheNightsBestPlayerOnceTheServerAnswers()
    {
        // A server player with 1000 points on night index 0 becomes Night1's best player.
        server.State.Players["1"] = new GameServer.Player { Id = "1", NickName = "Rival", LevelScores = { [0] = 1000 } };
        ToMap();
        // The top-1 data is empty when the map is first reached and arrives later; the name label
        // updates one Step after it arrives.
        Assert.Empty(DataDictionary.Instance.LeaderboardTop1Data);
        StepUntil(() => DataDictionary.Instance.LeaderboardTop1Data.Count > 0);
        Engine.Step();
        Assert.Equal("Rival", Find("Night1/StoryIcon(Clone)/Top1/Name")?.GetComponent<UILabel>().text);
    }

    [Fact]
    public void BridgeUnlocksTheVillageWithSmilesAndItsFirstNightLoads()
    {
        var levels = SharedDataBase.Instance.levelData.levels;
        int village = levels[0].scenes.Length;
        // Every night of the first area gets 3 smiles, so the shown total is 3 × its night count
        // (for example 4 nights give 12), set against the second area's smileUnlock.
        for (int i = 0; i < village; i++) DataDictionary.Instance.LevelSmiles[i] = 3;
        // Progress equals the first area's night count, which puts the bridge to the next area
        // next in line.
        ToMap(village);
        Assert.Equal("?", Label("Bridge1/Name"));
        Press("Bridge1");
        Assert.Equal(3 * village + "/" + levels[1].smileUnlock, Label("Panel_UnlockLevel(Clone)/Smile"));
        Press("Panel_UnlockLevel(Clone)/SmileButton");
        Assert.True(PayEssenceToUnlockLevelManager.HasBridgeUnlocked(village));
        // The next area's first night can be pressed once its collider is enabled.
        StepUntil(() => Find("Night" + (village + 1) + "/StoryIcon(Clone)").GetComponent<BoxCollider>().enabled);
        Assert.NotNull(Find("Night" + (village + levels[1].scenes.Length) + "/StoryIcon(Clone)"));
        Press("Night" + (village + 1) + "/StoryIcon(Clone)");
        StepUntil(() => Find("HuntButton") != null);
        Press("HuntButton");
        // Hunting queues FE_Loading with loadLevelName set to the second area's first scene.
        StepUntil(() => loaded.Contains("FE_Loading"));
        Assert.Equal(levels[1].scenes[0].name, GameConfiguration.loadLevelName);
    }

    [Fact]
    public void MailBoxTakesTheLifeAFriendSent()
    {
        // User 2002 has sent one life to 1001; the two are mutual friends, and the client below
        // signs in as 1001 with 2002 as its friend.
        server.State.SocialUsers["2002"] = new GameServer.SocialUser { Name = "Carmilla", Friends = { "1001" } };
        server.State.SocialUsers["1001"] = new GameServer.SocialUser { Friends = { "2002" }, LivesFrom = { ["2002"] = 1 } };
        Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "1001");
        Environment.SetEnvironmentVariable("SOCIAL_FRIENDS", "2002");
        // A life is lost before the map, so the accepted gift raises the count by exactly one, as
        // asserted below.
        SharedDataBase.Instance.lives.LoseLife();
        ToMap();
        int lives = DataDictionary.Instance.LifeSystemLeftLives;
        Press("GameOptionButton");
        Engine.Step();
        Press("FacebookLogOff");
        // Signing in fetches the mail; the badge shows 1 for the single gift, and only Mail1
        // exists.
        StepUntil(() => Find("MailButton/Hint/Badge/Count") != null);
        Assert.Equal("1", Label("MailButton/Hint/Badge/Count"));
        Press("MailButton");
        Engine.Step();
        Assert.Equal("Carmilla", Label("Mail1/Name"));
        Assert.Null(Find("Mail2"));
        // CheckAll selects the gift and Accept takes it; the row disappears once the server has
        // answered.
        Press("CheckAll");
        Press("AcceptButton");
        StepUntil(() => Find("Mail1") == null);
        Assert.Equal(lives + 1, (int)DataDictionary.Instance.LifeSystemLeftLives);
        Press("Panel_MailBox/Box/CloseButton");
        Assert.Null(Find("Panel_MailBox/Box"));
    }

    [Fact]
    public void FriendsScoresOfTheNightSignInAndSendALife()
    {
        // Friend 2002 holds 800 points on night index 1, which is the Night2 node pressed below.
        server.State.SocialUsers["2002"] = new GameServer.SocialUser { Name = "Carmilla", Friends = { "1001" }, LevelScores = { [1] = 800 } };
        Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "1001");
        Environment.SetEnvironmentVariable("SOCIAL_FRIENDS", "2002");
        ToMap(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel);
        Press("Night2/StoryIcon(Clone)");
        StepUntil(() => Find("FriendsBoard/LoginButton") != null);
        Press("FriendsBoard/LoginButton");
        // Label is read only after Find shows the row exists, and the name may be empty for a
        // frame after the row appears.
        StepUntil(() => Find("Friends/Friend1/Name") != null && Label("Friend1/Name").Length > 0);
        Assert.Equal(new[] { "Carmilla", "800" }, new[] { Label("Friend1/Name"), Label("Friend1/Score") });
        // Sending the heart removes the button, and the server then records one life from 1001 to
        // 2002.
        Press("Friend1/Heart");
        StepUntil(() => Find("Friend1/Heart") == null);
        Assert.Equal(1, server.State.SocialUsers["2002"].LivesFrom["1001"]);
    }

    [Fact]
    public void BillboardOfTheMapPagesThroughTheBootsPictures()
    {
        // Points the first billboard picture at the server's merry_go_round path before the map is
        // reached.
        foreach (var param in SharedDataBase.Instance.SpecialParam.Data)
            if (param.InnerType == Assets.Scripts._SharedData.SpecialParamData.ParamType.BillBoard01) param.Param1 = server.Url + "merry_go_round";
        // The flag is static, so it is reset in finally to keep a failed assertion from leaving
        // the billboard on for later tests.
        BootupBillboardScript.EnableBillBoard = true;
        try
        {
            ToMap();
            Press("BillboardButton");
            StepUntil(() => Find("Billboard/WaitingPanel") == null);
            Assert.NotNull(Find("Billboard/CoreUI/AdUI").GetComponent<UITexture>().mainTexture);
            Press("Billboard/CoreUI/CloseButton");
            Assert.Null(Find("Billboard/CoreUI"));
        }
        finally { BootupBillboardScript.EnableBillBoard = false; }
    }

    [Fact]
    public void MapTickerShowsTheServersMessagesTheUrgentFirst()
    {
        server.State.Broadcasts[1] = "Double coins this weekend";
        server.State.UrgentBroadcasts[1] = "Maintenance at 02:00";
        ToMap();
        // The ticker draws through GUILayout; the test waits for the normal message, then expects
        // the urgent one first, skipping empty labels.
        StepUntil(() => GUILayout.Labels.Any(label => label.Value == "Double coins this weekend"));
        Assert.Equal(new[] { "Maintenance at 02:00", "Double coins this weekend" }, GUILayout.Labels.Select(label => label.Value).Where(text => text.Length > 0));
    }

    [Fact]
    public void DebrisAreExchangedForPhoneCreditOnceThereAreEnough()
    {
        ToMap();
        Press("ExchangeButton");
        Assert.NotNull(Find("Panel_CellPhoneDebris/Hint"));
        Press("Hint/CloseButton");
        // The callback may run frames later, so StepUntil polls this flag together with the count
        // labels.
        bool collected = false;
        // Ten debris, kept as a night's end keeps them; the exchange's answer is kept over a new start.
        Assets.Plugins.GlobalUtility.Online.OnlineHelper.Instance.CollectDebris(10, result => { collected = true; SaveAndLoad.DoSave(); });
        StepUntil(() => collected && Label("Debris/CurrentCount") == Label("Debris/MaxCount"));
        Press("ExchangeButton");
        // Both number fields get the same value before Submit.
        Find("PhoneNumber01").GetComponent<UIInput>().text = "13800138000";
        Find("PhoneNumber02").GetComponent<UIInput>().text = "13800138000";
        Press("SubmitButton");
        // A successful exchange zeroes DebrisNumber and shows the success message; ReloadSaves
        // then shows that the zero was saved.
        StepUntil(() => DataDictionary.Instance.DebrisNumber == 0);
        Assert.Equal(GameLocalization.Localize("LOC_UI_PHONEBILL_SUCCEED"), MessageBox.FindExisted().MainUI.Description.text);
        ReloadSaves();
        Assert.Equal(0, (int)DataDictionary.Instance.DebrisNumber);
    }

    [Fact]
    public void UpgradeButtonTellsOfTheItemsOpened()
    {
        // bTipList is static, so it is cleared first; state left by another test could otherwise
        // hide the notice.
        CheckUpgradeGanTan.bTipList.Clear();
        ToMap(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel);
        Assert.NotNull(Find("UpgradeButton/Notice"));
    }

    [Fact]
    public void FreeGemsShareGivesItsRedGemsOnceSignedInAndTheOfferWallNothing()
    {
        ToMap(SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockUpgradeAtLevel);
        int red = DataDictionary.Instance.RedGem, green = DataDictionary.Instance.GreenGem;
        Press("UpgradeButton");
        Press("FreeGemsButton");
        Engine.Step();
        // The panel lists 100 red gems for the share and 5 for the offer wall.
        Assert.Equal(new[] { "100", "5" }, new[] { Label("SocialShare/Count"), Label("Tapjoy/Count") });
        // Signed out, neither press pays anything, so the red gems stay unchanged.
        Press("Panel__FreeGems/Tapjoy");
        Press("Panel__FreeGems/SocialShare");
        Engine.Step();
        Assert.Equal(red, (int)DataDictionary.Instance.RedGem);
        // Once signed in, the same share press gives its 100 red gems and leaves green unchanged;
        // ReloadSaves shows that both totals were saved.
        Environment.SetEnvironmentVariable("SOCIAL_USER_ID", "1001");
        Press("GameOptionButton");
        Engine.Step();
        Press("FacebookLogOff");
        StepUntil(() => FacebooklLogin.Instance.IsLogin);
        Press("Panel__FreeGems/SocialShare");
        Engine.Step();
        Engine.Step();
        ReloadSaves();
        Assert.Equal(new[] { red + 100, green }, new[] { (int)DataDictionary.Instance.RedGem, (int)DataDictionary.Instance.GreenGem });
    }

    [Fact]
    public void NextStartGivesTheRewardQueuedOnTheServerOnTheMapAndOffersTheNewYearPack()
    {
        // Queued after this start's version check: the next start's answer brings it, with the New Year event.
        server.State.Players.Values.Single().Rewards[(int)ConsumeItemType.CrystalRewardNew_BaseValue] = 5;
        server.NewYear = true;
        // Reloading FE_BootUp restarts the boot, and the second load of FE_Mainmenu marks the end
        // of that new start.
        Application.LoadLevel("FE_BootUp");
        StepUntil(() => loaded.Count(level => level == "FE_Mainmenu") == 2 && Find("Play") != null);
        int green = DataDictionary.Instance.GreenGem;
        ToMap();
        // The queued 5 arrive as green gems once the map is reached.
        Assert.Equal(green + 5, (int)DataDictionary.Instance.GreenGem);
        Press("VipNewYearButton");
        Press("Panel_Vip(Clone)/BuyButton");
        StepUntil(() => !BasePaymentsService.IsDoingPurchase);
        // The New Year button sells its own item: the single server order is for
        // Card_Monthly_New_AG218055, and the player is still not VIP 1 afterwards.
        Assert.Equal((int)ConsumeItemType.Card_Monthly_New_AG218055, server.State.Orders.Single().Item);
        Assert.False(DataDictionary.Instance.IsVip((ObscuredInt)1));
    }
}

/// <summary>The result page's leaderboard as a night builds it: a nameless player names himself from his own row.</summary>
public class LeaderboardRenameTests : NightWorld
{
    [Fact]
    public void OwnRowOfTheLeaderboardNamesThePlayerAndLoadsTheBoard()
    {
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        SignIn();
        LoadNight();
        // Plays the night until the UI manager reaches the result page.
        PlayUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
        const string self = "InnerLeaderBoardPanel(Clone)/MainUI/MySlot/LeaderboardSlotScript-1";
        // Closes the unlock panel whenever it is enabled while waiting, for up to 30 seconds, for
        // the player's own row to appear.
        StepUntil(() =>
        {
            if (IG_HUDPage.Instance.unlockPanelScript.GetComponent<UIPanel>().enabled) UICamera.Click(GameObject.Find("IG_HUD_UnlockPanel/CloseButton"));
            return GameObject.Find(self) != null;
        }, 30f);
        // Pressing the nameless player's own row opens the rename dialog.
        UICamera.Click(GameObject.Find(self));
        Engine.Step();
        GameObject.Find("RenameDialog(Clone)/MainUI/NameInput").GetComponent<UIInput>().text = "Vlad";
        UICamera.Click(GameObject.Find("RenameDialog(Clone)/MainUI/ConfirmButton"));
        // The rename is done once NickName is set and the Button01 dialog appears; pressing that
        // button loads the full board.
        StepUntil(() => DataDictionary.Instance.NickName == "Vlad" && GameObject.Find("Button01") != null, 30f);
        UICamera.Click(GameObject.Find("Button01"));
        StepUntil(() => GameObject.Find("InnerLeaderBoardPanel(Clone)/MainUI/Core/AllSlots") != null, 30f);
        // LeaderboardTopNNames[0] maps player IDs to names, and the player's own entry now carries
        // the new name.
        Assert.Equal("Vlad", DataDictionary.Instance.LeaderboardTopNNames[0][DataDictionary.Instance.PlayerID]);
    }
}
