// Stand-in for the game's server: the state it keeps (players, orders, social users, broadcast messages),
// held in memory and written as JSON when the server was given a state file.
using System.Collections.Generic;

namespace GameServer
{
    public class State
    {
        public int LastPlayerId = 100000;
        public int LastOrderId;
        public Dictionary<string, Player> Players = new Dictionary<string, Player>();
        public List<Order> Orders = new List<Order>();
        public Dictionary<string, SocialUser> SocialUsers = new Dictionary<string, SocialUser>();
        /// <summary>Phone numbers that debris were exchanged for, with the player's id.</summary>
        public Dictionary<string, string> DebrisExchanges = new Dictionary<string, string>();
        /// <summary>The broadcast messages of the main map (key, text); an empty text withdraws a message.</summary>
        public Dictionary<int, string> Broadcasts = new Dictionary<int, string>();
        public Dictionary<int, string> UrgentBroadcasts = new Dictionary<int, string>();
    }

    public class Player
    {
        public string Id;
        public string NickName = string.Empty;
        public int Channel;
        /// <summary>The uploaded save: category name (red_gem, green_gem, night_progress, ...) to its value.</summary>
        public Dictionary<string, string> Save = new Dictionary<string, string>();
        public Dictionary<int, int> LevelScores = new Dictionary<int, int>();
        public List<int> FinishedBonusLevels = new List<int>();
        public int KilledEnemies;
        public int Lives = 5, MaxLives = 5, LeftSeconds, RecoverSeconds = LifeRules.MinRecoverSeconds;
        /// <summary>Seconds since 2013-12-01 UTC at the last change of the lives, as the game counts them.</summary>
        public int LifeTimeStamp;
        /// <summary>The UTC day (yyyyMMdd) the daily reward was last given, and the index of the next one.</summary>
        public string DailyRewardDay = string.Empty;
        public int DailyRewardIndex;
        public int Debris;
        /// <summary>Rewards queued for the player (item type to count), given by the next version check.</summary>
        public Dictionary<int, int> Rewards = new Dictionary<int, int>();
        public string DeviceToken = string.Empty;
    }

    public class Order
    {
        public int Id;
        public string PlayerId;
        public int Item;
        public string Price;
        public int Platform;
        /// <summary>The trade state the game knows (ServerReturnTradeState): 0 none, 125 cancelled.</summary>
        public int TradeState;
    }

    public class SocialUser
    {
        public string Name = string.Empty;
        public string Icon = string.Empty;
        public List<string> Friends = new List<string>();
        public Dictionary<int, int> LevelScores = new Dictionary<int, int>();
        /// <summary>Lives sent to this user and not yet accepted, by sender.</summary>
        public Dictionary<string, int> LivesFrom = new Dictionary<string, int>();
        /// <summary>Lives asked of this user, by asker.</summary>
        public Dictionary<string, int> LifeRequestsFrom = new Dictionary<string, int>();
        /// <summary>Friends asking this user to unlock a level for them: [asker, level].</summary>
        public List<KeyValuePair<string, int>> UnlockRequests = new List<KeyValuePair<string, int>>();
        /// <summary>For each level this user asked to unlock, the friends who agreed.</summary>
        public Dictionary<int, List<string>> UnlockAgreed = new Dictionary<int, List<string>>();
    }
}
