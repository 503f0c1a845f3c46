// Stand-in for UnityEngine.GUI (immediate-mode debug GUI): there is no screen, so nothing is drawn.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static void Box(Rect position, string text) { }
        public static void Label(Rect position, string text) { }
    }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}
