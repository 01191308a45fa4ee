/*
 * Cycles a trap between an idle phase and a trigger phase on countdown timers. It scales the
 * object to full size when triggered and down to a tenth when idle. While triggered, it kills any
 * BaseEnemy whose collider stays inside it. Timers only run while the in-game UI page is showing.
 */
using UnityEngine;

public class Harzard : MonoBehaviour
{
    public float idleTime = 2.0f;
    public float firstIdleTime;
    public float triggerTime = 2.0f;
    private float timeCounter;

    private enum State
    {
        Idle,
        Trigger,
    }

    private State currentState;

    void Start()
    {
        // The first idle period uses firstIdleTime. It defaults to zero, so unless it is set, the
        // trap fires on its first in-game update.
        timeCounter = firstIdleTime;
        currentState = State.Idle;
        StopAttackFx();
    }

    void ReplayReset()
    {
        Start();
    }

    void Update()
    {
        if (GameService.CurrentUIManager.CurrentPage != UIManager.UIPage.INGAME)
        {
            //skip update when on other pages
            return;
        }

        // Any overshoot below zero is dropped when the next phase's time is loaded.
        timeCounter -= Time.deltaTime;

        switch (currentState)
        {
            case State.Idle:
                if (timeCounter <= 0)
                {
                    timeCounter = triggerTime;
                    currentState = State.Trigger;
                    StartAttackFx();
                }
                break;

            case State.Trigger:
                if (timeCounter <= 0)
                {
                    timeCounter = idleTime;
                    currentState = State.Idle;
                    StopAttackFx();
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Called for each collider staying inside the trigger. Kills pass the trap's own position.
    /// </summary>
    void OnTriggerStay(Collider other)
    {
        if (currentState != State.Trigger)
        {
            return;
        }

        BaseEnemy enemy = other.gameObject.GetComponent<BaseEnemy>();
        if (enemy != null)
        {
            enemy.EnemyBeKilled(transform.position, false);
        }
    }

    protected virtual void StartAttackFx()
    {
        TweenScale.Begin(gameObject, 0.5f, new Vector3(1.0f, 1.0f, 1.0f));
    }

    protected virtual void StopAttackFx()
    {
        TweenScale.Begin(gameObject, 0.5f, new Vector3(0.1f, 0.1f, 0.1f));
    }
}
