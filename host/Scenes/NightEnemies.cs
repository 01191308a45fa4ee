// The enemy kinds of the later nights, beside the villagers, farmer and hunter of Night.cs: the
// prefabs SpawnerService loads by the ids that the EnemySequence rows name (the priest F, the
// fishman S, the bomb man K, the coin civilian L, the minion M, the thief N; the bosses: the farmer with the trunk Z, the priest with the book Y,
// the farmer with the hammer X, the tornado Q), each with the child objects, effects and animation
// events its script looks up, and the boss close-up camera; the level's objects that the enemies and
// Fang use: the reward wave's chest, the first village night's gate that the enemies knock down.
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static SpawnInfo[] NightEnemyKinds()
        {
            // Shows a boss's entrance; it pauses the others through the GameManager's PauseObject.
            var closeUp = Obj<Boss_CloseUpCamera>("BossCloseUpCamera");
            closeUp.gameObject.AddComponent<Camera>();
            // The coin civilian carries his coins (all dropped when he dies).
            var coinCivilian = Enemy<CoinCivilian>(BaseEnemy.PrefabID.L, FarmerAnimationPlay.CharacterType.COINCIVILIAN);
            coinCivilian.dropCoinByKilled = 5;
            coinCivilian.alwaysDropCoin = true;
            return new[]
            {
                Info(Priest()), Info(Fishman()), Info(BombMan()), Info(coinCivilian),
                Info(Enemy<Minion>(BaseEnemy.PrefabID.M, FarmerAnimationPlay.CharacterType.MINION)),
                Info(Enemy<Thief>(BaseEnemy.PrefabID.N, FarmerAnimationPlay.CharacterType.THIEF)),
                Info(TrunkBoss()), Info(BookBoss()), Info(HammerBoss()), Info(TornadoBoss()),
            };
        }

        // The priest: the drain line he casts on Fang (fx_lineEnergy, with its cross), his glow and his bleeding.
        static Priest Priest()
        {
            var priest = Enemy<Priest>(BaseEnemy.PrefabID.F, FarmerAnimationPlay.CharacterType.PRIEST);
            // Hidden until he first sees Fang (his drain on Fang's glow wakes then).
            var lineObject = Obj("fx_lineEnergy", priest.transform);
            lineObject.SetActive(false);
            lineObject.AddComponent<LineRenderer>();
            var line = lineObject.AddComponent<lineEnergy>();
            line.crossObj = Obj("Cross", priest.transform);
            priest.crossGlowVFX = Fx("CrossGlow", priest.transform);
            Obj("Bleeding", priest.transform);
            priest.deadVFX = Obj("PriestDeadFx");
            Engine.RegisterResource("Enemies/PriestDeadFx", priest.deadVFX);
            return priest;
        }

        // The fishman: a farmer's body with the hook he throws from his hand (farmer/helper).
        static Fishman Fishman()
        {
            var fishman = Enemy<Fishman>(BaseEnemy.PrefabID.S, FarmerAnimationPlay.CharacterType.FARMER);
            Obj("helper", fishman.transform.Find("farmer"));
            var hook = Obj<HookScript>("Hook");
            hook.gameObject.AddComponent<SphereCollider>().isTrigger = true;
            hook.gameObject.AddComponent<Rigidbody>().useGravity = false;
            hook.HookLine = Obj<LineRenderer>("HookLine").gameObject;
            fishman.Hook = hook.gameObject;
            Engine.RegisterResource("Enemies/Hook", hook.gameObject);
            return fishman;
        }

        // The bomb man: his bomb with its count-down label and explosion.
        static BombMan BombMan()
        {
            var bombMan = Enemy<BombMan>(BaseEnemy.PrefabID.K, FarmerAnimationPlay.CharacterType.BOMBMAN);
            var bomb = bombMan.gameObject.AddComponent<Bomb_Enemy>();
            bomb.labelBomb = Obj<UILabel>("Count", Obj("BombLabel", bombMan.transform).transform);
            bomb.VfxEffect = Obj("Explosion", bombMan.transform);
            bomb.clipExplode = new[] { Clip("explode") };
            return bombMan;
        }

        // A boss: an enemy whose model ("boss") plays its clips, its skin (whose material fades when it dies),
        // the HP bar above it and its hit and power-up effects.
        static T Boss<T>(BaseEnemy.PrefabID id, params string[] clips) where T : Boss_Base
        {
            var boss = Enemy<T>(id, FarmerAnimationPlay.CharacterType.BOSS);
            Clips(BossModel(boss), clips);
            boss.enemySkinRenderer = Obj<SkinnedMeshRenderer>("Skin", BossModel(boss).transform);
            boss.enemySkinRenderer.sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            boss.hpBar = Obj<UISprite>("Bar", Obj("HpBar", boss.transform).transform).transform;
            boss.fxBossHit = Fx("FxBossHit", boss.transform);
            boss.fxBossPowerUp = Fx("FxBossPowerUp", boss.transform);
            return boss;
        }

        static Animation BossModel(Boss_Base boss)
        {
            return boss.transform.Find("boss").GetComponent<Animation>();
        }

        // Clips (of length seconds) whose last frame calls function on the model (the "_addevent" clips that end a boss's move).
        static void EventClips(Animation model, string function, float length, params string[] names)
        {
            foreach (string name in names)
            {
                var clip = new AnimationClip { name = name, length = length };
                clip.AddEvent(new AnimationEvent { functionName = function, time = clip.length });
                model.AddClip(clip, name);
            }
        }

        // The farmer with the trunk: charges (stopped by the walls or the edge of the night), lies stunned, is fed.
        static Boss_FarmerWithTrunk TrunkBoss()
        {
            var boss = Boss<Boss_FarmerWithTrunk>(BaseEnemy.PrefabID.Z, "charge", "chargeprepare", "chargestop02", "tired01", "tired02", "tornado");
            EventClips(BossModel(boss), "AnimationEnd", 1f, "boss1_chargestop01_addevent", "boss1_chargestop03_addevent", "boss1_rampage_addevent",
                "boss1_tired01_addevent", "boss1_revocer_addevent", "boss1_die_addevent");
            BossModel(boss).gameObject.AddComponent<Boss1_AnimEvent>().boss1 = boss;
            boss.bossMaterial = boss.enemySkinRenderer.sharedMaterial;
            boss.phaseOneStunTime = 4f;
            boss.fxCharge = Fx("FxCharge", boss.transform);
            boss.fxTornado = Fx("FxTornado", boss.transform);
            boss.fxHitwall = Fx("FxHitwall", boss.transform, Damage("FxHitwallPrefab"));
            boss.chargeCollider = Obj<SphereCollider>("ChargeCollider", boss.transform);
            boss.chargeCollider.isTrigger = true;
            boss.chargeCollider.radius = 1.5f;
            boss.blockCollider = Obj<SphereCollider>("BlockCollider", boss.transform);
            boss.blockCollider.isTrigger = true;
            boss.blockCollider.transform.localPosition = new Vector3(0f, 0f, 1f);
            return boss;
        }

        // The priest with the book: calls down lights on Fang behind his shield, then tires.
        static Boss_PriestWithBook BookBoss()
        {
            var boss = Boss<Boss_PriestWithBook>(BaseEnemy.PrefabID.Y, "attackrampage", "tired");
            var model = BossModel(boss);
            EventClips(model, "AnimationEnd", 1f, "boss2_defend_addevent", "boss2_die_addevent");
            // His casting outlasts the time between two lights.
            EventClips(model, "AnimationEnd", 3.5f, "boss2_attack_addevent");
            EventClips(model, "PrepareEnd", 1f, "attackprepare");
            var events = model.gameObject.AddComponent<Boss2_AnimEvent>();
            events.boss2 = boss;
            events.neckObj = model.transform.Find("neck");
            boss.bossMaterial = boss.enemySkinRenderer.sharedMaterial;
            boss.fxBook = Fx("FxBook", boss.transform);
            boss.bookLightTransform = Obj("Book", model.transform).transform;
            boss.fxSpinePrepareShield = Fx("FxSpinePrepareShield", boss.transform);
            boss.SpineShieldTransform = Obj("Spine", model.transform).transform;
            boss.fxShield = Fx("FxShield", boss.transform, Obj<ParticleSystem>("FxShieldPrefab").gameObject);
            boss.fxLightning = Fx("FxLightning", boss.transform);
            boss.fxDie = Fx("FxDie", boss.transform);
            boss.fxExplosion = Fx("FxExplosion", boss.transform);
            boss.lightNormal = BossAttacker("LightNormal");
            boss.lightNormalFirst = BossAttacker("LightNormalFirst");
            boss.lightRage = BossAttacker("LightRage");
            boss.lightRageFirst = BossAttacker("LightRageFirst");
            return boss;
        }

        // The farmer with the hammer: strikes the ground before him and hurts Fang running into his front.
        static Boss_FarmerWithHammer HammerBoss()
        {
            var boss = Boss<Boss_FarmerWithHammer>(BaseEnemy.PrefabID.X, "runaway");
            var model = BossModel(boss);
            var attack = new AnimationClip { name = "boss3_attack_temp" };
            attack.AddEvent(new AnimationEvent { functionName = "CastAttack", time = attack.length / 2f });
            attack.AddEvent(new AnimationEvent { functionName = "AnimationEnd", time = attack.length });
            model.AddClip(attack, attack.name);
            model.gameObject.AddComponent<Boss3_AnimEvent>().boss3 = boss;
            boss.fxShield = Fx("FxShield", boss.transform);
            boss.attackNormal = BossAttacker("HammerAttack");
            boss.attackRage = BossAttacker("HammerAttackRage");
            return boss;
        }

        // The tornado: enters raging (in close-up), walks, winds up and spins after Fang, then lies down tired.
        static Assets.Scripts._Enemy.Boss.TornadoBoss TornadoBoss()
        {
            var boss = Boss<Assets.Scripts._Enemy.Boss.TornadoBoss>(BaseEnemy.PrefabID.Q, "tired01", "tired02", "tornado", "pretornado");
            EventClips(BossModel(boss), "AnimationEnd", 1f, "boss1_rampage_addevent", "boss1_tired01_addevent", "boss1_die_addevent");
            BossModel(boss).gameObject.AddComponent<TornadoBossAnimEvent>().boss = boss;
            boss.BossMaterial = boss.enemySkinRenderer.sharedMaterial;
            boss.FxTornado = Fx("FxTornado", boss.transform);
            boss.LayDownTime = 4f;
            return boss;
        }

        // An attack a boss leaves on the ground (a pooled object of the spawner's general pools) that hurts Fang standing in it.
        static StaticAttacker BossAttacker(string name)
        {
            var attacker = Obj<Boss2_Light>(name);
            var area = attacker.gameObject.AddComponent<SphereCollider>();
            area.isTrigger = true;
            area.radius = 1.5f;
            attacker.fxPrepare = Fx("FxPrepare", attacker.transform);
            attacker.fxAttack = Fx("FxAttack", attacker.transform);
            attacker.gameObject.SetActive(false);
            Engine.RegisterResource("Enemies/" + name, attacker.gameObject);
            return attacker;
        }

        // The level's objects that Fang and the enemies use: the glow of a door or chest Fang opens (FangInput's
        // DoorFx), the chest the reward wave puts at its place (opened with a tap), and in the first village night the
        // shut gate that the enemies coming from the west (Spawn_A) knock down.
        static void NightLevelObjects(WaveExecution reward)
        {
            var fx = Obj<DoorFxContoller>("DoorFx");
            Wire(fx, "BlueHaloWithParticles", "WhiteHaloWithParticles", "DoorFxSpeedLineChar", "DoorFxSpeedLineDoor", "DoorFxLightBream", "DoorHalo");
            foreach (var halo in new[] { fx.BlueHaloWithParticles, fx.DoorFxSpeedLineChar, fx.DoorFxSpeedLineDoor }) halo.gameObject.AddComponent<ParticleSystem>();
            Clips(fx.BlueHaloWithParticles.gameObject.AddComponent<Animation>(), "FX_doorGlow_blue_anim");
            Clips(fx.WhiteHaloWithParticles.gameObject.AddComponent<Animation>(), "FX_doorGlow_white_anim");
            var beam = fx.DoorFxLightBream.gameObject;
            beam.AddComponent<MeshFilter>().mesh = new Mesh { uv = new Vector2[4], colors = new Color[4] };
            beam.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Particles/Additive"));
            beam.AddComponent<UvPlayer_lightbream>();
            Clips(beam.AddComponent<Animation>(), "lightbream");
            beam.animation.clip = beam.animation.GetClip("lightbream");
            ((FangInput)Object.FindObjectOfType(typeof(FangInput))).DoorFx = fx.gameObject;

            reward.rewardChests.chestRatioCoin = 1;
            reward.rewardChests.chestRatioLifeEssence = 1;
            var coins = (CoinSpawner)Object.FindObjectOfType(typeof(CoinSpawner));
            Obj("ChestPlace", coins.transform.Find("CubePlaceHolders")).transform.position = new Vector3(24f, 0f, 16f);
            var chest = Obj<Chest>("Chest");
            var touch = Obj<BoxCollider>("TouchArea", Obj("Box", chest.transform).transform);
            touch.gameObject.layer = (int)PathfindingMap.UserLayer.ChestTouchArea;
            touch.size = new Vector3(2f, 2f, 2f);
            coins.chestPrefeb = chest.gameObject;
            Engine.RegisterResource("Items/Chest", chest.gameObject);

            if (Application.loadedLevelName != "06_VL_Night1") return;
            var door = Obj<Door>("Door", GameObject.Find("DoorObjects").transform);
            door.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 3f, 16f);
            Clips(door.gameObject.AddComponent<Animation>(), door.openAnimation, door.closeAnimation);
            foreach (var part in new[] { PathfindingMap.UserLayer.Door, PathfindingMap.UserLayer.DoorActivation, PathfindingMap.UserLayer.DoorTouchArea })
            {
                var box = Obj<BoxCollider>(part.ToString(), door.transform);
                box.gameObject.layer = (int)part;
                box.isTrigger = part != PathfindingMap.UserLayer.Door;
                box.size = new Vector3(part == PathfindingMap.UserLayer.DoorActivation ? 2f : 0.5f, 3f, 16f);
            }
            door.transform.position = new Vector3(7f, 0f, 16f);
        }
    }
}
