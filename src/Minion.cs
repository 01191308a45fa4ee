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

    public override void MakeFSM() {
        
    }

}
