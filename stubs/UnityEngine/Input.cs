// Stand-in for UnityEngine.Input, a device: whoever drives it (the example, a test, a try) presses
// and releases keys and adds touches through the stand-in's own members below; they show from the
// next frame, and Down/Up and touches last that one frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Home = 278, End = 279, Mouse0 = 323 }
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public TouchPhase phase;
        public Vector2 position;
    }

    /// <summary>Held, pressed-this-frame and released-this-frame state of a set of buttons.</summary>
    internal sealed class Buttons<T>
    {
        readonly HashSet<T> held = new HashSet<T>(), down = new HashSet<T>(), up = new HashSet<T>();
        List<KeyValuePair<T, bool>> next = new List<KeyValuePair<T, bool>>(), after = new List<KeyValuePair<T, bool>>();

        public void Press(T b) { next.Add(new KeyValuePair<T, bool>(b, true)); }
        public void Release(T b) { next.Add(new KeyValuePair<T, bool>(b, false)); }
        public void Tap(T b)
        {
            Press(b);
            after.Add(new KeyValuePair<T, bool>(b, false));
        }

        public void NextFrame()
        {
            down.Clear();
            up.Clear();
            foreach (var e in next)
                if (e.Value) { held.Add(e.Key); down.Add(e.Key); }
                else if (held.Remove(e.Key)) up.Add(e.Key);
            next = after;
            after = new List<KeyValuePair<T, bool>>();
        }

        public bool Get(T b) { return held.Contains(b); }
        public bool GetDown(T b) { return down.Contains(b); }
        public bool GetUp(T b) { return up.Contains(b); }
    }

    public static class Input
    {
        static Buttons<KeyCode> keys = new Buttons<KeyCode>();
        static List<Touch> nextTouches = new List<Touch>();
        static Touch[] frameTouches = new Touch[0];

        public static Touch[] touches { get { return frameTouches; } }
        public static bool GetKeyDown(KeyCode key) { return keys.GetDown(key); }
        public static bool GetKeyUp(KeyCode key) { return keys.GetUp(key); }

        #region The stand-in's own: the device
        /// <summary>Pressed for one frame, released the next.</summary>
        public static void TapKey(KeyCode key) { keys.Tap(key); }
        public static void AddTouch(TouchPhase phase) { nextTouches.Add(new Touch { fingerId = nextTouches.Count, phase = phase }); }
        #endregion

        internal static void NextFrame()
        {
            keys.NextFrame();
            frameTouches = nextTouches.ToArray();
            nextTouches = new List<Touch>();
        }
    }
}
