/*
 * Shows an upgrade's level on a small bar, and hides the bar while the upgrade is locked. At max
 * level only the current level is shown, and the arrow turns fully transparent. Otherwise it reads
 * current → next, for example "3" and "4", with a white arrow. The centre label is always cleared.
 */
using UnityEngine;

public class Upgrade_LevelbarType1 : MonoBehaviour
{
    public UISprite arrowSprite;
    public UILabel centerLabel;
    public UILabel curLevelLabel;
    public UILabel nextLevelLabel;

    public void ShowLevel(FangAbilityType type, bool isLock)
    {
        if (!isLock)
        {
            gameObject.SetActive(true);
            var curLevel = SharedDataBase.Instance.fangAbilitySettings.Level(type);
            var isMax = SharedDataBase.Instance.fangAbilitySettings.IsMaxLevel(type);
            if (isMax)
            {
                curLevelLabel.text = string.Format("{0:d}", curLevel);
                nextLevelLabel.text = string.Empty;
                arrowSprite.color = Color.clear;
                centerLabel.text = string.Empty;
            }
            else
            {
                curLevelLabel.text = string.Format("{0:d}", curLevel);
                nextLevelLabel.text = string.Format("{0:d}", curLevel + 1);
                arrowSprite.color = Color.white;
                centerLabel.text = string.Empty;
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
