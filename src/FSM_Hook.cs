/*
 * Drives a fishman's hook attack. On entry the agent stops and the hook animation plays. Each
 * frame a delay counts down, then the hook is fired once, and later frames request HOOKFANGEND
 * when the fishman reports the hook caught or paused. If the fang already uses a
 * Fang_DefenceTarget script, the state asks for CHASE at once. While the npc is alerted by a ghost
 * and not ignoring it, it faces the ghost instead and starts a flee when GeneralTimeCounter runs
 * out.
 */
using UnityEngine;

public class FSM_Hook : EnemyFSMState
{
    //表明在射出钩子后等待多少秒再检查是否射中
    readonly float _delaylaunchSeconds;
    float _launchTimer;

    /// <summary>
    /// Splits the frames after the delay: the first one fires the hook, and every later one checks
    /// for a hit.
    /// </summary>
    private bool _launched;
    public FSM_Hook(float delaylaunchSeconds)
    {
        _delaylaunchSeconds = delaylaunchSeconds;
        stateID = StateID.HOOKFANG;

        //这是一个过度状态，它决定如果播放HookEnd状态，其target应该是Attack状态还是检查Chase状态
        AddTransition(Transition.ActionEnd, StateID.HOOKFANGEND);
        AddTransition(Transition.ActionEnd2, StateID.CHASE);
    }

    public override void DoBeforeEntering()
    {
        Fishman fishMan = GetTargetNPC<Fishman>();
        if (fishMan.FangScript is Fang_DefenceTarget)
        {
            SetTransition(Transition.ActionEnd2);
            return;
        }

        npc.AnimationPlayer.PlayHook();
        _launchTimer = _delaylaunchSeconds;
        _launched = false;

        base.DoBeforeEntering();
        npc.NavAgent.speed = 0;
    }

    public override void UpdateState()
    {
        base.UpdateState();
        Fishman fishMan = GetTargetNPC<Fishman>();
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
            npc.LookAtFang();
            // The launch delay only counts down in this branch, so a ghost alert holds the launch
            // back for as long as it lasts.
            _launchTimer -= Time.deltaTime;
            if (_launchTimer < 0)
            {
                if (!_launched)
                {
                    npc.LaunchHook();
                    _launched = true;
                }
                else
                {
                    if (fishMan.IsHooked || fishMan.IsHookPaused)
                    {
                        SetTransition(Transition.ActionEnd);
                    }
                }
            }
        }
    }
}
