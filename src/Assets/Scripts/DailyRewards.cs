/*
 * Shows a daily reward calendar of seven day slots with a second, VIP row beneath it, and claims
 * the current day's reward through an online call. Show reads the reward index, bails out through
 * the end action when there is nothing to claim or no network, then trims the slot lists, creates
 * a message box and fills both rows from SharedDataBase. The get-reward click locks itself, waits
 * for the server, applies the normal and (for VIP players) VIP rewards, saves and swaps the button
 * for NextStep. The after-reward click, or a failed request, runs the end action stored by Show,
 * while Update keeps the VIP row tint current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Globalization;
using Assets.Plugins.GlobalUtility.Online;

namespace Assets.Scripts
{
    /// <summary>
    /// One day slot of the normal row: EnableDefaultDailyUI shows Background on the day being
    /// claimed, YesHint on earlier days of the block, and writes the icon, count and day label.
    /// </summary>
    [Serializable]
    public class DailyRewardsUIElement
    {
        public GameObject Background;
        public UISprite DayIcon;
        public UILabel LittleAnchorCount;

        public GameObject YesHint;
        public UILabel IndexLabel;
    }
    /// <summary>
    /// One day slot of the VIP row, filled the same way but without a day label.
    /// </summary>
    [Serializable]
    public class VipDailyRewardsUIElement
    {
        public GameObject Background;
        public UISprite DayIcon;
        public UILabel LittleAnchorCount;

        public GameObject YesHint;
    }
    /// <summary>
    /// External UI element set for singlton perfab.
    /// </summary>
    [Serializable]
    public class DynamicScaleElement
    {
        public GameObject ExtraUIElement1;
        public GameObject ExtraUIElement2;
        public GameObject ExtraUIElement3;
    }

    public class DailyRewardsScript : MonoBehaviour
    {
        /// <summary>
        /// Slots per row and the size of one reward block; reward indices map to a slot by modulo
        /// and to a block start by rounding down to a multiple of this.
        /// </summary>
        public int MinRewardUICount { get { return 7;  } }

        public List<DailyRewardsUIElement> DailyRewardsList;
        public List<VipDailyRewardsUIElement> VipDailyRewardsList;
        public GameObject GetRewardButton;
        public GameObject NextStep;
        public GameObject TextHint;
        public FxInstanceLoader vfxUpgrade;
        public GameObject MessageBoxObject;
        public GameObject NextHint;
        //  VIP
        public GameObject vipRootObject;

        public DynamicScaleElement ExtraUI;
        private void Awake()
        {
            // Narrower screens than 3:2 get their extra elements shrunk and shifted; e.g. 1024x768
            // is 1.333, so the scale is 1.333 / 1.5 ≈ 0.889.
            if ((((float)Screen.width) / (float)(Screen.height)) < 1.5f)
            {
                float scaleCount =((float)(Screen.width)/ (float)(Screen.height))  / 1.5f;
                
                // Shifts by half the width missing compared with a 3:2 screen, in 960-unit space;
                // for 1024x768, (1152 - 1024) / 2304 * 960 ≈ 53.3.
                ExtraUI.ExtraUIElement1.transform.localPosition = new Vector3(((float)(Screen.height) * 1.5f - (float)Screen.width) / (2 * ((float)(Screen.height) * 1.5f)) * 960, 0f,0f);
                ExtraUI.ExtraUIElement2.transform.localScale = Vector3.one * scaleCount;
                ExtraUI.ExtraUIElement3.transform.localScale = Vector3.one * scaleCount;
            }
        }

        private MessageBox _messageBox;
        private Action _finishDailyReward;
        private void OnClickGetReward()
        {
            // The flag stays set after a successful claim, so the reward can be requested once per
            // Show; only the network-failure path clears it to allow a retry.
            if (_clickedGetReward) return;
            _clickedGetReward = true;

            _messageBox.EnableWaitingBox();

            // Online check!
            OnlineHelper.Instance.GetRewardOfDailyReward((result) =>
            {
                _messageBox.Close();

                if (result == OnlineResult.Result.Success)
                {
                    ShowVfxBuyUpgrade();

                    // Reward data is indexed by the full day index while the UI slot uses the
                    // index modulo 7; e.g. index 9 applies Rewards[9] and ticks slot 2.
                    Utility.ApplyReward.Apply((int)SharedDataBase.Instance.dailyRewards.Rewards[_innerRewardIndex].RewardType, SharedDataBase.Instance.dailyRewards.Rewards[_innerRewardIndex].Count);
                    DailyRewardsList[_innerRewardIndex % MinRewardUICount].YesHint.SetActive(true);

                    // VIP players also receive the matching VipRewards entry, so VipRewards must
                    // be at least as long as Rewards.
                    if (DataDictionary.Instance.IsVip(1)) // VIP
                    {
                        // Apply Vip reward
                        Utility.ApplyReward.Apply((int)SharedDataBase.Instance.dailyRewards.VipRewards[_innerRewardIndex].RewardType, SharedDataBase.Instance.dailyRewards.VipRewards[_innerRewardIndex].Count);
                        VipDailyRewardsList[_innerRewardIndex % MinRewardUICount].YesHint.SetActive(true);
                    }

                    SaveAndLoad.DoSave();

                    GetRewardButton.SetActive(false);
                    NextStep.SetActive(true);
                }
                else if (result == OnlineResult.Result.TimeOut || result == OnlineResult.Result.NetworkError || result == OnlineResult.Result.NoInternetConnection)
                {
                    // Timeouts and connection errors offer a retry, whose callback re-arms the
                    // click guard, or an exit that runs the end action.
                    _messageBox.ShowOnlineTimeOut(() =>
                        {
                            _clickedGetReward = false;
                        }, () =>
                        {
                            if (_finishDailyReward != null) _finishDailyReward();
                        });
                    _messageBox.EnableDefaultCollision = true;
                }
                else
                {
                    // Any other result cannot be retried and only leads to the end action.
                    _messageBox.ShowOnlineDataError(() =>
                    {
                        if (_finishDailyReward != null) _finishDailyReward();
                    });
                    _messageBox.EnableDefaultCollision = true;
                }
            });
        }
        /// <summary>
        /// Bound to the NextStep button shown after a successful claim; finishes the flow through
        /// the action given to Show.
        /// </summary>
        private void OnClickAfterReward()
        {
            if (_finishDailyReward != null) _finishDailyReward();
        }

        /// <summary>
        /// Guards against sending a second claim while one is pending or after it has succeeded.
        /// </summary>
        private bool _clickedGetReward;
        /// <summary>
        /// Day index read from DataDictionary in Show; -1 means there is nothing to claim.
        /// </summary>
        private int _innerRewardIndex;
        /// <summary>
        /// Rebuilds the normal row for the seven-day block that contains the given index.
        /// </summary>
        private void EnableDefaultDailyUI(uint enabledIndex)
        {
            var tempDailyRewards = SharedDataBase.Instance.dailyRewards.Rewards;
            // Integer division rounds down to the block start; e.g. index 9 gives 9 / 7 * 7 = 7,
            // so the slots show days 7 to 13, with 7 and 8 ticked, 9 highlighted and 10 to 13
            // plain.
            var tempBatchIndex = (int)enabledIndex / MinRewardUICount * MinRewardUICount;

            foreach (var dailyRewardsUIElement in DailyRewardsList)
            {
                if (tempBatchIndex == enabledIndex)
                {
                    dailyRewardsUIElement.Background.SetActive(true);
                    dailyRewardsUIElement.YesHint.SetActive(false);
                    // The hint text follows the highlighted slot by taking the position of its
                    // background's parent.
                    TextHint.transform.localPosition = dailyRewardsUIElement.Background.transform.parent.localPosition;
                }
                if (tempBatchIndex < enabledIndex)
                {
                    dailyRewardsUIElement.Background.SetActive(false);
                    dailyRewardsUIElement.YesHint.SetActive(true);
                }
                if (tempBatchIndex > enabledIndex)
                {
                    dailyRewardsUIElement.Background.SetActive(false);
                    dailyRewardsUIElement.YesHint.SetActive(false);
                }

                // Rewards must hold an entry for every index up to the end of the current block,
                // or this lookup fails.
                dailyRewardsUIElement.DayIcon.spriteName = tempDailyRewards[tempBatchIndex].IconName;
                dailyRewardsUIElement.DayIcon.transform.localScale = new Vector3(100, 100, 1);
                dailyRewardsUIElement.LittleAnchorCount.text = tempDailyRewards[tempBatchIndex].Count.ToString(CultureInfo.InvariantCulture);
                // Day labels are one-based, so block start 7 shows as day 8.
                dailyRewardsUIElement.IndexLabel.text = GameLocalization.instance.CheckSpecialSymbol("LOC_UI_DAILY_DAYX_TEXT", new List<string> { (tempBatchIndex + 1).ToString(CultureInfo.InvariantCulture) });
                

                ++tempBatchIndex;
            }

            // On the last day of a block, e.g. index 6 or 13, the "Tomorrow" part of the hint is
            // hidden since the next reward starts a new block.
            if ((enabledIndex + 1) % MinRewardUICount == 0)
            {
                TextHint.transform.FindChild("Tomorrow").gameObject.SetActive(false);
            }

        }
        /// <summary>
        /// Same block layout as the normal row, but past days are ticked only for VIP players, and
        /// there is no hint or day label.
        /// </summary>
        private void EnableVipDailyUI(uint enabledIndex)
        {
            var vip = DataDictionary.Instance.IsVip(1);
            var tempDailyRewards = SharedDataBase.Instance.dailyRewards.VipRewards;
            var tempBatchIndex = (int)enabledIndex / MinRewardUICount * MinRewardUICount;

            foreach (var dailyRewardsUIElement in VipDailyRewardsList)
            {
                if (tempBatchIndex == enabledIndex)
                {
                    dailyRewardsUIElement.Background.SetActive(true);
                    dailyRewardsUIElement.YesHint.SetActive(false);
                }
                if (tempBatchIndex < enabledIndex)
                {
                    dailyRewardsUIElement.Background.SetActive(false);
                    dailyRewardsUIElement.YesHint.SetActive(vip);
                }
                if (tempBatchIndex > enabledIndex)
                {
                    dailyRewardsUIElement.Background.SetActive(false);
                    dailyRewardsUIElement.YesHint.SetActive(false);
                }

                dailyRewardsUIElement.DayIcon.spriteName = tempDailyRewards[tempBatchIndex].IconName;
                dailyRewardsUIElement.DayIcon.transform.localScale = new Vector3(100, 100, 1);
                dailyRewardsUIElement.LittleAnchorCount.text = tempDailyRewards[tempBatchIndex].Count.ToString(CultureInfo.InvariantCulture);


                ++tempBatchIndex;
            }

            UpdateVipWidgets();
        }
        /// <summary>
        /// Tints everything under the VIP root, inactive children included: full color for VIP
        /// players, dark grey otherwise.
        /// </summary>
        private void UpdateVipWidgets()
        {
            var vip = DataDictionary.Instance.IsVip(1);
            // VIP
            // change color here
            var uiWidgets = vipRootObject.GetComponentsInChildren<UIWidget>(true);
            foreach (var uiWidget in uiWidgets)
            {
                if (uiWidget)
                {
                    uiWidget.color = vip ? Color.white : new Color(0.3f, 0.3f, 0.3f, 1f);
                }
            }
            // Runs after the widget pass, so each label found here ends with the label color
            // rather than the widget tint.
            var uiLabels = vipRootObject.GetComponentsInChildren<UILabel>(true);
            foreach (var label in uiLabels)
            {
                if (label)
                {
                    label.color = vip ? new Color(71f / 255f, 52 / 255f, 0f / 255f, 1f) : new Color(0.3f, 0.3f, 0.3f, 1f);
                }
            }
        }
        /// <summary>
        /// Places the upgrade effect at the pointer by converting pixel coordinates into centered
        /// UI units 640 high and 960 wide, or 640 times the aspect ratio when the custom anchor
        /// mode is on.
        /// </summary>
        private void ShowVfxBuyUpgrade()
        {
            if (vfxUpgrade)
            {
                vfxUpgrade.FxActive = true;
                float screenWidth = GameConfiguration.UseCustomAnchorInNgui ? 640f * Screen.width / Screen.height : 960f;
                float screenHeight = 640f;
                Vector2 mousePosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
                // E.g. with the custom anchor mode on a 1136x640 screen, a pointer at (1136, 640)
                // maps to 1 * 1136 - 568 = 568 and 640 - 320 = 320.
                mousePosition.x = mousePosition.x / Screen.width * screenWidth - screenWidth / 2;
                mousePosition.y = mousePosition.y / Screen.height * screenHeight - screenHeight / 2;
                vfxUpgrade.transform.localPosition = new Vector3(mousePosition.x, mousePosition.y, vfxUpgrade.transform.localPosition.z);
            }
        }

        /// <summary>
        /// Resets the panel before each Show; lists longer than seven are cut, shorter ones only
        /// log an error.
        /// </summary>
        private void InitCheck()
        {
            if (DailyRewardsList.Count > MinRewardUICount)
                DailyRewardsList.RemoveRange(MinRewardUICount, DailyRewardsList.Count - MinRewardUICount);
            else if (DailyRewardsList.Count < MinRewardUICount)
                Debug.LogError("Dailyreward count should be " + MinRewardUICount);

            if (VipDailyRewardsList.Count > MinRewardUICount)
                VipDailyRewardsList.RemoveRange(MinRewardUICount, VipDailyRewardsList.Count - MinRewardUICount);
            else if (VipDailyRewardsList.Count < MinRewardUICount)
                Debug.LogError("Vip Dailyreward count should be " + MinRewardUICount);

            GetRewardButton.SetActive(true);
            NextStep.SetActive(false);

            if (vfxUpgrade)
            {
                vfxUpgrade.FxActive = false;
            }

            // From the second block onward, the next-block hint is hidden.
            if (_innerRewardIndex >= MinRewardUICount)
                NextHint.SetActive(false);
        }

        // Use for daily reward and any one after note check.
        // if return false ,the caller need to do plr action immediately.
        public bool Show(Action endAction)
        {
            // A -1 index or no network skips the panel entirely: the end action runs at once and
            // false tells the caller it has already been called.
            _innerRewardIndex = (int)DataDictionary.Instance.DailyRewardRewardIndex;
            if (_innerRewardIndex == -1 || Application.internetReachability == NetworkReachability.NotReachable)
            {
                endAction();
                return false;
            }

            InitCheck();

            // A fresh message box is created on each successful Show under this panel's parent,
            // placed in front at z -1000.
            _messageBox = MessageBox.Instantiate(MessageBoxObject, transform.parent, 1f, new Vector3(0f, 0f, -1000f));

            _finishDailyReward = endAction;

            EnableDefaultDailyUI((uint)_innerRewardIndex);
            EnableVipDailyUI((uint)_innerRewardIndex);

            gameObject.SetActive(true);

            return true;
        }

        /// <summary>
        /// Re-tints the VIP row every 30th frame so a change in VIP status shows while the panel is
        /// open.
        /// </summary>
        void Update()
        {
            if (Time.frameCount % 30 == 0)
            {
                UpdateVipWidgets();
            }
        }
    }
}
