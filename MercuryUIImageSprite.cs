using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component for a simple Image UI image. Does not provide click functionality.
/// </summary>
public class MercuryUIImageSprite : MercurySpriteBase
{
    private Image _image;
    private Image Image
    {
        get
        {
            if (_image == null)
            {
                _image = GetComponent<Image>();
            }
            return _image;
        }
    }

    public override bool Visible
    {
        // Visibility is only the Image's enabled flag; the GameObject stays active.
        get { return Image.enabled; }
        set { Image.enabled = value; }
    }

    /// <summary>
    /// Tinting multiplies the Image colour, so white restores the original look.
    /// </summary>
    protected override void DoColorChange(Color color)
    {
        Image.color = color;
    }
}
