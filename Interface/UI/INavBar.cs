/*
 * The navigation bar: one event per built-in button plus a LetsGo event with its own argument
 * type, current and legacy show and hide calls, and per-button enable, disable, highlight and
 * flash calls keyed by NavBarButton. It also builds custom buttons from a media set and lists the
 * downloadable sprites it uses.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;

namespace Imagine.Interface.UI
{
    public interface INavBar
    {
        event EventHandler ListenButtonPressed;
        event EventHandler PauseButtonPressed;
        event EventHandler L1ButtonPressed;
        event EventHandler PrinterButtonPressed;
        event EventHandler PlayAgainButtonPressed;
        event EventHandler MoveOnButtonPressed;
        event EventHandler MuseumButtonPressed;
        event EventHandler<LetsGoButtonPressedEventArgs> LetsGoButtonPressed;
        bool? IsShowing { get; }
        void Init();
        List<IDownloadable> GetSpritesUsed();
        void LegacyShow(bool deprecated = false, bool alsoDeprecated = false);
        void Show(bool show = true);
        void LegacyHide(bool minimized = false);
        void Disable();
        /// <summary>
        /// The handler takes PressEventArgs, the same argument type that ISprite's press events
        /// use, and the returned WaitEvent is what a caller waits on.
        /// </summary>
        WaitEvent CreateCustomButton( IMediaSet mediaSet, string buttonMediaName, EventHandler<PressEventArgs> handler);
        void EnableButton(NavBarButton navBarButton, bool isPriorityButton = false);
        void DisableButton(NavBarButton navBarButton, bool update = true);
        bool IsButtonEnabled(NavBarButton navBarButton);
        void Highlight(NavBarButton navBarButton);
        void Unhighlight(NavBarButton navBarButton);
        void StartFlashing(NavBarButton navBarButton);
        void StopFlashing(NavBarButton navBarButton);
        void Resize(double scaleFactor, bool resizeChildren = true);
        void FakeGoToMuseumPress();
        void LetsGoPressed();
        ISprite GetButtonSprite(NavBarButton navBarButton);
    }
}
