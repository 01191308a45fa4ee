/*
 * Holds the state for posting an iOS device token: Enter resets the timer and, only for SendToken,
 * posts _deviceToken with the value 1 through OnlineHelper, then moves to Idle when the post
 * succeeds.
 */
using Assets.Plugins.GlobalUtility.Online;
using Assets.Plugins.GlobalUtility.Online.OnlineResult;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

namespace Assets.Scripts._SharedData
{
    public class IOSPushNotification : IData
    {
        private enum State
        {
            None,
            Idle,
            Regist,
            GetToken,
            SendToken,
            Clear,
            Unregist
        }

        private const float RetryOfRegist = 10;
        private const float RetryOfIdle = 30;

        private string _deviceToken;
        private State _state;
        private float _timer;

        private void Enter(State state)
        {
            _state = state;
            // Every entry restarts _timer, even for states that do no entry work.
            _timer = 0f;
            switch (_state)
            {
                case State.SendToken:
                    OnlineHelper.Instance.PostDeviceTokenIOS(_deviceToken, 1, result =>
                    {
                        // A failed post leaves the state at SendToken and does not retry.
                        if (result == Result.Success)
                        {
                            Enter(State.Idle);
                        }
                    });
                    break;
            }
        }

        public void Active()
        {
        }
    }
}
