/*
 * A collectible coin driven by a small state machine. It starts in None with its collider off,
 * does nothing until EnterSpawn is called, then plays a one-shot spawn animation for half a second
 * and idles with its collider on until LifeTime runs out. When an object on layer 13 touches it,
 * the next Update plays a sound, reports one collected debris online and destroys the coin. Enter
 * restarts _startTimer, so each timeout counts from when its own state began.
 */
using UnityEngine;

using Assets.Plugins.GlobalUtility.Online;

using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Scripts
{
    class DropItemGold : MonoBehaviour
    {
        public GameObject Core;
        private float _startTimer;
        public BoxCollider Collider;
        public AudioClip AudioClipOnEat;

        /// <summary>
        /// Counted from entering OnIdle, not from spawn, because Enter restarts the timer: the coin
        /// lasts about 0.5 + 10 = 10.5 s after EnterSpawn.
        /// </summary>
        public float LifeTime { get { return 10f; } }

        #region State
        /// <summary>
        /// OnTriggerEnter compares states with &gt;=, so OnEat and OnDestroy must stay the last two
        /// members.
        /// </summary>
        private enum State
        {
            None,
            OnSpawn,
            OnIdle,
            OnEat,
            OnDestroy
        }
        private State _state;
        #endregion
		
        // Use this for initialization
        void Awake ()
        {
            Enter(State.None);
        }
	
        // Update is called once per frame
        void Update ()
        {
            // Just Update The State
            switch (_state)
            {
                case State.OnSpawn:
                    // realtimeSinceStartup is not scaled by Time.timeScale, so these timeouts keep
                    // running while game time is slowed or paused.
                    if ( Time.realtimeSinceStartup > this._startTimer + 0.5f )
                    {
                        Enter(State.OnIdle);
                    }
                    break;

                case State.OnIdle:
                    if ( Time.realtimeSinceStartup > this._startTimer + this.LifeTime )
                    {
                        Enter(State.OnDestroy);
                    }
                    break;

                // OnEat lasts a single frame. The sound and the online request are started once,
                // and the coin is destroyed right away, while the request's callback is still
                // pending.
                case State.OnEat:
                    NGUITools.PlaySound( this.AudioClipOnEat );
                    this.OnEat();
                    Enter(State.OnDestroy);
                    break;
            }
        }
        private void Enter(State state)
        {
            // Every state change restarts the timer, which is why both timeouts in Update use
            // _startTimer + duration.
            this._startTimer = Time.realtimeSinceStartup;
            this._state = state;

            switch (this._state)
            {
                case State.None:
                    // The collider stays off through None and OnSpawn, so the coin can only be
                    // collected once it reaches OnIdle.
                    this.Collider.enabled = false;
                    break;
                case State.OnSpawn:
                    this.Core.animation["coin spawn"].wrapMode = WrapMode.Once;
                    this.Core.animation.Play("coin spawn");
                    break;
                case State.OnIdle:
                    this.Collider.enabled = true;
                    this.Core.animation["coin_idle02"].wrapMode = WrapMode.Loop;
                    this.Core.animation.Play("coin_idle02");
                    break;
                case State.OnDestroy:
                    // The script is disabled first so that Update does not run again before the
                    // deferred Destroy removes the object.
                    this.enabled = false;
                    GameObject.Destroy(this.gameObject);
                    break;
            }
        }

        // Events
        public void OnTriggerEnter(Collider other)
        {
            // Once the coin is being eaten or destroyed, further contacts are ignored, so one coin
            // is counted only once.
            if ( this._state >= State.OnEat )
                return;


            // player layer
            if ( other.gameObject.layer == 13 )
            {
				Enter( State.OnEat );
            }
        }
        private void OnEat()
        {
            // The waiting box opens before the request, and the callback closes it for every
            // result.
            IG_HUDPage.Instance.OnEnableWaitingBoxInScene();
            OnlineHelper.Instance.CollectDebris(1, delegate(OnlineResult.Result result)
            {
                // Close Rotation Wheel
                IG_HUDPage.Instance.OnCloseMessageBoxInScene();    
                
                // OutOfMaximun opens the debris UI. Expired, Timeout and ExpiredAndCycleEnd offer
                // a retry that reruns OnEat, which reopens the waiting box and sends the request
                // again. Any other result only closes the box.
                if ( result == OnlineResult.Result.OutOfMaximun)
                {
                    DebrisUIInGameScript.Instance.OnShow();
                }
                else
                {
                    if ( result == OnlineResult.Result.Expired || result == OnlineResult.Result.Timeout || result == OnlineResult.Result.ExpiredAndCycleEnd )
                    {
                        IG_HUDPage.Instance.OnShowOnlineTimeOut( this.OnEat );
                    }
                }
            });
        }

        // External
        public void EnterSpawn()
        {
			// Without this call the coin stays in None forever: it is never collectable and never
			// times out.
			Enter(State.OnSpawn);
        }
    }
}
