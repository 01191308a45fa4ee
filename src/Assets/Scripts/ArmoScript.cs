/*
 * Runs a four-stage animation cycle set off when a collider named "fang", in any case, enters the
 * trigger. The hit plays "broken" with a sound, alerts nearby enemies and starts an effect, and a
 * second effect follows timeForKlang seconds later. "idle02" then loops for SecondsForRecover
 * seconds before "recover" plays and "idle" resumes, and touches during the cycle are ignored.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Assets.Scripts{
	public class ArmoScript : MonoBehaviour {

		public float AlertEnemyInRange;
		
		public int SecondsForRecover = 0;
		public GameObject ArmoAnimObject;

		public FxInstanceLoader fxDian;
		public FxInstanceLoader fxKlang;
		public FxInstanceLoader fxIdleL;
		public FxInstanceLoader fxIdleR;

		public AudioClip clipBroken;
		public AudioClip clipRepair;
		
		/// <summary>
		/// Update's switch advances this with + 1, so it relies on the enum order Idle, Broken,
		/// Idle02, Recover.
		/// </summary>
		private ArmoAnimState _armoAnimState;
		private float timerOfKlang = 0;
		private bool hasPlayKlang = false;
		public float timeForKlang = 1.4f;
		


		private bool _isTriggered;
		private float _timeElapsedAfterTrigger;

		protected void Start ()
		{
			if (null == ArmoAnimObject)
			{
				return;
			}
			
			this.ArmoAnimObject.animation["idle"].wrapMode = WrapMode.Loop;
			this.ArmoAnimObject.animation["broken"].wrapMode = WrapMode.Once;
			this.ArmoAnimObject.animation["idle02"].wrapMode = WrapMode.Loop;
			this.ArmoAnimObject.animation["recover"].wrapMode = WrapMode.Once;
			
			this._armoAnimState = ArmoAnimState.Idle;

			fxDian.FxActive = false;
			fxKlang.FxActive = false;
			fxIdleL.FxActive = false;
			fxIdleR.FxActive = false;
		}
		
		/// <summary>
		/// Puts the cycle back to its starting idle state and hides all four effects, whichever
		/// stage it was in.
		/// </summary>
		void ReplayReset ()
		{
			ArmoAnimObject.animation.Play("idle");
			
			this._isTriggered = false;
			this._armoAnimState = ArmoAnimState.Idle;

			fxDian.FxActive = false;
			fxKlang.FxActive = false;
			fxIdleL.FxActive = false;
			fxIdleR.FxActive = false;
		}
		
		// Update is called once per frame
		void Update ()
		{
			
			switch(this._armoAnimState)
			{
				case ArmoAnimState.Idle:
					if(this._isTriggered)
					{
					this._armoAnimState = this._armoAnimState + 1;
					this.ArmoAnimObject.animation.Play("broken");


						if(this.audio)
							this.audio.PlayOneShot(clipBroken);

					AlertEnemy();

					// Arms the delayed effect: the Broken stage counts this down and turns on
					// fxKlang once it reaches zero.
					timerOfKlang = timeForKlang;
					hasPlayKlang = false;

					fxDian.FxActive = true;
					}
					break;
				case ArmoAnimState.Broken:
				
					timerOfKlang -= Time.deltaTime;
					// hasPlayKlang keeps the effect from being switched on again every later frame
					// while the timer stays below zero.
					if(timerOfKlang <= 0 && !hasPlayKlang){
						hasPlayKlang = true;
						fxKlang.FxActive = true;
					}
				
					if(!this.ArmoAnimObject.animation.IsPlaying("broken"))
					{
					this._armoAnimState = this._armoAnimState + 1;
					this.ArmoAnimObject.animation.CrossFade("idle02");


					}
					break;
				case ArmoAnimState.Idle02:
					this._timeElapsedAfterTrigger += Time.deltaTime;
					
					// With SecondsForRecover at 0, recovery starts on the first Idle02 frame with
					// a positive deltaTime.
					if (this._timeElapsedAfterTrigger > this.SecondsForRecover)
					{
					this._armoAnimState = this._armoAnimState + 1;
					this.ArmoAnimObject.animation.CrossFade("recover");

						// The repair sound is held back when GameService.FangScript reports dead
						// or GameConfiguration.isInRewardPhase is set.
						if(this.audio && needPlaySound())
							this.audio.PlayOneShot(clipRepair);
					this._timeElapsedAfterTrigger = 0f;

					 
					}
					break;
				case ArmoAnimState.Recover:
					if(!this.ArmoAnimObject.animation.IsPlaying("recover"))
					{
					this.ArmoAnimObject.animation.CrossFade("idle");
					// Clearing the flag only here lets OnTriggerEnter start the next cycle after
					// recovery has finished.
					this._isTriggered = false;
					this._armoAnimState = ArmoAnimState.Idle;
					}
					break;
			}
		}
		protected void OnTriggerEnter(Collider other)
		{
			if(this._isTriggered)
			{
				return;
			}
			
			if(string.Compare("fang", other.name, StringComparison.InvariantCultureIgnoreCase) != 0)
			{
				return;
			}
			this._isTriggered = true;
		}
		
		private void AlertEnemy()
		{
			// alert every enemy in GameService.Spawner.ActiveEnemyList within this.AlertEnemyInRange
			List<GameObject>[] enemyLists = GameService.Spawner.ActiveEnemyList;
			foreach(List<GameObject> eList in enemyLists)
			{
				foreach(GameObject gameObj in eList)
				{
					BaseEnemy be = gameObj.GetComponent<BaseEnemy>();
					Vector3 enemyCur = gameObj.transform.position;
					// Heights are flattened so the range is measured on the horizontal plane only;
					// unlike AlarmCube this compares the true distance, not its square.
					enemyCur.y = 0.0f;
					Vector3 armScriptCur = this.transform.position;
					armScriptCur.y = 0.0f;
					float dis = (enemyCur - armScriptCur).magnitude;
					if (dis < this.AlertEnemyInRange
						&& be.FSM.CurrentStateID != StateID.BE_FED
						&& be.FSM.CurrentStateID != StateID.BE_KILLED
						&& be.FSM.CurrentStateID != StateID.DISAPPEAR
						&& be.FSM.CurrentStateID != StateID.ON_FIRE
						&& be.FSM.CurrentStateID != StateID.THROWUP
						&& be.FSM.CurrentStateID != StateID.IDLE)
					{
						be.FarmerAlert(this.transform);
					}
				}
			}
		}

		private bool needPlaySound(){
			return !(GameService.FangScript.IsDead(true) || GameConfiguration.isInRewardPhase);
		}
	}
}
