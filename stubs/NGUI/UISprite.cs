// Stand-in for NGUI's UISprite: a widget showing the atlas picture named spriteName (headless:
// only the name is kept).
using Imagine.Mercury;

public class UISprite : UIWidget, IUISprite
{
    public string spriteName { get; set; }
}
