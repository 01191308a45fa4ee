/*
 * Holds a leader and followers that move in formation: each member's target is the leader's
 * position plus its FollowOffset, turned by the leader's rotation. When the leader is removed,
 * UpdateLeader promotes the fastest follower, or dissolves the group through EnemyWaveSpawner when
 * one or no follower remains. A sighting by one member spreads the SawPlayer transition to all the
 * others.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PatternManager
{
    public BaseEnemy leader;
    public List<BaseEnemy> follower = new List<BaseEnemy>();

    protected bool isActive = true;
    public bool IsActive
    {
        get { return isActive; }
    }

    protected Vector3 offsetToLeader = Vector3.zero;

    /// <summary>
    /// If members is not enough, then delete pattern
    /// </summary>
    protected void UpdateLeader()
    {
        if (follower.Count == 0)
        {
            isActive = false;
            EnemyWaveSpawner.Instance.DeletePattern(this);
            return;
        }
        else if (follower.Count == 1)
        {
            follower[0].RemovePattern();

            isActive = false;
            EnemyWaveSpawner.Instance.DeletePattern(this);
            return;
        }


        BaseEnemy newLeader = null;
        float speed = 0;

        // Only a strictly greater speed replaces the choice, so among equal speeds the first
        // follower in the list wins.
        foreach (BaseEnemy pattern in follower)
        {
            float newSpeed = pattern.speedAttribute.normalWalkSpeed;
            if (newSpeed > speed)
            {
                speed = newSpeed;
                newLeader = pattern;
            }
        }

        leader = newLeader;
        // Stores the new leader's offset negated, so later positions are still measured from the
        // old leader's slot. With a new leader at offset (1,0,0), a follower at (2,0,0) targets
        // (1,0,0) from the new leader, turned by its rotation.
        offsetToLeader = newLeader.FollowOffset * -1.0f;

        follower.Remove(newLeader);
    }

    public bool IsLead(BaseEnemy obj)
    {
        return obj == leader;
    }

    public Vector3 GetTargetPos(BaseEnemy obj)
    {
        Debug.DrawRay(GetLeadPos(), Vector3.up * 5f, Color.red);
        var targetPos = (leader.transform.rotation * (obj.FollowOffset + offsetToLeader)) + leader.transform.position;
        Debug.DrawRay(targetPos, Vector3.up * 5f, Color.green);
        return targetPos;
    }

    public Vector3 GetLeadPos()
    {
        // Gives the world position of the original leader slot, which GetTargetPos marks with a
        // debug ray.
        var targetPos = (leader.transform.rotation * offsetToLeader) + leader.transform.position;
        return targetPos;
    }

    public void RemoveEnemy(BaseEnemy target)
    {
        if (target == leader)
        {
            leader = null;
            UpdateLeader();
        }
        else
        {
            // List.Remove does nothing if the target is not a follower.
            follower.Remove(target);
        }
    }

    public void TeamSawPlayer(BaseEnemy source)
    {
        if (leader != null && leader != source)
        {
            MemberReactionSawPlayer(leader, source);
        }
        try
        {
            if (follower != null && follower.Count > 0)
            {
                // Iterates over a copy, so changes made to the follower list while members react
                // cannot break the loop.
                BaseEnemy[] copy = new BaseEnemy[follower.Count];
                follower.CopyTo(copy);
                foreach (var enemy in copy)
                {
                    if (enemy != source)
                        MemberReactionSawPlayer(enemy, source);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.ToString());
        }
    }

    public void MemberReactionSawPlayer(BaseEnemy member, BaseEnemy source)
    {
        member.LastSeenFangPosition = source.LastSeenFangPosition;

        member.SetTransition(Transition.SawPlayer, false);
    }
}//..class PatternManager
