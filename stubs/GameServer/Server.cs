// Stand-in for the game's server: an HTTP server on 127.0.0.1 that answers the requests of the game's
// client (OnlineHelper: one command a request, arguments in the query, a JSON object back with "result";
// the URL_* classes: "protocol&socialId&arguments" in the query's "data", a JSON list [status, ...] back)
// from the state it keeps. Purchases are never paid: verification always refuses them.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

namespace GameServer
{
    public class Server
    {
        /// <summary>Ranks a leaderboard lists; the player at the last of them is the line a score must reach.</summary>
        public const int LeaderboardRanks = 50;
        /// <summary>Days in one round of daily rewards (the game shows them seven at a time).</summary>
        public const int DailyRewardDays = 7;
        /// <summary>The item that refills the lives (the game's life pack).</summary>
        public const int LifePackItem = 502;

        /// <summary>A newer application to offer: its version and where to get it; null offers none.</summary>
        public string AppVersion, AppUrl;
        public bool AppEnforce;
        /// <summary>Newer game data to offer: the file served at "data" and its fingerprint; null offers none.</summary>
        public string DataFile, DataFingerprint;
        /// <summary>The golden enemies' event: on, the nights send their golden enemies (whose coins are debris).</summary>
        public bool GoldenEnemy;
        /// <summary>The New Year event: on, the game offers its New Year VIP pack.</summary>
        public bool NewYear;
        public State State = new State();

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };
        readonly string _statePath;
        readonly HttpListener _listener = new HttpListener();

        public Server(int port, string statePath = null)
        {
            Port = port;
            _statePath = statePath;
            if (statePath != null && File.Exists(statePath))
                State = JsonSerializer.Deserialize<State>(File.ReadAllText(statePath), JsonOptions);
            _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        }

        public int Port { get; private set; }

        /// <summary>The address the client's setting GAME_SERVER_URL takes for this server.</summary>
        public string Url { get { return "http://127.0.0.1:" + Port + "/fangs/"; } }

        public Server Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = _listener.GetContext(); }
                    catch (Exception) { return; }
                    // A client that dropped its request (it stopped waiting) ends that request only.
                    try { Handle(context); }
                    catch (HttpListenerException) { context.Response.Abort(); }
                }
            }) { IsBackground = true }.Start();
            return this;
        }

        public void Stop()
        {
            _listener.Close();
        }

        void Handle(HttpListenerContext context)
        {
            var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            var command = context.Request.Url.Segments.Last().Trim('/');
            var baseUrl = context.Request.Url.GetLeftPart(UriPartial.Path);
            baseUrl = baseUrl.Substring(0, baseUrl.LastIndexOf('/') + 1);
            byte[] body = null;
            lock (State)
            {
                if (command == "data")
                    body = DataFile != null ? File.ReadAllBytes(DataFile) : null;
                else if (command.EndsWith(".php", StringComparison.Ordinal))
                    body = Encoding.UTF8.GetBytes(Protocol(query["data"] ?? string.Empty).ToJsonString());
                else
                    body = Encoding.UTF8.GetBytes(Answer(command, query, baseUrl).ToJsonString());
                if (_statePath != null)
                    File.WriteAllText(_statePath, JsonSerializer.Serialize(State, JsonOptions));
            }
            var response = context.Response;
            if (body == null)
                response.StatusCode = 404;
            else
            {
                response.ContentType = command == "data" ? "application/octet-stream" : "application/json";
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }

        static JsonObject Result(string result)
        {
            return new JsonObject { ["result"] = result };
        }

        /// <summary>The OnlineHelper commands. A missing or malformed argument answers ErrorWrongArguments,
        /// an unknown player id LoginFailed.</summary>
        JsonObject Answer(string command, NameValueCollection query, string baseUrl)
        {
            try
            {
                Func<string, int> number = key => int.Parse(query[key], CultureInfo.InvariantCulture);
                Player player;
                if (command == "init")
                {
                    if (!State.Players.TryGetValue(query["id"] ?? string.Empty, out player))
                    {
                        player = new Player { Id = (++State.LastPlayerId).ToString(CultureInfo.InvariantCulture), Channel = number("channel") };
                        player.LifeTimeStamp = LifeRules.Now();
                        State.Players[player.Id] = player;
                    }
                    var init = Result("Success");
                    init["id"] = player.Id;
                    init["nickname"] = player.NickName;
                    return init;
                }
                if (!State.Players.TryGetValue(query["id"] ?? string.Empty, out player))
                    return Result("LoginFailed");
                var answer = Result("Success");
                switch (command)
                {
                    case "pull_save":
                        answer["save"] = new JsonObject(player.Save.Select(p => KeyValuePair.Create(p.Key, (JsonNode)p.Value)));
                        answer["level_score"] = IntMap(player.LevelScores);
                        answer["finished_bonus"] = new JsonArray(player.FinishedBonusLevels.Select(l => (JsonNode)l).ToArray());
                        answer["killed_enemy"] = player.KilledEnemies;
                        answer["nickname"] = player.NickName;
                        answer["debris"] = player.Debris;
                        break;
                    case "upload_save":
                        foreach (var pair in JsonNode.Parse(query["save"]).AsObject())
                            player.Save[pair.Key] = pair.Value.ToString();
                        break;
                    case "check_version":
                        {
                            var newerApp = AppUrl != null && AppVersion != null && IsNewer(AppVersion, query["version"] ?? string.Empty);
                            answer["app_url"] = newerApp ? AppUrl : string.Empty;
                            answer["app_enforce"] = newerApp && AppEnforce;
                            var newerData = DataFile != null && DataFingerprint != null &&
                                            !string.Equals(query["fingerprint"], DataFingerprint, StringComparison.OrdinalIgnoreCase);
                            answer["data_url"] = newerData ? baseUrl + "data" : string.Empty;
                            answer["data_md5"] = newerData ? DataFingerprint : string.Empty;
                            answer["daily_reward_index"] = DailyRewardIndex(player);
                            answer["golden_enemy"] = GoldenEnemy;
                            answer["new_year"] = NewYear;
                            // The rewards queued for the player are handed out once.
                            answer["rewards"] = IntMap(player.Rewards);
                            player.Rewards.Clear();
                        }
                        break;
                    case "lives":
                        LifeRules.Update(player);
                        answer["lives"] = player.Lives;
                        answer["max_lives"] = player.MaxLives;
                        answer["left_seconds"] = player.LeftSeconds;
                        answer["time_stamp"] = player.LifeTimeStamp;
                        break;
                    case "leaderboard":
                        {
                            int level = number("level"), score = number("score");
                            if (score > 0)
                                KeepBest(player.LevelScores, level, score);
                            var ranked = Ranked(level);
                            answer["top"] = new JsonArray(ranked.Take(LeaderboardRanks).Select(p => (JsonNode)new JsonArray(p.Id, p.NickName, p.LevelScores[level])).ToArray());
                            answer["rank"] = ranked.IndexOf(player) + 1;
                            answer["limit_rank"] = LeaderboardRanks;
                            answer["x_rank"] = Math.Min(LeaderboardRanks, ranked.Count);
                            answer["x_score"] = ranked.Count >= LeaderboardRanks ? ranked[LeaderboardRanks - 1].LevelScores[level] : 0;
                        }
                        break;
                    case "top1":
                        {
                            var top1 = new JsonObject();
                            foreach (var level in State.Players.Values.SelectMany(p => p.LevelScores.Keys).Distinct().OrderBy(l => l))
                            {
                                var best = Ranked(level).FirstOrDefault();
                                if (best != null)
                                    top1[level.ToString(CultureInfo.InvariantCulture)] = new JsonArray(best.Id, best.NickName, best.LevelScores[level]);
                            }
                            answer["top1"] = top1;
                        }
                        break;
                    case "merry_go_round":
                        answer["system"] = new JsonObject(State.Broadcasts.Select(p => KeyValuePair.Create(p.Key.ToString(CultureInfo.InvariantCulture), (JsonNode)p.Value)));
                        answer["urgency"] = new JsonObject(State.UrgentBroadcasts.Select(p => KeyValuePair.Create(p.Key.ToString(CultureInfo.InvariantCulture), (JsonNode)p.Value)));
                        break;
                    case "rename":
                        {
                            var name = query["name"];
                            if (string.IsNullOrEmpty(name))
                                return Result("ErrorWrongArguments");
                            var taken = State.Players.Values.Any(p => p != player && p.NickName == name);
                            if (!taken)
                                player.NickName = name;
                            answer["state"] = taken ? "SameName" : "Success";
                        }
                        break;
                    case "daily_reward":
                        {
                            var index = DailyRewardIndex(player);
                            if (index < 0)
                                return Result("Fail");
                            player.DailyRewardDay = DateTime.UtcNow.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                            player.DailyRewardIndex = index + 1;
                            answer["index"] = index;
                        }
                        break;
                    case "buy_item":
                        // Only the life pack is bought this way: it sets the lives' maximum to 5 and adds 5 lives.
                        if (number("item") != LifePackItem)
                            return Result("ErrorWrongArguments");
                        player.MaxLives = 5;
                        player.Lives += 5 * number("count");
                        answer["lives"] = player.Lives;
                        break;
                    case "order_id":
                        {
                            var order = new Order { Id = ++State.LastOrderId, PlayerId = player.Id, Item = number("item"), Price = query["price"], Platform = number("platform") };
                            State.Orders.Add(order);
                            // [order id, auto pay switch]
                            answer["data"] = new JsonArray(order.Id, 1);
                        }
                        break;
                    case "verify_purchase":
                        {
                            var orderId = number("order");
                            var order = State.Orders.FirstOrDefault(o => o.Id == orderId && o.PlayerId == player.Id);
                            // [[order id, trade state, item, value]]: nothing is ever paid, so a known order is
                            // refused as unpaid (101) and an unknown one as bad data (105).
                            answer["data"] = new JsonArray(new JsonArray(orderId, order == null ? 105 : 101, order == null ? 0 : order.Item, 0));
                        }
                        break;
                    case "cancel_purchase":
                        {
                            var orderId = number("order");
                            var order = State.Orders.FirstOrDefault(o => o.Id == orderId && o.PlayerId == player.Id);
                            if (order == null)
                                return Result("ErrorWrongArguments");
                            order.TradeState = 125;
                        }
                        break;
                    case "collect_debris":
                        player.Debris += number("count");
                        answer["debris"] = player.Debris;
                        break;
                    case "exchange_debris":
                        {
                            var phone = query["phone"];
                            if (string.IsNullOrEmpty(phone))
                                return Result("ErrorWrongArguments");
                            if (State.DebrisExchanges.ContainsKey(phone))
                                return Result("ErrorMailAlreadyExisted");
                            if (player.Debris <= 0)
                                return Result("ErrorPlayerDataNotMatched");
                            State.DebrisExchanges[phone] = player.Id;
                            player.Debris = 0;
                            answer["debris"] = player.Debris;
                        }
                        break;
                    case "leave_level":
                        {
                            // As the game does: a story level costs the life spent at its start (none below 0), and a
                            // win (as its LocalServerReturn) gives it back, advances the progress when the level is the
                            // current one and keeps the best score; kills count either way.
                            int level = number("level"), score = number("score");
                            player.KilledEnemies += number("killed");
                            if (level >= 0)
                            {
                                LifeRules.Update(player);
                                if (player.Lives == player.MaxLives)
                                    player.LifeTimeStamp = LifeRules.Now();
                                if (number("win") != 1)
                                    player.Lives = Math.Max(0, player.Lives - 1);
                            }
                            if (number("win") == 1 && level >= 0)
                            {
                                string progress;
                                if (player.Save.TryGetValue("night_progress", out progress) && progress == level.ToString(CultureInfo.InvariantCulture))
                                    player.Save["night_progress"] = (level + 1).ToString(CultureInfo.InvariantCulture);
                                KeepBest(player.LevelScores, level, score);
                            }
                        }
                        break;
                    case "leave_bonus_stage":
                        {
                            var level = number("level");
                            if (!player.FinishedBonusLevels.Contains(level))
                                player.FinishedBonusLevels.Add(level);
                        }
                        break;
                    case "leave_survival":
                        player.KilledEnemies += number("killed");
                        KeepBest(player.LevelScores, number("level"), number("score"));
                        break;
                    case "device_token":
                        player.DeviceToken = query["token"] ?? string.Empty;
                        break;
                    default:
                        return Result("ErrorWrongArguments");
                }
                return answer;
            }
            catch (Exception e) when (e is ArgumentNullException || e is FormatException || e is OverflowException || e is JsonException || e is InvalidOperationException)
            {
                return Result("ErrorWrongArguments");
            }
        }

        static JsonObject IntMap(Dictionary<int, int> map)
        {
            return new JsonObject(map.Select(p => KeyValuePair.Create(p.Key.ToString(CultureInfo.InvariantCulture), (JsonNode)p.Value)));
        }

        static void KeepBest(Dictionary<int, int> scores, int level, int score)
        {
            int old;
            if (!scores.TryGetValue(level, out old) || old < score)
                scores[level] = score;
        }

        /// <summary>The named players with a score on the level, best first.</summary>
        List<Player> Ranked(int level)
        {
            int score;
            return State.Players.Values.Where(p => p.NickName.Length > 0 && p.LevelScores.TryGetValue(level, out score) && score > 0)
                .OrderByDescending(p => p.LevelScores[level]).ThenBy(p => p.Id, StringComparer.Ordinal).ToList();
        }

        /// <summary>The index of the reward the player may take today, -1 once taken; a missed day starts the round again.</summary>
        static int DailyRewardIndex(Player player)
        {
            var today = DateTime.UtcNow;
            if (player.DailyRewardDay == today.ToString("yyyyMMdd", CultureInfo.InvariantCulture))
                return -1;
            if (player.DailyRewardDay == today.AddDays(-1).ToString("yyyyMMdd", CultureInfo.InvariantCulture))
                return player.DailyRewardIndex % DailyRewardDays;
            return 0;
        }

        static bool IsNewer(string offered, string current)
        {
            long x, y;
            if (long.TryParse(offered, NumberStyles.Integer, CultureInfo.InvariantCulture, out x) && long.TryParse(current, NumberStyles.Integer, CultureInfo.InvariantCulture, out y))
                return x > y;
            Version a, b;
            if (Version.TryParse(offered, out a) && Version.TryParse(current, out b))
                return a > b;
            return !string.Equals(offered, current, StringComparison.Ordinal);
        }

        /// <summary>The requests of the URL_* classes: "protocol&amp;socialId&amp;arguments..." (the game's
        /// URL_Protocol numbers); answers [0, ...] when done, [1, message] when not.</summary>
        JsonArray Protocol(string data)
        {
            var fields = data.Split('&');
            int protocol;
            if (fields.Length < 2 || !int.TryParse(fields[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out protocol) || fields[1].Length == 0)
                return new JsonArray(1, "bad request");
            var id = fields[1];
            var me = Social(id);
            var args = fields.Skip(2).ToArray();
            try
            {
                switch (protocol)
                {
                    case 3: // GetFacebookFriendsInfo: [friend, name, level progress, asks a life, sent lives, [levels to unlock]]
                        return new JsonArray(0, new JsonArray(me.Friends.Select(f =>
                        {
                            var friend = Social(f);
                            int asks, sent;
                            me.LifeRequestsFrom.TryGetValue(f, out asks);
                            me.LivesFrom.TryGetValue(f, out sent);
                            var story = friend.LevelScores.Keys.Where(l => l < StoryLevelsEnd).ToList();
                            return (JsonNode)new JsonArray(f, friend.Name, story.Count > 0 ? story.Max() + 1 : 0, asks, sent,
                                new JsonArray(me.UnlockRequests.Where(r => r.Key == f).Select(r => (JsonNode)r.Value).ToArray()));
                        }).ToArray()));
                    case 4: // the friend list (the game's URL_Protocol names no number for it)
                        me.Friends = args.Where(a => a.Length > 0 && a != id).Distinct().ToList();
                        foreach (var f in me.Friends)
                            if (!Social(f).Friends.Contains(id))
                                Social(f).Friends.Add(id);
                        return new JsonArray(0);
                    case 5: // SendLife to a friend
                        Add(Social(args[0]).LivesFrom, id, 1);
                        return new JsonArray(0);
                    case 6: // AcceptLife from these friends: answers the lives taken
                        {
                            var lives = 0;
                            foreach (var f in args)
                            {
                                int sent;
                                if (me.LivesFrom.TryGetValue(f, out sent))
                                    lives += sent;
                                me.LivesFrom.Remove(f);
                            }
                            return new JsonArray(0, lives);
                        }
                    case 10: // AgreeOthersRequestLife: each asker gets a life
                        foreach (var f in args)
                        {
                            me.LifeRequestsFrom.Remove(f);
                            Add(Social(f).LivesFrom, id, 1);
                        }
                        return new JsonArray(0);
                    case 12: // InviteFriendToUnlockLevel: friend, level
                        Social(args[0]).UnlockRequests.Add(KeyValuePair.Create(id, int.Parse(args[1], CultureInfo.InvariantCulture)));
                        return new JsonArray(0);
                    case 14: // AgreeOthersInvititation: pairs of asker, level
                        for (var i = 0; i + 1 < args.Length; i += 2)
                        {
                            var asker = args[i];
                            var level = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                            me.UnlockRequests.RemoveAll(r => r.Key == asker && r.Value == level);
                            List<string> agreed;
                            if (!Social(asker).UnlockAgreed.TryGetValue(level, out agreed))
                                Social(asker).UnlockAgreed[level] = agreed = new List<string>();
                            if (!agreed.Contains(id))
                                agreed.Add(id);
                        }
                        return new JsonArray(0);
                    case 15: // GetAgreeMyInvitation: the friends who agreed to unlock the level
                        {
                            List<string> agreed;
                            me.UnlockAgreed.TryGetValue(int.Parse(args[0], CultureInfo.InvariantCulture), out agreed);
                            return new JsonArray(0, new JsonArray((agreed ?? new List<string>()).Select(a => (JsonNode)a).ToArray()));
                        }
                    case 16: // GetLeaderBoardData: [id, name, score, rank, can send a life (1/0), icon] for me and my friends
                        {
                            var level = int.Parse(args[0], CultureInfo.InvariantCulture);
                            int score;
                            var rows = me.Friends.Concat(new[] { id }).Distinct()
                                .Where(u => Social(u).LevelScores.TryGetValue(level, out score))
                                .OrderByDescending(u => Social(u).LevelScores[level]).ToList();
                            return new JsonArray(0, new JsonArray(rows.Select((u, rank) =>
                            {
                                var user = Social(u);
                                return (JsonNode)new JsonArray(u, user.Name, user.LevelScores[level], rank + 1,
                                    u != id && !user.LivesFrom.ContainsKey(id) ? 1 : 0, user.Icon);
                            }).ToArray()));
                        }
                    case 17: // UploadSelfIconAndName: name, icon
                        me.Name = args[0];
                        me.Icon = args.Length > 1 ? args[1] : string.Empty;
                        return new JsonArray(0);
                    case 19: // UploadLevelScore: level, score
                        KeepBest(me.LevelScores, int.Parse(args[0], CultureInfo.InvariantCulture), int.Parse(args[1], CultureInfo.InvariantCulture));
                        return new JsonArray(0);
                    default:
                        return new JsonArray(1, "unknown protocol " + protocol);
                }
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is OverflowException)
            {
                return new JsonArray(1, "bad arguments");
            }
        }

        /// <summary>Level indexes from here on are the survival arenas (the game's ArenaLeadBoardIndexBegin).</summary>
        const int StoryLevelsEnd = 999;

        SocialUser Social(string id)
        {
            SocialUser user;
            if (!State.SocialUsers.TryGetValue(id, out user))
                State.SocialUsers[id] = user = new SocialUser();
            return user;
        }

        static void Add(Dictionary<string, int> counts, string key, int value)
        {
            int old;
            counts.TryGetValue(key, out old);
            counts[key] = old + value;
        }
    }

    /// <summary>The game's life timing (its LifeSystem): a life comes back after 7 minutes, each further one
    /// 7 minutes later than the last, at most 35; a new UTC day refills the lives and starts again at 7.</summary>
    public static class LifeRules
    {
        public const int MinRecoverSeconds = 7 * 60, MaxRecoverSeconds = 35 * 60;
        static readonly DateTime Origin = new DateTime(2013, 12, 1, 0, 0, 0, DateTimeKind.Utc);

        public static int Now()
        {
            return (int)DateTime.UtcNow.Subtract(Origin).TotalSeconds;
        }

        public static void Update(Player player)
        {
            var now = Now();
            if (player.Lives < player.MaxLives)
            {
                var elapsed = Math.Max(0, now - player.LifeTimeStamp);
                player.LeftSeconds = 0;
                while (elapsed > player.RecoverSeconds && player.Lives < player.MaxLives)
                {
                    elapsed -= player.RecoverSeconds;
                    player.RecoverSeconds = Math.Min(player.RecoverSeconds + MinRecoverSeconds, MaxRecoverSeconds);
                    player.Lives++;
                    player.LifeTimeStamp = now - elapsed;
                }
                if (player.Lives < player.MaxLives)
                    player.LeftSeconds = player.RecoverSeconds - elapsed;
            }
            if (Origin.AddSeconds(player.LifeTimeStamp).Date != DateTime.UtcNow.Date)
            {
                player.Lives = Math.Max(player.Lives, player.MaxLives);
                player.RecoverSeconds = MinRecoverSeconds;
                player.LeftSeconds = 0;
                player.LifeTimeStamp = now;
            }
        }
    }
}
