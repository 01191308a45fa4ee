using UnityEngine;

public class CoinCivilian : BaseEnemy {

    #region implemented abstract members of BaseEnemy
    /// <summary>
    /// This enemy never detects the player.
    /// </summary>
    public override bool CheckCanEnemySeeFang(Fang fang)
    {
        return false;
    }
    #endregion

    #region implemented abstract members of BaseEnemy

    /// <summary>
    /// A villager who carries coins: he walks his way and takes fright, and Fang feeds on him or kills him for
    /// his coins.
    /// </summary>
    public override void MakeFSM()
    {
        fsm = null;
        fsm = new EnemyFSMSystem(this);
        fsm.AddState(new IdleEnemyState());
        fsm.AddState(new WalkEnemyState());
        fsm.AddState(new FleeWalkEnemyState());
        fsm.AddState(new BeFedEnemyState());
        fsm.AddState(new BeKilledEnemyState());
        fsm.AddState(new DisappearEnemyState());
        fsm.AddState(new SleepingEnemyState());
        fsm.AddState(new VictoryEnemyState());
        fsm.AddState(new OnFireEnemyState());
    }

    #endregion
}
