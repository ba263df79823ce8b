// Stand-in for NGUI's UILabel: a widget showing text at a font size (headless: nothing is drawn).
using Imagine.Mercury;

public class UILabel : UIWidget, IUILabel
{
    public string text { get; set; }

    public int fontSize { get; set; }
}
