/*
 * Serializable level hints: each HintData ties a level ID to a title, description, image name and
 * unlock text, with three flags defaulting to false that control repeat display, wiki listing and
 * forced display.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

namespace Assets.Scripts._SharedData
{
    public class LevelHintData : IData
    {
        [Serializable]
        public class HintData
        {
            public int LevelID;

            //可重复显示
            public bool Reusable = false;

            //显示在Wiki
            public bool ShowInWiki = false;

            //总是被触发，无视其他信息
            public bool AlwaysShowAtThisLevel = false;

            public string Title;

            public string Description;

            public string ImageName;

            public string UnlockDescription;
        }

        public List<HintData> HintList;
    }
}
