using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The map's nights as a player plays them through, each through the night scene the start program builds.
/// </summary>
public class NightPlayTests : NightWorld
{
    [Fact]
    public void InvincibleFangKillsWithADash()
    {
        SignIn();
        LoadNight();
        StepUntil(() => Villagers().Any(v => !GlobalGameState.Instance.IsOutOfScreen(v.transform.position)), 60f);
        // A full energy bar (or a revive) makes Fang invincible; after its close-up he dashes through a villager.
        GameService.FangScript.IncreaseEnergy(1f, true);
        GameService.FangScript.TriggerInvincible();
        Engine.RunSeconds(3f);
        Assert.True(GameService.FangScript.IsInvincible);
        int killed = EnemyWaveSpawner.Instance.totalEnemyKillCount;
        StepUntil(() =>
        {
            if (EnemyWaveSpawner.Instance.totalEnemyKillCount > killed) return true;
            BaseEnemy villager = Villagers().FirstOrDefault(v => v.CanBeFed());
            if (villager != null && GameService.FangScript.playerState == Fang.PlayerState.IDLE)
            {
                Vector3 from = GameService.FangTransform.position, to = villager.transform.position;
                Drag(from, from + (to - from).normalized * Mathf.Min(6f, Vector3.Distance(from, to) + 1f), 10);
            }
            return false;
        }, 30f);
    }

    [Fact]
    public void ScoreNightIsWonByFeedingOnItsVillagersInARow()
    {
        // Its six villagers fed on one after another make the two smiles' score the night asks.
        SignIn();
        LoadNight(8);
        PlayUntil(() => WiningConditionManager.Instance.levelStatus != WiningConditionManager.LevelStatus.InProgress);
        Assert.Equal(WiningConditionManager.LevelStatus.Win, WiningConditionManager.Instance.levelStatus);
    }

    [Fact]
    public void PacManGemsStayPastTheFirstWavesTime()
    {
        SignIn();
        LoadNight(11);
        Engine.RunSeconds(25f);
        Assert.Equal(10, GameService.CurrentCoinSpawner.GetActiveCoinList().Count(c => c.activeSelf && c.GetComponent<Coin>().CanEat()));
    }
}
