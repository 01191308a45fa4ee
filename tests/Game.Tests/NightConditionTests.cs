using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The nights' winning conditions and game modes (VitaeSetting's WingType and Mode), each night as
/// the start program builds it, played with taps and lines from its start to its end.
/// </summary>
public class NightConditionTests : NightWorld
{
    static WiningConditionManager Condition => WiningConditionManager.Instance;

    static bool Won() => IG_ResultPage2_MenuLogic.Instance.IsPanelActive(IG_ResultPage2_MenuLogic.PANELTYPE.MAIN) && IG_ResultPage2_MenuLogic.Instance.GetIsWinStoryMode();

    static bool Over() => Condition.levelStatus != WiningConditionManager.LevelStatus.InProgress;

    // A night of the map's (its index in VitaeSetting), for a player signed in with the server that takes its result;
    // one to be lost comes from the map, whose social sign-in the lost night's friends' board asks.
    static void Play(int index, bool lost = false)
    {
        SignIn();
        if (lost)
        {
            Application.LoadLevel("FE_MainMap");
            StepUntil(() => FacebooklLogin.Instance != null);
        }
        LoadNight(index);
    }

    // A lost night: Fang lies dead, the player gives up and the lost night's panel comes.
    static void GiveUp()
    {
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESURRECTION);
        UICamera.Click(GameObject.Find("CancelButton"));
        StepUntil(() => GameObject.Find("Panel_Consume(Clone)/HuntButton") != null);
    }

    // Fang dashes along lines drawn towards a point (a few steps at a time) until done.
    static void DashTo(Vector3 at, Func<bool> done)
    {
        StepUntil(() =>
        {
            if (done()) return true;
            if (GameService.FangScript.playerState == Fang.PlayerState.IDLE)
            {
                Vector3 from = GameService.FangTransform.position;
                Drag(from, from + (at - from).normalized * Mathf.Min(6f, Vector3.Distance(at, from)), 10);
            }
            return false;
        }, 60f);
    }

    [Fact]
    public void FeedBloodNightIsWonOnceFangHasFedTheBloodItAsks()
    {
        // A player past the night's combo tutorial, whose talks wait for their input.
        MainMap_TalkBox.CompleteTutorial(TutorialInfoType.ComboSystem_Complete);
        Play(1);
        PlayUntil(Over);
        Assert.Equal(WiningConditionManager.LevelStatus.Win, Condition.levelStatus);
        Assert.True(Condition.getCounter() >= Condition.winingCondition.float1);
        StepUntil(Won);
    }

    [Fact]
    public void DestroyVasesNightIsWonByRunningIntoItsVases()
    {
        Play(2);
        foreach (Breakablela vase in UnityEngine.Object.FindObjectsOfType(typeof(Breakablela)))
        {
            float broken = Condition.getCounter();
            DashTo(vase.transform.position, () => Condition.getCounter() > broken);
        }
        Assert.Equal(WiningConditionManager.LevelStatus.Win, Condition.levelStatus);
        StepUntil(Won);
    }

    [Fact]
    public void VaseBrokenByFangDropsCoinsHeEats()
    {
        Play(2);
        var vase = (Breakablela)UnityEngine.Object.FindObjectOfType(typeof(Breakablela));
        DashTo(vase.transform.position, () => Condition.getCounter() > 0);
        DashTo(vase.transform.position, () => GameService.CurrentScoreManager.eatCoins > 0);
    }

    [Fact]
    public void SurvivalNightInPoisonIsWonWhenItsTimeIsOverThoughFangBleeds()
    {
        Play(3);
        CloseTalk();
        float hp = GameService.FangScript.CurrentHP;
        Engine.RunSeconds(3f);
        Assert.True(GameService.FangScript.CurrentHP < hp);
        PlayAvoiding(Won);
        Assert.Equal(Condition.winingCondition.float1, Condition.getCounter());
    }

    [Fact]
    public void SunPursuitIsWonOnReachingTheWayOut()
    {
        Play(4);
        var pursuit = (SunPursueFangManager)UnityEngine.Object.FindObjectOfType(typeof(SunPursueFangManager));
        DashTo(pursuit.destination.position, Over);
        Assert.Equal(WiningConditionManager.LevelStatus.Win, Condition.levelStatus);
        StepUntil(Won);
    }

    [Fact]
    public void SunPursuitIsLostWhenTheSunReachesFang()
    {
        Play(4, true);
        StepUntil(Over);
        Assert.Equal(WiningConditionManager.LevelStatus.Lose, Condition.levelStatus);
        GiveUp();
    }

    [Fact]
    public void AwesomeKillNightIsWonByADashThroughFourVillagers()
    {
        Play(6);
        // The four villagers stand in a row at their posts; Fang comes up from behind them and a line
        // drawn along the row kills them at once.
        StepUntil(() => Villagers().Length == 4 && Villagers().All(e => e.transform.position.z > 23f && e.NavAgent.remainingDistance < 0.5f));
        foreach (var to in new[] { new Vector3(12f, 0f, 14f), new Vector3(4f, 0f, 16f), new Vector3(3f, 0f, 24f), new Vector3(13f, 0f, 24f) })
        {
            Drag(GameService.FangTransform.position, to, 10);
            StepUntil(() => GameService.FangScript.playerState == Fang.PlayerState.IDLE);
            Engine.RunSeconds(1f);
        }
        Assert.Equal(WiningConditionManager.LevelStatus.Win, Condition.levelStatus);
        Assert.Equal(1f, Condition.getCounter());
        StepUntil(Won);
    }

    [Fact]
    public void MiniEnemyNightShrinksItsEnemiesAndIsWonAsANight()
    {
        Play(7);
        StepUntil(() => Villagers().Length > 0);
        Assert.Equal(Condition.winingCondition.float2, Villagers()[0].transform.localScale.x, 3);
        PlayUntil(Won);
    }

    [Fact]
    public void NotEnoughScoreLosesTheNightWithItsResultPage()
    {
        Play(8);
        // Killed with dashes, none fed on.
        StepUntil(() =>
        {
            BaseEnemy villager = Villagers().FirstOrDefault(v => v.CanBeFed());
            if (!Over() && villager != null && GameService.FangScript.playerState == Fang.PlayerState.IDLE)
            {
                Vector3 from = GameService.FangTransform.position, to = villager.transform.position;
                Drag(from, from + (to - from).normalized * Mathf.Min(6f, Vector3.Distance(from, to) + 1f), 10);
            }
            return Over();
        });
        Assert.Equal(WiningConditionManager.LevelStatus.Lose, Condition.levelStatus);
        Assert.True(GameService.CurrentScoreManager.GetScoreForDisplay() < WiningConditionManager.GetScoreInGetEnoughScoreMode());
        StepUntil(() => IG_ResultPage2_MenuLogic.Instance.IsPanelActive(IG_ResultPage2_MenuLogic.PANELTYPE.MAIN) && !IG_ResultPage2_MenuLogic.Instance.GetIsWinStoryMode());
    }

    [Fact]
    public void SunLightsBurnFangWhoseHealthIsFixedAndTheNightIsWon()
    {
        Play(9);
        CloseTalk();
        Assert.Equal(SharedDataBase.Instance.ratingData.nightInfo[9].specialNight.limitedHp, GameService.FangScript.MaxHP);
        var sun = (SunLightManager)UnityEngine.Object.FindObjectOfType(typeof(SunLightManager));
        StepUntil(() => sun.sunLightList.Any(l => l.gameObject.activeSelf));
        // Fang steps into the burning light and out again.
        float hp = GameService.FangScript.CurrentHP;
        Vector3 from = GameService.FangTransform.position;
        Drag(from, sun.sunLightList.First(l => l.gameObject.activeSelf).transform.position, 10);
        Engine.RunSeconds(0.5f);
        Assert.True(GameService.FangScript.CurrentHP < hp);
        Drag(GameService.FangTransform.position, from, 10);
        PlayUntil(Won);
    }

    [Fact]
    public void TowerDefenceIsLostWhenItsEnemiesGetAwayAlongTheirWay()
    {
        Play(10, true);
        Assert.False(WiningConditionManager.CanEnemySeeFang());
        StepUntil(Over);
        Assert.Equal(WiningConditionManager.LevelStatus.Lose, Condition.levelStatus);
        Assert.Equal(Condition.winingCondition.float1, Condition.getCounter());
        GiveUp();
    }

    // Fang dashes to the nearest gem left, again and again, until the night is over.
    static void EatGems()
    {
        StepUntil(() =>
        {
            if (Over()) return true;
            if (GameService.FangScript.playerState == Fang.PlayerState.IDLE)
            {
                GameObject gem = GameService.CurrentCoinSpawner.GetActiveCoinList().Where(c => c.activeSelf && c.GetComponent<Coin>().CanEat())
                    .OrderBy(c => Vector3.Distance(c.transform.position, GameService.FangTransform.position)).FirstOrDefault();
                if (gem != null) Drag(GameService.FangTransform.position, gem.transform.position, 10);
            }
            return false;
        });
    }

    [Fact]
    public void PacManNightIsWonWithTwoSmilesByEatingAllItsGems()
    {
        Play(11);
        Assert.Equal(Condition.winingCondition.float2, GameService.FangScript.CurrentHP);
        Assert.False(WiningConditionManager.CanAttackEnemy());
        EatGems();
        Assert.Equal(WiningConditionManager.LevelStatus.Win, Condition.levelStatus);
        StepUntil(Won);
        // Its score, twice the health Fang keeps (the garlic on his way took some), makes the second smile's.
        Assert.Equal(2, DataDictionary.Instance.GetLevelSmile(11));
    }

    [Fact]
    public void PacManGarlicLaidOutWithTheGemsHurtsFangWhileItWorksOnHim()
    {
        Play(11);
        StepUntil(() => UnityEngine.Object.FindObjectOfType(typeof(DropItem)) != null);
        Vector3 garlic = ((DropItem)UnityEngine.Object.FindObjectOfType(typeof(DropItem))).transform.position;
        DashTo(new Vector3(garlic.x, 0f, garlic.z), () => GameService.FangScript.IsGarlicOn);
        float hp = GameService.FangScript.CurrentHP;
        Engine.RunSeconds(2f);
        Assert.True(GameService.FangScript.CurrentHP < hp);
    }

    [Fact]
    public void PacManNightGoesOnOnceTheOfferOfTheFarmersReachingFangIsClosed()
    {
        // Past the item tutorial, the farmers who reach a Fang standing still bring the offer of an item; closed, it
        // gives the touches back to Fang, who eats the gems.
        MainMap_TalkBox.CompleteTutorial(TutorialInfoType.UseItem_UseItem);
        Play(11);
        StepUntil(() => IG_HUDPage.Instance.buyItemInSceneScript.GetComponent<UIPanel>().enabled);
        UICamera.Click(GameObject.Find("IG_HUD_BuyItemInScenePanel/CloseButton"));
        EatGems();
        StepUntil(Won);
    }

    [Fact]
    public void DefendedTargetKilledLosesTheNight()
    {
        Play(12, true);
        StepUntil(Over);
        Assert.Equal(WiningConditionManager.LevelStatus.Lose, Condition.levelStatus);
        Assert.Equal(Condition.winingCondition.float1, Condition.getCounter());
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
    }

    [Fact]
    public void FogNightFlashesWithLightningAndIsWonAsANight()
    {
        Play(13);
        CloseTalk();
        StepUntil(() => LimitVisiblity2Fog.IsInLight);
        PlayUntil(Won);
    }

    [Fact]
    public void HazardNightIsWonWhenItsVillagersHaveAllCome()
    {
        Play(14);
        Assert.False(WiningConditionManager.CanAttackEnemy());
        StepUntil(Won);
    }

    [Fact]
    public void LimitedVisibilityNightWithTorchesFallingOnFangIsWon()
    {
        Play(15);
        var fog = (LimitVisibleFog)UnityEngine.Object.FindObjectOfType(typeof(LimitVisibleFog));
        Vector3 at = fog.transform.position;
        float hp = GameService.FangScript.CurrentHP;
        StepUntil(() => GameService.FangScript.CurrentHP < hp && UnityEngine.Object.FindObjectOfType(typeof(LighteningAttacker)) != null);
        CloseTalk();
        Assert.NotEqual(at, fog.transform.position);
        PlayUntil(Won);
    }

    [Fact]
    public void VipReachingTheEndOfHisWayWinsTheNight()
    {
        Play(16);
        CloseTalk();
        StepUntil(Won);
        Assert.Equal(Fang_DefenceTarget.Instance.pathList.Last().position.x, Fang_DefenceTarget.Instance.transform.position.x, 0);
    }

    [Fact]
    public void VipWithEnemiesOnTheirRouteReachingTheEndWinsTheNight()
    {
        Play(17);
        CloseTalk();
        StepUntil(() => Villagers().Length > 0);
        Assert.NotNull(Villagers()[0].PresetNodes);
        StepUntil(Won);
    }
}
