// Stand-in for NGUI's UITexture: a widget showing a whole texture (headless: the texture is only
// kept).
using UnityEngine;

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }
}
