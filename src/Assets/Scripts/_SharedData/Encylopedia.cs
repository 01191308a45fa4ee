/*
 * Serializable encyclopedia data in which one BaseInfo record type fills both the enemy list and
 * the tutorial list; each record holds a level ID, display text, an image name and enemy stats
 * stored as strings.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts._SharedData
{
    public class Encylopedia : IData
    {
        [System.Serializable]
        public class BaseInfo
        {
            public int LevelID;
            public string Title;
            public string ImageName;
            public string Description;
            public string UnlockDescription;
            public string enemyModel;
            public string enemyAttack;
            public string enemyDefence;
            public string enemySpeed;
            public string enemyType;
        }

        public List<BaseInfo> EnemyInfo;

        public List<BaseInfo> TutorialInfo;
    }
}
