using System;
using System.IO;
using System.Text;
using Assets.Plugins.GlobalUtility.Online;
using Assets.Scripts._SharedData;
using UnityEngine;
using Xunit;
using Result = Assets.Plugins.GlobalUtility.Online.OnlineResult.Result;

/// <summary>The game's server client against the server stand-in, run in this process on a free port.</summary>
public class OnlineTests : ServerWorld
{
    /// <summary>Sends a request and runs frames until its callback comes.</summary>
    static Result Call(Action<Action<Result>> request)
    {
        // Starts empty, so the wait below continues until the callback has actually delivered a
        // result.
        Result? result = null;
        // The callback only stores the result, and the request gets its chance to finish while
        // StepUntil runs frames.
        request(r => result = r);
        StepUntil(() => result.HasValue);
        // Value is only read once StepUntil has returned on HasValue, so a result is present at
        // this point.
        return result.Value;
    }

    [Fact]
    public void BootCallsComeBackWithWhatTheBootActsOn()
    {
        // The packaged data is extracted first, and its ApplicationVersion and Fingerprint are
        // what the version check reports as current.
        XmlWrapper.ExtractFromResouce();
        var online = OnlineHelper.Instance;
        // The first InitClient2 is expected to leave a non-empty PlayerID, which the repeat call
        // at the end must keep.
        Assert.Equal(Result.Success, Call(done => online.InitClient2(1, done)));
        string id = DataDictionary.Instance.PlayerID;
        Assert.NotEmpty(id);
        // When the client reports the same version and fingerprint the server holds, the answer is
        // UpToDate and no download URL is set.
        Assert.Equal(Result.UpToDate, Call(done => online.CheckApplicationVersion(XmlWrapper.ApplicationVersion, XmlWrapper.Fingerprint, 1, done)));
        Assert.Empty((string)DataDictionary.Instance.NewXmlDownloadURL);

        // The server is then made to advertise a newer data file with its own fingerprint, and an
        // application version one above the client's.
        server.DataFile = Path.Combine(Application.persistentDataPath, "newer.xml");
        File.WriteAllText(server.DataFile, "<GameData><Item /></GameData>");
        server.DataFingerprint = "0123456789abcdef";
        server.AppVersion = (XmlWrapper.ApplicationVersion + 1).ToString();
        server.AppUrl = "http://127.0.0.1/newer-app";
        // The same check now returns Success and copies the advertised app URL and fingerprint
        // into NewApplicationURL and NewXmlMD5.
        Assert.Equal(Result.Success, Call(done => online.CheckApplicationVersion(XmlWrapper.ApplicationVersion, XmlWrapper.Fingerprint, 1, done)));
        Assert.Equal(server.AppUrl, (string)DataDictionary.Instance.NewApplicationURL);
        Assert.Equal(server.DataFingerprint, (string)DataDictionary.Instance.NewXmlMD5);
        // The download is expected to report UpToDate, and its body arrives in TempNetString as
        // Base64 of the file's UTF-8 text.
        Assert.Equal(Result.UpToDate, Call(done => online.DownloadObject(DataDictionary.Instance.NewXmlDownloadURL, done)));
        Assert.Equal("<GameData><Item /></GameData>", Encoding.UTF8.GetString(Convert.FromBase64String(DataDictionary.Instance.TempNetString)));

        // A second InitClient2 must give back the id from the first boot rather than a new one.
        Assert.Equal(Result.Success, Call(done => online.InitClient2(1, done)));
        Assert.Equal(id, (string)DataDictionary.Instance.PlayerID);
    }

    [Fact]
    public void WithNoServerTheBootIsToldItTimedOut()
    {
        // With the server stopped, the call still ends through the callback, carrying
        // WaitResponseTimeout.
        server.Stop();
        Assert.Equal(Result.WaitResponseTimeout, Call(done => OnlineHelper.Instance.InitClient2(1, done)));
    }

    [Fact]
    public void LevelResultChangesTheSaveAndTheLeaderboard()
    {
        var online = OnlineHelper.Instance;
        Call(done => online.InitClient2(1, done));
        string id = DataDictionary.Instance.PlayerID;
        Assert.Equal(Result.Success, Call(done => online.RenamePlayer("Nosferatu", done)));
        DataDictionary.Instance.SyncLevelProgress(1);
        DataDictionary.Instance.ConsumeItemInfo[(int)ConsumeItemType.SleepingBomb] = 3;
        DataDictionary.Instance.FinishedMissionID.Add(1);
        // The upload runs in a component, so the test waits until the save info records the
        // night_progress category as uploaded.
        new GameObject("UploadSave").AddComponent<UploadSaveData>().Activate(true);
        StepUntil(() => GameConfiguration.GetGameSaveInfo().UploadedSaveData.ContainsKey((int)UploadSaveData.SaveDataCategory.night_progress));
        Assert.Equal(Result.Success, Call(done => online.GetLeaderBoard(1, 0, done)));
        // Before any level result is sent, the player's own ranking for level 1 is expected to be
        // 0.
        Assert.Equal(0, DataDictionary.Instance.GetPlayerSelfRankingInLeaderboard(1));

        Assert.Equal(Result.Success, Call(done => online.LeaveALevel(1, 1, 0, null, null, 600, 2, DataDictionary.Instance.ActiveMissionInfo, null, 7, done)));
        // The local save is cleared and reloaded, so every value checked below must come back from
        // the server.
        SaveAndLoad.DoClear();
        ReloadSaves();
        // The id is put back by hand so that PullSaveInfo fetches this player's save.
        DataDictionary.Instance.PlayerID = id;
        Assert.Equal(Result.Success, Call(done => online.PullSaveInfo(done)));
        Assert.Equal(2, (int)DataDictionary.Instance.GlobleLevelProgress);
        Assert.Equal(600, DataDictionary.Instance.GetLevelScore(1));
        Assert.Equal(3, (int)DataDictionary.Instance.ConsumeItemInfo[(int)ConsumeItemType.SleepingBomb]);
        Assert.Equal(new[] { 1 }, DataDictionary.Instance.FinishedMissionID);
        Assert.Equal(7, (int)DataDictionary.Instance.KilledEnemyCount);
        Assert.Equal("Nosferatu", (string)DataDictionary.Instance.NickName);
        Assert.Equal(Result.Success, Call(done => online.GetLeaderBoard(1, 0, done)));
        // After the result with score 600, the player ranks 1, and both top-N tables are keyed by
        // this player's id.
        Assert.Equal(1, DataDictionary.Instance.GetPlayerSelfRankingInLeaderboard(1));
        Assert.Equal("Nosferatu", (string)DataDictionary.Instance.LeaderboardTopNNames[1][id]);
        Assert.Equal(600, (int)DataDictionary.Instance.LeaderboardTopNScores[1][id]);
    }

    [Fact]
    public void PendingPurchaseIsRefusedAtVerificationAndGivesNothing()
    {
        Call(done => OnlineHelper.Instance.InitClient2(1, done));
        BasePaymentsService.CurConsumeItemType = (int)ConsumeItemType.CrystalRewardNew_Add_10;
        BasePaymentsService.CurPaymentPrice = 6f;
        // The purchase starts from the Begin state, and the wait ends once the order request
        // leaves GetOrderID_Enter.
        BasePaymentsService.PurchaseState = BasePaymentsService.PurchaseStates.Begin;
        PaymentsGetServerOrderId.Begin();
        StepUntil(() => BasePaymentsService.PurchaseState != BasePaymentsService.PurchaseStates.GetOrderID_Enter);
        Assert.Equal(BasePaymentsService.PurchaseStates.GetOrderID_Successed, BasePaymentsService.PurchaseState);
        string order = BasePaymentsService.CurOrderID;
        // Getting the order id also files it with the pending re-verification data.
        var pending = GameConfiguration.GetGameSaveInfo().paymentsReVerifyData;
        Assert.True(pending.HaveOrder(order));

        // Adding PaymentsReVerifySystem starts the re-verification, and the order leaves the
        // pending list once it has been handled.
        new GameObject("payments").AddComponent<PaymentsReVerifySystem>();
        StepUntil(() => !pending.HaveOrder(order));
        int orderId = 0, tradeState = 0, item = 0, value = 0;
        // The client's last reply is read as a failed trade with trade state 101, and the player's
        // GreenGem stays 0.
        Assert.Equal(VerifyTypeOnTrade.Fail, PaymentsUtility.GetVerifyTypeOnTrade(order, Result.Success, OnlineHelper.Instance.LastResult, ref orderId, ref tradeState, ref item, ref value));
        Assert.Equal(101, tradeState);
        Assert.Equal(0, (int)DataDictionary.Instance.GreenGem);
    }
}
