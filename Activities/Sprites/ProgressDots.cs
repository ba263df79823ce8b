/*
 * Shows a row of progress dots inside one rectangle container, where each dot has neutral,
 * correct, incorrect and correct-on-second-attempt graphics. The constructor builds the container
 * and the dots. Initialize then lays the dots out and sizes the container, after which the
 * container can be centered on a parent or on the screen. Download readiness combines every dot's
 * state.
 */
using System;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Sprites
{
    public class ProgressDots : IProgressDots, IDownloadable
    {
        private readonly int _dotGap;
        private readonly ProgressDot[] _dots;
        private readonly IRectangleSprite _container;
        private IGraphic _parent;

        public ProgressDots(IMediaSet mediaSet, IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, int numberDots, int dotGap)
        {
            _dotGap = dotGap;

            _dots = new ProgressDot[numberDots];
            _container = rectangleFactory.Create(null);
            // The container is drawn at z-index 100 and parents every dot graphic.
            _container.ZIndex = 100;

            for (int i = 0; i < numberDots; i++)
            {
                _dots[i] = new ProgressDot(
                    graphicFactory.Create(mediaSet, "ProgressDot_Neutral", _container, false),
                    graphicFactory.Create(mediaSet, "ProgressDot_Correct", _container, false),
                    graphicFactory.Create(mediaSet, "ProgressDot_Incorrect", _container, false),
                    graphicFactory.Create(mediaSet, "ProgressDot_CorrectOn2ndAttempt", _container, false));
            }
        }

        public IGraphic Parent
        {
            get { return _parent; }
            set
            {
                _parent = value;
                _container.ChangeParentTo(_parent);
                CenterOnParent();
            }
        }

        public void Initialize()
        {
            // Dots are placed left to right, starting half a gap in. With a gap of 10 and a dot
            // width of 20, three dots sit at 5, 35 and 65, and the container becomes 3 times 30,
            // or 90, wide.
            double nextX = _dotGap/2d;
            foreach (var dot in _dots)
            {
                dot.Initialize(nextX);
                nextX += _dotGap + dot.Width;
            }

            // Reads _dots[0], so Initialize needs at least one dot.
            _container.Width = _dots.Length*(_dots[0].Width + _dotGap);
            _container.Height = _dots[0].Height;
        }

        public void SetStatus(ProgressDotStatus status, int index)
        {
            // Indexes past the last dot are ignored.
            if (index < _dots.Length)
            {
                _dots[index].SetStatus(status);
            }
        }

        public Point Location
        {
            get { return _container.Location; }
            set { _container.Location = value; }
        }

        public double Width
        {
            get
            {
                if (_container != null)
                {
                    return _container.Width;
                }
                throw new NullReferenceException("_container is not initialized. Call Initialize() before getting Width.");
            }
        }

        public void Hide()
        {
            _container.Visible = false;
        }

        public void Show()
        {
            _container.Visible = true;
        }

        public void CenterOnScreenAtY(int y)
        {
            if (_dots == null || _dots.Length == 0)
                return;

	        const int ScreenWidth = 800;
            // Centers against a fixed screen width of 800, so a container 90 wide gets an x of
            // 355.
            var x = (ScreenWidth - _container.Width) / 2;

            _container.Location = new Point(x, y);
        }

        public void CenterOnParent()
        {
            if (_parent == null) return;

            var parentW = _parent.Width;
            var w = _container.Width;
            // Centering leaves equal space on each side: a parent 200 wide and a container 90 wide
            // give an x of 55. The vertical position is worked out the same way.
            var x = (parentW - w) / 2;

            var parentH = _parent.Height;
            var h = _container.Height;
            var y = (parentH - h) / 2;

            _container.Location = new Point(x, y);
        }

        public void Dispose()
        {
            foreach (var dot in _dots)
            {
                dot.Dispose();
            }
        }

        public bool IsDownloaded
        {
            get
            {
                bool isDownloaded = true;
                foreach (var dot in _dots)
                {
                    // Every dot must be downloaded for a true result, and with no dots the result
                    // is true.
                    isDownloaded &= dot.IsDownloaded;
                }
                return isDownloaded;
            }
        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        public IMediaElementLoader MediaElementLoader { get; private set; }
    }
}
