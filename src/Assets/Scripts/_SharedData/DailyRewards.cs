/*
 * Serializable daily-reward data: each reward adds a Day to RewardInfo, and DailyRewards keeps
 * separate normal and VIP lists as an IData component.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace Assets.Scripts._SharedData
{
    [Serializable]
    public class DailyRewardInfo : RewardInfo
    {
        public int Day;
    }

    [Serializable]
    public class VipDailyRewardInfo : DailyRewardInfo
    { }

    public class DailyRewards : IData
    {
        public List<DailyRewardInfo> Rewards;
        public List<VipDailyRewardInfo> VipRewards;
    }
}
