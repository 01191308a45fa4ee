/*
 * Plays a one-shot highlight animation on request and calls back after it has run for 0.6 seconds.
 * Run shows the target, stores the callback and enters Update, which picks the clip by game mode.
 * FixedUpdate counts time until End, which invokes the callback.
 */
using UnityEngine;

public class HighlightScript : MonoBehaviour
{
    private enum State
    {
        None,
        Update,
        End
    }

    public GameObject Target;

    private System.Action _innerReturnAction;
    private State _state;
    private float _timer;

    private void Awake()
    {
        Target.SetActive(false);
        Enter(State.None);
    }

    private void FixedUpdate()
    {
        if (_state == State.Update)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this adds up physics
            // time.
            _timer += Time.deltaTime;
            if (_timer > 0.6f)
            {
                Enter(State.End);
            }
        }
    }

    private void Enter(State state)
    {
        // End is final: later Run calls show the target and replace the callback, but they play
        // nothing and never call it.
        if (_state == State.End)
        {
            return;
        }
        _state = state;
        _timer = 0;
        if (_state == State.End)
        {
            if (_innerReturnAction != null)
                _innerReturnAction();
        }
        else if (_state == State.Update)
        {
            if (GameConfiguration.isSurvivalMode)
            {
                animation["arena_result_highlightscore"].wrapMode = WrapMode.Once;
                animation.Play("arena_result_highlightscore");
            } else {
                animation["result_highlightscore"].wrapMode = WrapMode.Once;
                animation.Play("result_highlightscore");
            }
        }
    }

    public void Run(System.Action result)
    {
        Target.SetActive(true);
        _innerReturnAction = result;
        Enter(State.Update);
    }
}
