// Stand-in for Unity's immediate-mode GUI (UnityEngine.IMGUIModule), used only by debug displays: styles keep
// their settings, drawing calls draw nothing, buttons are never pressed and windows stay where they are.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUISkin : Object
    {
        public GUIStyle button { get; set; } = new GUIStyle();
        public GUIStyle label { get; set; } = new GUIStyle();
        public GUIStyle toggle { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
    }

    public class GUI
    {
        public delegate void WindowFunction(int id);

        public static GUISkin skin { get; set; } = new GUISkin();

        public static void Label(Rect position, string text, GUIStyle style)
        {
        }
    }

    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options)
        {
            return false;
        }

        public static Rect Window(int id, Rect screenRect, GUI.WindowFunction func, string text, params GUILayoutOption[] options)
        {
            return screenRect;
        }
    }
}
