// A night's winning condition (VitaeSetting's WingType with its time limit and values, which LevelData
// hands to GameConfiguration.winingCondition): the WiningConditionManager that judges it (and tells the
// enemies whether they may see Fang) and the scene objects that each condition looks up.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void NightConditions()
        {
            Obj<WiningConditionManager>("WiningConditionManager");
        }
    }
}
