/*
 * IData component holding the free-coin reward list, which starts empty rather than null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Assets.Scripts._SharedData
{
    public class FreeCoin : IData
    {
        public List<FreeCoinInfo> FreeCoins = new List<FreeCoinInfo>();
    }
}
