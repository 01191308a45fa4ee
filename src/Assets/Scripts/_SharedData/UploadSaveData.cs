/*
 * Checks the player's current gems, night progress, finished missions, items, upgrades and device
 * and version info against the copies last uploaded, and sends any that differ to the server
 * through OnlineHelper. Each value is turned into a string (an integer or a JSON array) so it can
 * be compared with the string kept in the save info's UploadedSaveData. A small state machine
 * drives the work: Activate(true) enters Verify, which collects changed values and moves to
 * Updating, or to Idle when offline. A successful upload enters Finish, which records the sent
 * strings and saves. Update times each waiting state and returns to Idle, which verifies again
 * after 30 minutes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Assets.Plugins.GlobalUtility.Online;
using CodeStage.AntiCheat.ObscuredTypes;
using Prime31;
using UnityEngine;

namespace Assets.Scripts._SharedData
{
    public class UploadSaveData : IData
    {
        /// <summary>
        /// Verify and Updating hand on at once inside Enter, while Idle, Updating, Finish and
        /// Terminate are the states whose time Update counts.
        /// </summary>
        private enum State
        {
            None = 0,
            Idle,
            Verify,
            Updating,
            Finish,
            Terminate,
        }

        private State _state;
        /// <summary>
        /// Seconds spent in the current state: Enter resets it to zero, and Update adds deltaTime
        /// only in the states it times.
        /// </summary>
        private float _timer;
        /// <summary>
        /// Values that differ from their last uploaded copy, keyed by the category name; cleared at
        /// each Verify and read back by Finish after a successful upload.
        /// </summary>
        private readonly Dictionary<ObscuredString, ObscuredString> _saveInfoWillBeUploaded = new Dictionary<ObscuredString, ObscuredString>();

        /// <summary>
        /// Verify walks these by integer value from 0 up to MaxCount, and UploadedSaveData is keyed
        /// by the same integers, so reordering or inserting members would pair values with the
        /// wrong stored records; MaxCount is only the loop bound.
        /// </summary>
        public enum SaveDataCategory
        {
            red_gem = 0,
            green_gem,
            night_progress,
            complete_mission,
            item,
            upgrade,
            version_info,
            MaxCount,
        }

        /// <summary>
        /// 30 × 60 = 1800 seconds in Idle before Update starts another Verify.
        /// </summary>
        public float MaxIdleInterval
        {
            get { return 30.0f * 60.0f; }
        }

        private void Awake()
        {
            // Starts hidden in None, and nothing runs until Activate(true) enters Verify.
            Activate(false);
        }

        public void Activate(bool active)
        {
            this.gameObject.SetActive(active);
            Enter(active ? State.Verify : State.None);
        }

        /// <summary>
        /// Enter resets the timer and does the entry work of the new state; some states call Enter
        /// again at once, so one call can pass from Verify through Updating to Terminate in the
        /// same frame.
        /// </summary>
        private void Enter(State state)
        {
            _timer = 0.0f;
            _state = state;

            switch (_state)
            {
                case State.None :
                    break;

                case State.Idle :
                    break;

                case State.Verify :

                    _saveInfoWillBeUploaded.Clear();
                    for (int i = 0; i < (int) SaveDataCategory.MaxCount; i++)
                    {
                        string outValue = string.Empty;
                        // A false result means the category changed since its last upload, and
                        // outValue then holds the current string to send.
                        if (!ValidateSaveData((SaveDataCategory) i, ref outValue))
                        {
                            _saveInfoWillBeUploaded[((SaveDataCategory) i).ToString()] = outValue;
                        }
                    }
                    // With no connection the pending set is kept, and Idle retries Verify after
                    // MaxIdleInterval.
                    Enter(Application.internetReachability == NetworkReachability.NotReachable ? State.Idle : State.Updating);
                    break;

                case State.Updating :

                    if (_saveInfoWillBeUploaded.Count > 0)
                    {
                        // The callback arrives later; meanwhile Update moves Updating to Terminate
                        // once 60 seconds pass.
                        OnlineHelper.Instance.UploadSaveData(_saveInfoWillBeUploaded, result =>
                            {
                                Enter(result == OnlineResult.Result.Success ? State.Finish : State.Terminate);
                            });
                    }
                    else
                    {
                        // Nothing changed, so no request is sent; Terminate still waits 5 seconds
                        // before Idle.
                        Enter(State.Terminate);
                    }
                    
                    break;

                case State.Finish :

                    // Storing the sent values as the new uploaded copies makes the next Verify
                    // treat them as unchanged, and DoSave persists that record.
                    var saveInfo = GameConfiguration.GetGameSaveInfo(false);
                    foreach(var pair in _saveInfoWillBeUploaded)
                    {
                        SaveDataCategory category;
                        try
                        {
                            // Keys come from SaveDataCategory.ToString() in Verify, so parsing
                            // gives back the same member; a key that fails to parse is skipped.
                            category = (SaveDataCategory) Enum.Parse(typeof (SaveDataCategory), pair.Key);
                        }
                        catch (Exception)
                        {
                            continue;
                        }
                        saveInfo.UploadedSaveData[(int) category] = pair.Value;
                    }
                    global::SaveAndLoad.DoSave();

                    break;

                case State.Terminate :
                    break;
            }
        }

        /// <summary>
        /// Returns true when no upload is needed. With a stored copy the strings must match
        /// exactly; with none, only the empty JSON list "[]" passes, so a count such as red_gem "0"
        /// is uploaded the first time.
        /// </summary>
        private bool ValidateSaveData(SaveDataCategory category, ref string outValue)
        {
            var saveInfo = GameConfiguration.GetGameSaveInfo(false);
            ObscuredString uploadValue;
            bool passed = true;
            if (saveInfo.UploadedSaveData.TryGetValue((int) category, out uploadValue))
            {
                outValue = CurrentValue(category);
                passed = outValue == (string) uploadValue;
            }
            else
            {
                outValue = CurrentValue(category);
                if (outValue != "[]")
                {
                    passed = false;
                }
            }

            return passed;
        }

        private string CurrentValue(SaveDataCategory category)
        {
            switch (category)
            {
                case SaveDataCategory.complete_mission :
                    return Json.encode(DataDictionary.Instance.FinishedMissionID).Trim();

                case SaveDataCategory.green_gem :
                    // Counts are cast to int and written with the invariant culture so the text
                    // matches the stored copy whatever the device locale.
                    return ((int) DataDictionary.Instance.GreenGem).ToString(CultureInfo.InvariantCulture).Trim();

                case SaveDataCategory.item :
                    // Each dictionary entry becomes a two-int list [key, value], giving a JSON
                    // array of pairs; list is declared in this section and reused by the upgrade
                    // section because switch sections share one scope.
                    var list = DataDictionary.Instance.ConsumeItemInfo.Select(keyValuePair => new List<int> { keyValuePair.Key, keyValuePair.Value }).Cast<object>().ToList();
                    return Json.encode(list).Trim();

                case SaveDataCategory.night_progress :
                    return ((int) DataDictionary.Instance.GlobleLevelProgress).ToString(CultureInfo.InvariantCulture).Trim();

                case SaveDataCategory.red_gem :
                    return ((int) DataDictionary.Instance.RedGem).ToString(CultureInfo.InvariantCulture).Trim();

                case SaveDataCategory.upgrade :
                    list = DataDictionary.Instance.AbilityItemInfo.Select(keyValuePair => new List<int> { keyValuePair.Key, keyValuePair.Value }).Cast<object>().ToList();
                    return Json.encode(list).Trim();

                case SaveDataCategory.version_info :
                    var outValue = Json.encode(new List<object>
                    {
                        // model properties
                        SystemInfo.deviceModel,
                        // os type
                        1, 
                        // device properties
                        SystemInfo.operatingSystem,
                        // version data
                        XmlWrapper.ApplicationVersion,
                    });
                    return outValue.Trim();

                default :
                    return string.Empty;
            }
        }

        /// <summary>
        /// Idle goes to Verify after 1800 s, Updating to Terminate after 60 s, and Finish or
        /// Terminate to Idle after 5 s; None and Verify are left alone.
        /// </summary>
        private void Update()
        {
            if (_state == State.Idle)
            {
                _timer += Time.deltaTime;
                if (_timer > MaxIdleInterval)
                {
                    Enter(State.Verify);
                }
            }

            if (_state == State.Updating)
            {
                _timer += Time.deltaTime;
                if (_timer > 60.0f)
                {
                    Enter(State.Terminate);
                }
            }

            if (_state == State.Terminate || _state == State.Finish)
            {
                _timer += Time.deltaTime;
                if (_timer > 5.0f)
                {
                    Enter(State.Idle);
                }
            }
        }
    }
}
