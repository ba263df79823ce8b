/*
 * Draws a timed progress bar: a background frame holds a green bar, and a red bar grows along one
 * axis from zero to the green bar's full size during an animation, 20 seconds by default. The
 * constructor picks the vertical or horizontal artwork and hides the red bar and the flashing
 * overlay. Start shows the frame, resets the red bar and begins the resize, keeping its WaitEvent
 * in _movement. Pause interrupts that event, and Resume or FinishMeter replace it. Download status
 * is the combined status of the four graphics.
 */
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    public class ProgressTimer : IProgressTimer, IDownloadable
    {
        private readonly bool _vertical;

        /// <summary>
        /// Default Start duration in milliseconds.
        /// </summary>
        private const int ANIMATION_TIME = 20000;
        /// <summary>
        /// Default FinishMeter duration in milliseconds, for a quick fill to the end.
        /// </summary>
        private const int RETURN_AWARD_TIME = 250;

        /// <summary>
        /// Tracks Show and Hide, so Start calls Show only when the bar is hidden.
        /// </summary>
        private bool _isVisible;


        protected readonly IGraphic Background;
        protected readonly IGraphic RedBar;
        protected readonly IGraphic GreenBar;
        protected readonly IGraphic GreenBarHighlight;

        /// <summary>
        /// Animation from the latest Start, Resume or FinishMeter; Pause needs Start to have set
        /// it.
        /// </summary>
        private WaitEvent _movement;

        private double _redBarHeight;
        private double _redBarWidth;

        public ProgressTimer(IMediaSet mediaSet, IGraphicFactory graphicFactory, bool vertical)
        {
            _vertical = vertical;
            _isVisible = false;

            if (_vertical)
            {
                Background = graphicFactory.Create(mediaSet, "rewardsbar");
                GreenBar = graphicFactory.Create(mediaSet, "bar_green");
                GreenBarHighlight = graphicFactory.Create(mediaSet, "bar_green_flash");
                RedBar = graphicFactory.Create(mediaSet, "bar_red");
            }
            else
            {
                Background = graphicFactory.Create(mediaSet, "rewardsbar_horizontal");
                GreenBar = graphicFactory.Create(mediaSet, "bar_green_horizontal");
                GreenBarHighlight = graphicFactory.Create(mediaSet, "bar_green_flash_horizontal");
                
                RedBar = graphicFactory.Create(mediaSet, "bar_red_horizontal");
            }
            
            // Show does not turn either of these on; the red bar appears only when Start runs.
            RedBar.Visible = false;
            GreenBarHighlight.Visible = false;
        }


        public IGraphic test_RedBar
        {
            get { return RedBar; }
        }

        public IGraphic test_GreenBar
        {
            get { return GreenBar; }
        }

        /// <summary>
        /// Places the frame at the point and all three bars at one fixed offset inside it, with a
        /// different offset for each orientation.
        /// </summary>
        public void Location(Point location)
        {
            Background.Location = location;

            Point graphicOffset;

            if (_vertical)
            {
                graphicOffset = new Point(location.X + 11, location.Y + 10);
            }
            else
            {
                graphicOffset = new Point(location.X + 13, location.Y + 9);
            }

            RedBar.Location = graphicOffset;
            GreenBar.Location = graphicOffset;
            GreenBarHighlight.Location = graphicOffset;
        }

        public IMediaElementLoader MediaElementLoader { get; private set; }

        public void StartFlashing()
        {
            GreenBarHighlight.StartBlinking();
        }

        public void StopFlashing()
        {
            GreenBarHighlight.StopBlinking();
        }

        public void ZIndex(int index)
        {
            Background.ZIndex = index;
            RedBar.ZIndex = index;
            GreenBar.ZIndex = index;
            GreenBarHighlight.ZIndex = index;
        }

        public void Dispose()
        {
            Background.Dispose();
            RedBar.Dispose();
            GreenBar.Dispose();
            GreenBarHighlight.Dispose();
        }

        public void Show()
        {
            Background.Visible = true;
            GreenBar.Visible = true;
            _isVisible = true;
        }

        public void Opacity(int opacity)
        {
            // Only the green bar and background change; the red bar and the highlight keep their
            // opacity.
            GreenBar.Opacity = opacity;
            Background.Opacity = opacity;
        }

        public WaitEvent FadeIn(int millis, int opacity)
        {
            // Both fade at the same time, but only the background's wait event is returned.
            GreenBar.FadeIn(millis, opacity);
            return Background.FadeIn(millis, opacity);
        }

        public void Hide()
        {
            Background.Visible = false;
            RedBar.Visible = false;
            GreenBar.Visible = false;
            GreenBarHighlight.Visible = false;
            _isVisible = false;
        }

        public WaitEvent Start(int millis = ANIMATION_TIME)
        {
            if (!_isVisible)
            {
                Show();
            }

            RedBar.Visible = true;

            // Vertical bars grow in height and horizontal ones in width, each to the green bar's
            // size along that axis.
            if (_vertical)
            {
                RedBar.Height = 0;
                _movement = RedBar.ResizeTo(RedBar.Width, GreenBar.Height, millis);
            }
            else
            {
                RedBar.Width = 0;
                _movement = RedBar.ResizeTo(GreenBar.Width, RedBar.Height, millis);
            }

            return _movement;
        }

        public void Pause()
        {
            // Saves the size before Interrupt and sets it back afterwards, so the red bar stays at
            // the size it had reached when paused.
            _redBarHeight = RedBar.Height;
            _redBarWidth = RedBar.Width;
            _movement.Interrupt();
            RedBar.Height = _redBarHeight;
            RedBar.Width = _redBarWidth;
        }

        /// <summary>
        /// Animates from the paused size to full size over millis, so the caller supplies the time
        /// that remains.
        /// </summary>
        public void Resume(int millis)
        {
            if (_vertical)
            {
                _movement = RedBar.ResizeTo(RedBar.Width, GreenBar.Height, millis);
            }
            else
            {
                _movement = RedBar.ResizeTo(GreenBar.Width, RedBar.Height, millis);
            }
        }

        /// <summary>
        /// Same resize as Resume, with a short default of 250 ms to fill the meter quickly.
        /// </summary>
        public void FinishMeter(int millis = RETURN_AWARD_TIME)
        {
            if (_vertical)
            {
                _movement = RedBar.ResizeTo(RedBar.Width, GreenBar.Height, millis);
            }
            else
            {
                _movement = RedBar.ResizeTo(GreenBar.Width, RedBar.Height, millis);
            }
        }

        public bool IsDownloaded
        {
            get
            {
                // True only when all four graphics report downloaded.
                bool downloaded = true;

                downloaded &= Background.IsDownloaded;
                downloaded &= RedBar.IsDownloaded;
                downloaded &= GreenBar.IsDownloaded;
                downloaded &= GreenBarHighlight.IsDownloaded;

                return downloaded;
            }
        }

        public DownloadWaitEvent Download()
        {
            // Returns a DownloadWaitEvent built on this component.
            return new DownloadWaitEvent(this);
        }
    }
}
