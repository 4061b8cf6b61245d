// Stand-in for UnityEngine.Input (Unity engine): mouse/touch state set by the host through Input.SetMouse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// One finger/mouse. The host calls SetMouse between frames; each frame takes at most one
    /// press or release from the queue, so a press shows as GetMouseButtonDown(0) on the next frame
    /// and a release as GetMouseButtonUp(0) on the frame after (positions in order). The finger also
    /// reads as touch 0 (Began, Moved/Stationary, Ended).
    /// </summary>
    public class Input
    {
        private struct MouseEvent
        {
            public Vector3 Position;
            public bool Pressed;
        }

        private static readonly Queue<MouseEvent> s_Events = new Queue<MouseEvent>();
        private static readonly HashSet<KeyCode> s_KeysHeld = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysDown = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_KeysUp = new HashSet<KeyCode>();
        private static readonly List<KeyValuePair<KeyCode, bool>> s_KeyEvents = new List<KeyValuePair<KeyCode, bool>>();

        private static Vector3 s_MousePosition;
        private static Vector3 s_PreviousMousePosition;
        private static bool s_Pressed;
        private static bool s_Down;
        private static bool s_Up;

        /// <summary>
        /// Host hook: the finger/mouse at a screen position (pixels, origin bottom-left), pressed or not.
        /// </summary>
        public static void SetMouse(Vector3 screenPosition, bool pressed)
        {
            MouseEvent e;
            e.Position = screenPosition;
            e.Pressed = pressed;
            s_Events.Enqueue(e);
        }

        internal static void BeginFrame()
        {
            s_PreviousMousePosition = s_MousePosition;
            s_Down = false;
            s_Up = false;
            while (s_Events.Count > 0)
            {
                MouseEvent e = s_Events.Peek();
                if (e.Pressed != s_Pressed)
                {
                    s_Events.Dequeue();
                    s_MousePosition = e.Position;
                    s_Pressed = e.Pressed;
                    s_Down = e.Pressed;
                    s_Up = !e.Pressed;
                    break;
                }
                s_Events.Dequeue();
                s_MousePosition = e.Position;
            }

            s_KeysDown.Clear();
            s_KeysUp.Clear();
            foreach (KeyValuePair<KeyCode, bool> e in s_KeyEvents)
            {
                if (e.Value && s_KeysHeld.Add(e.Key))
                {
                    s_KeysDown.Add(e.Key);
                }
                else if (!e.Value && s_KeysHeld.Remove(e.Key))
                {
                    s_KeysUp.Add(e.Key);
                }
            }
            s_KeyEvents.Clear();
        }

        internal static void ResetInput()
        {
            s_Events.Clear();
            s_KeysHeld.Clear();
            s_KeysDown.Clear();
            s_KeysUp.Clear();
            s_KeyEvents.Clear();
            s_MousePosition = Vector3.zero;
            s_PreviousMousePosition = Vector3.zero;
            s_Pressed = false;
            s_Down = false;
            s_Up = false;
            multiTouchEnabled = true;
        }

        public static Vector3 mousePosition
        {
            get { return s_MousePosition; }
        }

        /// <summary>
        /// Only stored, since nothing in this stub reads it; in Unity, turning it off limits input
        /// to a single touch.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetMouseButton(int button)
        {
            // Only button 0 is tracked, so any other button reads false; Unity also reports the
            // right and middle buttons.
            return button == 0 && s_Pressed;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && s_Down;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && s_Up;
        }

        /// <summary>
        /// One touch while the finger is down, and on the frame it lifts (phase Ended).
        /// </summary>
        public static int touchCount
        {
            // The mouse counts as touch 0 in this stub, while Unity's touchCount counts only
            // touchscreen contacts, not mouse presses.
            get { return s_Pressed || s_Up ? 1 : 0; }
        }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchCount)
            {
                throw new ArgumentException("Index out of bounds.");
            }
            Touch touch = new Touch();
            touch.fingerId = 0;
            touch.position = s_MousePosition;
            touch.rawPosition = s_MousePosition;
            touch.deltaPosition = s_Down ? Vector2.zero : (Vector2)(s_MousePosition - s_PreviousMousePosition);
            touch.deltaTime = Time.unscaledDeltaTime;
            // Fixed at 1, unlike Unity, which counts quick repeated taps at one spot.
            touch.tapCount = 1;
            if (s_Down)
            {
                touch.phase = TouchPhase.Began;
            }
            else if (s_Up)
            {
                touch.phase = TouchPhase.Ended;
            }
            else
            {
                touch.phase = s_MousePosition != s_PreviousMousePosition ? TouchPhase.Moved : TouchPhase.Stationary;
            }
            return touch;
        }

        /// <summary>
        /// "Mouse X"/"Mouse Y": the pointer's movement since the last frame in pixels times 0.1
        /// (Unity's default sensitivity). Other axes read 0.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (s_Down && (axisName == "Mouse X" || axisName == "Mouse Y"))
            {
                // The finger has just landed: no movement yet.
                return 0f;
            }
            if (axisName == "Mouse X")
            {
                return (s_MousePosition.x - s_PreviousMousePosition.x) * 0.1f;
            }
            if (axisName == "Mouse Y")
            {
                return (s_MousePosition.y - s_PreviousMousePosition.y) * 0.1f;
            }
            if (axisName == "Horizontal")
            {
                // The value jumps straight to -1, 0 or 1 from the held keys with no smoothing,
                // unlike Unity's default axes, which ramp by sensitivity and gravity.
                return (GetKey(KeyCode.RightArrow) || GetKey(KeyCode.D) ? 1f : 0f) - (GetKey(KeyCode.LeftArrow) || GetKey(KeyCode.A) ? 1f : 0f);
            }
            if (axisName == "Vertical")
            {
                return (GetKey(KeyCode.UpArrow) || GetKey(KeyCode.W) ? 1f : 0f) - (GetKey(KeyCode.DownArrow) || GetKey(KeyCode.S) ? 1f : 0f);
            }
            // Unity throws an ArgumentException for an axis name that is not set up; this stub
            // returns 0 instead.
            return 0f;
        }

        public static bool GetKey(KeyCode key)
        {
            return s_KeysHeld.Contains(key);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_KeysDown.Contains(key);
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return s_KeysUp.Contains(key);
        }
    }
}
