/*
 * The kind of informational-text tab, which selects its position and registration point.
 */
namespace Imagine.Activities.InformationalText {
    public enum TextBookTabType {
        ToCTab,
        GlossTab,
        IndexTab
    }
}
