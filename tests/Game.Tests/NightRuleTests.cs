using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Rules of a night that its jobs rest on: walls stop Fang's dash, coins that are always dropped
/// are dropped whatever the drop chance, a farmer who reaches Fang hurts him, an enemy reset at a
/// door no longer knocks on it, and the score bar of an enough-score night lights the star it
/// targets once it is reached.
/// </summary>
public class NightRuleTests : NightWorld
{
    static int ActiveCoins() => Object.FindObjectsOfType(typeof(Coin)).Cast<Coin>().Count(c => c.gameObject.activeInHierarchy);

    // No coin is dropped by chance in these tests.
    static void NoCoinByChance() => SharedDataBase.Instance.fangAbilitySettings.ConsumeItemService.doubleScoreParameter.noItem.coinProbablityOnKill = -1;

    [Fact]
    public void WallStopsFangsDash()
    {
        LoadNight();
        Vector3 from = GameService.FangTransform.position;
        Drag(from, from + new Vector3(0f, 0f, -8f), 5);
        Assert.Equal(Fang.PlayerState.DASH, GameService.FangScript.playerState);
        var wall = new GameObject("Wall") { layer = (int)PathfindingMap.UserLayer.Walls }.AddComponent<BoxCollider>();
        GameService.FangScript.SendMessage("OnCollisionEnter", new Collision { collider = wall, contacts = new[] { new ContactPoint { normal = Vector3.forward } } });
        Assert.Equal(Fang.PlayerState.IDLE, GameService.FangScript.playerState);
    }

    [Fact]
    public void DashKilledVillagerThatAlwaysDropsCoinsDropsThem()
    {
        LoadNight();
        NoCoinByChance();
        StepUntil(() => Villagers().Length > 0, 30f);
        foreach (BaseEnemy v in Villagers()) v.alwaysDropCoin = false;
        // A villager put in Fang's way, and a line drawn through him.
        BaseEnemy villager = Villagers()[0];
        villager.alwaysDropCoin = true;
        Vector3 from = GameService.FangTransform.position;
        villager.transform.position = from + new Vector3(4f, 0f, 0f);
        Drag(from, from + new Vector3(6f, 0f, 0f), 5);
        StepUntil(() => !Villagers().Contains(villager) || ActiveCoins() > 0, 3f);
        Assert.True(ActiveCoins() > 0);
    }

    [Fact]
    public void FruitTableBrokenByFangDropsItsRolledCoins()
    {
        LoadNight();
        NoCoinByChance();
        var table = new GameObject("FruitTable").AddComponent<FruitTable>();
        table.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        table.transform.position = GameService.FangTransform.position;
        table.DropCoinList = new[] { new FruitTable.DropCoinInfo { prefabObject = GameService.CurrentCoinSpawner.coinPrefeb, minCoinNumber = 2, maxCoinNumber = 3, CoinChance = 100f } };
        StepUntil(() => ActiveCoins() > 0, 2f);
    }

    [Fact]
    public void FarmerWhoReachesFangGoesAfterHimDashingOffAndHisBlowHurtsHim()
    {
        LoadNight(2);
        StepUntil(() => Villagers().OfType<Farmer>().Any(f => f.FSM.CurrentStateID == StateID.ATTACK), 60f);
        Farmer farmer = Villagers().OfType<Farmer>().First(f => f.FSM.CurrentStateID == StateID.ATTACK);
        // Fang dashes off before the blow: at the swing's end the farmer goes after him, and his next blow hurts him.
        Vector3 from = GameService.FangTransform.position;
        Drag(from, from + (from - farmer.transform.position).normalized * 8f, 3);
        StepUntil(() => farmer.FSM.CurrentStateID != StateID.ATTACK, 2f);
        float hp = GameService.FangScript.CurrentHP;
        StepUntil(() => GameService.FangScript.CurrentHP < hp, 30f);
    }

    [Fact]
    public void EnemyResetAtADoorNoLongerKnocksOnIt()
    {
        LoadNight();
        StepUntil(() => Villagers().Length > 0, 30f);
        var door = new GameObject("Door").AddComponent<Door>();
        door.timeToBreak = 1f;
        BaseEnemy villager = Villagers()[0];
        villager.AttackDoor = door;
        door.AddObject(villager.gameObject);
        villager.SendMessage("BaseStart");
        Engine.RunSeconds(2f);
        Assert.True(door.IsDoorEnabled());
    }

    [Fact]
    public void ScoreBarLightsTheFirstStarAnEnoughScoreNightTargetsOnceReached()
    {
        // The enough-score night, its target the first star.
        SignIn();
        LoadNight(8);
        Assert.Equal(WiningConditionType.GetEnoughScore, WiningConditionManager.WiningType);
        WiningConditionManager.Instance.winingCondition.float1 = 1;
        var page = (GameObject)Object.Instantiate(Resources.Load("UI/Result_Panel_result_main_Story"));
        var bar = page.GetComponent<IG_ResultPage2_mainStory_RatingWin>().levelSmileBar;
        bar.InitLevelBar(GameConfiguration.nightIndexGlobal, true);
        bar.ShowProgressBarAtScore(GameConfiguration.ratingDataNight.reward.scoreForOneYes);
        Assert.Equal("metal_star_on", bar.smileList[0].sprite1.spriteName);
    }
}
