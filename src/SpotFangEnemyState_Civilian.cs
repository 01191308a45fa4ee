/*
 * Civilian spot. After the base spot setup, the civilian leaves its pattern and alerts farmers
 * within alertScopeRadiusWhenScared, both at entry and every frame. After a short delay it shouts
 * once and may stun the fang. The delay is measured from entry and checked before the base update,
 * so the shout is handled ahead of the base timeout in each frame.
 */
using UnityEngine;

/// <summary>
/// Spot fang enemy state_civilian.
/// </summary>
public class SpotFangEnemyState_Civilian : SpotFangEnemyState
{
    private bool hasScare;
    private float scareTimeCounter;
    /// <summary>
    /// Upper bound of the shout delay, in seconds.
    /// </summary>
    private float scarePrepareTime = 0.1f;

    public SpotFangEnemyState_Civilian()
        : base()
    { }

    public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        Civilian civilian = GetTargetNPC<Civilian>();
        civilian.RemoveFromPattern();

        if (civilian.alertScopeRadiusWhenScared > 0)
        {
            civilian.AlertOtherFarmersInScope(civilian.alertScopeRadiusWhenScared);

            if (civilian.FxScaredShout)
                civilian.FxScaredShout.FxActive = true;
        }

        hasScare = false;
        // Capped by the spot time the base just set. With timeForSpot 0.05, the shout comes after
        // 0.05 s, in the same frame the spot timer runs out, so it still happens before FLEE_WALK.
        scareTimeCounter = Mathf.Min(scarePrepareTime, npc.GeneralTimeCounter);
    }

    public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
    }

    public override void UpdateState()
    {
        Civilian civilian = GetTargetNPC<Civilian>();
        if (civilian.alertScopeRadiusWhenScared > 0)
        {
            civilian.AlertOtherFarmersInScope(civilian.alertScopeRadiusWhenScared);
        }
        if (!hasScare)
        {
            scareTimeCounter -= Time.deltaTime;
            if (scareTimeCounter <= 0)
            {
                ScareFang();
            }
        }
        base.UpdateState();
    }

    private void ScareFang()
    {
        hasScare = true;
        Civilian civilian = GetTargetNPC<Civilian>();
        if (civilian.FxScaredShout2)
            civilian.FxScaredShout2.FxActive = true;


        // Comparing against float.Epsilon means any positive stun time turns the stun on.
        if (civilian.timeOfScareFang > float.Epsilon)
        {
            if (npc.FangScript == GameService.FangScript)
            {
                GameService.FangScript.BeginFallStun(false, civilian.timeOfScareFang);
            }
            else
            {
                Vector3 deltaPos = GameService.FangScript.transform.position - npc.transform.position;
                deltaPos.y = 0;
                float distanceSquare = deltaPos.sqrMagnitude;
                // Compares squared flat distances: with radiusForFlee 4, the fang must be within
                // 16 squared units horizontally.
                if (distanceSquare <= civilian.radiusAttribute.radiusForFlee * civilian.radiusAttribute.radiusForFlee)
                {
                    GameService.FangScript.BeginFallStun(false, civilian.timeOfScareFang);
                }
            }
        }
    }
}
