// Stand-in for UnityEngine.GUI (immediate-mode debug GUI): there is no screen, so nothing is drawn; what the
// frame's OnGUI pass draws (text and rect) is kept in Drawn, readable until the next frame's pass.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUI
    {
        static readonly List<(Rect rect, string text)> s_drawn = new List<(Rect, string)>();

        public static Color color { get; set; } = Color.white;
        /// Stand-in only: what this frame's OnGUI pass drew, in order.
        public static IReadOnlyList<(Rect rect, string text)> Drawn { get { return s_drawn; } }
        internal static void BeginFrame() { s_drawn.Clear(); }
        public static void Box(Rect position, string text) { s_drawn.Add((position, text)); }
        public static void Label(Rect position, string text) { s_drawn.Add((position, text)); }
    }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
