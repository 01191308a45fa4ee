/*
 * Boss feeding: OnFeedEnd runs after checkKillTime seconds of feeding, even if the feed has not
 * finished. The shared hasCheckKill flag then stops the base from calling it again on leaving.
 */
using UnityEngine;

public class BeFedEnemyState_Boss : BeFedEnemyState 
{	

    protected float timerOfCheck = 0f;
    /// <summary>
    /// Seconds of feeding before the kill check; passed in by the constructor.
    /// </summary>
    protected float checkKillTime = 1f;

    public BeFedEnemyState_Boss(float toCheckKillTime)
        : base()
    {
        this.checkKillTime = toCheckKillTime;
    }

	

	public override void DoBeforeEntering()
    {
        base.DoBeforeEntering();
        timerOfCheck = 0f;
    }

	public override void DoBeforeLeaving()
    {
        base.DoBeforeLeaving();
	}

	public override void UpdateState()
    {
        timerOfCheck += Time.deltaTime;

        // With checkKillTime 1, OnFeedEnd runs on the first frame at or past 1 s, and only once
        // per feed.
        if ((timerOfCheck >= checkKillTime) && (!hasCheckKill))
        {
            GameService.FangScript.OnFeedEnd(npc.gameObject);
            hasCheckKill = true;
        }
        
        base.UpdateState();
	}
}
