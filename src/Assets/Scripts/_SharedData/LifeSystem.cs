/*
 * Tracks the life counts stored in DataDictionary and refills them over time while the component
 * is active. Each frame UpdateLife counts the seconds since LifeSystemTimeStamp, measured from a
 * fixed UTC epoch, and adds one life per elapsed recovery interval. The interval starts at 7
 * minutes and grows by 7 per life, up to 35. It then writes the countdown to LifeSystemLeftSeconds
 * and refills lives when the stamp falls on a different UTC day. LoseLife starts the clock when
 * the count drops from full, ToString turns the counts into a label, and the separate online state
 * only records a server pull result.
 */
using System;
using Assets.Plugins.GlobalUtility.Online;
using Assets.Plugins.GlobalUtility.Online.OnlineResult;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts._SharedData
{
    public class LifeSystem : IData
    {
        /// <summary>
        /// Recovery intervals in seconds: 420 for the first life, with the growing interval capped
        /// at 2100.
        /// </summary>
        private const int minRecoverTime = 7 * 60;

        private const int maxRecoverTime = 35 * 60;

        public int PriceForRecoverAtOnce = 6;
        /// <summary>
        /// Reset to None on every Enter, so only the result of the current SyncWithServer pull is
        /// seen.
        /// </summary>
        private Result _onlineInnerResult;

        private OnlineInnerState _onlineInnerState;
        private float _timer;
        private float _syncTimer;

        /// <summary>
        /// 通过时间戳计算距离下一条生命的恢复时间
        /// </summary>
        private int curRecoverTime;

        /// <summary>
        /// Only SyncWithServer does work, starting a pull whose callback stores the result; the
        /// other states just reset the timer and the result.
        /// </summary>
        private void Enter(OnlineInnerState onlineInnerState)
        {
            _onlineInnerState = onlineInnerState;
            _timer = 0;
            _onlineInnerResult = Result.None;
            switch (onlineInnerState)
            {
                case OnlineInnerState.None:
                    break;
                case OnlineInnerState.BeginCheck:
                    break;
                case OnlineInnerState.NoNet:
                    break;
                case OnlineInnerState.SyncWithServer:
                    OnlineHelper.Instance.PullLifeSystemInfo(result => _onlineInnerResult = result);
                    break;
            }
        }

        /// <summary>
        /// Starts hidden and offline with the shortest interval; the interval is kept only in
        /// memory, so each load restarts it at 7 minutes.
        /// </summary>
        private void Awake()
        {
            Enter(OnlineInnerState.None);
            gameObject.SetActive(false);
            curRecoverTime = minRecoverTime;
        }

        /// <summary>
        /// Refill is checked only while the object is active, but because it works from the stored
        /// stamp, time spent inactive is caught up on the next frame.
        /// </summary>
        private void Update()
        {
            UpdateLife();
        }

        public override string ToString()
        {
            // Lives above the maximum show as a bonus count. Example: 7 lives with a maximum of 5
            // give "+2".
            if (DataDictionary.Instance.LifeSystemLeftLives > DataDictionary.Instance.LifeSystemMaxValue)
            {
                return "+" +
                       (DataDictionary.Instance.LifeSystemLeftLives - (int) DataDictionary.Instance.LifeSystemMaxValue);
            }
            if (DataDictionary.Instance.LifeSystemLeftLives == DataDictionary.Instance.LifeSystemMaxValue)
            {
                // Returns a localization key, not display text.
                return "LOC_UI_LIFE_FULL_TEXT";
            }
            // Otherwise the countdown is shown as mm:ss. Example: 125 seconds give "02:05".
            var sec = (int) DataDictionary.Instance.LifeSystemLeftSeconds%60;
            var min = (int) DataDictionary.Instance.LifeSystemLeftSeconds/60;
            return string.Format("{0:D2}:{1:D2}", min, sec);
        }

        /// <summary>
        /// Caps bonus lives at the maximum; a negative count makes Convert.ToUInt32 throw
        /// OverflowException.
        /// </summary>
        public uint GetCurrentLives()
        {
            return
                Convert.ToUInt32((int)
                                 (DataDictionary.Instance.LifeSystemLeftLives >
                                  DataDictionary.Instance.LifeSystemMaxValue
                                      ? DataDictionary.Instance.LifeSystemMaxValue
                                      : DataDictionary.Instance.LifeSystemLeftLives));
        }

        /// <summary>
        /// The uncapped count, including bonus lives.
        /// </summary>
        public uint GetCurrentLivesReal()
        {
            return Convert.ToUInt32((int) DataDictionary.Instance.LifeSystemLeftLives);
        }

        public bool IsRecovering()
        {
            return DataDictionary.Instance.LifeSystemLeftSeconds != -1;
        }

        /// <summary>
        /// Activating moves from None to BeginCheck only, so a repeat call keeps the current online
        /// state; deactivating always returns to None.
        /// </summary>
        public void Activate(bool active)
        {
            if (active)
            {
                gameObject.SetActive(true);
                if (_onlineInnerState == OnlineInnerState.None)
                {
                    Enter(OnlineInnerState.BeginCheck);
                }
            }
            else
            {
                gameObject.SetActive(false);
                Enter(OnlineInnerState.None);
            }
        }

        /// <summary>
        /// 获得当前时间相对于2013年12月1日UTC 0:00AM的秒数
        /// </summary>
        /// <returns></returns>
        private int GetTimeStamp()
        {
            // Whole seconds since the fixed UTC epoch, truncated to int, on the same scale as
            // LifeSystemTimeStamp.
            var ts = DateTime.UtcNow.Subtract(new DateTime(2013, 12, 1, 0, 0, 0, DateTimeKind.Utc));
            return (int)ts.TotalSeconds;
        }

        /// <summary>
        /// 判定一个时间戳距离2013年12月1日UTC 0:00AM的秒数是不是今天的时间戳
        /// </summary>
        /// <param name="second"></param>
        /// <returns></returns>
        private bool IsToday(int second)
        {
            // Compares UTC calendar dates, so the day changes at midnight UTC, not local midnight.
            var date = new DateTime(2013, 12, 1, 0, 0, 0, DateTimeKind.Utc);
            var addSpan = TimeSpan.FromSeconds(second);
            date = date.Add(addSpan);
            var today = DateTime.UtcNow;
            if(date.Year == today.Year && date.Month == today.Month && date.Day == today.Day)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Only dropping from an exactly full count stamps the current time, which starts the first
        /// interval. Below the maximum the running stamp is kept, so recovery already in progress
        /// continues, and losing a bonus life above the maximum sets no stamp. Example: with a
        /// maximum of 5, lives go from 5 to 4 and the clock starts now.
        /// </summary>
        public void LoseLife()
        {
            if(DataDictionary.Instance.LifeSystemLeftLives == DataDictionary.Instance.LifeSystemMaxValue)
                DataDictionary.Instance.LifeSystemTimeStamp = GetTimeStamp();
            DataDictionary.Instance.LifeSystemLeftLives = DataDictionary.Instance.LifeSystemLeftLives - 1;
            
        }

        /// <summary>
        /// Has no upper bound, so lives can exceed the maximum, and ToString then shows them as a
        /// bonus.
        /// </summary>
        public void AddOneLife()
        {
            DataDictionary.Instance.LifeSystemLeftLives = DataDictionary.Instance.LifeSystemLeftLives + 1;
        }

        private void UpdateLife()
        {
            // Bonus lives count as full, so no countdown runs when lives meet or exceed the
            // maximum.
            if (!IsLifeFull())
            {    
                var curSecond = GetTimeStamp();
                var lastSeconds = (int)DataDictionary.Instance.LifeSystemTimeStamp;
                var subSec = curSecond - lastSeconds;
                // A stamp in the future counts as no elapsed time.
                subSec = subSec < 0 ? 0 : subSec;
                // Catches up on all elapsed intervals. Example: 20 minutes away starts at 7 and
                // grows to 14, so one life comes back with 13 minutes carried. The stamp advances
                // by each consumed interval, so any leftover past an interval is kept.
                while (subSec > curRecoverTime)
                {
                    subSec -= curRecoverTime;
                    curRecoverTime += minRecoverTime;
                    if(curRecoverTime > maxRecoverTime)
                        curRecoverTime = maxRecoverTime;
                    DataDictionary.Instance.LifeSystemLeftLives = DataDictionary.Instance.LifeSystemLeftLives + 1;
                    DataDictionary.Instance.LifeSystemTimeStamp = curSecond - subSec;
                    if (IsLifeFull())
                    {
                        // Reaching the maximum zeroes the countdown and returns before the daily
                        // check; curRecoverTime keeps its grown value until ResetDaily.
                        DataDictionary.Instance.LifeSystemLeftSeconds = 0;
                        return;
                    }
                }
                // Seconds left in the current interval. Example: an interval of 840 with 300
                // seconds carried gives 540.
                DataDictionary.Instance.LifeSystemLeftSeconds = curRecoverTime - subSec;
            }
            // Reached whenever the loop did not fill the lives, including when lives were already
            // full; a stamp from another UTC day triggers the refill.
            if (!IsToday((int)DataDictionary.Instance.LifeSystemTimeStamp))
                ResetDaily();
        }

        private bool IsLifeFull()
        {
            return DataDictionary.Instance.LifeSystemLeftLives >= DataDictionary.Instance.LifeSystemMaxValue;
        }

        /// <summary>
        /// Raises lives to the maximum while leaving bonus lives untouched, then restores the
        /// 7-minute interval and zeroes the countdown; the stamp is not changed.
        /// </summary>
        private void ResetDaily()
        {
            if (!IsLifeFull())
            {
                DataDictionary.Instance.LifeSystemLeftLives = DataDictionary.Instance.LifeSystemMaxValue;
            }
            curRecoverTime = minRecoverTime;
            DataDictionary.Instance.LifeSystemLeftSeconds = 0;
        }
    }
}
