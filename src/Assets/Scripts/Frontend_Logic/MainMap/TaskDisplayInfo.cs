/*
 * Fills one task row of the main map UI from a TaskDecomposer: Reset blanks and hides every
 * widget, then SetStatus shows the progress bar, reward gem and amount, description and either the
 * completed state or the skip button. SetStatus only switches widgets on and never off, so Reset
 * must run first when a row is reused, or the previous task's buttons stay visible.
 */
using Assets.Scripts._SharedData.MissionSystem;
using UnityEngine;

namespace Assets.Scripts.Frontend_Logic.MainMap
{
    /// <summary>
    /// Serializable so the widget references can be assigned in the Unity inspector on the
    /// component that holds this row.
    /// </summary>
    [System.Serializable]
    public class TaskDisplayInfo
    {
        public UILabel desc;
        public GameObject cleanBtn;
        public GameObject paySkipBtn;
        public UISlider progress;
        public UILabel progressText;
        public UISprite greenGem;
        public UISprite redGem;
        public UILabel rewardNum;
        public UISprite statusDone;
        public UISprite icon;

        public void Reset()
        {
            desc.text = string.Empty;
            cleanBtn.SetActive(false);
            paySkipBtn.SetActive(false);
            progress.gameObject.SetActive(false);
            progressText.text = string.Empty;
            greenGem.gameObject.SetActive(false);
            redGem.gameObject.SetActive(false);
            rewardNum.text = string.Empty;
            statusDone.gameObject.SetActive(false);
            icon.gameObject.SetActive(false);
            // Hides the icon's parent as well; SetStatus turns the parent back on before it shows
            // the icon itself.
            icon.gameObject.transform.parent.gameObject.SetActive(false);
        }

        public void SetStatus(TaskDecomposer taskInfo)
        {
            // A null task or null task info leaves the row exactly as Reset left it.
            if (taskInfo == null)
            {
                return;
            }

            if (taskInfo.Info == null)
            {
                return;
            }

            icon.gameObject.transform.parent.gameObject.SetActive(true);
            progress.gameObject.SetActive(true);

            int currentProgress = taskInfo.CurrentProgress();
            int targetValue = taskInfo.Info.ThresholdValueForFinish;

            //此任務只要成功一次即完成，因此統一換成1/1或0/1的顯示
            if (taskInfo.Info.TaskScope < TaskScope.InGame)
            {
                // Example: progress 3 with a target of 3 shows 1/1, and progress 2 with a target
                // of 3 shows 0/1.
                currentProgress = currentProgress == targetValue ? 1 : 0;
                targetValue = 1;
            }

            // A zero target is shown as done with a full bar, which also avoids dividing by zero
            // below.
            if (targetValue == 0)
            {
                progressText.text = string.Empty + 1 + "/" + 1;
                progress.sliderValue = 1f;
            }
            else
            {
                progressText.text = string.Empty + currentProgress + "/" + targetValue;
                // The float cast keeps the fraction: 3 of 4 gives 0.75 rather than the integer
                // result 0.
                progress.sliderValue = (float)currentProgress / targetValue;
            }

            switch (taskInfo.Info.Reward.RewardType)
            {
                case ConsumeItemType.Green:
                    greenGem.gameObject.SetActive(true);
                    break;
                case ConsumeItemType.Red:
                    redGem.gameObject.SetActive(true);
                    break;
                // Any other reward type also shows the red gem.
                default:
                    redGem.gameObject.SetActive(true);
                    break;
            }

            rewardNum.text = "+" + taskInfo.Info.Reward.Count;
            desc.text = taskInfo.Info.Reward.Description;

            if (taskInfo.IsCompleted())
            {
                cleanBtn.SetActive(true);
                statusDone.gameObject.SetActive(true);
            }
            else
            {
                paySkipBtn.SetActive(true);
            }

            icon.spriteName = taskInfo.Info.Reward.IconName;
            // Resizes the sprite to match its new atlas image after the name has changed.
            icon.MakePixelPerfect();
            icon.gameObject.SetActive(true);
        }
    }
}
