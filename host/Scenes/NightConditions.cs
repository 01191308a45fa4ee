// A night's winning condition (VitaeSetting's WingType with its time limit and values, which LevelData
// hands to GameConfiguration.winingCondition before the level loads): the WiningConditionManager that
// judges it (and tells the enemies whether they may see Fang) and the scene objects that the condition
// looks up; and the torch prefab that Fang throws in the lightening mode, which holds its tutorial, as the
// VIP nights hold theirs.
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void NightConditions()
        {
            var manager = Obj<WiningConditionManager>("WiningConditionManager");
            if (GameConfiguration.isLighteningMode())
            {
                ((Fang)Object.FindObjectOfType(typeof(Fang))).prefabLightening = Lightening();
                Obj<FireModeTutorialFlow>("FireModeTutorialFlow");
            }
            var group = (WaveGroup)Object.FindObjectOfType(typeof(WaveGroup));
            var coins = (CoinSpawner)Object.FindObjectOfType(typeof(CoinSpawner));
            switch (GameConfiguration.winingCondition.type)
            {
                case WiningConditionType.DoAwesomeKill:
                    // The four posts in a row where the first wave's villagers stand, to be dashed through together.
                    for (int i = 0; i < 4; i++)
                        Route("Row" + i, new Vector3(10f + i, 0f, 24f));
                    break;
                case WiningConditionType.DestroyVases:
                    foreach (var at in new[] { new Vector3(16f, 0f, 12f), new Vector3(24f, 0f, 20f), new Vector3(26f, 0f, 12f) })
                        Vase(at, coins.coinPrefeb);
                    break;
                case WiningConditionType.SurvivalTime:
                    Wire(((IG_HUD_MainPanel)Object.FindObjectOfType(typeof(IG_HUD_MainPanel))).survivalTime, "label1");
                    break;
                case WiningConditionType.SunLight:
                    // Four sun lights about Fang that burn in turn, one at a time.
                    var sun = Obj<SunLightManager>("SunLightManager");
                    sun.sunLightList = new[] { new Vector3(14f, 0f, 10f), new Vector3(26f, 0f, 22f), new Vector3(26f, 0f, 10f), new Vector3(14f, 0f, 22f) }
                        .Select((at, i) => Burning("SunLight" + i, sun.transform, at)).ToList();
                    break;
                case WiningConditionType.TowerDefence:
                    // The enemies' way across the night, Fang's to guard: one that reaches its end has got away.
                    Route("TowerPath", new Vector3(10f, 0f, 6f), new Vector3(30f, 0f, 6f), new Vector3(40f, 0f, 16f));
                    break;
                case WiningConditionType.PacMan:
                    // The gems in three groups, one with garlic, that stay until eaten: the night keeps its
                    // first wave (a wave that begins clears the coins laid out).
                    manager.pacManManager = manager.gameObject.AddComponent<PacManManager>();
                    group.transform.Find("Wave00").GetComponent<WaveExecution>().waveDuration = Mathf.Infinity;
                    manager.pacManManager.gems = new CoinSpawnRule { coinNumber = 10, groupNumber = 3, coinTime = 9999f, garlicGroupNumber = 1 };
                    // The row holds the garlic between its two gems: the ten gems come in two squares and that row.
                    coins.patterns[0].data = "10201";
                    break;
                case WiningConditionType.DefendTargetObject:
                    Vip();
                    break;
                case WiningConditionType.DefendVip:
                case WiningConditionType.DefendVip2:
                    // The VIP walks his way, waiting a while at its middle; in DefendVip2 the farmers the
                    // tables give a route keep to it.
                    var vip = Vip();
                    Obj<VipModeTutorialFlow>("VipModeTutorialFlow");
                    foreach (var at in new[] { new Vector3(22f, 0f, 20f), new Vector3(28f, 0f, 22f), new Vector3(34f, 0f, 24f) })
                    {
                        var point = Obj<VipWayPointScript>("VipWayPoint" + vip.pathList.Count);
                        point.transform.position = at;
                        vip.pathList.Add(point.transform);
                    }
                    vip.pathList[1].GetComponent<VipWayPointScript>().IdlelOnReach = true;
                    vip.pathList[1].GetComponent<VipWayPointScript>().IdleSeconds = 3f;
                    Route("VipRoute", new Vector3(10f, 0f, 26f), new Vector3(32f, 0f, 28f));
                    break;
                case WiningConditionType.SunPursueFang:
                    // The sun sets out from the enemies' spawn point after Fang; his way out is across the night.
                    var pursue = Obj<SunPursueFangManager>("SunPursueFangManager");
                    pursue.transform.position = new Vector3(4f, 0f, 16f);
                    pursue.sun = Obj("Sun", pursue.transform).transform;
                    pursue.destination = Obj("Destination", pursue.transform).transform;
                    pursue.destination.position = new Vector3(38f, 0f, 28f);
                    break;
                case WiningConditionType.Harzard:
                    // Burning billboards about Fang hold on a while; he can't bite, and the night is over
                    // when its villagers have all come (the wave group's last enemy leaves them out).
                    var hazards = Obj<HarzardManager>("HarzardManager");
                    hazards.objs = new[] { new Vector3(14f, 0f, 22f), new Vector3(26f, 0f, 10f), new Vector3(26f, 0f, 22f) }
                        .Select((at, i) => Burning("Harzard" + i, hazards.transform, at).gameObject).ToArray();
                    foreach (var hazard in hazards.objs) hazard.SetActive(false);
                    group.checkLastEnemyIncludeCivilian = false;
                    break;
                case WiningConditionType.LimitVisiblity:
                    // A fog over all but a clearing that wanders about the night.
                    var limit = Obj<LimitVisiblityManager>("LimitVisiblityManager");
                    limit.fog = Obj<LimitVisibleFog>("LimitVisibleFog", limit.transform);
                    limit.fog.fog = Obj("Fog", limit.fog.transform);
                    limit.fog.gameObject.SetActive(false);
                    limit.beginPosition = Obj("FogBegin", limit.transform).transform;
                    limit.beginPosition.position = new Vector3(20f, 0f, 16f);
                    foreach (var at in new[] { new Vector3(10f, 0f, 8f), new Vector3(30f, 0f, 24f) })
                    {
                        limit.pathList.Add(Obj("FogPath", limit.transform).transform);
                        limit.pathList.Last().position = at;
                    }
                    break;
                case WiningConditionType.Fog:
                    // The storm: fog about Fang, lit by lightning now and then, and the rain.
                    var storm = Obj<LimitVisiblity2Manager>("LimitVisiblity2Manager");
                    storm.gameObject.AddComponent<AudioSource>();
                    storm.fog = Obj<LimitVisiblity2Fog>("LimitVisiblity2Fog", storm.transform);
                    storm.fog.fog = Obj("Fog", storm.fog.transform);
                    storm.fog.lightening = Obj("Lightening", storm.fog.transform);
                    storm.fog.gameObject.SetActive(false);
                    storm.light = Obj<Light>("Light", storm.transform).gameObject;
                    storm.clipRain = Clip("rain");
                    storm.fog.clipThunders = new[] { Clip("thunder") };
                    break;
            }
        }

        // The VIP (or the target) that Fang defends, near him, with its health bar, and the condition's component.
        static Fang_DefenceTarget Vip()
        {
            var vip = Obj<Fang_DefenceTarget>("VIP");
            vip.transform.position = new Vector3(18f, 0f, 16f);
            vip.gameObject.layer = (int)PathfindingMap.UserLayer.Player;
            vip.gameObject.AddComponent<CapsuleCollider>().radius = 0.5f;
            Clips(vip.gameObject.AddComponent<Animation>(), "idle", "walk", "gethit", "die");
            vip.PrefebFXBeHit = Fx("FXBeHit", vip.transform, Damage("VipFXBeHitPrefab"));
            vip.prefebFXBeShoot = Fx("FXBeShoot", vip.transform, Damage("VipFXBeShootPrefab"));
            vip.HeathBar = Obj<UISlider>("VipHealthBar", ((IG_HUD_MainPanel)Object.FindObjectOfType(typeof(IG_HUD_MainPanel))).transform);
            // The hint the HUD shows when the VIP dies.
            var hint = (Assets.Scripts.Frontend_Logic.HUD.IG_HUD_PureTextPanel)Object.FindObjectOfType(typeof(Assets.Scripts.Frontend_Logic.HUD.IG_HUD_PureTextPanel));
            Wire(hint, "Text");
            Clips(hint.gameObject.AddComponent<Animation>(), "pause_popup", "pause_popup_moveout");
            var component = Obj<WiningConditionComponent>("WiningConditionComponent");
            component.defendTarget = component.gameObject.AddComponent<DefendTargetComponent>();
            component.defendTarget.spawnLocation = vip.transform;
            component.defendTarget.pathList = vip.pathList;
            return vip;
        }

        // A route (WayPointList) that the tables' RoutinePath names, through the given points.
        static void Route(string name, params Vector3[] points)
        {
            var route = Obj<WayPointList>(name);
            route.presetNodes = points.Select((at, i) =>
            {
                var point = Obj(name + i, route.transform).transform;
                point.position = at;
                return new WayPointList.WayPointNode { wayPointTransform = point };
            }).ToArray();
        }

        // A vase that breaks when Fang runs into it, dropping 1 to 3 of the night's coins.
        static void Vase(Vector3 at, GameObject coin)
        {
            var vase = Obj<Breakablela>("Vase");
            vase.transform.position = at;
            vase.DropCoinList = new[] { new Breakablela.DropCoinInfo { prefabObject = coin, minCoinNumber = 1, maxCoinNumber = 4, CoinChance = 100f } };
            Clips(vase.gameObject.AddComponent<Animation>(), "broken");
            var trigger = vase.gameObject.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 1f;
            vase.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
        }

        // A burning area (a sun light, a hazard) at a point: the trigger that burns Fang while he stands in it.
        static SunLight Burning(string name, Transform parent, Vector3 at)
        {
            var burning = Obj<SunLight>(name, parent);
            burning.transform.position = at;
            var trigger = burning.gameObject.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 3f;
            return burning;
        }

        // The torch that falls on Fang's place in the lightening mode: its glow, its flight along a
        // path and its fire, which burns Fang and sets the enemies that come in alight.
        static GameObject Lightening()
        {
            var torch = Obj<LighteningAttacker>("Lightening");
            var trigger = torch.gameObject.AddComponent<SphereCollider>();
            trigger.isTrigger = true;
            trigger.radius = 1.5f;
            torch.throwPath = Obj<MoveInfo>("ThrowPath", torch.transform);
            Obj("Node0", torch.throwPath.transform).transform.localPosition = new Vector3(0f, 8f, 0f);
            Obj("Node1", torch.throwPath.transform);
            torch.fxThrow = Obj<HermiteSplineController>("FxThrow", torch.transform).gameObject;
            torch.fxPrepare = Fx("FxPrepare", torch.transform);
            torch.fxAttackStart = Fx("FxAttackStart", torch.transform);
            torch.fxAttack = Fx("FxAttack", torch.transform);
            torch.fxAttack2 = Fx("FxAttack2", torch.transform);
            Engine.RegisterResource("Fx/Lightening", torch.gameObject);
            return torch.gameObject;
        }
    }
}
