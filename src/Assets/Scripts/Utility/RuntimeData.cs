/*
 * Holds one shared RuntimeData, built on the first read of Instance through the nested holder
 * class. It carries the enemy property list, which stays null until something assigns it.
 */
using System.Collections.Generic;

using Assets.Services.Parameter;

namespace Assets.Scripts.Utility
{
    public sealed class RuntimeData
    {
        private class Sub
        {
            // Explicit static constructor to tell C# compiler
            // not to mark type as beforefieldinit
            static Sub()
            {
            }

            internal static readonly RuntimeData Instance = new RuntimeData();
        }

        private RuntimeData()
        {
        }

        public static RuntimeData Instance
        {
            get { return Sub.Instance; }
        }

        #region EnemyRuntimeData
            public List<EnemyPropertyParams> EnemyParamList { get; set;}
        #endregion
    }
}
