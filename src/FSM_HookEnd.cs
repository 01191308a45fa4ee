/*
 * Pulls the hook back toward the fishman over a fixed time, and pulls the fang too when it is
 * caught. When the time runs out it picks ATTACK if the fang was hooked or CHASE otherwise, then
 * releases the hook. The pull target is a point HookFangCloseDistance from the npc in the
 * direction of the fang, fixed at entry. While the ghost alert is active it replaces the pull.
 */
using System;
using UnityEngine;

public class FSM_HookEnd : EnemyFSMState
{
    public FSM_HookEnd(float seconds)
    {
        _hookEndtime = seconds;
        stateID = StateID.HOOKFANGEND;

        //这是一个过度状态，它决定如果播放HookEnd状态，其target应该是attack状态还是check Chase状态
        AddTransition(Transition.ActionEnd, StateID.ATTACK);
        AddTransition(Transition.ActionEnd2, StateID.CHASE);
    }

    readonly float _hookEndtime;
    float _hookEndTimer;

    Fishman _fishman;
    Vector3 _distanceVector;

    bool _isHookEndFinished;

    private const float DefaultDistanceBetweenHook=2.5f;

    public override void DoBeforeEntering()
    {
        _hookEndTimer = _hookEndtime;

        base.DoBeforeEntering();
        npc.NavAgent.speed = 0;

        npc.AnimationPlayer.PlayHookEnd();

        _fishman = GetTargetNPC<Fishman>();
        // The y part is dropped so the offset stays horizontal. If the fang is straight above,
        // Normalize leaves a zero vector and the target becomes the npc's own position.
        _distanceVector = new Vector3(npc.DirectionToFang.x, 0, npc.DirectionToFang.z);
        _distanceVector.Normalize();
        _distanceVector *= _fishman.HookFangCloseDistance;

    }

    public override void UpdateState()
    {
        base.UpdateState();

        if (npc.AlertBeforeFleeWalk && !npc.ignoreGhostScare)
        {
            npc.LookAtGhost();
            npc.GeneralTimeCounter -= Time.deltaTime;
            if (npc.GeneralTimeCounter < 0)
            {
                npc.AlertFleeWalking = true;
                npc.FarmerStartFlee(false, false, npc.SecondForFlee);
                return;
            }
        }
        else
        {
            // Read before EndHook runs, so the ATTACK or CHASE choice reflects whether the fang
            // was hooked during the pull.
            bool tmpHooked = _fishman.IsHooked;
            npc.LookAtFang();
            _hookEndTimer -= Time.deltaTime;
            if (_hookEndTimer < 0)
            {
                if (tmpHooked)
                {
                    Attact();
                }
                else
                {
                    Chase();
                }
                _fishman.EndHook();
                return;
            }

            if (tmpHooked)
            {
                // The step fraction grows from 0 to 1 as the timer runs down. For example, with 1
                // s in total and 0.25 s gone, a frame closes a quarter of the remaining gap, so
                // the pull gets stronger toward the end.
                GameService.FangScript.transform.position += ((_hookEndtime - _hookEndTimer) / _hookEndtime) *
                    (npc.transform.position + _distanceVector - GameService.FangScript.transform.position);
            }
            _fishman.HookAlloc.transform.position += ((_hookEndtime- _hookEndTimer)/_hookEndtime) *
                (npc.transform.position + _distanceVector - _fishman.HookAlloc.transform.position);
        }
    }

    private void Chase()
    {
        npc.AlertFleeWalking = false;
        GameService.FangScript.StartFarmerChaseStatus();
        SetTransition(Transition.ActionEnd2);
    }

    private void Attact()
    {
        SetTransition(Transition.ActionEnd);
    }
}
