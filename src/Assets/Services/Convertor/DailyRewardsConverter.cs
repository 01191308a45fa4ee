/*
 * Converts daily reward entries, both normal and VIP, to and from parameter records. The reward
 * type enum is stored as its integer value, and the icon name moves between IconName and
 * RewardTypeIconName. The ToParam methods append to the output list, while the ToComponent methods
 * clear it first.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts._SharedData;
using Assets.Services.Parameter;

namespace Assets.Services.Convertor
{
    public static class DailyRewardsConverter
    {
        #region NormalConvert

        /// <summary>
        /// Does not clear outputList, so earlier entries stay and new ones follow them in input
        /// order.
        /// </summary>
        public static void ToParam(List<DailyRewardInfo> inputInfo, ref List<DailyRewardsParams> outputList)
        {
            outputList.AddRange(inputInfo.Select(info => new DailyRewardsParams
            {
                Day = info.Day,
                RewardType = (int)info.RewardType,
                Count = info.Count,
                RewardTypeIconName = info.IconName
            }));
        }

        /// <summary>
        /// Clearing first makes the result hold only the converted input. Any integer is cast back
        /// to ConsumeItemType without a range check.
        /// </summary>
        public static void ToComponent(List<DailyRewardsParams> inputInfo, ref List<DailyRewardInfo> outputList)
        {
            outputList.Clear();

            outputList.AddRange(inputInfo.Select(paramse => new DailyRewardInfo
            {
                Day = paramse.Day,
                RewardType = (ConsumeItemType)paramse.RewardType,
                Count = paramse.Count,
                IconName = paramse.RewardTypeIconName
            }));
        }

        #endregion


        #region VipDailyConvert

        /// <summary>
        /// Works like the normal ToParam and likewise appends without clearing.
        /// </summary>
        public static void ToParam(List<VipDailyRewardInfo> inputInfo, ref List<VipDailyRewardsParams> outputList)
        {
            outputList.AddRange(inputInfo.Select(info => new VipDailyRewardsParams
            {
                Day = info.Day,
                RewardType = (int)info.RewardType,
                Count = info.Count,
                RewardTypeIconName = info.IconName
            }));
        }

        /// <summary>
        /// Clears the list, then rebuilds it in the same order as inputInfo.
        /// </summary>
        public static void ToComponent(List<VipDailyRewardsParams> inputInfo, ref List<VipDailyRewardInfo> outputList)
        {
            outputList.Clear();

            outputList.AddRange(inputInfo.Select(paramse => new VipDailyRewardInfo
            {
                Day = paramse.Day,
                RewardType = (ConsumeItemType)paramse.RewardType,
                Count = paramse.Count,
                IconName = paramse.RewardTypeIconName
            }));
        }

        #endregion
    }
}
