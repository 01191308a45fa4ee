using System.Collections.Generic;
using UnityEngine;


public class Minion : BaseEnemy {
    private float feedEnergyTimer = 0f;
	protected int pathPointIndex;
    protected List<Transform> minionWayPath;
    private GameObject GObat;

    private GameObject minionQuestion;


    public float timeForThrowup = 2f;
    public float timeForMinionFeed = 2.2f;

    /// <summary>
    /// This enemy never reports seeing the player through this check.
    /// </summary>
    public override bool CheckCanEnemySeeFang(Fang fang) {
        return false;
    }

    /// <summary>
    /// The minion runs about until Fang feeds on it or kills it; a sleep bomb or fire stops it as any enemy.
    /// </summary>
    public override void MakeFSM() {
        fsm = null;
        fsm = new EnemyFSMSystem(this);
        fsm.AddState(new WalkEnemyState());
        fsm.AddState(new IdleEnemyState());
        fsm.AddState(new SleepingEnemyState());
        fsm.AddState(new OnFireEnemyState());
        fsm.AddState(new BeFedEnemyState());
        fsm.AddState(new BeKilledEnemyState());
        fsm.AddState(new DisappearEnemyState());
        fsm.AddState(new VictoryEnemyState());
    }

}
