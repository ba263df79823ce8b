/*
 * Shows one progress marker as four stacked graphics, one per answer status, with at most one
 * visible at a time. Construction records the graphics and starts at Neutral. Initialize then
 * applies that status and places all four graphics at the same horizontal offset on the row.
 * SetStatus hides every graphic before showing the one that matches the new status. Size and
 * location are read from the neutral graphic, and the dot counts as downloaded only when all four
 * graphics are.
 */
using System;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Sprites
{
    public class ProgressDot : IDownloadable, IDisposable
    {
        private readonly IGraphic _neutral;
        private readonly IGraphic _correct;
        private readonly IGraphic _correctOn2ndAttempt;
        private readonly IGraphic _incorrect;
        /// <summary>
        /// Holds the current status so Initialize can apply it again after construction.
        /// </summary>
        private ProgressDotStatus _status;

        public ProgressDot(IGraphic neutral, IGraphic correct, IGraphic incorrect, IGraphic correctOn2ndAttempt)
        {
            _neutral = neutral;
            _correct = correct;
            _incorrect = incorrect;
            _correctOn2ndAttempt = correctOn2ndAttempt;
            _status = ProgressDotStatus.Neutral;
        }

        public void Initialize(double offset)
        {
            SetStatus(_status);
            // All four graphics share one location, so swapping which one is visible never shifts
            // the dot; an offset of 24 puts each at (24, 0).
            Point location = new Point(offset, 0.0);
            this._correctOn2ndAttempt.Location = location;
            this._incorrect.Location = location;
            this._correct.Location = location;
            this._neutral.Location = location;
        }

        private void Show()
        {
            // A status not matched by any case leaves every graphic hidden, because Hide has
            // already run.
            switch (_status)
            {
                case ProgressDotStatus.Incorrect:
                    _incorrect.Visible = true;
                    break;
                case ProgressDotStatus.Correct:
                    _correct.Visible = true;
                    break;
                case ProgressDotStatus.Neutral:
                    _neutral.Visible = true;
                    break;
                case ProgressDotStatus.CorrectOnSecondTry:
                    _correctOn2ndAttempt.Visible = true;
                    break;
            }
        }

        private void Hide()
        {
            // Clears all four flags in one chained assignment so no graphic from the previous
            // status stays visible.
            _correctOn2ndAttempt.Visible = (_incorrect.Visible = (_correct.Visible = (_neutral.Visible = false)));
        }

        public void SetStatus(ProgressDotStatus status)
        {
            _status = status;
            Hide();
            Show();
        }

        public double Width => _neutral.Width;

        public double Height => _neutral.Height;

        public Point Location => _neutral.Location;

        public void Dispose()
        {
            _neutral.Dispose();
            _correct.Dispose();
            _incorrect.Dispose();
            _correctOn2ndAttempt.Dispose();
        }

        public bool IsDownloaded => _neutral.IsDownloaded && _correct.IsDownloaded && _incorrect.IsDownloaded && _correctOn2ndAttempt.IsDownloaded;

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        public IMediaElementLoader MediaElementLoader { get; private set; }
    }
}
