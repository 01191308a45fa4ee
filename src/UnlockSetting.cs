using UnityEngine;



//NOTICE:This clause can only define the required, and if the element has been defined, it will not work when the database is loaded.
[System.Serializable]
public class UpgradeItem
{
    public FangAbilityType type;
    public int unlockAfterLevel;
}

public class UnlockSetting : MonoBehaviour
{
    public int unlockPauseMenuAtLeveln = 0;
    /// <summary>
    /// Each ability needs its own entry here, or GetUnlockLevel reports it missing.
    /// </summary>
    public UpgradeItem [] itemUpgradeSetting=new UpgradeItem[1];
    public int unlockItemAtLevel = 2;
    public int unlockUpgradeAtLevel = 3;
    public int unlockObjectiveAtLevel = 2;
    /// <summary>
    /// Returns the first entry whose type matches; duplicates after it are ignored. A type with no
    /// entry logs an error and returns -1.
    /// </summary>
    public int GetUnlockLevel(FangAbilityType item)
    {
        foreach(UpgradeItem ua in itemUpgradeSetting)
        {
            if(ua.type==item)
            {
                return ua.unlockAfterLevel;
            }
        }
        Debug.LogError("Item \"" + item.ToString() + "\" has no unlock setting!");
        return -1;
    }
}
