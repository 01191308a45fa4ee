/*
 * Fills a sprite from 0 to full over about one second of fixed-step time once Run is called, then
 * calls the action passed to Run.
 */
using System;
using UnityEngine;

public class AutoSplashScript : MonoBehaviour
{
    private Action _innerReturnAction;

    public UIFilledSprite Target;

    private enum State
    {
        None = 0,
        Update,
        End,
    }

    private State _state;

    void Awake()
    {
        Target.fillAmount = 0f;
        Enter(State.None);
    }

    private void FixedUpdate()
    {
        if (_state == State.Update)
        {
            // Testing both "approximately 1" and "above 1" catches an exact hit as well as an
            // overshoot from adding deltaTime.
            if (Mathf.Approximately(1.0f, Target.fillAmount) || Target.fillAmount > 1.0f)
            {
                Enter(State.End);                
            }
            Target.fillAmount += Time.deltaTime;
        }
    }

    /// <summary>
    /// Once End is reached every later Enter returns at once, so the action fires a single time and
    /// a second Run does nothing.
    /// </summary>
    private void Enter(State state)
    {
        if(_state == State.End)
        {
            return;
        }

        _state = state;

        if (_state == State.End)
        {
            if (_innerReturnAction != null)
            {
                _innerReturnAction();
            }
        }
    }
    

    public void Run(Action result)
    {
        _innerReturnAction = result;
        Enter(State.Update);
    }
}
