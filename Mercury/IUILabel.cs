/*
 * Extends IUIWidget with lowercase, NGUI-style text, colour, alpha, font size and pivot members.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IUILabel : IUIWidget
    {
        string text { get; set; }

        Color color { get; set; }

        float alpha { get; set; }

        int fontSize { get; set; }

        UIWidget.Pivot pivot { get; set; }
    }
}
