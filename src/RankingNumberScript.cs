/*
 * Animates a three-digit ranking as rolling counters, one per decimal place. Run splits the old
 * and new values into digits and starts each counter. FixedUpdate then advances all three each
 * step and calls the supplied callback once, when every counter has come to rest. A second mode
 * shows a separate "courage" object in place of the digits.
 */
using System;
using UnityEngine;
using System.Globalization;

public class RankingNumberScript : MonoBehaviour
{
    /// <summary>
    /// One rolling digit: two labels inside a moving base, where Label2 slides into Label1's place
    /// for each step. Its state goes Init, then Load, then Anim, then Idle, with End reached only
    /// through Uninit.
    /// </summary>
    [Serializable]
    public class UIElement
    {
        [Serializable]
        public enum RotationDirection
        {
            Down = 0,
            Up,
        }
        public enum State
        {
            Init = 0,
            Load,
            Anim,
            Idle,
            End,
        }

        #region Properties

        public GameObject Base;
        public UILabel Label1;
        public UILabel Label2;
        /// <summary>
        /// Up moves the base upward so the next digit rises in from below; Down does the opposite.
        /// </summary>
        public RotationDirection Rotation;

        public State InnerState { get; private set; }
        public bool IsEnd { get; private set; }
        public int LableHeight { get { return 100; } }
        public uint FirstValue { get; private set; }
        public uint EndValue { get; private set; }
        /// <summary>
        /// Fixed steps spent sliding between two neighbouring digits.
        /// </summary>
        public uint FramesForOneNumber { get; private set; }

        #endregion

        #region Private data

        private uint _counter;
        private uint _currentValue;
        private float _timer;

        #endregion

        /// <summary>
        /// Every state change resets the load timer. End also marks the element finished and hides
        /// its base.
        /// </summary>
        private void Enter(State state)
        {
            InnerState = state;
            _timer = 0;

            if (InnerState == State.End)
            {
                IsEnd = true;

                Base.SetActive(false);
            }
        }

        /// <summary>
        /// Only the last decimal digit of each value is used. The speed factor is spread over the
        /// number of digit steps needed.
        /// </summary>
        public void Init(uint currentValue, uint preValue, int speedFactor)
        {
            Enter(State.Init);

            FirstValue = preValue % 10u;
            EndValue = currentValue % 10u;
            // Counts the forward steps with wraparound, done in uint. From 3 to 7 gives (9+4)%10+1
            // = 4 steps. From 7 to 3, 3-7 wraps so that 9 plus it is 5, giving 6 steps (8, 9, 0,
            // 1, 2, 3). Equal digits give 10, one full turn.
            uint numberCount = (9 + (EndValue - FirstValue)) % 10u + 1u;
            speedFactor = (speedFactor <= 0) ? 1 : speedFactor;
            // Integer division: 50/4 gives 12 steps per digit, 50/6 gives 8, and 50/10 gives 5. A
            // non-positive factor is first replaced by 1.
            FramesForOneNumber = (uint)(speedFactor / numberCount);
            // Places Label2 one label height away from Label1, opposite to the way the base will
            // move.
            Label2.transform.localPosition = Label1.transform.localPosition + new Vector3(0, (Rotation == RotationDirection.Up) ? -LableHeight : LableHeight, 0);
            _counter = 0;
            IsEnd = false;
            _currentValue = FirstValue;
            Label1.text = _currentValue.ToString(CultureInfo.InvariantCulture);
            Label2.text = ((_currentValue + 1) % 10u).ToString(CultureInfo.InvariantCulture);
            Base.SetActive(true);
            // Load waits a little over 0.2 seconds before the digits begin to roll.
            Enter(State.Load);
        }

        public void Uninit()
        {
            Enter(State.End);
        }

        /// <summary>
        /// Not a Unity callback on this plain class. RankingNumberScript.FixedUpdate drives it, so
        /// the Load timer uses the time of each fixed step.
        /// </summary>
        public void Update()
        {
            if (InnerState == State.Load)
            {
                _timer += Time.deltaTime;
                if (_timer > 0.2f)
                {
                    Enter(State.Anim);
                }
            }

            if (InnerState == State.Anim)
            {
                // At the start of each step Label1 takes the current digit and Label2 the next
                // one, wrapping 9 to 0.
                if (_counter == 0)
                {
                    Label1.text = _currentValue.ToString(CultureInfo.InvariantCulture);
                    _currentValue = ++_currentValue % 10u;
                    Label2.text = _currentValue.ToString(CultureInfo.InvariantCulture);
                }

                // Moves the base in proportion to counter/FramesForOneNumber. It reaches a full
                // label height when the counter hits the limit and snaps back to 0 when the next
                // step begins.
                Base.transform.localPosition = new Vector3(0, (Rotation == RotationDirection.Up) ? LableHeight : -LableHeight, 0) / FramesForOneNumber * _counter;

                // After a full slide the element stops if the target digit is showing, and starts
                // the next step otherwise.
                if (_counter == FramesForOneNumber)
                {
                    if (_currentValue == EndValue)
                    {
                        Enter(State.Idle);
                    }
                    else
                    {
                        _counter = 0;
                    }
                }
                else
                {
                    _counter++;
                }
            }
        }
    }

    #region UI Reference

    public GameObject NormalObject;
    public GameObject CourageObject;

    public UIElement HundredsRankingUI;
    public UIElement SingleRankingUI;
    public UIElement TensRankingUI;

    #endregion

    /// <summary>
    /// Total fixed steps each digit counter divides among its digit steps.
    /// </summary>
    public int SpeedFactor { get { return 50; } }

    #region Private data

    /// <summary>
    /// True from Run until the final callback has fired or the object is disabled.
    /// </summary>
    private bool _isTriggered;
    private Action _animFinalAction;

    #endregion

    /// <summary>
    /// Digits above the hundreds are dropped by the modulo. For example, 352 after 418 rolls the
    /// hundreds 4→3, the tens 1→5 and the ones 8→2.
    /// </summary>
    public void Run(uint currentValue, uint preValue, Action finalAction)
    {
        _animFinalAction = finalAction;

        NormalObject.SetActive(true);
        CourageObject.SetActive(false);
        HundredsRankingUI.Init(currentValue % 1000u / 100u, preValue % 1000u / 100u, SpeedFactor);
        TensRankingUI.Init(currentValue % 100u / 10u, preValue % 100u / 10u, SpeedFactor);
        SingleRankingUI.Init(currentValue % 10u, preValue % 10u, SpeedFactor);
        _isTriggered = true;
    }

    /// <summary>
    /// Hides the digits, which also makes IsFinishAnim report finished right away.
    /// </summary>
    public void GiveSomeCourage()
    {
        NormalObject.SetActive(false);
        CourageObject.SetActive(true);
    }

    /// <summary>
    /// Disabling the object stops FixedUpdate from firing the callback later.
    /// </summary>
    private void OnDisable()
    {
        _isTriggered = false;
    }

    /// <summary>
    /// When the normal digit object is inactive, nothing is animating, so the animation counts as
    /// finished.
    /// </summary>
    public bool IsFinishAnim()
    {
        if (NormalObject.activeSelf)
        {
            if (
                (HundredsRankingUI.InnerState == UIElement.State.Idle)
                && (TensRankingUI.InnerState == UIElement.State.Idle)
                && (SingleRankingUI.InnerState == UIElement.State.Idle)
                )
            {
                return true;
            }

            return false;
        }

        return true;
    }

    private void FixedUpdate()
    {
        if (!_isTriggered)
        {
            return;
        }

        // The finish check runs before the counters update, so the callback fires on the step
        // after the last counter goes Idle, and only once because the trigger is cleared.
        if (IsFinishAnim())
        {
            _isTriggered = false;
            if (_animFinalAction != null)
            {
                _animFinalAction();
            }
        }

        HundredsRankingUI.Update();
        TensRankingUI.Update();
        SingleRankingUI.Update();
    }
}
