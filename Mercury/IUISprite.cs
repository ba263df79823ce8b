using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Extends IUIWidget with a sprite name, alpha and colour.
    /// </summary>
    public interface IUISprite : IUIWidget
    {
        string spriteName { get; set; }

        float alpha { get; set; }

        Color color { get; set; }
    }
}
