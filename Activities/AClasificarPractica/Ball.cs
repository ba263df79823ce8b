using System;
using System.Runtime.CompilerServices;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.AClasificarPractica
{
    public class Ball
    {
      
        // Icon center size = 200 x 200, the icon center move up
        // 150/200 x 200 = zoom factor of 0.75
        private const int IconOffset = 12;

        public readonly string Category;
        public IRectangleSprite CollidingRect;
        public IAudio WordAudio;
        public int NumTries;
        public string Size = "normal";

        private readonly IGraphic _background;
        private readonly IGraphic _icon;
        public readonly IText Text;

        private Point[] _movingPoints;
        private EaseType[] _easeTypes;
        private int _lastMovingPoint;
        private int _lastEaseType;
        public float MovingMillis;
        public IActivityTimer MoveBallTimer;
        public bool Sorted;

        private IAudioManager _aManager;
        private IAudio _bounceSfx;
        private bool _midBounce;

        public Ball(IGraphic background, IGraphic icon, IText text, IAudio audio, IRectangleSprite rect, string category)
        {
            _background = background;
            _icon = icon;
            Text = text;
            CollidingRect = rect;
            Category = category;
            WordAudio = audio;

            // Setup layering
            _background.ChangeParentTo(CollidingRect, false);
            Text.ChangeParentTo(_background, false);
            _icon.ChangeParentTo(_background, false);

            // Center the _background inside the colliding rect
            _background.Location = Point.Origin;

            // Make the ball glow
            _background.HighlightEffect = new GlowEffect
            {
                GlowColor = Colors.Yellow,
                GlowAmount = 0.008f
            };

        }

        public void AddBounceNoise(IAudioManager aManager, IAudio audio)
        {
            _aManager = aManager;
            _bounceSfx = audio;
        }

        /// <summary>
        /// Will the colliding rectangle to the given width and height 
        /// because the graphics are proportionally larger than the colliding rect bounds.
        /// It also repositions the text and icon graphics
        /// </summary>
        /// <param name="width">Width to resize the colliding rect</param>
        /// <param name="height">ight to resize the colliding rect</param>
        public WaitEvent ResizeToFitInBasket(double width, double height, int milliseconds)
        {

            // Adjust the word text size to fit inside the basket
            Text.FontSize = 12;

            // Scoot the word text to where it doesn't look off-center
            Text.MoveTo(new Point(0, 10), milliseconds);

            // By default move the icon to its basket placement
            double x = (width/2) - (_icon.Width/3);
            double y = (height/2) - (_icon.Height/3) + 6;

            // Specific starting placements based on sizes
            if (Size == "small")
            {
                x = (width/2) - (_icon.Width/2.5);
                y = (height/2) - (_icon.Height/2.5) + 10;
            }
            else if (Size == "large")
            {
                x = (width/2) - (_icon.Width/4);
                y = (height/2) - (_icon.Height/4) + 6;
            }

            _icon.MoveTo(new Point(x, y), milliseconds);

            // Let's resize the collider at the very end
            return CollidingRect.ResizeTo(width, height, milliseconds);
        }

        public void RemoveText()
        {
            Text.Visible = false;

            //Center the icon
            var x = (_background.Width / 2) - (_icon.Width / 2);
            var y = (_background.Height / 2) - (_icon.Height / 2);
            _icon.Location = new Point(x, y);

        }

        /// <summary>
        /// Do not muck with the blimps location during animations when they look good events
        /// </summary>
        public void AdjustLocation()
        {
            // A sorted ball keeps its basket position and stays disabled.
            if (Sorted) return;

            Disable();
            
            // Sets the lowest screen Y for each size so a dropped ball sits above the baskets.
            // Large balls are taller, so their limit is higher at 300.
            int y = 365;

            if (Size == "small")
                y = 380;

            else if (Size == "large")
                y = 300;

            //Basket horizon is around 380
            if (CollidingRect.ScreenY > y)
            {
                // Only the Y changes, over 200 ms; X stays where the ball was dropped.
                CollidingRect.MoveTo(new Point(CollidingRect.X, y), 200);
            }
        }

        public void ResumeBouncing()
        {
            if (Sorted) return;

            // Don't play any bounce sfx for the next bounce it takes
            _midBounce = true;

            MoveBallTimer.Resume();
            Enable();
        }

        public void PlaceTextAndIcons()
        {

            Text.X = 0;
            Text.Width = _background.Width;

            Text.TextAlignment = TextAlignment.Center;

            // These is where the collider bounds are resized in activity resources then
            // we need to resize the text and imgage to the collider bounds and move them accordingly
            if (_background.MediaName.Contains("large"))
            {
                _icon.Resize(CalculateResizeFactor(100), true);

                Text.Y = 25;
                Size = "large";
            }

            else if (_background.MediaName.Contains("small"))
            {
                _icon.Resize(CalculateResizeFactor(60), true);

                Text.Y = 10;
                Size = "small";
            }

            else
            {
                _icon.Resize(CalculateResizeFactor(75), true);

                Text.Y = 18;
            }

            // Center the icon within the background
            _icon.X = _background.Width/2 - _icon.Width/2;

            // IconOffset moves the icon down past the centre, leaving room for the text above it.
            _icon.Y = _background.Height / 2 - _icon.Height / 2 + IconOffset;

        }

        private double CalculateResizeFactor(int desiredLength)
        {
            // Picks the smaller scale so the longer side becomes desiredLength. Example: a 200x100
            // icon with 100 gives 0.5 for width and 1.0 for height, so 0.5 is used.
            var heightResize = desiredLength / _icon.Height;
            var widthResize = desiredLength / _icon.Width;

            // The lesser is our result, else image will be too big to 
            // default size for either width, height
            if (heightResize < widthResize)
                return heightResize;
            return widthResize;

        }

        public void SpeedUp()
        {
            // Stops at 800 ms: from 1400 the steps are 1200, 1000 and 800, then no more change.
            if (MovingMillis > 800)
            {
                MovingMillis -= 200f;
                MoveBallTimer.Interval = (int)MovingMillis;
            }
        }

        public Point InitialBounce()
        {
            // Assumes at least two moving points have been added; otherwise this fails.
            return _movingPoints[1];
        }

        public void SlowDown()
        {
            // Caps the slowdown at 1500 ms or just above; 1400 becomes 1600 and then stops. The
            // timer interval is left alone here.
            if (MovingMillis < 1500)
            {
                MovingMillis += 200f;
                // Timer will update going forward
            }
        }

        public void AddMovingPoints(Point[] points, EaseType[] eTypes)
        {
            _movingPoints = points;
            _easeTypes = eTypes;
        }

        internal void Move(object sender, ActivityTimerEventArgs e)
        {
            // If we're not bouncing for the first time
            // Do bounce SFX in sync with the bouncing graphic
            if (_midBounce == false)
            {
                // Both indexes advance together, so the point and easing arrays stay paired when
                // they have the same length.
                _lastMovingPoint++;
                _lastEaseType++;

                // Play bounce noise
                if (_lastMovingPoint % 2 == 0)
                    _aManager.PlaySfx(_bounceSfx, 0.5f, false, false);
            }

            // ResumeBouncing sets this flag so the first tick after a resume repeats the current
            // point without a sound. It is cleared here, so only one tick is skipped.
            _midBounce = false;

            // Wraps to the start so the bounce path loops. An empty points array would still fail
            // on the index below.
            if (_lastMovingPoint == _movingPoints.Length)
                _lastMovingPoint = 0;

            if (_lastEaseType == _easeTypes.Length)
                _lastEaseType = 0;

            // Each move lasts MovingMillis, and SpeedUp keeps the timer interval the same, so one
            // move ends as the next tick starts.
            CollidingRect.MoveTo(_movingPoints[_lastMovingPoint], MovingMillis, _easeTypes[_lastEaseType]);
        }

        public void HighlightEffect(GlowEffect gEffect)
        {
            _background.HighlightEffect = gEffect;
        }

        public void Opacity(double opacity)
        {
            _background.Opacity = opacity;
            _icon.Opacity = opacity;
            Text.Opacity = opacity;
        }

        public WaitEvent FadeOut(float millis, int delay = 0)
        {
            _icon.FadeOut(millis, delay);
            Text.FadeOut(millis, delay);
            // All three fade together, but only the background's WaitEvent is returned.
            return _background.FadeOut(millis, delay);
        }

        public WaitEvent FadeIn(float millis, int delay = 0)
        {
            _icon.FadeIn(millis, delay);
            return _background.FadeIn(millis, delay);
        }

        /// <summary>
        /// Ball graphic will flash at the rate defined in programming.
        /// </summary>
        public void StartFlashing()
        {
            _background.StartFlashing();
        }

        /// <summary>
        /// Ball graphic will stop flashing.
        /// </summary>
        public void StopFlashing()
        {
            _background.StopFlashing();
        }

        public void StopMovement()
        {
            CollidingRect.StopMovement();
        }

        public void Zindex(int z)
        {
            CollidingRect.ZIndex = z;
        }

        /// <summary>
        /// Use this method to make the ball invisible
        /// </summary>
        public void MakeInvisible()
        {
            CollidingRect.Visible = false;
        }

        /// <summary>
        /// Use this method to make the ball visible
        /// </summary>
        public void MakeVisible()
        {
            CollidingRect.Visible = true;
        }

        public void Enable()
        {
            CollidingRect.Enable();
            CollidingRect.Dragging.IsEnabled = true;
        }

        public void Disable()
        {
            CollidingRect.Disable();

            // This disables both the mouse AND touch dragging events for that ball graphic
            CollidingRect.Dragging.IsEnabled = false;
        }

        public Point GetLocation()
        {
            return CollidingRect.Location;
        }

        public void SetLocation(Point location)
        {
            CollidingRect.Location = location;
        }

        /// <summary>
        /// Move to and give the graphic easing effect that will force it to move at a constant rate without stopping
        /// </summary>
        /// <param name="point">Point to move to</param>
        /// <param name="millis">Speed to move</param>
        /// <param name="easeType">type of movement strategy</param>
        /// <param name="delay">time to wait</param>
        /// <returns></returns>
        public WaitEvent MoveTo(Point point, float millis, EaseType easeType = EaseType.Linear, int delay = 0)
        {
            return CollidingRect.MoveTo(point, millis, easeType, delay);
        }

        /// <summary>
        /// Use this method to make the ball glow
        /// </summary>
        public void Highlight()
        {
            _background.Highlight();
        }

        /// <summary>
        /// Use this method to stop the ball from glowing
        /// </summary>
        public void Unhighlight()
        {
            _background.Unhighlight();
        }
    }
}
