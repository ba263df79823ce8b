/*
 * Wraps one picture and its audio as a stamp that sits as a small icon, can be dragged into a
 * scene area and either stays there or slides back. ConvertToIcon records the icon location and
 * the icon-size scale that dragging later scales from, and EnableDragging hooks the press
 * handlers. The shared GraphicGroupZIndex counter lifts the most recently pressed stamp above the
 * others. A successful drop raises GraphicStampPlacedInScene, and Reset moves the stamp offscreen
 * and clears its flags.
 */
using System;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using QuaviTix;
using QuaviTix.Effects;
using QuaviTix.Extensions;

namespace Imagine.Activities.ExploreEverydayWords
{
    public class GraphicStamp : IDisposable
    {
        /// <summary>
        /// Base depth added to the shared counter's next value, so each new press gets a higher
        /// ZIndex than the stamps pressed before it.
        /// </summary>
        private const int StartingZIndex = 40;

        private static readonly TintEffect HighlightEffect =
            new TintEffect { TintColor = new Color(179,179,255) };

        private readonly IGraphic _graphic;
        private Point _iconLocation;
        private double _originalScale;
        public IAudio IAudio { get; private set; }
        public bool IsIcon { get; private set; }
        public bool IsPlacedInScene { get; private set; }
        public Rect Rectangle
        {
            get { return _graphic.ScreenRect; }
        }
        public bool IsFlashing
        {
            get { return _graphic.IsFlashing; }
        }
        private readonly GraphicGroupZIndex _graphicGroupZIndex;

        private EventHandler<GraphicStampEventArgs> _graphicStampPressBegan;
        public event EventHandler<GraphicStampEventArgs> GraphicStampPressBegan
        {
            add { _graphicStampPressBegan += value; }
            remove { _graphicStampPressBegan -= value; }
        }

        private EventHandler _graphicStampPlacedInScene;
        public event EventHandler GraphicStampPlacedInScene
        {
            add { _graphicStampPlacedInScene += value; }
            remove { _graphicStampPlacedInScene -= value; }
        }

        public GraphicStamp(IGraphic graphic, IAudio audio, GraphicGroupZIndex graphicGroupZIndex)
        {
            _graphic = graphic;
            IAudio = audio;
            _graphicGroupZIndex = graphicGroupZIndex;
            _graphic.PressBegan += GraphicOnPressBegan;
        }

        private void GraphicOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            if (IsPlacedInScene) return;
            _graphic.ZIndex = StartingZIndex + _graphicGroupZIndex.Next();
        }

        public void ConvertToIcon(Point location)
        {
            _graphic.Resize(100, 80, true, true, false);
            _graphic.ZIndex = StartingZIndex + _graphicGroupZIndex.Next();
            // Scale of the icon relative to the full image after the resize above; for example,
            // width 100 from a natural width of 400 gives 0.25, the smallest size UpdateScale
            // returns.
            _originalScale = _graphic.Width / _graphic.NaturalWidth;
            _graphic.RegPoint = new Point(_graphic.Width / 2, _graphic.Height / 2);
            _graphic.Location = _iconLocation = location;
            _graphic.Visible = true;
            _graphic.HighlightEffect = HighlightEffect;
            IsIcon = true;
        }

        public void EnableDragging()
        {
            _graphic.Dragging.IsEnabled = true;
            _graphic.PressBegan += OnPressBegan;
            _graphic.PressEnded += OnPressEnded;
            _graphic.PressMoved += OnPressMoved;
            _graphic.Enable();
        }

        public void DisableDragging()
        {
            _graphic.Dragging.IsEnabled = false;
        }

        void OnPressMoved(object sender, PressEventArgs args) { UpdateScale(args.Point); }
        
        /// <summary>
        /// Size follows the press X: left of 75 it stays icon size, right of 150 it is full size,
        /// and in between it grows linearly. For example, with an icon scale of 0.25, X = 112.5
        /// gives (37.5 / 75) * 0.75 + 0.25 = 0.625.
        /// </summary>
        private void UpdateScale(Point point)
        {
            if (point.X < 75)
            {
                _graphic.Resize(_originalScale, true);
            }
            else if (point.X > 150)
            {
                _graphic.Resize(1, true);
            }
            else
            {
                var scale = ((point.X - 75) / 75) * (1 - _originalScale) + _originalScale;
                _graphic.Resize(scale, true);
            }
        }

        void OnPressEnded(object sender, PressEventArgs args)
        {
            // The drop area starts half the current width past X 120, so a 200-wide image must be
            // released at X 220 or more; Y must lie between 0 and 600.
            var min = 120 + _graphic.Width / 2;
            var max = 800;

            var slideLocation = _graphic.Location;
            if (slideLocation.IsXBetween(min, max) &&
                _graphic.Location.IsYBetween(0, 600))
            {
                IsPlacedInScene = true;
                IsIcon = false;
                StopFlashing();
                // Raised only for a drop inside the area; any other release slides the stamp back
                // to its icon location.
                _graphicStampPlacedInScene.RaiseEvent(this, EventArgs.Empty);
                return;
            }
            MoveBackToOriginalLocation();
        }

        public void MoveBackToOriginalLocation()
        {
            // The size is chosen from the icon location through the same X bands as dragging, so
            // an icon sitting left of X 75 shrinks back to its icon scale.
            UpdateScale(_iconLocation);
            _graphic.SlideTo(_iconLocation, 1000, 0);
        }

        private void OnPressBegan(object sender, PressEventArgs e)
        {
            _graphic.ZIndex = StartingZIndex + _graphicGroupZIndex.Next();
            // Hands the stamp's audio to listeners so they can play it when the press starts.
            _graphicStampPressBegan.RaiseEvent(this, new GraphicStampEventArgs(IAudio));
        }

        public void StopFlashing()
        {
            _graphic.StopFlashing();
        }

        public void StartFlashing()
        {
            _graphic.StartFlashing();
        }

        public void Reset()
        {
            // Only position and flags change; dragging handlers stay attached, so ConvertToIcon
            // sets the stamp up again for reuse.
            _graphic.Location = SpriteConstants.OffscreenLocation;
            IsPlacedInScene = false;
            IsIcon = false;
        }

        public void Disable()
        {
            _graphic.Disable();
        }

        public void Enable()
        {
            _graphic.Enable();
        }

        /// <summary>
        /// The stamp owns both the graphic and the audio; the drag handlers are removed before the
        /// graphic is disposed.
        /// </summary>
        public void Dispose()
        {
            if (_graphic != null)
            {
                _graphic.PressBegan -= OnPressBegan;
                _graphic.PressEnded -= OnPressEnded;
                _graphic.PressMoved -= OnPressMoved;
                _graphic.Dispose();
            }
            if (IAudio != null)
            {
                IAudio.Dispose();
            }
        }
    }

    /// <summary>
    /// Carries the pressed stamp's audio to GraphicStampPressBegan listeners.
    /// </summary>
    public class GraphicStampEventArgs : EventArgs
    {
        public IAudio PlayBackAudio { get; set; }

        public GraphicStampEventArgs(IAudio playbackAudio)
        {
            PlayBackAudio = playbackAudio;
        }
    }

}
