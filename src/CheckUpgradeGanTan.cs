/*
 * Shows an exclamation mark once for each ability or item unlock that falls exactly on the
 * player's current global level. Start compares that level with the unlock level of each entry in
 * itemTypes and with the item unlock level. Each tip it shows is recorded in the static bTipList,
 * so later loads at the same level don't show it again.
 */
using System.Collections.Generic;
using UnityEngine;

public class CheckUpgradeGanTan : MonoBehaviour
{
    /// <summary>
    /// Static, so recorded tips survive scene loads; it is sized once from the first instance's
    /// itemTypes, plus a last slot for the item unlock.
    /// </summary>
    public static List<bool> bTipList = new List<bool>();
    public FangAbilityType[] itemTypes;
	public  GameObject GanTanHao;

    bool isUnlockLevel=false;
	// Use this for initialization
	void Start () {
        int level = (int)DataDictionary.Instance.GlobleLevelProgress;
        int unLocklevel = 0;
        bool isTip = false;
        if (bTipList.Count == 0)
        {
            foreach (FangAbilityType itemType in itemTypes)
            {
                bTipList.Add(false);
            }
            bTipList.Add(false);
        }

        int index = 0;
        foreach (FangAbilityType itemType in itemTypes)
        {
            int UnlockLevelTemp = SharedDataBase.Instance.fangAbilitySettings.UnlockLevel(itemType);
            // A negative unlock level keeps the value from the previous type, starting from 0.
            if (UnlockLevelTemp >= 0)
            {
                unLocklevel = UnlockLevelTemp;
            }
            // At level 5, a type unlocking at level 5 whose slot is still false is marked and
            // shows the tip; level 0 never shows one.
            if (unLocklevel == level && level != 0 && !bTipList[index])
            {
                bTipList[index] = true;
                isTip = true;
	        }
            index++;
        }
        if (level == SharedDataBase.Instance.fangAbilitySettings.UnlockSetting.unlockItemAtLevel && level != 0 && !bTipList[bTipList.Count - 1])
        {
            bTipList[bTipList.Count - 1] = true;
            isTip = true;
        }

        if (isTip)
        {
            GanTanHao.SetActive(true);
        }
        else
        {
            GanTanHao.SetActive(false);
        }
	}
 
	// Update is called once per frame
	void Update () {
	
	}
	
	public void HideGanTanhao(){
	    GanTanHao.SetActive (false);
	}
	public void ShowGanTanhao(){
	    GanTanHao.SetActive (true);
	}
}
