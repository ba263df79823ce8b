// Stand-in for the game engine's GUISkin and GUISettings: headless, written from the callers. A set of styles.
namespace UnityEngine
{
    public sealed class GUISettings
    {
        public Color cursorColor { get; set; } = new Color(1f, 1f, 1f, 1f);

        public Color selectionColor { get; set; } = new Color(0.5f, 0.5f, 1f, 1f);
    }

    /// <summary>
    /// Unity's GUISkin also has font, scrollView, sliders, customStyles and FindStyle; this stub
    /// keeps only these styles.
    /// </summary>
    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle();

        public GUIStyle label { get; set; } = new GUIStyle();

        public GUIStyle textField { get; set; } = new GUIStyle();

        public GUIStyle textArea { get; set; } = new GUIStyle();

        public GUIStyle button { get; set; } = new GUIStyle();

        public GUIStyle toggle { get; set; } = new GUIStyle();

        public GUIStyle window { get; set; } = new GUIStyle();

        public GUIStyle horizontalScrollbar { get; set; } = new GUIStyle();

        public GUIStyle horizontalScrollbarThumb { get; set; } = new GUIStyle();

        public GUIStyle verticalScrollbar { get; set; } = new GUIStyle();

        public GUIStyle verticalScrollbarThumb { get; set; } = new GUIStyle();

        public GUISettings settings { get; } = new GUISettings();
    }
}
