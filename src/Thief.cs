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
    /// No states are built here.
    /// </summary>
    public override void MakeFSM()
    {
    }
}
