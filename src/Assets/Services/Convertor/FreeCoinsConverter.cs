/*
 * Converts free-coin offer entries to and from parameter records. Both enum fields are stored by
 * their names, and both directions clear the output list before filling it in input order.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts._SharedData;
using Assets.Services.Parameter;

namespace Assets.Services.Convertor
{
    public static class FreeCoinsConverter
    {
        /// <summary>
        /// Enums are written with ToString, so the text matches member names exactly.
        /// </summary>
        public static void ToParam(List<FreeCoinInfo> inputInfo, ref List<FreeCoinParams> outputList)
        {
            outputList.Clear();

            outputList.AddRange(inputInfo.Select(info => new FreeCoinParams
            {
                FreeCoinType = info.InfoType.ToString(),
                RewardType = info.RewardType.ToString(),
                IconName = info.IconName,
                Description = info.Description,
                Count = info.Count
            }));
        }

        /// <summary>
        /// Names are parsed case-sensitively, and a name that matches no member makes Enum.Parse
        /// throw, so nothing is added to the list.
        /// </summary>
        public static void ToComponent(List<FreeCoinParams> inputInfo, ref List<FreeCoinInfo> outputList)
        {
            outputList.Clear();

            outputList.AddRange(inputInfo.Select(paramse => new FreeCoinInfo
            {
                InfoType = (FreeCoinType)(int)System.Enum.Parse(typeof(FreeCoinType), paramse.FreeCoinType),
                RewardType = (ConsumeItemType)(int)System.Enum.Parse(typeof(ConsumeItemType), paramse.RewardType),
                IconName = paramse.IconName,
                Description = paramse.Description,
                Count = paramse.Count
            }));
        }
    }
}
