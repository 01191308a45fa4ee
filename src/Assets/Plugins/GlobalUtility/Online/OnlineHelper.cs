using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Plugins.GlobalUtility.Online.OnlineResult2;
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31;
using UnityEngine;
using Result = Assets.Plugins.GlobalUtility.Online.OnlineResult.Result;
using SaveDataCategory = Assets.Scripts._SharedData.UploadSaveData.SaveDataCategory;

namespace Assets.Plugins.GlobalUtility.Online
{
    /// <summary>
    /// The game's client of its server. Each call sends one request with WWW: the command's name after
    /// the server's address, the player's id and the arguments in the query. The answer is a JSON object
    /// whose "result" names a Result; on Success its other fields fill DataDictionary and its "data", if
    /// any, is kept as LastResult. The callback gets the result on a later frame. The requests run as
    /// coroutines of a hidden object made on first use.
    /// </summary>
    public class OnlineHelper : MonoBehaviour
    {
        public enum ServerType
        {
            Normal,
            QA,
            QA_Test,
        }

        private const string DefaultServerUrl = "http://127.0.0.1:30002/fangs/";
        private const double TimeoutSeconds = 20;

        private static OnlineHelper _instance;
        private readonly List<WWW> _requests = new List<WWW>();

        public ServerType DefaultServerType = ServerType.Normal;

        /// <summary>The JSON text of the last answer's data (an order id, a verification).</summary>
        public string LastResult = string.Empty;

        public static OnlineHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    var holder = new GameObject("OnlineHelper");
                    DontDestroyOnLoad(holder);
                    _instance = holder.AddComponent<OnlineHelper>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The server's address: the setting GAME_SERVER_URL (an environment variable, by default
        /// http://127.0.0.1:30002/fangs/). It takes the place of the addresses the game assigns here.
        /// </summary>
        public string DefaultServer
        {
            get
            {
                var url = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
                return string.IsNullOrEmpty(url) ? DefaultServerUrl : url;
            }
            set { }
        }

        /// <summary>Signs the device in: a player without an id gets a new one.</summary>
        public void InitClient2(int channelID, Action<Result> callback)
        {
            Send("init", callback, answer =>
            {
                DataDictionary.Instance.PlayerID = (string)answer["id"];
                DataDictionary.Instance.NickName = (string)answer["nickname"];
            }, "channel", channelID);
        }

        /// <summary>Takes the save the server keeps (what UploadSaveData sent, as the level results changed it).</summary>
        public void PullSaveInfo(Action<Result> callback)
        {
            Send("pull_save", callback, answer =>
            {
                var save = (Dictionary<string, object>)answer["save"];
                Func<SaveDataCategory, string> saved = category =>
                {
                    object value;
                    return save.TryGetValue(category.ToString(), out value) ? (string)value : null;
                };
                if (saved(SaveDataCategory.red_gem) != null)
                    DataDictionary.Instance.SyncRedGem(Number(saved(SaveDataCategory.red_gem)));
                if (saved(SaveDataCategory.green_gem) != null)
                    DataDictionary.Instance.SyncGreenGem(Number(saved(SaveDataCategory.green_gem)));
                if (saved(SaveDataCategory.night_progress) != null)
                    DataDictionary.Instance.SyncLevelProgress(Number(saved(SaveDataCategory.night_progress)));
                if (saved(SaveDataCategory.complete_mission) != null)
                    DataDictionary.Instance.FinishedMissionID = Json.decode(saved(SaveDataCategory.complete_mission)) is List<object> missions
                        ? missions.Select(Number).ToList() : new List<int>();
                if (saved(SaveDataCategory.item) != null)
                    FillPairs(saved(SaveDataCategory.item), DataDictionary.Instance.ConsumeItemInfo);
                if (saved(SaveDataCategory.upgrade) != null)
                    FillPairs(saved(SaveDataCategory.upgrade), DataDictionary.Instance.AbilityItemInfo);
                foreach (var pair in (Dictionary<string, object>)answer["level_score"])
                    DataDictionary.Instance.LevelScore[Number(pair.Key)] = Number(pair.Value);
                foreach (var level in (List<object>)answer["finished_bonus"])
                    DataDictionary.Instance.LevelFinishedBonus[Number(level)] = 1;
                DataDictionary.Instance.KilledEnemyCount = Number(answer["killed_enemy"]);
                DataDictionary.Instance.NickName = (string)answer["nickname"];
                DataDictionary.Instance.DebrisNumber = Number(answer["debris"]);
            });
        }

        /// <summary>Sends the changed parts of the save, by category name.</summary>
        public void UploadSaveData(Dictionary<ObscuredString, ObscuredString> saveInfo, Action<Result> callback)
        {
            Send("upload_save", callback, null, "save", Json.encode(saveInfo.ToDictionary(pair => (string)pair.Key, pair => (string)pair.Value)));
        }

        /// <summary>
        /// Success when the server offers a newer application, UpToDate when not. The answer also tells
        /// the newer game data (its address and fingerprint, empty when the data is up to date) and the
        /// daily reward the player may take (-1 for none), the events that are on and the rewards queued
        /// for the player (item type to count), which the main map grants.
        /// </summary>
        public void CheckApplicationVersion(int applicationVersion, string fingerprint, int channelID, Action<Result> callback)
        {
            Send("check_version", result => callback(result == Result.Success && string.IsNullOrEmpty(DataDictionary.Instance.NewApplicationURL) ? Result.UpToDate : result), answer =>
            {
                DataDictionary.Instance.NewApplicationURL = (string)answer["app_url"];
                DataDictionary.Instance.ShouldDownApplication = (int)((bool)answer["app_enforce"] ? VersionUpdater.VersionUpdateMode.Enforce : VersionUpdater.VersionUpdateMode.Normal);
                DataDictionary.Instance.NewXmlDownloadURL = (string)answer["data_url"];
                DataDictionary.Instance.NewXmlMD5 = (string)answer["data_md5"];
                DataDictionary.Instance.DailyRewardRewardIndex = Number(answer["daily_reward_index"]);
                DataDictionary.Instance.EnableGoldenEnemy = (bool)answer["golden_enemy"] ? 1 : 0;
                DataDictionary.Instance.IsNewYear = (bool)answer["new_year"] ? 1 : 0;
                foreach (var pair in (Dictionary<string, object>)answer["rewards"])
                    DataDictionary.Instance.ExternalReward[Number(pair.Key)] = Number(pair.Value);
            }, "version", applicationVersion, "fingerprint", fingerprint, "channel", channelID);
        }

        /// <summary>
        /// Gets the object at the address into DataDictionary.TempNetString (as base64). The newer game
        /// data that CheckApplicationVersion announced comes back UpToDate (the data is now up to date),
        /// any other object Success.
        /// </summary>
        public void DownloadObject(string url, Action<Result> callback)
        {
            StartCoroutine(Request(url, bytes =>
            {
                if (bytes != null)
                    DataDictionary.Instance.TempNetString = Convert.ToBase64String(bytes);
                callback(bytes == null ? Result.NetworkError : url == (string)DataDictionary.Instance.NewXmlDownloadURL ? Result.UpToDate : Result.Success);
            }));
        }

        public void PullLifeSystemInfo(Action<Result> callback)
        {
            Send("lives", callback, answer =>
            {
                DataDictionary.Instance.LifeSystemLeftLives = Number(answer["lives"]);
                DataDictionary.Instance.LifeSystemMaxValue = Number(answer["max_lives"]);
                DataDictionary.Instance.LifeSystemLeftSeconds = Number(answer["left_seconds"]);
                DataDictionary.Instance.LifeSystemTimeStamp = Number(answer["time_stamp"]);
            });
        }

        /// <summary>Submits the score (0 submits none) and takes the level's leaderboard: the top names and
        /// scores in rank order, the player's rank and the rank and score of the last listed player.</summary>
        public void GetLeaderBoard(int levelIndex, int score, Action<Result> callback)
        {
            Send("leaderboard", callback, answer =>
            {
                var names = new Dictionary<string, ObscuredString>();
                var scores = new Dictionary<string, ObscuredInt>();
                foreach (List<object> row in (List<object>)answer["top"])
                {
                    names[(string)row[0]] = (string)row[1];
                    scores[(string)row[0]] = Number(row[2]);
                }
                DataDictionary.Instance.LeaderboardTopNNames[levelIndex] = names;
                DataDictionary.Instance.LeaderboardTopNScores[levelIndex] = scores;
                DataDictionary.Instance.PlayerSelfRankingInLeaderboard[levelIndex] = Number(answer["rank"]);
                DataDictionary.Instance.PlayerXRankingOfLeaderboard[levelIndex] = Number(answer["x_rank"]);
                DataDictionary.Instance.PlayerXScoreOfLeaderboard[levelIndex] = Number(answer["x_score"]);
                DataDictionary.Instance.LevelLimitRanksOfLeaderboard[levelIndex] = Number(answer["limit_rank"]);
            }, "level", levelIndex, "score", score);
        }

        /// <summary>The best player's name and score of every level.</summary>
        public void GetTop1Data(Action<Result> callback)
        {
            Send("top1", callback, answer =>
            {
                DataDictionary.Instance.LeaderboardTop1Data.Clear();
                foreach (var pair in (Dictionary<string, object>)answer["top1"])
                {
                    var row = (List<object>)pair.Value;
                    DataDictionary.Instance.LeaderboardTop1Data[Number(pair.Key)] = new List<ObscuredString> { (string)row[1], Number(row[2]).ToString(CultureInfo.InvariantCulture) };
                }
            });
        }

        /// <summary>The broadcast messages of the main map.</summary>
        public void GetMerryGoRound(Action<Result> callback)
        {
            Send("merry_go_round", callback, answer =>
            {
                FillTexts((Dictionary<string, object>)answer["system"], DataDictionary.Instance.MerryGoRoundSystemInfo);
                FillTexts((Dictionary<string, object>)answer["urgency"], DataDictionary.Instance.MerryGoRoundUrgencyInfo);
            });
        }

        /// <summary>OK once the server judged the name; its judgement is in DataDictionary.RenameNickNameState.</summary>
        public void RenamePlayer(string newName, Action<Result> callback)
        {
            Send("rename", callback, answer =>
            {
                DataDictionary.Instance.RenameNickNameState = (RenameNickNameState)Enum.Parse(typeof(RenameNickNameState), (string)answer["state"]);
            }, "name", newName);
        }

        /// <summary>Takes today's daily reward; the caller gives it.</summary>
        public void GetRewardOfDailyReward(Action<Result> callback)
        {
            Send("daily_reward", callback, answer => DataDictionary.Instance.DailyRewardRewardIndex = -1);
        }

        public void BuyConsumeItem(int itemType, int count, Action<Result> callback)
        {
            Send("buy_item", callback, null, "item", itemType, "count", count);
        }

        /// <summary>A new order; LastResult is [order id, auto pay switch].</summary>
        public void GetOrderId(int consumeItemType, float price, int iapPlatform, int channelID, int applicationVersion, Action<Result> callback)
        {
            Send("order_id", callback, null, "item", consumeItemType, "price", price, "platform", iapPlatform, "channel", channelID, "version", applicationVersion);
        }

        /// <summary>LastResult is [[order id, trade state, item, value]].</summary>
        public void VerifyThePurchase(string orderId, int iapPlatform, Action<Result> callback)
        {
            Send("verify_purchase", callback, null, "order", orderId, "platform", iapPlatform);
        }

        public void CancelPurchase(int orderId, string pluginResult, Action<Result> callback)
        {
            Send("cancel_purchase", callback, null, "order", orderId, "plugin_result", pluginResult);
        }

        public void CollectDebris(int count, Action<Result> callback)
        {
            Send("collect_debris", callback, answer => DataDictionary.Instance.DebrisNumber = Number(answer["debris"]), "count", count);
        }

        /// <summary>Exchanges the debris for phone credit on the number.</summary>
        public void ExchangeDebris(string phoneNumber, Action<Result> callback)
        {
            Send("exchange_debris", callback, answer => DataDictionary.Instance.DebrisNumber = Number(answer["debris"]), "phone", phoneNumber);
        }

        /// <summary>Reports a level's end; once the server took it, the callers apply it with LocalServerReturn.</summary>
        public void LeaveALevel(ObscuredInt levelID, ObscuredInt isWin, ObscuredInt redGemIncrement, Dictionary<int, ObscuredInt> itemPurchasedByRedGemInGame,
            Dictionary<int, ObscuredInt> itemUsedInGame, ObscuredInt finalScore, ObscuredInt smiles, Dictionary<int, ObscuredInt> missionProgress,
            Dictionary<int, string> commonData, ObscuredInt killedEnemyCount, Action<Result> callback)
        {
            Send("leave_level", callback, null, "level", (int)levelID, "win", (int)isWin, "red_gem", (int)redGemIncrement,
                "purchased_items", ToJson(itemPurchasedByRedGemInGame), "used_items", ToJson(itemUsedInGame), "score", (int)finalScore,
                "smiles", (int)smiles, "missions", ToJson(missionProgress), "common", ToJson(commonData), "killed", (int)killedEnemyCount);
        }

        public void LeaveBonusStage(ObscuredInt levelID, ObscuredInt redGemIncrements, Action<Result> callback)
        {
            Send("leave_bonus_stage", callback, null, "level", (int)levelID, "red_gem", (int)redGemIncrements);
        }

        public void LeaveSurvival(ObscuredInt levelID, ObscuredInt finalScore, Dictionary<int, ObscuredInt> itemUsedInGame, Dictionary<int, ObscuredInt> missionProgress,
            Dictionary<int, string> commonData, ObscuredInt killedEnemyCount, Dictionary<int, ObscuredInt> rewardItems, Action<Result> callback)
        {
            Send("leave_survival", callback, null, "level", (int)levelID, "score", (int)finalScore, "used_items", ToJson(itemUsedInGame),
                "missions", ToJson(missionProgress), "common", ToJson(commonData), "killed", (int)killedEnemyCount, "reward_items", ToJson(rewardItems));
        }

        public void PostDeviceTokenIOS(string deviceToken, int deviceType, Action<Result> callback)
        {
            Send("device_token", callback, null, "token", deviceToken, "type", deviceType);
        }

        /// <summary>Drops every pending request; their callbacks are not called.</summary>
        public void StopAll()
        {
            StopAllCoroutines();
            foreach (var www in _requests)
                www.Dispose();
            _requests.Clear();
        }

        /// <summary>arguments: name, value, name, value, ...</summary>
        private void Send(string command, Action<Result> callback, Action<Dictionary<string, object>> fill, params object[] arguments)
        {
            var url = new StringBuilder(DefaultServer).Append(command).Append("?id=").Append(Uri.EscapeDataString((string)DataDictionary.Instance.PlayerID));
            for (int i = 0; i + 1 < arguments.Length; i += 2)
                url.Append('&').Append(arguments[i]).Append('=').Append(Uri.EscapeDataString(Convert.ToString(arguments[i + 1], CultureInfo.InvariantCulture) ?? string.Empty));
            StartCoroutine(Request(url.ToString(), bytes =>
            {
                var result = Result.NetworkError;
                if (bytes != null)
                {
                    var answer = Json.decode(Encoding.UTF8.GetString(bytes)) as Dictionary<string, object>;
                    object name;
                    if (answer == null || !answer.TryGetValue("result", out name) || !(name is string))
                        result = Result.BadFormat;
                    else
                        result = Enum.IsDefined(typeof(Result), name) ? (Result)Enum.Parse(typeof(Result), (string)name) : Result.UnknownErrorCode;
                    if (result == Result.Success)
                    {
                        object data;
                        LastResult = answer.TryGetValue("data", out data) ? Json.encode(data) : string.Empty;
                        try
                        {
                            if (fill != null)
                                fill(answer);
                        }
                        catch (Exception e) when (e is KeyNotFoundException || e is InvalidCastException || e is FormatException || e is ArgumentException)
                        {
                            result = Result.BadFormat;
                        }
                    }
                }
                if (callback != null)
                    callback(result);
            }));
        }

        /// <summary>Hands the answer's bytes to done, or null when no answer came in time.</summary>
        private IEnumerator Request(string url, Action<byte[]> done)
        {
            var www = new WWW(url);
            _requests.Add(www);
            var deadline = DateTime.UtcNow.AddSeconds(TimeoutSeconds);
            while (!www.isDone && DateTime.UtcNow < deadline)
                yield return null;
            _requests.Remove(www);
            var bytes = www.isDone && string.IsNullOrEmpty(www.error) ? www.bytes : null;
            www.Dispose();
            done(bytes);
        }

        private static int Number(object value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        /// <summary>Reads [[key, value], ...] as UploadSaveData writes the items.</summary>
        private static void FillPairs(string json, Dictionary<int, ObscuredInt> to)
        {
            to.Clear();
            foreach (List<object> pair in (List<object>)Json.decode(json))
                to[Number(pair[0])] = Number(pair[1]);
        }

        private static void FillTexts(Dictionary<string, object> from, Dictionary<int, ObscuredString> to)
        {
            to.Clear();
            foreach (var pair in from)
                to[Number(pair.Key)] = (string)pair.Value;
        }

        private static string ToJson(Dictionary<int, ObscuredInt> map)
        {
            return Json.encode(map == null ? new Dictionary<string, int>() : map.ToDictionary(pair => pair.Key.ToString(CultureInfo.InvariantCulture), pair => (int)pair.Value));
        }

        private static string ToJson(Dictionary<int, string> map)
        {
            return Json.encode(map == null ? new Dictionary<string, string>() : map.ToDictionary(pair => pair.Key.ToString(CultureInfo.InvariantCulture), pair => pair.Value));
        }
    }
}
