/*
 * A serializable RewardInfo entry tagged with its FreeCoinType.
 */
using System;
using System.Xml.Serialization;

namespace Assets.Scripts._SharedData
{
    [Serializable]
    public class FreeCoinInfo : RewardInfo
    {
        public FreeCoinType InfoType;
    }
}
