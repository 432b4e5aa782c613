// Stand-in for UnityEngine.Input: keys and touches set by the host between frames.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only the names match Unity's KeyCode: these values run 0, 1, 2 and on in declaration order,
    /// while Unity gives most keys their character codes, so casting between KeyCode and int gives
    /// other results.
    /// </summary>
    public enum KeyCode
    {
        None,
        Backspace,
        Tab,
        Return,
        Escape,
        Space,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }

        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly List<(KeyCode key, bool pressed)> pending = new List<(KeyCode, bool)>();
        static readonly List<KeyCode> releaseNext = new List<KeyCode>(), pressedOnce = new List<KeyCode>();
        static Touch[] current = new Touch[0];

        public static bool GetKey(KeyCode key) => held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);

        public static int touchCount => current.Length;

        public static Touch GetTouch(int index) => current[index];

        // Host: the current touches, kept until set again (the host sets each phase).
        public static void SetTouches(params Touch[] touches) => current = (Touch[])touches.Clone();

        // Host: the key goes down (and is held) in the next frame only.
        public static void PressKey(KeyCode key)
        {
            pending.Add((key, true));
            pressedOnce.Add(key);
        }

        // Host: holds or releases a key from the next frame on.
        public static void SetKey(KeyCode key, bool pressed) => pending.Add((key, pressed));

        internal static void BeginFrame()
        {
            down.Clear();
            held.ExceptWith(releaseNext);
            releaseNext.Clear();
            foreach (var (key, pressed) in pending)
            {
                if (!pressed)
                {
                    held.Remove(key);
                }
                else if (held.Add(key))
                {
                    down.Add(key);
                }
            }
            pending.Clear();
            releaseNext.AddRange(pressedOnce);
            pressedOnce.Clear();
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            pending.Clear();
            releaseNext.Clear();
            pressedOnce.Clear();
            current = new Touch[0];
        }
    }
}
