/*
 * Runs a timed state machine that refreshes the leaderboard top-1 data once the game's launch time
 * has moved past the saved stamp. Activate(true) enters PreIdle, Update times the waiting states
 * (PreIdle 3 s, Idle 10 s, Updating 20 s, Finish 5 s), and Enter does each state's work. When the
 * request succeeds, the stamp is stored and every action in _top1UpdateActionOnMainMap runs if the
 * game is on the home screen. When it fails, the stored top-1 data is reloaded and Idle retries.
 * Both outcomes save, and Terminate deactivates the object.
 */
using System;
using System.Collections.Generic;
using Assets.Plugins.GlobalUtility.Online;
using Assets.Plugins.GlobalUtility.Online.OnlineResult;
using CodeStage.AntiCheat;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts._SharedData
{
    public class GetTop1Data : IData
    {
        /// <summary>
        /// Declaration order matters because InsertTop1UpDateAction compares with &gt;= Finish, so
        /// Finish and Terminate must stay last.
        /// </summary>
        public enum State
        {
            None,
            Idle,       // open main map
            PreIdle,
            Verify,
            Updating,
            Finish,
            Terminate
        }

        private string _currentLaunchTime;
        private string _savedTimeStamp;
        private State _state;
        /// <summary>
        /// Callbacks are keyed by level index, one per key, and a later registration replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<int, Action> _top1UpdateActionOnMainMap = new Dictionary<int, Action>();
        private float _timer;

        /// <summary>
        /// Unity calls this first, so the component stays inactive in state None until
        /// Activate(true).
        /// </summary>
        private void Awake()
        {
            Activate(false);
        }

        public void Activate(bool active)
        {
            gameObject.SetActive(active);
            Enter(active ? State.PreIdle : State.None);
        }

        /// <summary>
        /// An existing key is always replaced, even after the refresh has finished, but a new key
        /// is added only before Finish, so late registrations for new levels are dropped.
        /// </summary>
        public void InsertTop1UpDateAction(int levelIndex, Action update)
        {
            if (_top1UpdateActionOnMainMap.ContainsKey(levelIndex))
            {
                _top1UpdateActionOnMainMap[levelIndex] = update;
                return;
            }
            if (_state >= State.Finish)
            {
                return;
            }

            _top1UpdateActionOnMainMap[levelIndex] = update;
        }

        /// <summary>
        /// Sets the state, restarts the timer and runs the entry work. Verify and Terminate act at
        /// once, Updating starts the request, and the remaining states only wait for Update.
        /// </summary>
        private void Enter(State state)
        {
            _state = state;
            _timer = 0f;
            if (_state == State.Verify)
            {
                _currentLaunchTime = GameConfiguration.GetGameSaveInfo(false).LaunchTime;
                _savedTimeStamp = DataDictionary.Instance.TimeStampOfGetLeaderboardTop1Data.ToString();
                // Updates only when the launch time is ordinally greater both in full and in its
                // first six characters; a saved stamp shorter than six characters is compared
                // whole. Example: launch "1234567" against saved "1234560" passes the first test
                // but ties on "123456", so the machine terminates.
                if (string.CompareOrdinal(_currentLaunchTime, _savedTimeStamp) > 0 && string.CompareOrdinal(_currentLaunchTime.Substring(0, 6), _savedTimeStamp.Substring(0, _savedTimeStamp.Length < 6 ? _savedTimeStamp.Length : 6)) > 0)
                {
                    Enter(State.Updating);
                }
                else
                {
                    Enter(State.Terminate);
                }
            }
            else if (_state == State.Updating)
            {
                // The callback moves to the next state itself, and if no result arrives, Update
                // falls back to Idle after 20 s.
                OnlineHelper.Instance.GetTop1Data(result =>
                    {
                        if (result == Result.Success)
                        {
                            DataDictionary.Instance.TimeStampOfGetLeaderboardTop1Data = _currentLaunchTime.ToString();
                            //这里要确保curState是UI显示home界面的，若是没退到home界面则不要更新
                            //若是点击进入homePVP的界面，curState为state_pvp_enter 而不为state_home
                            if (DataDictionary.Instance.GameState == DataDictionary.GlobleGameState.STATE_HOME ||
                                DataDictionary.Instance.GameState == DataDictionary.GlobleGameState.STATE_HOME_NOT_VISIBLE)
                            {
                                foreach (var i in _top1UpdateActionOnMainMap)
                                {
                                    i.Value();
                                }
                            }
                            Enter(State.Finish);
                        }
                        else
                        {
                            // On failure the in-memory top-1 data is rebuilt from the copy kept
                            // under the LeaderboardTop1Data key, and Idle retries after 10 s.
                            SaveAndLoad.ConvertJsonToDictionary(PlayerPrefsObscured.GetString("LeaderboardTop1Data", string.Empty), ref DataDictionary.Instance.LeaderboardTop1Data);
                            Enter(State.Idle);
                        }
                        // Runs after either outcome, so the new stamp or the reloaded data is
                        // saved.
                        SaveAndLoad.DoSave();
                    });
            }
            else if (_state == State.Terminate)
            {
                // Deactivating the object stops Update, so nothing advances until Activate(true)
                // is called again.
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Only the four waiting states tick the timer, and each threshold hands control back to
        /// Enter.
        /// </summary>
        private void Update()
        {
            if (_state == State.PreIdle)
            {
                //3s内都没有去UI层回调的话，此时认为本次请求失败，3s后再请求
                _timer += Time.deltaTime;
                if (_timer > 3f)
                {
                    Enter(State.Verify);
                }
            }
            if (_state == State.Idle)
            {
                _timer += Time.deltaTime;
                if (_timer > 10f)
                {
                    Enter(State.Verify);
                }
            }
            if (_state == State.Updating)
            {
                _timer += Time.deltaTime;
                if (_timer > 20f)
                {
                    Enter(State.Idle);
                }
            }
            if (_state == State.Finish)
            {
                _timer += Time.deltaTime;
                if (_timer > 5f)
                {
                    Enter(State.Terminate);
                }
            }
        }
    }
}
