/*
 * SpriteRenderer sprite whose visibility switches the renderer and any 2D collider together. A
 * hidden sprite therefore also stops taking mouse clicks. Blink colours from the base class go to
 * the renderer's color.
 */
using UnityEngine;

/// <summary>
/// Component for a simple SpriteRenderer like image.
/// </summary>
public class MercurySprite : MercurySpriteBase
{
    private SpriteRenderer _sprite;
    private Collider2D _collider;

    /// <summary>
    /// Lookups are cached on first use, so Visible can be set before this object's Start runs.
    /// </summary>
    private SpriteRenderer Sprite
    {
        get
        {
            if (_sprite == null)
            {
                _sprite = GetComponent<SpriteRenderer>();
            }
            return _sprite;
        }
    }

    public override bool Visible
    {
        // Visible also needs the object active in the hierarchy, so an inactive parent reports
        // false even when the renderer is enabled.
        get { return gameObject.activeInHierarchy && Sprite.enabled; }
        set
        {
            if (Collider != null)
            {
                Collider.enabled = value;
            }
            Sprite.enabled = value;
        }
    }

    private Collider2D Collider
    {
        get
        {
            if (_collider == null)
            {
                _collider = GetComponent<Collider2D>();
            }

            return _collider;
        }
    }

    protected override void DoColorChange(Color color)
    {
        Sprite.color = color;
    }

}
