using System;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// A text mesh: its text (rich-text tags allowed when RichText is on), font, sizes, spacing,
    /// alignment and the renderer that draws it.
    /// </summary>
    public interface ITextMesh : IDisposable
    {
        string Text { get; set; }
        IFont Font { get; set; }
        int FontSize { get; set; }
        float CharacterSize { get; set; }
        float LineSpacing { get; set; }
        TextAlignment Alignment { get; set; }
        bool RichText { get; set; }
        IRenderer Renderer { get; }
    }
}
