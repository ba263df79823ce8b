/*
 * Wraps one recorder control as an up graphic with a rollover child, plus a separate down graphic
 * placed at the same point and hidden at start. Pressing shows the down graphic; releasing hides
 * it again, except for the button built with the Record prefix, and then forwards the press to
 * ButtonClickEvent subscribers. Enable, Disable and Dispose also reset or release the down
 * graphic, while the other state calls touch only the up graphic.
 */
using System;

using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

using QuaviTix;
using QuaviTix.Extensions;

using Imagine.Interface.RichComponents;

namespace Imagine.Activities.DecodableBooks
{
    public class RecordButton : IDisposable
    {

        public IGraphic Button;
        public IGraphic ButtonDown;

        /// <summary>
        /// Reads and writes only the up graphic, so a down graphic left showing stays visible when
        /// the button is hidden.
        /// </summary>
        public bool Visible
        {
            get { return Button.Visible; }
            set { Button.Visible = value; }
        }

        private EventHandler _buttonClickEvent;
        public event EventHandler ButtonClickEvent
        {
            add { _buttonClickEvent += value; }
            remove { _buttonClickEvent -= value; }
        }

        public RecordButton(
            Activity activity,
            IMediaSet mediaSet,
            string mediaPrefix,
            RecordButtonPanel rbp,
            Point location,
            Point rolloverOffset)
        {
            Button = activity.InitializeGraphic(mediaSet, mediaPrefix + "_Up");
            Button.HighlightSprite = activity.InitializeGraphic(mediaSet, mediaPrefix + "_Rollover", Button);
            ButtonDown = activity.InitializeGraphic(mediaSet, mediaPrefix + "_Down");

            Button.Location = location;
            Button.HighlightSprite.Location = rolloverOffset;

            ButtonDown.Location = location;
            ButtonDown.Visible = false;

            Button.PressBegan += (s, e) =>
            {
                ButtonDown.Visible = true;
            };

            Button.PressEnded += (s, e) =>
            {
                // The Record button keeps its down graphic after release until Enable, Disable or
                // the panel's RecordingFinished state hides it.
                if (mediaPrefix != "Record")
                    ButtonDown.Visible = false;

                _buttonClickEvent.RaiseEvent(s, e);
            };
        }

        public bool IsEnabled()
        {
            return Button.IsEnabled;
        }

        public void Enable()
        {
            ButtonDown.Visible = false;
            Button.Enable();
        }

        public void Disable()
        {
            ButtonDown.Visible = false;
            Button.Disable();
        }

        public void Gray()
        {
            Button.Gray();
        }

        public void Ungray()
        {
            Button.Ungray();
        }

        public void Highlight()
        {
            Button.Highlight();
        }

        public void Unhighlight()
        {
            Button.Unhighlight();
        }

        public void ShowDownState()
        {
            ButtonDown.Visible = true;
        }

        /// <summary>
        /// Clears the handler field so the wrapper no longer forwards presses to former
        /// subscribers.
        /// </summary>
        public void Dispose() 
        {
            Button.Dispose();
            ButtonDown.Dispose();
            _buttonClickEvent = null;
        }
    }
}
