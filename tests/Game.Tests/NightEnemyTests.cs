/*
 * Each test loads a night in the running engine and drives it with StepUntil, PlayUntil and drags,
 * then checks what an enemy or boss did through its FSM state, Fang's health and state, the
 * winning condition's counter and the pages that follow. The constructor marks every tutorial done
 * and signs in before each test, and Dispose waits before the shared teardown. PlayUntil's
 * optional second argument picks the enemies the play may take, so a test can keep one alive until
 * it has acted. Boss records one boss's state changes on night 5 while Fight steers Fang around
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts._Enemy.Boss;
using UnityEngine;
using Xunit;

/// <summary>
/// The enemy kinds and bosses of the later nights as the EnemySequence rows send them and the night
/// builder makes them (host/Scenes/NightEnemies.cs): each met in its night, running its own states,
/// and the night ended as its code decides.
/// </summary>
public class NightEnemyTests : NightWorld
{
    // A player past every tutorial (no talk holds the nights up), signed in with the server that takes the nights' results.
    public NightEnemyTests()
    {
        // The status string gets one '1' for every TutorialInfoType value, so its length follows
        // the enum.
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        SignIn();
    }

    // A request the night sent last is answered before the server stand-in stops.
    public override void Dispose()
    {
        // The wait is real thread time, not engine steps, and the base teardown runs only after
        // it.
        System.Threading.Thread.Sleep(300);
        base.Dispose();
    }

    [Fact]
    public void PriestOfTheFeedBloodNightDrainsFangWhoThenFeedsTheBloodItAsks()
    {
        // A player past the night's combo tutorial, whose talks wait for their input.
        MainMap_TalkBox.CompleteTutorial(TutorialInfoType.ComboSystem_Complete);
        LoadNight(1);
        // Health is read only once the priest attacks, so the drop below comes from his drain; the
        // check has a three-second limit.
        StepUntil(() => Kind<Priest>() != null && Kind<Priest>().FSM.CurrentStateID == StateID.ATTACK);
        Priest priest = Kind<Priest>();
        float hp = GameService.FangScript.CurrentHP;
        StepUntil(() => GameService.FangScript.CurrentHP < hp, 3f);
        Assert.True(priest.LineEnergy.gameObject.activeSelf);
        PlayUntil(Won);
        // Once the night is won, no priest is left among the villagers.
        Assert.Null(Kind<Priest>());
    }

    [Fact]
    public void FishmanOfTheSurvivalNightHooksFangStandingInHisSight()
    {
        LoadNight(3);
        // The play leaves fishmen alone, so one lives long enough to hook Fang.
        PlayUntil(() => Kind<Fishman>() != null, v => !(v is Fishman));
        StepUntil(() => GameService.FangScript.playerState == Fang.PlayerState.HOOKED);
        Assert.Equal(StateID.HOOKFANGEND, Kind<Fishman>().FSM.CurrentStateID);
        PlayUntil(Won);
    }

    [Fact]
    public void BombManOfTheSurvivalNightCountsDownNearFangAndBlowsHimselfUp()
    {
        LoadNight(3);
        // Bomb men are spared until one starts its countdown.
        PlayUntil(() => Kind<BombMan>() != null && Kind<BombMan>().IsBombCounting(), v => !(v is BombMan));
        BombMan bombMan = Kind<BombMan>();
        float hp = GameService.FangScript.CurrentHP;
        StepUntil(() => bombMan.GetComponent<Bomb_Enemy>().GetStatus == Bomb_Enemy.Status.Exploded);
        Assert.Equal(StateID.BE_KILLED, bombMan.FSM.CurrentStateID);
        // The loss must be more than half of the bomb man's hpByAttack: with 20, more than 10.
        Assert.True(GameService.FangScript.CurrentHP < hp - bombMan.hpByAttack / 2f);
        PlayAvoiding(Won);
    }

    [Fact]
    public void CoinCivilianMinionAndThiefOfTheBossNightRunTheirWayUntilFangTakesThem()
    {
        LoadNight(5);
        var states = new Dictionary<BaseEnemy, List<StateID>>();
        int coins = 0;
        PlayUntil(() =>
        {
            // Each enemy of the three kinds gets its list the first time it is seen; the
            // dictionary key keeps it from being added twice.
            foreach (BaseEnemy e in Villagers().Where(e => (e is CoinCivilian || e is Minion || e is Thief) && !states.ContainsKey(e))) states[e] = new List<StateID>();
            // A state is added only when it differs from the last one recorded, so frames of WALK,
            // WALK, BE_FED give WALK, BE_FED.
            foreach (var (e, kind) in states.Select(p => (p.Key, p.Value)))
                if (kind.LastOrDefault() != e.FSM.CurrentStateID) kind.Add(e.FSM.CurrentStateID);
            // The largest eatCoins seen during the night is kept.
            coins = Math.Max(coins, GameService.CurrentScoreManager.eatCoins);
            // Done once three such enemies have been recorded and none of those kinds is left.
            return states.Count == 3 && Villagers().All(e => !(e is CoinCivilian || e is Minion || e is Thief));
        });
        foreach (var kind in states.Values)
        {
            Assert.Equal(StateID.WALK, kind[0]);
            Assert.Contains(kind, state => state == StateID.BE_FED || state == StateID.BE_KILLED);
        }
        // The coin civilian's coins as well as the villagers'.
        Assert.True(coins >= 5);
    }

    [Fact]
    public void GateOfTheFirstVillageNightIsKnockedDownAndTheSunTakesFangStandingStill()
    {
        LoadNight(4);
        Door gate = (Door)UnityEngine.Object.FindObjectOfType(typeof(Door));
        Assert.True(gate.GetEnableDoor());
        bool knocked = false;
        // knocked sticks once any villager is seen in ATTACK_DOOR, so that sighting still counts
        // after he moves on; the wait ends when the gate is also disabled.
        StepUntil(() => (knocked |= Villagers().Any(e => e.FSM.CurrentStateID == StateID.ATTACK_DOOR)) && !gate.GetEnableDoor());
        // No drags follow, so Fang stands still while the sun reaches him.
        StepUntil(() => WiningConditionManager.Instance.levelStatus == WiningConditionManager.LevelStatus.Lose);
        StepUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESURRECTION);
    }

    [Fact]
    public void ChestOfTheBonusStageOpensWithATapAndItsLifeEssenceGoesToTheGreenGemsInTheSave()
    {
        const string page = "Result_Panel_result_main_Story(Clone)/";
        DataDictionary.Instance.CommomDataList[DataDictionary.CommomData.TutorialStatus] = new string('1', Enum.GetValues(typeof(TutorialInfoType)).Length);
        SignIn();
        LoadNight();
        PlayUntil(() => GameService.CurrentUIManager.CurrentPage == UIManager.UIPage.RESULT);
        StepUntil(() =>
        {
            // The unlock panel is closed whenever it shows while the test waits for the next
            // button.
            if (IG_HUDPage.Instance.unlockPanelScript.GetComponent<UIPanel>().enabled) UICamera.Click(GameObject.Find("IG_HUD_UnlockPanel/CloseButton"));
            return GameObject.Find(page + "buttonNext") != null;
        }, 30f);
        Engine.RunSeconds(3f);
        int greenGems = DataDictionary.Instance.GreenGem;
        UICamera.Click(GameObject.Find(page + "buttonNext"));
        // The tap is sent only once Fang responds to input again, within ten seconds.
        StepUntil(() => GameObject.Find("chest") != null && GameService.FangScript.InputControl.getCanRespondInput(), 10f);
        // A chest that rolls its life essence.
        Chest chest = GameObject.Find("chest").GetComponent<Chest>();
        // With a coin ratio of zero, the chest's roll is not coins.
        chest.chestAttribute.chestRatioCoin = 0;
        Tap(chest.transform.position);
        // The tap itself opens the chest; no steps run in between.
        Assert.True(chest.HasEated());
        int essence = GameService.CurrentScoreManager.eatLifeEssence;
        Assert.True(essence > 0);
        // Saves are reloaded only after CanBonusStage reaches 0, so the check reads the stored
        // value: 10 green gems and 3 essence must give 13.
        StepUntil(() => DataDictionary.Instance.CanBonusStage == 0, 30f);
        ReloadSaves();
        Assert.Equal(greenGems + essence, (int)DataDictionary.Instance.GreenGem);
    }

    [Fact]
    public void FarmerWithTheTrunkChargesIsStunnedAgainstTheEdgeAndIsFedOn()
    {
        // A boss value of 1 means done once the first boss is killed; until he is stunned, the
        // play does not go for him.
        var states = Boss<Boss_FarmerWithTrunk>(1, boss => boss.FSM.CurrentStateID == StateID.BossStun);
        // Intersect keeps the recorded order and drops duplicates and unlisted states, so this
        // checks that all five appear, in this order.
        Assert.Equal(new[] { StateID.WALK, StateID.ATTACK, StateID.BossStun, StateID.BE_FED, StateID.BE_KILLED }, states.Intersect(new[] { StateID.WALK, StateID.ATTACK, StateID.BossStun, StateID.BE_FED, StateID.BE_KILLED }));
    }

    [Fact]
    public void PriestWithTheBookCallsDownLightsOnFangThenTiresAndIsFedOn()
    {
        int hits = 0;
        // A frame adds a hit when Fang lies in FALL_STUN while the boss attacks; the boss stays
        // spared until he has hit Fang and is then stunned.
        var states = Boss<Boss_PriestWithBook>(2, boss => (hits += GameService.FangScript.playerState == Fang.PlayerState.FALL_STUN && boss.FSM.CurrentStateID == StateID.ATTACK ? 1 : 0) > 0
            && boss.FSM.CurrentStateID == StateID.BossStun);
        Assert.Equal(new[] { StateID.WALK, StateID.ATTACK, StateID.BossStun, StateID.BE_FED, StateID.BE_KILLED }, states.Intersect(new[] { StateID.WALK, StateID.ATTACK, StateID.BossStun, StateID.BE_FED, StateID.BE_KILLED }));
        Assert.True(hits > 0);
    }

    [Fact]
    public void FarmerWithTheHammerStrikesTheGroundBeforeHimAndIsFedOn()
    {
        bool struck = false;
        // struck turns true once a Boss2_Light named HammerAttack exists, and from then on the
        // boss may be taken.
        var states = Boss<Boss_FarmerWithHammer>(3, boss => struck |= UnityEngine.Object.FindObjectsOfType(typeof(Boss2_Light)).Any(l => ((Boss2_Light)l).name.StartsWith("HammerAttack")));
        Assert.Equal(new[] { StateID.WALK, StateID.ATTACK, StateID.BE_FED, StateID.BE_KILLED }, states.Intersect(new[] { StateID.WALK, StateID.ATTACK, StateID.BE_FED, StateID.BE_KILLED }));
        Assert.True(struck);
    }

    [Fact]
    public void TornadoEntersInCloseUpSpinsAfterFangAndHisKillWinsTheBossNight()
    {
        bool closeUp = false;
        // closeUp needs the close-up camera on during BossRageSwitch; the boss is spared until
        // that has happened and he is chasing.
        var states = Boss<TornadoBoss>(4, boss => (closeUp |= GameService.BossCloseUpCamera.GetComponent<Camera>().enabled && boss.FSM.CurrentStateID == StateID.BossRageSwitch)
            && boss.FSM.CurrentStateID == StateID.BossChase);
        Assert.Equal(new[] { StateID.BossRageSwitch, StateID.WALK, StateID.BOSS_GET_TARGET, StateID.BossChase, StateID.BE_FED, StateID.BE_KILLED },
            states.Intersect(new[] { StateID.BossRageSwitch, StateID.WALK, StateID.BOSS_GET_TARGET, StateID.BossChase, StateID.BE_FED, StateID.BE_KILLED }));
        Assert.True(closeUp);
        // After the fourth boss's kill, play goes on to the win page.
        PlayUntil(Won);
    }

    // The boss night (KillBoss, its bosses one after another) fought until the winning condition counts the bossth
    // killed, the boss of kind T spared until shown (asked each frame he is out) holds; the states he went through, in order.
    static List<StateID> Boss<T>(int boss, Func<T, bool> shown) where T : Boss_Base
    {
        LoadNight(5);
        Assert.Equal(WiningConditionType.KillBoss, WiningConditionManager.WiningType);
        var states = new List<StateID>();
        // seen keeps the first boss found, so the states follow him even if another of kind T
        // shows up.
        T seen = null;
        bool spared = true;
        Fight(() =>
        {
            seen = seen ?? Kind<T>();
            if (seen != null && seen.gameObject.activeSelf)
            {
                if (states.LastOrDefault() != seen.FSM.CurrentStateID) states.Add(seen.FSM.CurrentStateID);
                // The compound assignment calls shown on every active frame, even after sparing
                // has ended, so counters inside it keep updating; spared never turns true again.
                spared &= !shown(seen);
            }
            // With boss 3, done once the counter reaches three kills.
            return WiningConditionManager.Instance.getCounter() >= boss;
        }, e => e is T && spared);
        Assert.NotNull(seen);
        // The boss followed must be one the spawner lists as active.
        Assert.Contains(seen, GameService.Spawner.ActiveBossList);
        return states;
    }

    // Fang's play until done, sparing what spared says: he feeds on what he can (the farmer with the hammer only once
    // he stands close: his shield hurts Fang coming at his front), comes up to a boss far from him, dashes through a
    // boss that his dash can hurt and keeps off one that it cannot.
    static void Fight(Func<bool> done, Func<BaseEnemy, bool> spared)
    {
        PlayUntil(() =>
        {
            if (done()) return true;
            Boss_Base boss = Villagers().OfType<Boss_Base>().FirstOrDefault();
            // Fang is steered only when a boss is present that cannot be fed, is not the hammer
            // farmer, and Fang is idle; otherwise the play decides.
            if (boss == null || boss is Boss_FarmerWithHammer || boss.CanBeFed() || GameService.FangScript.playerState != Fang.PlayerState.IDLE)
                return false;
            Vector3 fang = GameService.FangTransform.position, toBoss = boss.transform.position - fang;
            toBoss.y = 0f;
            // Far bosses are approached by min(6, distance − 6): from 10 away, Fang moves 4 and
            // stops about 6 short.
            if (toBoss.magnitude > 9f) Drag(fang, fang + toBoss.normalized * Mathf.Min(6f, toBoss.magnitude - 6f));
            else if (boss.CanBeDash() && !spared(boss)) Drag(fang, boss.transform.position + toBoss.normalized * Mathf.Max(2.5f, 6f - toBoss.magnitude));
            else if (!boss.CanBeDash() && toBoss.magnitude < 7f) Drag(fang, new Vector3(Mathf.Clamp(fang.x - toBoss.normalized.x * 4f, 3f, 39f), 0f, Mathf.Clamp(fang.z - toBoss.normalized.z * 4f, 3f, 29f)));
            return false;
        }, e => !spared(e) && (!(e is Boss_FarmerWithHammer) || Vector3.Distance(e.transform.position, GameService.FangTransform.position) < 2.9f));
    }

    /// <summary>
    /// The first enemy of that kind among the villagers, or null if there is none.
    /// </summary>
    static T Kind<T>() where T : BaseEnemy => Villagers().OfType<T>().FirstOrDefault();

    static bool Won() => IG_ResultPage2_MenuLogic.Instance.IsPanelActive(IG_ResultPage2_MenuLogic.PANELTYPE.MAIN) && IG_ResultPage2_MenuLogic.Instance.GetIsWinStoryMode();
}
