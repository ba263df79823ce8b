/*
 * Shows a pause screen in a given mode, pause-screen mode by default. It raises separate
 * press-began and pressed events for its continue and exit buttons, and lists the downloadable
 * sprites it uses.
 */
using System.Collections.Generic;
using System;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Manager
{
    public interface IPauseScreen
    {
        event EventHandler<PauseScreenClickedEventArgs> ContinuePressBegan;
        event EventHandler<PauseScreenClickedEventArgs> ContinuePressed;
        event EventHandler<PauseScreenClickedEventArgs> ExitPressBegan;
        event EventHandler<PauseScreenClickedEventArgs> ExitPressed;
        List<IDownloadable> GetSpritesUsed();
        void Show(PauseScreenMode mode = PauseScreenMode.PauseScreen);
    }
}
