/*
 * Shows a small in-game debris counter that slides in, stays for two seconds and slides out again.
 * Start reads the maximum from the first Debris entry of the special parameters, and a maximum of
 * -1 switches the whole object off. OnShow starts the sequence, and Enter plus Update step through
 * show, idle and leave states, each timed by a timer that Enter resets.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Scripts;
using UnityEngine;
using static Assets.Scripts._SharedData.SpecialParamData;
using System.Globalization;

namespace Assets.Scripts
{
    public class DebrisUIInGameScript : MonoBehaviour 
    {
        private enum State
        {
            None,
            OnShow,
            OnIdle,
            OnLeave,
        }

        /// <summary>
        /// Set in Awake, so it refers to the most recently awakened instance.
        /// </summary>
        public static DebrisUIInGameScript Instance;

        public GameObject CoreElement;
        public UILabel CurrentCount;
        public UILabel MaxCount;

        /// <summary>
        /// Maximum from the special parameters; stays 0 when there is no Debris entry or Param1
        /// fails to convert, and -1 disables the counter.
        /// </summary>
        private ObscuredInt _maxDebrisNumber;
        private State _state;
        private float _timer;
        private void Awake()
        {
            Instance = this;
            Enter(State.None);
        }

        // Use this for initialization
        void Start()
        {
            foreach (var paramStruct in SharedDataBase.Instance.SpecialParam.Data.Where(paramStruct => paramStruct.InnerType == ParamType.Debris))
            {
                try
                {
                    _maxDebrisNumber = Convert.ToInt32(paramStruct.Param1);
                }
                catch
                {
                    _maxDebrisNumber = 0;
                }
                // Only the first Debris entry is used.
                break;
            }

            if (_maxDebrisNumber == -1)
            {
                gameObject.SetActive(false);
            }
            else
            {
                CurrentCount.text = ((int)DataDictionary.Instance.DebrisNumber).ToString(CultureInfo.InvariantCulture);
                MaxCount.text = ((int)_maxDebrisNumber).ToString(CultureInfo.InvariantCulture);
            }
        }

        public void OnShow()
        {
            // Nothing is shown when the counter is disabled, even if Start has already turned the
            // object off.
            if (_maxDebrisNumber == -1)
            {
                return;
            }

            Enter(State.OnShow);
        }
        /// <summary>
        /// Each state change restarts the timer, so every phase is timed from its own start.
        /// </summary>
        private void Enter(State state)
        {
            _timer = 0;
            _state = state;

            switch (state)
            {
                case State.None:
                    CoreElement.SetActive(false);
                    break;
                case State.OnShow:
                    CoreElement.SetActive(true);
                    PlayInAnim();
                    break;
                case State.OnIdle:
                    // The current count is refreshed once, when the counter has finished sliding
                    // in.
                    CurrentCount.text = ((int)DataDictionary.Instance.DebrisNumber).ToString(CultureInfo.InvariantCulture);
                    break;
                case State.OnLeave:
                    PlayOutAnim();
                    break;
            }
        }

        private void PlayInAnim()
        {
            CoreElement.transform.localPosition = Vector3.right*2;
        }
        private void PlayOutAnim()
        {
            CoreElement.transform.localPosition = Vector3.zero;
        }

        // Update is called once per frame
        void Update()
        {
            if (_state == State.OnShow)
            {
                _timer += Time.deltaTime;
                // Slides from 2 units right to 0 over half a second; e.g. at 0.25 s the offset is
                // (1 - 0.5) * 2 = 1.
                CoreElement.transform.localPosition = (1 - _timer/0.5f) * Vector3.right*2;
                if (_timer > 0.5f)
                {
                    CoreElement.transform.localPosition = Vector3.zero;
                    Enter(State.OnIdle);
                }
            }
            else if (_state == State.OnIdle)
            {
                _timer+= Time.deltaTime;
                // Stays visible for two seconds before leaving.
                if (_timer > 2)
                {
                    Enter(State.OnLeave);
                }
            }
            else if (_state == State.OnLeave)
            {
                _timer += Time.deltaTime;
                // Slides back out from 0 to 2 units over one second, then snaps to the hidden
                // offset and returns to None.
                CoreElement.transform.localPosition = _timer/1 * Vector3.right*2;
                if (_timer > 1)
                {
                    CoreElement.transform.localPosition = Vector3.right*2;
                    Enter(State.None);
                }
            }
        }
    }
}
