using System;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// The glossary card a book opens for a glossary word: it shows the entry, reads it, and
    /// closes with its close button.
    /// </summary>
    public interface IGlossaryComponent : IDisposable
    {
        event EventHandler DisplayCompleted;
        event EventHandler<PressEventArgs> GlossaryCloseButtonPressed;
        event EventHandler<AudioEventArgs> ReadingStopped;
        double Height { get; }
        bool IsEnabled { get; }
        Point Location { get; set; }
        double Width { get; }
        int ZIndex { get; set; }
        void DisableGlossary();
        void EnableGlossary();
        void HideGlossary();
        void SetAndDisplayGlossaryInfo(GlossaryEntryData glossaryEntryData);
        void StartFlashingCloseButton();
        void StopFlashingCloseButton();
    }
}
