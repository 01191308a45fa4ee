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
    /// No states are built, so this enemy has no behaviour states.
    /// </summary>
    public override void MakeFSM()
    {
    }

    #endregion
}
