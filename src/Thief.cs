using UnityEngine;

public class Thief : BaseEnemy {
    private CoinSpawner coinSpawner;
    private Coin currentTargetCoin;
    private int eatCoins;
    private ThiefSpawner thiefSpawner;
    public GameObject fxFlowPreb;
    public float timeForThiefJumpOut = 2f;

    public override bool CheckCanEnemySeeFang(Fang fang)
    {
        // Thieves never count as seeing the player.
        return false;
    }

    /// <summary>
    /// The thief runs his way and away when frightened, until Fang feeds on him or kills him.
    /// </summary>
    public override void MakeFSM()
    {
        fsm = null;
        fsm = new EnemyFSMSystem(this);
        fsm.AddState(new WalkEnemyState());
        fsm.AddState(new FleeWalkEnemyState());
        fsm.AddState(new IdleEnemyState());
        fsm.AddState(new BeFedEnemyState());
        fsm.AddState(new BeKilledEnemyState());
        fsm.AddState(new DisappearEnemyState());
        fsm.AddState(new VictoryEnemyState());
    }
}
