/*
 * A digital clock built from three two-digit graphical counters for hours, minutes and seconds,
 * with colon graphics between them. A one-second timer drives ClockHandler, which advances or
 * rewinds the time. Location lays the parts out at fixed horizontal offsets from a point, and uses
 * the hours part only when ShowHours is set. Highlighting, flashing, visibility and depth are
 * passed on to the parts. Time is read and written as a comma-separated string, and the clock
 * counts as downloaded only when all five parts are.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Sprites
{
    public class GraphicalClock : IGraphicalClock, IDownloadable
    {
        /// <summary>
        /// Holds all three counters, hours included even when hidden. The highlight and flash loops
        /// skip counters that are not visible.
        /// </summary>
        private List<IGraphicalCounter> _currentCounters;
        /// <summary>
        /// Yellow tint given to each visible counter when flashing starts.
        /// </summary>
        private readonly TintEffect _highlightEffect = new TintEffect { TintColor = new Color(255, 255, 0) };

        public GraphicalClock(IMediaSet mediaSet, IGraphicFactory graphicFactory, IActivityTimerFactory activityTimerFactory, bool countUp = true, bool showHours = false, int zIndex = 5)
        {
            _currentCounters = new List<IGraphicalCounter>();
            Hours = graphicFactory.CreateGraphicalCounter(mediaSet, "clock_", new Point(0, 0), 0, 24, 2, false, true);
            Hours.ZIndex = zIndex;
            _currentCounters.Add(Hours);
            ColonHours = graphicFactory.Create(mediaSet, "clock_colon");
            ColonHours.ZIndex = zIndex;
            Minutes = graphicFactory.CreateGraphicalCounter(mediaSet, "clock_", new Point(0, 0), 0, 24, 2, false, true);
            Minutes.ZIndex = zIndex;
            _currentCounters.Add(Minutes);
            ColonMinutes = graphicFactory.Create(mediaSet, "clock_colon");
            ColonMinutes.ZIndex = zIndex;
            Seconds = graphicFactory.CreateGraphicalCounter(mediaSet, "clock_", new Point(0, 0), 0, 24, 2, false, true);
            Seconds.ZIndex = zIndex;
            _currentCounters.Add(Seconds);
            ShowHours = showHours;
            CountUp = countUp;
            // Each tick of this 1000 ms timer calls ClockHandler.
            Timer = activityTimerFactory.Create(1000, ClockHandler, true);
        }

        public IGraphicalCounter Hours { get; set; }

        public IGraphic ColonHours { get; set; }

        public IGraphicalCounter Minutes { get; set; }

        public IGraphic ColonMinutes { get; set; }

        public IGraphicalCounter Seconds { get; set; }

        public bool ShowHours { get; set; }

        public bool CountUp { get; set; }

        public IActivityTimer Timer { get; set; }

        public bool IsRunning { get; private set; }

        public Point Location
        {
            get
            {
                if (ShowHours)
                {
                    // Reverses the 48-pixel offset that the setter adds to the first counter
                    // shown.
                    return new Point(Hours.Location.X - 48, Hours.Location.Y);
                }
                return new Point(Minutes.Location.X - 48, Minutes.Location.Y);
            }
            set
            {
                // The first group starts 48 pixels in and each later group is 68 pixels further
                // on: hours at x + 48, minutes at x + 116, seconds at x + 184. Without hours,
                // minutes and seconds take the first two slots. Each colon gets the same position
                // as the counter before it.
                if (ShowHours)
                {
                    Hours.Location = new Point(value.X + 48, value.Y);
                    ColonHours.Location = new Point(value.X + 48, value.Y);
                    Minutes.Location = new Point(value.X + 116, value.Y);
                    ColonMinutes.Location = new Point(value.X + 116, value.Y);
                    Seconds.Location = new Point(value.X + 184, value.Y);
                }
                else
                {
                    Minutes.Location = new Point(value.X + 48, value.Y);
                    ColonMinutes.Location = new Point(value.X + 48, value.Y);
                    Seconds.Location = new Point(value.X + 116, value.Y);
                }
                // Setting the location also makes the clock visible.
                Visibility = true;
            }
        }

        public bool Visibility
        {
            get
            {
                // Seconds is shown in both layouts, so its visibility stands for the whole clock.
                return Seconds.Visible;
            }
            set
            {
                if (ShowHours)
                {
                    Hours.Visible = value;
                    ColonHours.Visible = value;
                }
                Minutes.Visible = value;
                ColonMinutes.Visible = value;
                Seconds.Visible = value;
            }
        }

        public int ZIndex
        {
            get
            {
                return Seconds.ZIndex;
            }
            set
            {
                // All five parts get the depth, hours included even when they are not shown.
                Hours.ZIndex = value;
                ColonHours.ZIndex = value;
                Minutes.ZIndex = value;
                ColonMinutes.ZIndex = value;
                Seconds.ZIndex = value;
            }
        }

        public void Start()
        {
            Timer.Start();
            IsRunning = true;
        }

        public void Stop()
        {
            Timer.Stop();
            IsRunning = false;
        }

        public void StartFlashing()
        {
            foreach (IGraphicalCounter counter in _currentCounters)
            {
                if (counter.Visible)
                {
                    // The effect is set on each visible counter before its flashing starts.
                    counter.SetHighlightEffect(_highlightEffect);
                    counter.FlashHighlight();
                }
            }
        }

        public void StopFlashing()
        {
            foreach (IGraphicalCounter counter in _currentCounters)
            {
                if (counter.Visible)
                {
                    counter.FlashHighlightStop();
                }
            }
        }

        public void Highlight()
        {
            foreach (IGraphicalCounter counter in _currentCounters)
            {
                if (counter.Visible)
                {
                    counter.Highlight();
                }
            }
        }

        public void Unhighlight()
        {
            foreach (IGraphicalCounter counter in _currentCounters)
            {
                if (counter.Visible)
                {
                    counter.Unhighlight();
                }
            }
        }

        public void Pause()
        {
            // Like Stop, this clears IsRunning. The two differ only in which timer call they make.
            Timer.Pause();
            IsRunning = false;
        }

        public void Reset()
        {
            Hours.Number = 0;
            Minutes.Number = 0;
            Seconds.Number = 0;
        }

        public string GeTime()
        {
            // The format is hours,minutes,seconds, for example "1,5,30". SetTime reads the same
            // format.
            return Hours.Number + "," + Minutes.Number + "," + Seconds.Number;
        }

        public void SetTime(string time)
        {
            string[] timeparts = time.Split(',');
            // Fewer than three parts resets the clock to zero. A part that does not parse becomes
            // 0, and parts past the third are ignored, so "1,x,30" sets 1, 0, 30.
            if (timeparts.Length < 3)
            {
                Hours.Number = 0;
                Minutes.Number = 0;
                Seconds.Number = 0;
            }
            else
            {
                int num;
                bool success = Int32.TryParse(timeparts[0], out num);
                Hours.Number = success ? num : 0;
                success = Int32.TryParse(timeparts[1], out num);
                Minutes.Number = success ? num : 0;
                success = Int32.TryParse(timeparts[2], out num);
                Seconds.Number = success ? num : 0;
            }
        }

        public void ClockHandler(object sender, ActivityTimerEventArgs e)
        {
            // Counts upward by one second per tick. 59 seconds carries into minutes, 59
            // minutes carries into hours, and hour 12 wraps to 0. For example, 12,59,59 becomes
            // 0,0,0. Without CountUp it counts down the same way, so 0,0,0 becomes 12,59,59.
            if (!CountUp)
            {
                if (Seconds.Number == 0)
                {
                    Seconds.Number = 59;
                    if (Minutes.Number == 0)
                    {
                        Minutes.Number = 59;
                        Hours.Number = Hours.Number == 0 ? 12 : Hours.Number - 1;
                    }
                    else
                    {
                        Minutes.Number--;
                    }
                }
                else
                {
                    Seconds.Number--;
                }
            }
            else if (Seconds.Number == 59)
            {
                Seconds.Number = 0;
                if (Minutes.Number == 59)
                {
                    Minutes.Number = 0;
                    Hours.Number = Hours.Number == 12 ? Hours.Number = 0 : Hours.Number + 1;
                }
                else
                {
                    Minutes.Number++;
                }
            }
            else
            {
                Seconds.Number++;
            }
        }

        public bool IsDownloaded
        {
            get
            {
                // Every part's IsDownloaded is read even after one is false, because each new
                // value sits on the left of &&.
                bool isDownloaded = Hours.IsDownloaded;
                isDownloaded = ColonHours.IsDownloaded && isDownloaded;
                isDownloaded = Minutes.IsDownloaded && isDownloaded;
                isDownloaded = ColonMinutes.IsDownloaded && isDownloaded;
                return Seconds.IsDownloaded && isDownloaded;
            }

        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        public IMediaElementLoader MediaElementLoader { get; private set; }

        public void Dispose()
        {
            // Only the timer is released here.
            if(Timer != null )
                Timer.Dispose();
        }
    }
}
