/*
 * Drives a mouse character that walks a waypoint route on a NavMeshAgent until an enemy whose
 * prefabID is H enters its trigger. Start checks the agent and RealMouse, sends the first
 * destination and sets the animation wrap modes; it sets _initOk only when both references exist,
 * and DoRun needs that flag before it moves anything. Each Update takes one of two branches.
 * OnTriggerEnter sets the flag that selects the scared branch, which pauses the agent, plays the
 * scared clip and deactivates the object after ScaredTime seconds. Otherwise the mouse advances
 * along the route. Update also counts time for two tutorial prompts, and each prompt is shown at
 * most once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets
{
    public class MouseScript : MonoBehaviour
    {
        /// <summary>
        /// Seconds the scared state lasts before the object deactivates; it is compared with
        /// _timer, which Update adds Time.deltaTime to.
        /// </summary>
        private float ScaredTime = 2f;
        public GameObject RealMouse;
        public WayPointList RountinePath;

        public AudioClip clipMouse;

        /// <summary>
        /// Both thresholds are measured from the same tutorialTimeCounter, so secondTutorialTime is
        /// an absolute delay from the first frames, not a gap after the first prompt.
        /// </summary>
        public float firstTutorialTime = 0.01f;
        public float secondTutorialTime = 2.0f;

        private bool hasTriggerFirstTutorial = false;
        private bool hasTriggerSecondTutorial = false;
        private float tutorialTimeCounter = 0f;

        private enum MouseState
        {
            Idle,
            Run,
            Scared
        }

        /// <summary>
        /// Maps each MouseState to the clip name used to index RealMouse.animation. The static
        /// constructor fills it once, so every state needs an entry or the lookups in Start and
        /// Update throw KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<MouseState, string> AnimAttribute;

        static MouseScript()
        {
            var tempDictionary = new Dictionary<MouseState, string>();
            tempDictionary.Add ( MouseState.Idle, "idle" );
            tempDictionary.Add ( MouseState.Run, "run" );
            tempDictionary.Add ( MouseState.Scared, "scared" );

            AnimAttribute = tempDictionary;
        }

        private bool _initOk;
        private bool _gotTheSpecialEnemy;

        /// <summary>
        /// _pointCouter is the waypoint the agent should head to; _reachIndex is the index last
        /// handed to SetDestination in DoRun. A new destination is issued only when the two differ;
        /// both start at -1.
        /// </summary>
        private int _pointCouter = -1;
        private int _reachIndex = -1;
        private UnityEngine.NavMeshAgent _navMeshAgent;
        private int _maxRountinePoints;
        float _timer;

        // Use this for initialization
        void Start ()
        {
            // Each early return leaves _initOk false, so DoRun never moves the agent, while Update
            // keeps calling UpdateTutorial.
            _navMeshAgent = GetComponent < UnityEngine.NavMeshAgent > ();
            if ( _navMeshAgent == null )
            {
                Debug.LogError ( "NavMeshAgent Missing!" );
                return;
            }
            if ( RealMouse == null )
            {
                Debug.LogError ( "RealMouse Missing!" );
                return;
            }

            // With no route or an empty node array, _maxRountinePoints stays 0 and DoRun returns
            // at once, so the mouse stays where it is.
            if ( RountinePath != null )
            {
                if ( RountinePath.presetNodes != null )
                {
                    if ( RountinePath.presetNodes.Length > 0 )
                    {
                        _maxRountinePoints = RountinePath.presetNodes.Length;
                        _pointCouter = 0;

                        _navMeshAgent.SetDestination ( RountinePath.presetNodes [ _pointCouter ].wayPointTransform.position );
                    }
                }
            }

            // Run loops while walking; idle and scared play once.
            RealMouse.animation [ AnimAttribute [ MouseState.Idle ] ].wrapMode = WrapMode.Once;
            RealMouse.animation [ AnimAttribute [ MouseState.Run ] ].wrapMode = WrapMode.Loop;
            RealMouse.animation [ AnimAttribute [ MouseState.Scared ] ].wrapMode = WrapMode.Once;
            _initOk = true;

            NGUITools.PlaySound ( clipMouse );
        }

        void Update ()
        {
            // Scared branch: the agent is disabled on every frame while _timer counts up. Once
            // _timer passes ScaredTime (2 seconds by default), the run clip plays, the flag and
            // timer reset, and the object is deactivated, which stops further Update calls.
            if ( _gotTheSpecialEnemy )
            {
                DoPause ();
                GameConfiguration.isMouseInScene = true;

                RealMouse.animation.Play ( AnimAttribute [ MouseState.Scared ] );

                _timer += Time.deltaTime;
                if ( _timer > ScaredTime )
                {
                    RealMouse.animation.Play ( AnimAttribute [ MouseState.Run ] );

                    _timer = 0;
                    _gotTheSpecialEnemy = false;
                    gameObject.SetActive ( false );
                }
            }
            else
            {
                DoRun ();
            }

            UpdateTutorial ();
        }

        /// <summary>
        /// Each prompt fires once when the counter crosses its threshold, and only if
        /// MainMap_TalkBox reports that tutorial as not complete. The flag is set even when the
        /// prompt is skipped, so the check does not repeat.
        /// </summary>
        private void UpdateTutorial ()
        {
            tutorialTimeCounter += Time.deltaTime;

            if ( !hasTriggerFirstTutorial )
            {
                if ( tutorialTimeCounter >= firstTutorialTime )
                {
                    hasTriggerFirstTutorial = true;

                    if ( !MainMap_TalkBox.IsTutorialComplete ( TutorialInfoType.MouseInScene ) )
                    {
                        IG_HUDPage.Instance.ShowTalkBoxInfo ( TutorialInfoType.MouseInScene );
                    }
                }
            }

            if ( !hasTriggerSecondTutorial )
            {
                if ( tutorialTimeCounter >= secondTutorialTime )
                {
                    hasTriggerSecondTutorial = true;

                    if ( !MainMap_TalkBox.IsTutorialComplete ( TutorialInfoType.MouseInScene2 ) )
                    {
                        IG_HUDPage.Instance.ShowTalkBoxInfo ( TutorialInfoType.MouseInScene2 );
                    }
                }
            }
        }

        /// <summary>
        /// When the agent is within 1 unit of its target and that target has already been issued
        /// (_pointCouter equals _reachIndex), the counter moves to the next node and is clamped at
        /// the last one. Example with 3 nodes: after node 2 the counter goes to 3 and is clamped
        /// back to 2. It then equals _reachIndex, so no new destination is set and the mouse stays
        /// at the end.
        /// </summary>
        private void DoRun ()
        {
            if ( !_initOk )
                return;
            if ( _maxRountinePoints <= 0 )
                return;


            // DoPause disables the agent; this turns it back on whenever the run branch executes.
            _navMeshAgent.enabled = true;
            if ( _navMeshAgent.remainingDistance < 1f )
            {
                if ( _pointCouter == _reachIndex )
                {
                    _pointCouter++;
                    if ( _pointCouter >= _maxRountinePoints )
                    {
                        _pointCouter = _maxRountinePoints - 1;
                    }
                }
            }

            if ( _reachIndex == _pointCouter )
                return;
            _reachIndex = _pointCouter;

            if ( _pointCouter > _maxRountinePoints )
            {
                _pointCouter = _maxRountinePoints;
            }

            _navMeshAgent.SetDestination ( RountinePath.presetNodes [ _pointCouter ].wayPointTransform.position );


        }

        private void DoPause ()
        {
            _navMeshAgent.enabled = false;
        }

        /// <summary>
        /// Only an enemy whose prefabID is H starts the scared sequence, and the same call forces
        /// that enemy's state machine into SPOTFANG. Colliders without BaseEnemy are ignored.
        /// </summary>
        void OnTriggerEnter ( Collider other )
        {
            BaseEnemy tempEnemy = other.gameObject.GetComponent < BaseEnemy > ();

            if ( tempEnemy != null )
            {
                if ( tempEnemy.prefabID == BaseEnemy.PrefabID.H )
                {
                    tempEnemy.FSM.ForceTransition ( StateID.SPOTFANG );
                    _gotTheSpecialEnemy = true;

                }
            }
        }
    }
}
