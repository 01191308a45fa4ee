/*
 * Shows up to three current missions as progress bars on the pause menu. When the object starts,
 * the mission list is read from the task manager. Each of the first three entries goes to the bar
 * with the same index, and bars without an entry are hidden. Missions after the third are not
 * shown.
 */
using Assets.Scripts._SharedData.MissionSystem;
using UnityEngine;
namespace Assets
{
    public class PauseMenuMissionScript : MonoBehaviour
    {
        public NGUIRichProcessBar MissionBar1;
        public NGUIRichProcessBar MissionBar2;
        public NGUIRichProcessBar MissionBar3;
        /// <summary>
        /// Fills the bars once on start, so a menu kept alive only shows fresh data if LoadData is
        /// called again.
        /// </summary>
        void Start()
        {
            LoadData();
        }

        /// <summary>
        /// Maps index 0, 1 or 2 to the matching bar. A null task, or one without Info, hides that
        /// bar; otherwise the bar is shown with its current progress.
        /// </summary>
        private void SetBarProgress(int barID, TaskDecomposer currentTaskInfo)
        {
            NGUIRichProcessBar missionBar = null;

            switch (barID)
            {
                case 0: { missionBar = MissionBar1; break; }
                case 1: { missionBar = MissionBar2; break; }
                case 2: { missionBar = MissionBar3; break; }
            }

            if (missionBar == null)
            {
                return; // 防止错误
            }

            if (currentTaskInfo != null && currentTaskInfo.Info != null)
            {
                // The bar is initialised before it is activated and given its progress.
                missionBar.Init();
                missionBar.gameObject.SetActive(true);
                int currentProgress = currentTaskInfo.CurrentProgress();
                int max = currentTaskInfo.Info.ThresholdValueForFinish;
                // Scopes below Single show only done or not done. For example, progress 3 of 5
                // becomes 0 of 1, and 5 of 5 becomes 1 of 1.
                if (currentTaskInfo.Info.TaskScope < TaskScope.Single)
                {
                    currentProgress = (currentProgress == max) ? 1 : 0;
                    max = 1;
                }

                missionBar.SetProgress(currentProgress, max, currentTaskInfo.Info.Reward.Description);
            }
            else
            {
                missionBar.gameObject.SetActive(false);
            }
        }

        public void LoadData()
        {
            var todoList = TaskMng.Instance.GetCurrentTasks(true);
            // When there are no tasks, all three bars are hidden directly, because SetBarProgress
            // is never reached.
            if (todoList == null || todoList.Count == 0)
            {
                MissionBar1.gameObject.SetActive(false);
                MissionBar2.gameObject.SetActive(false);
                MissionBar3.gameObject.SetActive(false);

                return;
            }

            // The count checks turn missing entries into null, which hides that bar. Two tasks,
            // for example, show bars one and two and hide bar three.
            SetBarProgress(0, (todoList.Count >= 1) ? todoList[0] : null);
            SetBarProgress(1, (todoList.Count >= 2) ? todoList[1] : null);
            SetBarProgress(2, (todoList.Count >= 3) ? todoList[2] : null);
        }
    }
}
