// Stand-in for Unity's immediate-mode GUI: labels drawn in OnGUI are kept for the host to show.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        static readonly List<(Rect rect, string text)> labels = new List<(Rect rect, string text)>();

        /// <summary>The labels drawn by OnGUI in the current frame.</summary>
        public static IReadOnlyList<(Rect rect, string text)> FrameLabels { get { return labels; } }

        public static void Label(Rect position, string text)
        {
            labels.Add((position, text));
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            labels.Add((position, text));
        }

        internal static void BeginFrame()
        {
            labels.Clear();
        }

        /// <summary>Engine reset: clears the labels and the audio log (the device's output).</summary>
        internal static void ResetState()
        {
            labels.Clear();
            AudioSource.ResetLines();
        }
    }
}
