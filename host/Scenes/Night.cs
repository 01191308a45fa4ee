// The nights: the tutorial night 01_GY_ZXY and the story nights, one builder for all (the scene's
// name picks the tutorial). A night holds the GameManager (score, pause, path map), the gameplay
// camera, Fang, the spawners with the wave group the EnemySequence/RewardWave tables fill, the
// managers, the HUD and the result pages; the enemy and coin prefabs are assets.
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static void Night(bool tutorial)
        {
            EnsurePersistent();
            var kept = Object.FindObjectsOfType(typeof(Transform));
            var configure = Obj<SceneConfigure>("SceneConfigure");
            configure.levelType = LevelSetting.LevelType.Story;
            configure.sceneSizeX = 42;
            configure.sceneSizeZ = 32;

            var gameManager = Obj<ScoreManager>("GameManager").gameObject;
            gameManager.AddComponent<PauseObject>();
            gameManager.AddComponent<PathfindingMap>();
            var waypoints = Obj("Waypoints");
            foreach (var at in new[] { new Vector3(10f, 0f, 8f), new Vector3(30f, 0f, 8f), new Vector3(30f, 0f, 24f), new Vector3(10f, 0f, 24f) })
                Obj("Waypoint", waypoints.transform).transform.position = at;

            var geometry = Obj("LevelGeometry");
            var coins = Obj<CoinSpawner>("CoinSpawner", geometry.transform);
            Obj("CubePlaceHolders", coins.transform);
            coins.coinPrefeb = CoinPrefab();
            // The garlic a pattern's garlic cell lays out (the coin spawner's pool of it): it works on Fang who reaches it.
            coins.garlicPrefeb = Obj<DropItem>("Garlic").gameObject;
            Engine.RegisterResource("Coins/Garlic", coins.garlicPrefeb);
            coins.patterns.Add(new CoinPattern { name = "Row", data = "111" });
            coins.patterns.Add(new CoinPattern { name = "Square", data = "11;11" });
            coins.rewardCoinMultiForMultiKill = new[] { 1, 2, 3 };
            coins.coinMultiSetting = new[] { new CoinMultiInfo { coinMulti = 1, killCount = 5 }, new CoinMultiInfo { coinMulti = 2, killCount = 15 }, new CoinMultiInfo { coinMulti = 3, killCount = 30 } };

            NightCamera();
            NightFang();
            var portrait = Obj<PortraitScreen>("PortraitScreen");
            Obj<Camera>("PortraitCamera", portrait.transform);
            Obj<UIPanel>("PortraitPanel", portrait.transform);
            portrait.elapseTime = new PortraitScreen.ElapseTimeForScreenType[(int)PortraitScreen.ScreenType.SCREEN_TYPE_COUNT];
            for (int i = 0; i < portrait.elapseTime.Length; i++) portrait.elapseTime[i] = new PortraitScreen.ElapseTimeForScreenType();
            Obj("DoorObjects");

            var ui = Obj<UIManager>("UIManager");
            var feedBlood = Obj<FX_feedBlood>("FeedBlood");
            feedBlood.gameObject.AddComponent<TrailRenderer>();
            feedBlood.gameObject.AddComponent<ParticleEmitter>();
            feedBlood.spiralObj = Obj<TrailRenderer>("Spiral", feedBlood.transform).gameObject;
            ui.fxFeedBlood = Fx("FxFeedBlood", ui.transform, feedBlood.gameObject);
            ui.bloodOverlay = Obj<BloodOverlayBlink>("BloodOverlay", ui.transform).transform;
            ui.bloodOverlay.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            ui.FxBulletTime = Fx("FxBulletTime", ui.transform);
            // The score numbers that rise from the hero and the kill combo labels, found by their names.
            var numbers = Obj<ScoreNumberSpawner>("ScoreNumberSpawner");
            var number = Obj<ScoreNumber>("scoreLabel", numbers.transform);
            numbers.ObjectPrefab = number.gameObject;
            number.gameObject.AddComponent<Animation>();
            number.scoreLabel = Obj<UILabel>("Label", number.transform);
            number.scaleVectorArray = new[] { Vector3.one, Vector3.one };
            number.scaleTimeArray = new[] { 1f };
            var combos = Obj<ScoreComboSpawner>("ScoreKillComboSpawner");
            combos.Combos = new[] { ScoreCombo("Combo", combos.transform) };
            combos.stealthKill = ScoreCombo("StealthKill", combos.transform);
            combos.FriendliesKill = ScoreCombo("FriendliesKill", combos.transform);
            combos.FxCombo = Fx("FxCombo", combos.transform);
            combos.FxAwesome = Fx("FxAwesome", combos.transform);
            var sound = Obj<StreamingSoundManager>("StreamingSoundManager").gameObject;
            // The night's music and ambience, muted while the options turn music off.
            for (int i = 0; i < 3; i++) sound.AddComponent<AudioSource>();
            sound.AddComponent<AudioBgmSwitch>();
            Obj<BulletTimeManager>("BulletTimeManager");
            var items = Obj<DropItemSpawner>("DropItemSpawner");
            Obj("CubePlaceHolders", items.transform);
            // The combo bar fills with a combo's hits; full, a tap on it starts the combo's effect for a while.
            Obj<ComboSystem>("ComboSystem", Obj("ComboManager").transform).TriggerComboList = new[]
            {
                new ComboSystem.TriggerComboLevel { TriggerCombos = 3, TimerInEffect = 5, fComboScale = 1f },
                new ComboSystem.TriggerComboLevel { TriggerCombos = 6, TimerInEffect = 8, fComboScale = 1.2f },
            };
            // The combo tutorial of its night, whose villagers stand at two posts: three to be dashed through
            // together for a full bar (the priest sets out for it too), and three to feed on, the first where the
            // tutorial expects him.
            Obj<ComboSystemTutorial>("ComboSystemTutorial").firstFeedEnemyPos = new Vector3(26f, 0f, 16f);
            Route("ComboDashPost", new Vector3(14f, 0f, 16f));
            Route("ComboFeedPost", new Vector3(26f, 0f, 16f));
            Obj<RatingSystem>("RatingSystem");
            Obj<GlobalRandom>("GlobalRandom");
            NightSpawners(tutorial, coins.coinPrefeb);
            NightHud();
            NightConditions();
            if (tutorial) Tutorial();
            // The level's part that a replay resets (ResetAll sends ReplayReset through it).
            var begining = Obj("Begining").transform;
            foreach (Transform root in Object.FindObjectsOfType(typeof(Transform)).Except(kept))
                if (root.parent == null && root != begining) root.parent = begining;
        }

        // The camera tagged MainCamera that plays the night, with the feed blood's end point and the drop-item card.
        static void NightCamera()
        {
            var camera = Obj<Camera>("Main Camera");
            camera.gameObject.tag = "MainCamera";
            var main = camera.gameObject.AddComponent<MainCamera>();
            main.bloodChannelLocator = Obj("BloodChannelLocator", camera.transform);
            // Greys the picture while Fang lies dead.
            camera.gameObject.AddComponent<GrayscaleEffect>().enabled = false;
            var card = Obj<DropItemCard>("Card", Obj("PickUpCard", camera.transform).transform);
            card.slotCamera = Obj<Camera>("DropItemSlotCamera", card.transform).gameObject;
            // Where the coins and score numbers fly to.
            Obj<ParticleSystem>("coinPosition", camera.transform);
            Obj<ParticleSystem>("coinPosition_LifeEssence", camera.transform);
            Obj("scoreUiPosition", camera.transform);
            card.cardBgFx = Obj("CardBgFx", card.transform);
        }

        static void NightFang()
        {
            var fang = Obj<Fang>("Fang");
            var go = fang.gameObject;
            go.layer = (int)PathfindingMap.UserLayer.Player;
            go.transform.position = new Vector3(20f, 0f, 16f);
            // His start, where the combo tutorial puts him back.
            Obj("Start", Obj("PlayerSpawner").transform).transform.position = go.transform.position;
            go.AddComponent<CapsuleCollider>().radius = 0.5f;
            go.AddComponent<Rigidbody>();
            go.AddComponent<NavMeshAgent>();
            for (int i = 0; i < 4; i++) go.AddComponent<AudioSource>();
            // One sound group for each FangSoundType, in the type's order, with the five clips Fang picks
            // from (the invincible kill plays the fifth).
            fang.fangSoundGroup = new FangSoundItem[(int)FangSoundType.TorchHurt + 1];
            for (int i = 0; i < fang.fangSoundGroup.Length; i++)
                fang.fangSoundGroup[i] = new FangSoundItem { soundType = (FangSoundType)i, soundClips = new[] { Clip(i + "a"), Clip(i + "b"), Clip(i + "c"), Clip(i + "d"), Clip(i + "e") } };
            // The energy that keeps him invincible drains in ten seconds.
            fang.energyDecreaseSpeed = -0.1f;
            go.AddComponent<FangInput>().fangCalcuNav = Obj<NavMeshAgent>("FangCalcuNav");
            go.AddComponent<FangAnimationPlay>();
            go.AddComponent<FangDetectDanger>();
            var itemFx = go.AddComponent<ItemFxOnFang>();
            itemFx.FxGarlic = Fx("FxGarlic", fang.transform);
            itemFx.FxGarlicEat = Fx("FxGarlicEat", fang.transform);
            itemFx.itemClip = new[] { Clip("good"), Clip("bad"), Clip("garlic"), Clip("sleeppotion"), Clip("scopebomb"), Clip("oniondizzy") };
            itemFx.explodeFxOnFang = Obj("ExplodeFx", fang.transform);
            var glow = go.AddComponent<drainGlow>();
            glow.prefebCage = Fx("Cage", fang.transform).gameObject;
            glow.prefebCageBroken = Fx("CageBroken", fang.transform).gameObject;
            var plane = Obj<MeshRenderer>("drainDot", fang.transform);
            plane.sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            glow.glowPlanes = new[] { plane.gameObject };

            Obj<sparkle>("sparkles", fang.transform);
            Obj<MeshFilter>("Marker", Obj("AlertMarker2", fang.transform).transform).gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            Obj<LineRenderer>("DashLine", fang.transform).gameObject.AddComponent<CurveIndicator>();
            var model = Obj<Animation>("fang", fang.transform);
            Clips(model, "idle", "closethedoor", "die", "feed01", "feedjump", "feedboss01", "feedboss02", "finishboss01", "finishboss02", "finishboss03",
                "dash", "dashout01", "dashout02", "dashout03", "dashkill01", "dashkill02", "dashkill03", "musonidle", "musonin", "musonout", "useitem", "walk",
                "throwup", "victory01", "victory02", "victory03", "victory04", "gethit01", "suffer", "idlebreak", "idlebreak02", "laydown", "stablized",
                "dontouchme01", "dontouchme02", "stun", "reborn", "quickfeed");
            // The outline materials while an immunity item lasts, for the usual and the VIP outfit.
            var edge = Obj<SkinnedMeshRenderer>("vampGirl", model.transform).gameObject.AddComponent<FXEdgeEffect>();
            edge.bottomRingFx = Fx("BottomRing", fang.transform);
            edge.edgeMaterial = new Material(Shader.Find("Outlined/Silhouetted Diffuse"));
            edge.edgeVipMaterial = new Material(Shader.Find("Outlined/Silhouetted Diffuse"));
            var bone = model.transform;
            foreach (string name in new[] { "Bip01", "Bip01 Pelvis", "Bip01 Spine", "Bip01 Spine1", "Bip01 Spine2" }) bone = Obj(name, bone).transform;
            // The wings that a full combo bar shows.
            fang.vfxWing1 = Wing("Blood Power VFX01", bone.parent);
            fang.vfxWing2 = Wing("Blood Power VFX02", bone.parent);
            Obj("invincible", fang.transform);
            Fx("PowerFx_combo1", fang.transform);
            Fx("PowerFx_combo2", fang.transform);
            Obj("PowerFx_begin", fang.transform);
            var ghost = Obj<Animation>("ghost", Obj<FangTrailAnim>("fang_trail_root", fang.transform).transform);
            ghost.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));

            // The close-up that circles Fang while he turns invincible, along its spline's nodes.
            var closeUp = Obj<CloseUpCamera>("CloseUpCamera");
            closeUp.gameObject.AddComponent<Camera>();
            closeUp.gameObject.AddComponent<HermiteSplineController>();
            closeUp.fangObj = go;
            closeUp.fakeLight = Obj("FakeLight", closeUp.transform);
            closeUp.invincibleCamera = Obj<MoveInfo>("InvincibleCamera").gameObject;
            Obj("Node0", closeUp.invincibleCamera.transform);
            Obj("Node1", closeUp.invincibleCamera.transform).transform.localPosition = new Vector3(0f, 3f, -5f);

            fang.trailRenderer = Obj<FangTrailRenderer>("FangTrail");
            fang.trailRenderer.fangObj = fang.transform;
            Obj<TrailRenderer>("Trail", fang.trailRenderer.transform);
            Obj<TrailRenderer>("TrailDash", fang.trailRenderer.transform);
            fang.trailRenderer.gameObject.AddComponent<ParticleSystem>();
            fang.PrefebFXBeHit = Fx("FXBeHit", fang.transform, Damage("FXBeHitPrefab"));
            fang.prefebFXBeShoot = Fx("FXBeShoot", fang.transform, Damage("FXBeShootPrefab"));
            fang.DustFx = Fx("DustFx", fang.transform);
            fang.VertigoFx = Fx("VertigoFx", fang.transform);
            fang.batRangeFx = Fx("BatRangeFx", fang.transform);
            fang.healingFx = Fx("HealingFx", fang.transform);
            fang.reduceDamageFx = Fx("ReduceDamageFx", fang.transform);
            fang.gainHpFX = Fx("GainHpFx", fang.transform);
            fang.dashFX = Fx("DashFx", fang.transform);
            fang.fx_niahtCompleteLight = Obj("NightCompleteLight", fang.transform);
            fang.FxAwesomeKill = Obj("FxAwesomeKill");
            Engine.RegisterResource("Fx/FxAwesomeKill", fang.FxAwesomeKill);
            fang.fxBigBlood = Obj("FxBigBlood");
            Engine.RegisterResource("Fx/FxBigBlood", fang.fxBigBlood);
            fang.bloodingFxMaterial = new Material(Shader.Find("Particles/Additive"));
        }

        static UVShift Wing(string name, Transform parent)
        {
            var wing = Obj<UVShift>(name, parent);
            wing.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            wing.gameObject.SetActive(false);
            return wing;
        }

        // SpawnerService with the enemy prefabs, the wave spawner with its wave group and the spawn points.
        static void NightSpawners(bool tutorial, GameObject coin)
        {
            var spawner = Obj<SpawnerService>("SpawnerService");
            spawner.spawnedEnemyContainer = Obj("Enemies", spawner.transform);
            spawner.spawnedItemContainer = Obj("Items", spawner.transform);
            spawner.spawnedCoinContainer = Obj("Coins", spawner.transform);
            spawner.spawnedVFXContainer = Obj("Vfx", spawner.transform);
            var coinInfo = Obj<Assets.Scripts._GameLogic.CoinSpawnInfo>("CoinSpawnInfo", spawner.transform);
            // The small, middle and big coin: drops of more coins than a coin's scale value use the next.
            foreach (int scale in new[] { 1, 5, 10 }) coinInfo.CoinInfo.Add(new SpawnInfoEx { prefabObject = coin, preSpawnNumber = 5, scaleValue = scale });
            spawner.coinSpawnInfo = coinInfo.gameObject;
            spawner.enemySpawnInfo = Enemies();
            var axe = Obj<AxeImpact>("AxeImpact").gameObject;
            Engine.RegisterResource("Fx/AxeImpact", axe);
            spawner.vfxAxeInfo.prefabObject = axe;

            Obj<SpawnPoint>("Spawn_A").transform.position = new Vector3(4f, 0f, 16f);
            Obj<SpawnPoint>("Spawn_B").transform.position = new Vector3(36f, 0f, 16f);

            var waves = Obj<EnemyWaveSpawner>("AttackEnemySpawner");
            var group = Obj<WaveGroup>("Night", waves.transform);
            waves.waveGroupList.Add(group);
            if (tutorial)
            {
                // The tutorial's villager stands near Fang until he feeds on it; then three stand in a row
                // for the dash, brought in as the talk of step 2 begins.
                var wave = Wave("Wave00", group, 600f);
                wave.isTutorial = true;
                TutorialVillagers(wave, "Villager", new Vector3(25f, 0f, 18f), 0f);
                for (int i = 0; i < 3; i++)
                {
                    var row = TutorialVillagers(wave, "DashVillager" + i, new Vector3(28f + 2f * i, 0f, 18f), 1f);
                    row.needMoveUpAtTutorialIndex = 2;
                    row.checkMoveUpLessThanEnemyNumber = 1;
                    row.tutorialIngoreScreenLimit = true;
                }
                return;
            }
            // The tables fill the first two waves' sequences by the spawn points' names.
            Wave("Wave00", group, 20f);
            // The last story wave has no time limit: the night ends when its villagers are all killed.
            Wave("Wave01", group, Mathf.Infinity).checkAllSpawnedBeKilled = true;
            // The bonus stage: coins in three groups (the coin spawner's patterns) to eat in its ten seconds.
            var reward = Wave("Wave04_reward", group, 10f);
            reward.rewardCoins.spawnCoinNumber = 10;
            reward.rewardCoins.spawnCoinGroupNumber = 3;
            NightLevelObjects(reward);
        }

        // A villager of the tutorial that stands at its post (after delay, the step that moves it up).
        static EnemySpawnSequence TutorialVillagers(WaveExecution wave, string name, Vector3 at, float delay)
        {
            var villager = Obj<EnemySpawnSequence>(name, wave.transform);
            villager.prefabToSpawn = BaseEnemy.PrefabID.A;
            villager.spawnNum = 1;
            villager.delayTime = delay;
            villager.tutorialCanMove = false;
            villager.spawnPoint = Obj<SpawnPoint>("Spawn_" + name);
            villager.spawnPoint.transform.position = at;
            villager.presetWaypointList = Obj<WayPointList>(name + "Post");
            villager.presetWaypointList.presetNodes = new[] { new WayPointList.WayPointNode { wayPointTransform = villager.spawnPoint.transform } };
            return villager;
        }

        // The plainest tutorial the flow supports: a talk the player taps through, a feed on the villager,
        // then a talk that brings three more and a dash that kills them all (the level's hint).
        static void Tutorial()
        {
            var flow = Obj<TutorialFlow>("TutorialFlow");
            flow.tutorials = new[]
            {
                new TutorialFlow.TutorialMove { type = TutorialFlow.OperateType.Talk, textUI = "A villager! Tap him to feed on his blood.", extraInfo = new TutorialFlow.TutorialFlowExtraInfo() },
                new TutorialFlow.TutorialMove { type = TutorialFlow.OperateType.FeedEnemy, textUI = "Tap the villager.", extraInfo = new TutorialFlow.TutorialFlowExtraInfo() },
                new TutorialFlow.TutorialMove { type = TutorialFlow.OperateType.Talk, textUI = "More of them! Draw a line over the villagers to dash through them.", enemySpawnMoveUpIndex = 2, extraInfo = new TutorialFlow.TutorialFlowExtraInfo() },
                new TutorialFlow.TutorialMove { type = TutorialFlow.OperateType.DashUntilKillAll, textUI = "Draw a line over the villagers.", extraInfo = new TutorialFlow.TutorialFlowExtraInfo() },
            };
        }

        static WaveExecution Wave(string name, WaveGroup group, float duration)
        {
            var wave = Obj<WaveExecution>(name, group.transform);
            wave.waveDuration = duration;
            return wave;
        }

        // The villagers (A man, D old man, E boy, G ragged man, H maiden, O the priest who drops a golden coin), the farmer T and the hunter P that the tables send.
        static SpawnInfo[] Enemies()
        {
            var hunter = Enemy<Hunter>(BaseEnemy.PrefabID.P, FarmerAnimationPlay.CharacterType.HUNTER);
            var arrow = Obj<SlowBullet>("Arrow");
            arrow.bulletFX = Obj("ArrowFx");
            arrow.collisionLayers1 = 1 << (int)PathfindingMap.UserLayer.Player;
            Engine.RegisterResource("Enemies/ArrowFx", arrow.bulletFX);
            Engine.RegisterResource("Enemies/Arrow", arrow.gameObject);
            hunter.bulletInfo.bulletPrefeb = arrow.gameObject;
            hunter.bulletInfo.shootPoint = Obj("ShootPoint", hunter.transform).transform;
            var priest = Enemy<Civilian>(BaseEnemy.PrefabID.O, FarmerAnimationPlay.CharacterType.CIVILIAN);
            priest.GoldItem = GoldItemPrefab();
            return new[]
            {
                Info(Enemy<Civilian>(BaseEnemy.PrefabID.A, FarmerAnimationPlay.CharacterType.CIVILIAN)),
                Info(Enemy<Civilian>(BaseEnemy.PrefabID.D, FarmerAnimationPlay.CharacterType.CIVILIAN)),
                Info(Enemy<Civilian>(BaseEnemy.PrefabID.E, FarmerAnimationPlay.CharacterType.CIVILIAN)),
                Info(Enemy<Civilian>(BaseEnemy.PrefabID.G, FarmerAnimationPlay.CharacterType.CIVILIAN)),
                Info(Enemy<Civilian>(BaseEnemy.PrefabID.H, FarmerAnimationPlay.CharacterType.CIVILIAN)),
                Info(priest),
                Info(Enemy<Farmer>(BaseEnemy.PrefabID.T, FarmerAnimationPlay.CharacterType.FARMER)),
                Info(hunter),
            }.Concat(NightEnemyKinds()).ToArray();
        }

        // An enemy prefab (an asset that SpawnerService loads by its path, once Info registers it): the enemy script, its
        // agent, collider, body and shadow, the model whose animation the enemy plays, and its effects.
        static T Enemy<T>(BaseEnemy.PrefabID id, FarmerAnimationPlay.CharacterType character) where T : BaseEnemy
        {
            var enemy = Obj<T>(typeof(T).Name + "_" + id);
            enemy.prefabID = id;
            var go = enemy.gameObject;
            go.tag = "Enemies";
            go.layer = (int)PathfindingMap.UserLayer.Enemies;
            go.AddComponent<CapsuleCollider>().radius = 0.5f;
            go.AddComponent<Rigidbody>();
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<AudioSource>();
            var shadow = Obj<MeshFilter>("Shadow", go.transform).gameObject;
            shadow.AddComponent<MeshRenderer>();
            go.AddComponent<FarmerShadow>().shadowObject = shadow;
            go.AddComponent<FarmerAnimationPlay>().characterType = character;
            // The model under the name FarmerAnimationPlay looks for (the coin civilian's is a civilian's).
            var model = Obj<Animation>(character == FarmerAnimationPlay.CharacterType.COINCIVILIAN ? "civilian" : character.ToString().ToLowerInvariant(), go.transform);
            Clips(model, "aim", "alerted", "argue", "ass", "attack", "attack01", "attack02", "charge", "charge01", "charge02", "chat", "die", "diefed",
                "dropgarlic", "fallingover", "fed", "fedback", "fedcombo", "fedjump", "fedtodeath", "feed", "fidget", "flirting", "idle", "knock", "quickfed",
                "run", "runaway", "search", "sleep", "spot", "spot01", "spot02", "swing", "victory", "victory01", "victory02", "victory03", "walk",
                "dash", "drag", "drag02", "throwup", "ihatecuiying01", "ihatecuiying02", "out", "run01");
            // A farmer's (and the fishman's) swing hurts Fang at its middle; at its end he swings again or stops (FarmerAnimEvent).
            if (character == FarmerAnimationPlay.CharacterType.FARMER)
            {
                var attack = model.GetClip("attack");
                attack.AddEvent(new AnimationEvent { functionName = "CastAttack", time = attack.length / 2f });
                attack.AddEvent(new AnimationEvent { functionName = "OnAttackAnimationEnd", time = attack.length });
            }
            model.gameObject.AddComponent<FarmerAnimEvent>().neckObj = Obj("neck", model.transform).transform;
            Obj("DressingOnFire", go.transform);
            Obj("AlertMarker", go.transform);
            Fx("ZZZWrap", go.transform);
            Obj("blobShadow", go.transform);
            Obj("BodyBreakFX", go.transform);
            enemy.killVFX = Fx("KillVFX", go.transform);
            enemy.bleedVFX = Fx("BleedVFX", go.transform);
            enemy.bloodstain = Fx("Bloodstain", go.transform, Obj("BloodstainFx"));
            enemy.fxDieLinePlane = Fx("DieLinePlane", go.transform, Obj("DieLinePlaneFx"));
            return enemy;
        }

        // The finished prefab as the asset SpawnerService loads.
        static SpawnInfo Info(BaseEnemy enemy)
        {
            Engine.RegisterResource("Enemies/" + enemy.name, enemy.gameObject);
            return new SpawnInfo { resourceLoadPath = "Enemies/" + enemy.name, preSpawnNumber = 3 };
        }

        // The coin (vitae) prefab: a box the hero eats within, its model and the fly-to-HUD effect.
        static GameObject CoinPrefab()
        {
            var coin = Obj<Coin>("Coin");
            coin.coinType = CoinType.coin;
            coin.gameObject.AddComponent<BoxCollider>();
            var model = Obj<MeshRenderer>("coin", coin.transform).gameObject;
            Clips(model.AddComponent<Animation>(), "coin_idle01");
            model.AddComponent<coinAnimationEvent>();
            coin.fxGem = Fx("FxGem", coin.transform);
            var flow = Obj<coinFlow>("CoinFlow");
            flow.coinModel = Obj("FlyingCoin");
            flow.lifeEssenceModel = Obj("FlyingLifeEssence");
            Engine.RegisterResource("Coins/FlyingCoin", flow.coinModel);
            Engine.RegisterResource("Coins/FlyingLifeEssence", flow.lifeEssenceModel);
            coin.fxFlowPreb = flow.gameObject;
            Engine.RegisterResource("Coins/CoinFlow", coin.fxFlowPreb);
            Engine.RegisterResource("Coins/Coin", coin.gameObject);
            return coin.gameObject;
        }

        // The golden coin (a debris) a priest drops (DropItemGold, the game's internal class): its trigger box and its model's clips.
        static GameObject GoldItemPrefab()
        {
            var go = Obj("GoldItem");
            var box = go.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = new Vector3(2f, 2f, 2f);
            var core = Obj<Animation>("Core", go.transform);
            Clips(core, "coin spawn", "coin_idle02");
            var gold = go.AddComponent(typeof(Coin).Assembly.GetType("Assets.Scripts.DropItemGold"));
            gold.GetType().GetField("Core").SetValue(gold, core.gameObject);
            gold.GetType().GetField("Collider").SetValue(gold, box);
            Engine.RegisterResource("Enemies/GoldItem", go);
            return go;
        }

        static void NightHud()
        {
            var anchor = UiRoot().transform;
            var hud = Obj<IG_HUDPage>("IG_HUDPage", anchor);
            hud.MessageBoxObject = MessageBoxPrefab();
            hud.nameMainPanel = "IG_HUD_MainPanel";
            hud.namePausePanel = "IG_HUD_PausePanel";
            hud.nameResurrectionPanel = "IG_HUD_ResurrectionPanel";
            hud.nameUnlockPanel = "IG_HUD_UnlockPanel";
            hud.nameBuyItemInScenePanel = "IG_HUD_BuyItemInScenePanel";
            hud.nameUseItemDlg = "IG_HUD_UseItemDlg";
            hud.namePureTextDlg = "IG_HUD_PureTextPanel";
            var main = Panel<IG_HUD_MainPanel>(hud.nameMainPanel, anchor);
            var pause = Panel<IG_HUD_PausePanel>(hud.namePausePanel, anchor);
            Wire(pause, "ConformBox", "MainBox");
            Clips(pause.ConformBox.AddComponent<Animation>(), "pause_popup");
            pause.ConformBox.SetActive(false);
            pause.MessageBoxObject = hud.MessageBoxObject;
            // The menu: resume, restart, quit to the map (each asked again in the confirm box) and the current missions.
            Button(Obj("ResumeButton", pause.MainBox.transform), pause.gameObject, "OnClickResume");
            pause.ResetButton = Button(Obj("ResetButton", pause.MainBox.transform), pause.gameObject, "OnClickReplay").gameObject;
            pause.QuitButton = Button(Obj("QuitButton", pause.MainBox.transform), pause.gameObject, "OnClickMainmenu").gameObject;
            Button(Obj("YesButton", pause.ConformBox.transform), pause.gameObject, "OnPausePopupYES");
            Button(Obj("NoButton", pause.ConformBox.transform), pause.gameObject, "OnPausePopupNO");
            pause.MissionScript = Obj<Assets.PauseMenuMissionScript>("Missions", pause.MainBox.transform);
            pause.missionObj = pause.MissionScript.gameObject;
            Wire(pause.MissionScript, "MissionBar1", "MissionBar2", "MissionBar3");
            foreach (var bar in new[] { pause.MissionScript.MissionBar1, pause.MissionScript.MissionBar2, pause.MissionScript.MissionBar3 })
                Wire(bar, "FinishedMark", "Processor", "ProcessorText", "Title");
            // Fang dead: revive (with gems, else through the shop), jump the night, the shop, give up (to the HUD page).
            var resurrection = Panel<IG_HUD_ResurrectionPanel>(hud.nameResurrectionPanel, anchor);
            Wire(resurrection, "labelReviveCost", "labelJumpNightCost", "btnJumpNight", "labelTime");
            Button(Obj("ReviveButton", resurrection.transform), resurrection.gameObject, "OnClickRevive");
            Button(resurrection.btnJumpNight, resurrection.gameObject, "OnClickJumpNight");
            Button(Obj("ShopButton", resurrection.transform), resurrection.gameObject, "OnClickShop");
            Button(Obj("CancelButton", resurrection.transform), hud.gameObject, "OnCancelResurrection");
            // The debris counter that shows a collected golden coin.
            Wire(Obj<Assets.Scripts.DebrisUIInGameScript>("DebrisUIInGame", anchor), "CoreElement", "CurrentCount", "MaxCount");
            UnlockPanel(hud.nameUnlockPanel, anchor);
            // Buying an item that ran out, with red or green gems, and using one that may save Fang.
            var buyItem = Panel<IG_HUD_BuyItemInScenePanel>(hud.nameBuyItemInScenePanel, anchor);
            Wire(buyItem, "labelName", "spriteIcon", "btnRedGem", "labelRedGemPrice", "btnGreenGem", "labelGreenGemPrice");
            Button(buyItem.btnRedGem, buyItem.gameObject, "OnClickBuyRedGem");
            Button(buyItem.btnGreenGem, buyItem.gameObject, "OnClickBuyGreenGem");
            Button(Obj("CloseButton", buyItem.transform), hud.gameObject, "OnClickBuyItemResume");
            var useItem = Panel<IG_HUD_UseItemDlg>(hud.nameUseItemDlg, anchor);
            Wire(useItem, "labelName", "labelNumber", "spriteIcon");
            Button(Obj("UseButton", useItem.transform), useItem.gameObject, "OnClickUse");
            Button(Obj("CloseButton", useItem.transform), hud.gameObject, "OnClickUseItemResume");
            // A finger lifted from the pause menu's and the item panels' buttons gives the touches back to Fang a frame
            // later (the HUD page's OnReleaseButton; the buttons that close them leave the HUD holding them).
            foreach (var tap in new Component[] { pause, buyItem, useItem }.SelectMany(panel => panel.GetComponentsInChildren<UIButtonMessage>(true)).ToArray())
            {
                var release = tap.gameObject.AddComponent<UIButtonMessage>();
                release.target = hud.gameObject;
                release.functionName = "OnReleaseButton";
                release.trigger = UIButtonMessage.Trigger.OnRelease;
            }
            Panel<Assets.Scripts.Frontend_Logic.HUD.IG_HUD_PureTextPanel>(hud.namePureTextDlg, anchor);
            Clips(main.gameObject.AddComponent<Animation>(), "bar_tutorial_appear", "wavebar_tutorial_appear", "pickup_movein", "pickup_moveout", "wave_complete_movein", "wave_complete_moveout");
            Wire(main, "gameStart", "gameStartSurvival", "bonusStart", "gameLevel", "powerBar", "killCountObj", "scoreObj", "inGameScoreBg", "inGameBestScore",
                "scoreConditionObj", "scoreConditionSlider", "scoreConditionStar", "scoreConditionVfx", "btnBuyRealMoney", "sleepBomb", "bonusWaveTime", "waveBar",
                "bonusSprite", "beginInvicible", "beginInvicible_flash", "barShiningNormal", "barShiningPoison", "hpNumber", "dropItemSlot", "waveCompleteSprite",
                "MainUIElements", "spriteInvincibleFrame", "touchMarker", "btnPause", "hideItemLan", "survivalTime", "objectiveHint", "objectiveHintLabel", "comboVfx1", "comboVfx2");
            foreach (var popUp in new[] { main.gameStart, main.gameStartSurvival, main.bonusStart, main.bonusSprite })
            {
                popUp.moveIn = "movein";
                popUp.moveOut = "moveout";
                Clips(popUp.gameObject.AddComponent<Animation>(), popUp.moveIn, popUp.moveOut);
            }
            // Widgets whose parent the panel shows and hides or scales.
            main.actionTip = Obj<UISprite>("ActionTip", Obj("ActionTipRoot", main.transform).transform);
            main.actionTip.gameObject.AddComponent<Animation>();
            main.progressBar = Obj<UISlider>("ProgressBar", Obj("HpBar", main.transform).transform);
            main.inGameScore = Obj<UILabel>("InGameScore", main.scoreObj.transform);
            main.inGameScoreMultiplier = Obj<UILabel>("InGameScoreMultiplier", Obj("Multiplier", main.transform).transform);
            main.beginInvicible.target = Obj<UISprite>("Sprite", main.beginInvicible.transform);
            main.dropItemSlot.slotSprite = Obj<UISprite>("Slot", main.dropItemSlot.transform);
            main.dropItemSlot.itemSprite = Obj<UISprite>("Item", main.dropItemSlot.transform);
            main.dropItemSlot.gameObject.AddComponent<BoxCollider>();
            Wire(main.waveBar, "progressSlider", "icon", "waveNumber", "labelText");
            Button(main.btnPause, main.gameObject, "OnPressPause");
            // The gem shop over the paused night.
            Button(main.btnBuyRealMoney, main.gameObject, "OnPressBuyRealMoneyInGame");
            // The item bar: three slots, each its item's icon, count, buy mark and in-use fill.
            var itemsBar = main.hideItemLan.AddComponent<ItemsBarInGameScript>();
            for (int i = 1; i <= 3; i++)
            {
                var slot = Obj("Slot" + i, itemsBar.transform);
                // The use-item tutorial waits for a tap on a slot.
                Button(slot, itemsBar.gameObject, "OnClickSlot" + i).tutorialInputType = FE_MainMap.InputFilterType.UseItem_UseItem;
                itemsBar.ItemsProperties.Add(new ItemsBarInGameScript.ItemProperty
                {
                    Target = slot, Frame = Obj<UISprite>("Frame", slot.transform), Icon = Obj<UISprite>("Icon", slot.transform), Number = Obj<UILabel>("Number", slot.transform),
                    AddButton = Obj("Add", slot.transform), UsedAnimSprite = Obj<UIFilledSprite>("InUse", slot.transform),
                });
            }
            // The combo bar (its effect's time left beneath it), which takes a tap once full.
            var comboBar = Obj<UISlider>("ComboBar", main.transform).gameObject.AddComponent<ComboVisual>();
            comboBar.LineMaterial = new Material(Shader.Find("Particles/Additive"));
            comboBar.lblTimerIngame = Obj<UILabel>("Time", comboBar.transform);
            Button(comboBar.gameObject, main.gameObject, "OnStopFangToCombo").tutorialInputType = FE_MainMap.InputFilterType.ComboSystemActiveButton;
            main.touchMarker.AddComponent<UISprite>();
            main.touchMarker.AddComponent<UITouchMarkerAnimation>().validType = true;
            main.touchMarker.AddComponent<UITouchMarkerAnimation>();
            main.touchMarker.AddComponent<UITouchMarkerPosition>();
            main.touchMarker.AddComponent<UITouchMarkerSelecter>();
            Clips(main.objectiveHint.gameObject.AddComponent<Animation>(), "objectiveHint_movein", "objectiveHint_moveout");
            main.objectiveHintLabel.gameObject.AddComponent<UILabel>();
            main.prefebFxWaveComplete = Fx("FxWaveComplete", main.transform);

            var fade = Obj<UISprite>("FadeInOut", anchor);
            fade.gameObject.AddComponent<FadeInOut>();
            hud.nameFadeInOut = fade.name;
            hud.prefabPanelTalkBox = TalkBoxPrefab();
            Button(Obj("TutorialScreenButton", main.transform), main.gameObject, "OnTutorialFlowScreenButtonClick").tutorialInputType = FE_MainMap.InputFilterType.TutorialScreenButton;

            var result = Obj<IG_ResultPage2_MenuLogic>("IG_ResultPage2_MenuLogic", anchor);
            result.nameFadeInOut = fade.name;
            result.MessageBoxObject = hud.MessageBoxObject;
            result.nameResultNone = "ResultNone";
            result.prefabPanelMainStory = StoryResultPrefab();
            // After a lost night: the preparation to hunt again or go back to the map; the gem shop.
            result.prefabPanelConsume = ConsumePrefab(hud.MessageBoxObject);
            result.prefabPanelShop = ShopPrefab(hud.MessageBoxObject);
            result.prefabPanelUpgrade = UpgradePrefab(hud.MessageBoxObject);
            Panel<PanelObject>(result.nameResultNone, anchor);
        }

        // The panel that shows the items a level unlocked (on the map and in a night's HUD), hidden until shown.
        static IG_HUD_UnlockPanel UnlockPanel(string name, Transform parent)
        {
            var unlock = Panel<IG_HUD_UnlockPanel>(name, parent);
            unlock.labelName = Obj<UILabel>("Name", unlock.transform);
            unlock.spriteIcon = Obj<UISprite>("Icon", unlock.transform);
            Button(Obj("CloseButton", unlock.transform), unlock.gameObject, "OnClickClose");
            return unlock;
        }

        // The story result page (a prefab the result logic puts up): title, score, smile bar, rewards and its buttons.
        static GameObject StoryResultPrefab()
        {
            var page = Panel<IG_ResultPage2_mainStory_RatingWin>("Result_Panel_result_main_Story", null);
            page.gameObject.AddComponent<PlayNGUI_Action>();
            Clips(page.gameObject.AddComponent<Animation>(), "result01_move");
            Wire(page, "labelVitae", "labelEssence", "coinPosition", "lifePosition", "labelTotalScore", "rewardCoin",
                "normalButtonsGroup", "detailButtonsGroup", "buttonReplay", "buttonUpgrade", "buttonNext", "buttonNext1", "buttonNext2", "buttonNext3",
                "titleObj", "scoreObj", "levelSmileBar", "ExternalLeaderBoardPanel", "labelRewardHelp", "HighLightFinalScore");
            page.labelRewardVitaeList = new UILabel[3];
            page.labelRewardEssenceList = new UILabel[3];
            for (int i = 0; i < 3; i++)
            {
                page.labelRewardVitaeList[i] = Obj<UILabel>("Vitae", Obj("RewardVitae" + i, page.transform).transform);
                page.labelRewardEssenceList[i] = Obj<UILabel>("Essence", Obj("RewardEssence" + i, page.transform).transform);
            }
            // The bonus stage's added gems, each label in the box the page shows and hides.
            page.labelAddRewardVitae = Obj<UILabel>("Vitae", Obj("AddRewardVitae", page.transform).transform);
            page.labelAddRewardEssence = Obj<UILabel>("Essence", Obj("AddRewardEssence", page.transform).transform);
            page.titleObj.label1 = Obj<UILabel>("Title", page.titleObj.transform);
            Clips(page.titleObj.gameObject.AddComponent<Animation>(), "NewResult_title");
            var bar = page.levelSmileBar;
            Wire(bar, "slider", "bonus", "myBestScore", "pointOfCircle");
            for (int i = 0; i < 3; i++)
            {
                var smile = Obj<Result_WidgetList>("Smile" + i, bar.transform);
                Wire(smile, "label1", "sprite1", "object1");
                bar.smileList.Add(smile);
            }
            Wire(bar.myBestScore, "label2");
            Button(page.buttonReplay, page.gameObject, "OnClickReplay");
            Button(page.buttonNext, page.gameObject, "OnClickNextLevel");
            Button(page.buttonUpgrade, page.gameObject, "OnClickUpgrade");
            page.HighLightFinalScore.Target = Obj("Target", page.HighLightFinalScore.transform);
            Clips(page.HighLightFinalScore.gameObject.AddComponent<Animation>(), "result_highlightscore", "arena_result_highlightscore");
            // The leaderboard that slides in beside the result, under the page's anchor.
            Obj("AnchorCenterResizeUniform", page.transform);
            page.InnerLeaderBoardPanel = Obj("InnerLeaderBoardPanel");
            Clips(page.InnerLeaderBoardPanel.AddComponent<Animation>(), "movein_consume");
            Leaderboard(page.InnerLeaderBoardPanel.AddComponent<LeaderboardScript>());
            Engine.RegisterResource("UI/InnerLeaderBoardPanel", page.InnerLeaderBoardPanel);
            // The reward coins that fly to the red and green gem counters.
            var rewardCoin = page.rewardCoin.AddComponent<coinFlowUI>();
            rewardCoin.enabled = false;
            rewardCoin.coinModel = Obj("RewardCoinModel");
            rewardCoin.lifeEssenceModel = Obj("RewardLifeEssenceModel");
            Engine.RegisterResource("UI/RewardCoinModel", rewardCoin.coinModel);
            Engine.RegisterResource("UI/RewardLifeEssenceModel", rewardCoin.lifeEssenceModel);
            rewardCoin.startPosition = page.labelTotalScore.transform;
            rewardCoin.coinIconPos = page.coinPosition;
            Engine.RegisterResource("UI/Result_Panel_result_main_Story", page.gameObject);
            return page.gameObject;
        }

        // The level's leaderboard: a waiting box, a message with its retry button, the top rows (made from a
        // sample row) and the player's own row, which opens the naming dialog.
        static void Leaderboard(LeaderboardScript board)
        {
            board.RenamePanel = MapPrefab(RenameDialog(null, MessageBoxPrefab()).GetComponent<RenamePlayer>());
            var ui = board.LeaderboardUIScriptElement;
            ui.MainUI = Obj("MainUI", board.transform);
            ui.WaitingBox = Obj("WaitingBox", board.transform);
            var message = ui.InnerMessage;
            message.BaseObject = Obj("Message", ui.MainUI.transform);
            message.MessageContent = Obj<UILabel>("Content", message.BaseObject.transform);
            message.RetryButton = Obj("RetryButton", message.BaseObject.transform);
            Obj<UILabel>("Label", message.RetryButton.transform);
            Button(message.RetryButton, board.gameObject, "Retry");
            message.CoreUIObject = Obj("Core", ui.MainUI.transform);
            var core = ui.CoreUIObject;
            core.AllSlotsParent = Obj("AllSlots", message.CoreUIObject.transform);
            core.AllSlotsPackageGrid = Obj<UIGrid>("Grid", core.AllSlotsParent.transform);
            core.SampleSlot = LeaderboardSlot(core.AllSlotsPackageGrid.transform);
            core.MySlotParent = Obj("MySlot", ui.MainUI.transform);
            core.SelfSlot = LeaderboardSlot(core.MySlotParent.transform);
            Button(core.SelfSlot.gameObject, board.gameObject, "OnSelfBarClicked");
            Button(Obj("InviteButton", ui.MainUI.transform), board.gameObject, "InviteFriends");
            board.RankingUIElement = Ranking();
        }

        // The popup of a rank the night's score raised: the rank's three digit wheels rolling from the old rank
        // (or the courage view of a score below the board's line), then the text of the players passed; its share and close.
        static GameObject Ranking()
        {
            var ranking = Obj("Ranking");
            ranking.SetActive(false);
            var ui = ranking.AddComponent<RankingScript>().CoreUI;
            ui.Base = Obj("Base", ranking.transform);
            ui.ExLabel = Obj<UILabel>("ExLabel", Obj("ExText", ui.Base.transform).transform);
            Clips(ui.ExLabel.transform.parent.gameObject.AddComponent<Animation>(), "ranking_exttext");
            ui.Number = Obj<RankingNumberScript>("Number", ui.Base.transform);
            Wire(ui.Number, "NormalObject", "CourageObject");
            foreach (var wheel in new[] { ui.Number.HundredsRankingUI, ui.Number.TensRankingUI, ui.Number.SingleRankingUI })
            {
                wheel.Base = Obj("Wheel", ui.Number.NormalObject.transform);
                wheel.Label1 = Obj<UILabel>("Label1", wheel.Base.transform);
                wheel.Label2 = Obj<UILabel>("Label2", wheel.Base.transform);
            }
            Button(Obj("ShareButton", ui.Base.transform), ranking, "OnShareMessage");
            Button(Obj("CloseButton", ui.Base.transform), ranking, "Close");
            Engine.RegisterResource("UI/Ranking", ranking);
            ranking.SetActive(true);
            return ranking;
        }

        static LeaderboardSlotScript LeaderboardSlot(Transform parent)
        {
            var slot = Obj<LeaderboardSlotScript>("Slot", parent);
            Wire(slot, "ExtScore", "Name", "Ranking", "RankingBackground", "Score");
            Obj("special_ui", slot.ExtScore.transform);
            Obj<UILabel>("special_title", slot.ExtScore.transform);
            return slot;
        }

        static T Panel<T>(string name, Transform parent) where T : Component
        {
            var panel = Obj<T>(name, parent);
            panel.gameObject.AddComponent<UIPanel>();
            return panel;
        }

        /// <summary>An effect holder (FxInstanceLoader) under parent, showing an instance of prefab if one is given.</summary>
        static FxInstanceLoader Fx(string name, Transform parent, GameObject prefab = null)
        {
            var fx = Obj<FxInstanceLoader>(name, parent);
            if (prefab != null)
            {
                Engine.RegisterResource("Fx/" + prefab.name, prefab);
                fx.FxPrefab = prefab;
            }
            return fx;
        }

        static ScoreCombo ScoreCombo(string name, Transform parent)
        {
            var combo = Obj<ScoreCombo>(name, parent);
            combo.comboAnim = combo.gameObject.AddComponent<Animation>();
            combo.multiNumSprite = Obj<UILabel>("Number", combo.transform);
            return combo;
        }

        // A hit marker effect prefab: a mesh whose material it tints.
        static GameObject Damage(string name)
        {
            var damage = Obj<FXDamage>(name);
            damage.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            return damage.gameObject;
        }

        /// <summary>Gives each named field of owner (a GameObject, Transform or component field) a new child object of that name.</summary>
        static void Wire(Component owner, params string[] fields)
        {
            foreach (string name in fields)
            {
                var field = owner.GetType().GetField(name);
                var go = Obj(name, owner.transform);
                field.SetValue(owner, field.FieldType == typeof(GameObject) ? go : field.FieldType == typeof(Transform) ? go.transform : (object)go.AddComponent(field.FieldType));
            }
        }

        static AudioClip Clip(string name)
        {
            return new AudioClip { name = name };
        }

        static void Clips(Animation animation, params string[] names)
        {
            foreach (string name in names) animation.AddClip(new AnimationClip { name = name }, name);
        }
    }
}
