/*
 * Configures a boss enemy whose attack is a spinning tornado. Init registers its
 * finite-state-machine states and binds each state's animation callbacks to the private Play
 * methods here, which switch the animation, the sounds and the FxTornado effect. ResetState and
 * Start both force the machine into the rage-switch state after the base class has run. While the
 * machine is in BossChase and the boss is invulnerable, each UpdateState call damages Fang if Fang
 * is inside TornadoAttackRange. A per-instance copy of the weapon material lets SetBossFadeOut
 * fade the weapon together with the body, and OnBossDestroy frees that copy.
 */
using UnityEngine;
using Assets.Scripts._Enemy.Boss;
using Assets.Scripts._Enemy._FSM._BossState;

namespace Assets.Scripts._Enemy.Boss
{
    public class TornadoBoss : Boss_Base
    {
        public Boss_FarmerWithTrunk.Boss_FarmerWithTrunkSound AudioClips;
        public Material BossMaterial;
        public FxInstanceLoader FxTornado;
        public float LayDownTime;
        public SkinnedMeshRenderer WeaponMesh;

        public float TornadoAcc = 3;
        public float TornadoAttackRange = 3;
        public float TornadoDamage = 30;
        public float TornadoSpeed = 3;
        public float TornadoTime = 8;

        /// <summary>
        /// Square of TornadoAttackRange, set in Init so that UpdateState can compare it directly
        /// with sqrtDistanceToFang without taking a square root.
        /// </summary>
        private float _sqrTornadoRange;

        //The material is only for changing alpha for fade out, otherwise, instance of boss itself will be made. 
        private Material _weaponMaterial;

        public override void ResetState()
        {
            base.ResetState();
            // Forced after base.ResetState, so a reset boss always restarts from the rage-switch
            // state, whatever state the reset left it in.
            this.fsm.ForceTransition(StateID.BossRageSwitch);
        }

        protected override void Start()
        {
            // A new boss's Start, after its first reset, puts its states back to walking: it enters raging all the same.
            base.Start();
            this.fsm.ForceTransition(StateID.BossRageSwitch);
        }

        protected override void Init()
        {
            base.Init();
            this.bossHudIcon = "enemy_boss3";
            this.currentHP = this.maxHp;
            this.isRage = false;
            
            // Computed here rather than at declaration so that a range set in the inspector is
            // used. A range of 3 becomes 9, so a squared distance of 6.25 (2.5 units) counts as
            // inside.
            this._sqrTornadoRange = this.TornadoAttackRange*this.TornadoAttackRange;

            // The _weaponMaterial null check keeps a repeated Init from making a second copy.
            // Assigning the copy back to the renderer means alpha changes in SetBossFadeOut affect
            // only this boss's weapon.
            if (this.WeaponMesh != null && this._weaponMaterial == null)
            {
                this._weaponMaterial = Instantiate(this.WeaponMesh.material, Vector3.zero, Quaternion.identity) as Material;
                if (this._weaponMaterial != null)
                {
                    this.WeaponMesh.material = this._weaponMaterial;
                }
            }

            // Each state object is created, its animation events are bound to the private Play
            // methods below, and it is registered with fsm, so the states reach animation, sound
            // and FxTornado through these callbacks.
            FSMState newState = new BossRageSwitchState();
            (newState as BossRageSwitchState).playRageAnim += this.PlayRageEnterAnim;
            this.fsm.AddState(newState);

            newState = new TornadoBossWalk(StateID.BOSS_GET_TARGET);
            (newState as TornadoBossWalk).PlayWalkSearchAnim += PlaySearchAnim;
            this.fsm.AddState(newState);

            // TornadoSpeed and TornadoTime are float values copied into the state here, so editing
            // the boss fields after Init does not change this state.
            newState = new TornadoBossModup(){TornadoSpeed = TornadoSpeed, TornadoTime = this.TornadoTime};
            (newState as TornadoBossModup).PlayTornadoAnim += PlayTornadoAnim;
            (newState as TornadoBossModup).PlayTornadoEndAnim += PlayTornadoEndAnim;
            this.fsm.AddState(newState);

            newState = new BossLaydownState(StateID.BOSS_GET_TARGET, this.LayDownTime);
            (newState as BossLaydownState).playStunAnim += PlayStun2Anim;
            this.fsm.AddState(newState);

            newState = new TornadoBossGotTarget(StateID.BossChase);
            (newState as TornadoBossGotTarget).PlayGotTargetAnim += this.PlayGotTargetAnim;
            (newState as TornadoBossGotTarget).IsAnimFinished += this.IsGotTargetAnimFinished;
            this.fsm.AddState(newState);

                this.fsm.AddState(new SearchEnemyState(StateID.BOSS_GET_TARGET));

            newState = new BossDieState();
            (newState as BossDieState).playDieAnim += this.PlayDieAnim;
            this.fsm.AddState(newState);

            newState = new BossVictoryState();
            (newState as BossVictoryState).playVictoryAnim += this.PlayVictoryAnim;
            this.fsm.AddState(newState);

                this.fsm.AddState(new SleepingEnemyState(StateID.BOSS_GET_TARGET));
                this.fsm.AddState(new WalkFollowEnemyState_Boss(false));
                this.fsm.AddState(new FleeWalkEnemyState(StateID.BOSS_GET_TARGET));
                this.fsm.AddState(new BeFedEnemyState_Boss(this.bossTimeAttribute.feedCheckKill));
                this.fsm.AddState(new OnFireEnemyState());
                this.fsm.AddState(new AttackEnemyState());

            // Runs last so that the weapon material copy made above also receives full opacity; 1
            // maps to alpha 255.
            this.SetBossFadeOut(1);
        }

        public override void EnableSleepZZZ()
        {
            // The tornado effect is turned off before the base sleep handling, so a boss put to
            // sleep mid-tornado stops showing it.
            this.FxTornado.FxActive = false;

            base.EnableSleepZZZ();
        }

        protected override void InitAnimation()
        {
            // The wrap modes decide how clips end. pretornado and tired01 play once and stop,
            // while tornado, walk, tired02 and victory loop until another clip replaces them.
            this.anim["tired01"].wrapMode = WrapMode.Once;
            this.anim["tired02"].wrapMode = WrapMode.Loop;
            this.anim["tornado"].wrapMode = WrapMode.Loop;
            this.anim["walk"].wrapMode = WrapMode.Loop;
            this.anim["pretornado"].wrapMode = WrapMode.Once;
            this.anim["victory"].wrapMode = WrapMode.Loop;
        }

        public override void OnBossDestroy()
        {
            if (this.localMaterial != null)
            {
                Destroy(this.localMaterial);
            }
            if (this._weaponMaterial != null)
            {
                Destroy(this._weaponMaterial);
            }
            base.OnBossDestroy();
        }

        public override void StopAllVFX()
        {
            base.StopAllVFX();
            this.FxTornado.FxActive = false;

            this.fxBossHit.FxActive = false;
            this.fxBossPowerUp.FxActive = false;
        }

        protected override Material GetBossMaterial()
        {
            return this.BossMaterial;
        }

        public override void UpdateState()
        {
            base.UpdateState();

            if (this.fsm == null || this.fsm.CurrentState == null)
            {
                return;
            }

            // Tornado contact damage applies only while chasing and invulnerable. The full
            // TornadoDamage is passed on every UpdateState call during which Fang stays inside the
            // squared range.
            if (this.fsm.CurrentStateID == StateID.BossChase && this.IsInvulnerable)
            {
                if (this.sqrtDistanceToFang < this._sqrTornadoRange)
                {
                    this.fangScript.HitByBoss(this.TornadoDamage, this.prefabID, true);
                }
            }
        }

        private void PlaySearchAnim(bool loop)
        {
            // Every Play method except PlayTornadoAnim switches FxTornado off, so leaving the
            // tornado for any of these animations also hides the tornado effect.
            this.FxTornado.FxActive = false;
            this.anim.CrossFade("walk", 0.5f);
        }

        private void PlayGotTargetAnim(bool loop)
        {
            this.FxTornado.FxActive = false;
            this.anim.CrossFade("pretornado", 0.5f);
            this.PlaySoundOneShot(this.AudioClips.tornadoPreAtk.GetARandomClip());
        }

        private bool IsGotTargetAnimFinished()
        {
            // Polled by the got-target state. pretornado is set to WrapMode.Once in InitAnimation,
            // so this becomes true as soon as that clip finishes.
            return !this.anim.IsPlaying("pretornado");
        }

        private void PlayRageEnterAnim(bool loop)
        {
            this.FxTornado.FxActive = false;
            this.anim.Play("boss1_rampage_addevent");
        }

        private void PlayTornadoAnim(bool loop)
        {
            // Starts the looping clip, the effect and the looping attack sound together, plus a
            // one-shot roar. PlayTornadoEndAnim and PlayStun2Anim replace the loop sound by
            // calling PlaySoundLoop again.
            this.anim.Play("tornado");
            this.FxTornado.FxActive = true;
            this.PlaySoundLoop(this.AudioClips.actTornadoAtk.GetARandomClip());
            this.PlaySoundOneShot(this.AudioClips.voxRoar.GetARandomClip());
        }

        private void PlayTornadoEndAnim(bool loop)
        {
            this.FxTornado.FxActive = false;
            this.anim.Play("boss1_tired01_addevent");
            this.PlaySoundLoop(null);
        }

        private void PlayStun2Anim(bool loop)
        {
            this.FxTornado.FxActive = false;
            this.anim.Play("tired02");
            this.PlaySoundLoop(this.AudioClips.voxVomit.GetARandomClip());
        }

        private void PlayDieAnim(bool loop)
        {
            this.FxTornado.FxActive = false;
            this.anim.Play("boss1_die_addevent");
            this.PlaySoundOneShot(this.AudioClips.voxDie.GetARandomClip());
        }

        private void PlayVictoryAnim(bool loop)
        {
            this.FxTornado.FxActive = false;
            this.anim.Play("victory");
        }

        public override void BeHit(int damage, GameObject hitter)
        {
            this.PlaySoundOneShot(this.AudioClips.voxHurt.GetARandomClip());
            this.PlaySoundOneShot(this.AudioClips.beHitBlood.GetARandomClip());
            base.BeHit(damage, hitter);
        }

        public override void SetBossFadeOut(float alpha)
        {
            base.SetBossFadeOut(alpha);

            if (this._weaponMaterial != null)
            {
                Color32 color = this._weaponMaterial.color;
                // Maps alpha from 0..1 onto the byte range: 1 gives 255, and 0.5 gives 127 because
                // the cast truncates 127.5.
                color.a = (byte)(alpha * byte.MaxValue);
                this._weaponMaterial.color = color;
            }
        }
    }
}
