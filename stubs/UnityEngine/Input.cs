// Stand-in for the Unity engine (UnityEngine): Input (keys, mouse, touches) with the state that the start program and tests feed through Engine.PressKey/ReleaseKey/SetMousePosition/PressMouseButton/ReleaseMouseButton/SetTouch, cleared per frame as the device does.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27, Space = 32, C = 99, E = 101, Menu = 319 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        internal static readonly bool[] buttons = new bool[3], buttonsDown = new bool[3], buttonsUp = new bool[3];
        internal static readonly List<Touch> touchList = new List<Touch>();
        public static Vector3 mousePosition { get; internal set; }
        /// <summary>
        /// Setting this to false changes nothing in this stub, since every finger passed to
        /// SetTouch still shows in touchCount and touches; in Unity, turning multi-touch off
        /// reports only one touch.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        /// <summary>
        /// Always Unknown here, whatever the device; Unity reports the physical orientation on
        /// devices that have a sensor.
        /// </summary>
        public static DeviceOrientation deviceOrientation => DeviceOrientation.Unknown;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
        public static bool GetMouseButton(int button) => buttons[button];
        public static bool GetMouseButtonDown(int button) => buttonsDown[button];
        public static bool GetMouseButtonUp(int button) => buttonsUp[button];
        public static int touchCount => touchList.Count;
        public static Touch[] touches => touchList.ToArray();
        public static Touch GetTouch(int index) => touchList[index];
        public static void ResetInputAxes() => Clear();

        internal static void Clear()
        {
            keys.Clear(); keysDown.Clear(); keysUp.Clear(); touchList.Clear();
            for (int i = 0; i < 3; i++) buttons[i] = buttonsDown[i] = buttonsUp[i] = false;
        }
        // After a frame: presses and releases are over, ended touches leave, new or moved ones stand still.
        internal static void EndFrame()
        {
            keysDown.Clear(); keysUp.Clear();
            for (int i = 0; i < 3; i++) buttonsDown[i] = buttonsUp[i] = false;
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++) touchList[i] = new Touch { fingerId = touchList[i].fingerId, position = touchList[i].position, phase = TouchPhase.Stationary };
        }
    }

    public static partial class Engine
    {
        public static void PressKey(KeyCode key) { if (Input.keys.Add(key)) Input.keysDown.Add(key); }
        public static void ReleaseKey(KeyCode key) { if (Input.keys.Remove(key)) Input.keysUp.Add(key); }
        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;
        public static void PressMouseButton(int button) { if (!Input.buttons[button]) Input.buttonsDown[button] = true; Input.buttons[button] = true; }
        public static void ReleaseMouseButton(int button) { if (Input.buttons[button]) Input.buttonsUp[button] = true; Input.buttons[button] = false; }
        // Puts a finger down (Began), moves it (Moved) or lifts it (Ended/Canceled) for the next frame; the first finger also drives the mouse, as the engine simulates it from touches.
        public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
        {
            if (fingerId == 0)
            {
                SetMousePosition(position);
                if (phase == TouchPhase.Began) PressMouseButton(0);
                else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) ReleaseMouseButton(0);
            }
            int i = Input.touchList.FindIndex(t => t.fingerId == fingerId);
            var touch = new Touch { fingerId = fingerId, position = position, phase = phase };
            if (i >= 0) Input.touchList[i] = touch; else Input.touchList.Add(touch);
        }
    }
}
