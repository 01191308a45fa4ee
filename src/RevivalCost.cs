/*
 * Holds revival cost parameters and UI timing values as an IData.
 */
using UnityEngine;
using LitJson;

public class RevivalCost : IData {

    // parameters
    public int revivalA;
    public int revivalB;
    public float reviveUiTimeLimit = 10.0f;
    public float UiShowStoryProgressBar = 0.5f;
    public float UiShowComboKills = 0.5f;

}
