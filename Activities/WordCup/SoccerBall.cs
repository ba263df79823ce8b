/*
 * Groups a ball graphic, a text bar attached to it and an optional text label so they are
 * positioned, layered, shown and animated as one unit. The constructor attaches the bar to the
 * ball, assigning BallText moves the label under the ball, and setting Location centres the bar
 * and any label on the ball, so BallText should be set before Location for the label to be sized.
 * Flashing and highlighting reach the bar and label only while both have a parent.
 */
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Effects;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.WordCup
{

    public class SoccerBall
    {
        public IGraphic Ball { get; set; }
        public IGraphic TextBar { get; set; }
        public bool IsTarget;
        private IText _ballText;
        public IText BallText
        {
            get { return _ballText; }
            set
            {

                // A replaced label is detached from the ball and given yellow as its highlight
                // colour. The new label is reparented under the ball with a red highlight. The bar
                // is reparented on every assignment, including when null is assigned.
                if (_ballText != null)
                {

                    _ballText.SetHighlightColor(Colors.Yellow);
                    _ballText.ChangeParentTo(null);
                }

                if (value != null)
                {
                    value.ChangeParentTo(Ball, false);
                    value.SetHighlightColor(new Color(255, 0, 0, 241));
                }

                TextBar.ChangeParentTo(Ball, false);
                _ballText = value;

            }
        }

        private Point _location;
        public Point Location
        {
            get { return _location; }
            set
            {
                _location = value;
                Ball.Location = _location;

                // Putting the bar's registration point at its own centre and its location at the
                // ball's centre centres it; for a 200 by 100 ball, the bar's middle lands at (100,
                // 50).
                TextBar.RegPoint = new Point(TextBar.Width / 2, TextBar.Height / 2);
                TextBar.Location = new Point(Ball.Width / 2, Ball.Height / 2);

                if (_ballText != null)
                {
                    // The label takes the bar's width and is 10 taller, with centred size-30 text,
                    // and is centred on the ball the same way as the bar.
                    _ballText.Width = TextBar.Width;
                    _ballText.Height = TextBar.Height + 10;
                    _ballText.TextAlignment = TextAlignment.Center;
                    _ballText.FontSize = 30;

                    _ballText.RegPoint = new Point(_ballText.Width / 2, _ballText.Height / 2);
                    _ballText.Location = new Point(Ball.Width / 2, Ball.Height / 2);
                }
            }
            
        }

        private int _zindex;
        public int Zindex
        {
            get { return _zindex; }
            set 
            {
                // Only the ball's ZIndex is set here; the bar and label keep their own values.
                _zindex = value;
                Ball.ZIndex = _zindex;
            }
        }
        

        public SoccerBall(IGraphic ball, IGraphic textBar)
        {
            Ball = ball;
            TextBar = textBar;
            TextBar.ChangeParentTo(ball);

            // The bar's highlighted look is a grayscale effect rather than a colour change.
            IEffect effect = new GrayscaleEffect();
            TextBar.HighlightEffect = effect;
        }
        
        public void Show()
        {


            Ball.Visible = true;
            if (BallText != null)
            {
                BallText.Visible = true;
                BallText.Opacity = 1;
                // The label is placed one layer above the bar so the bar cannot cover it.
                BallText.ZIndex = TextBar.ZIndex + 1;
            }
            TextBar.Visible = true;
        }


        public void Hide()
        {
            Ball.Visible = false;
            if (BallText != null)
            {
                BallText.Visible = false; 
            }
            TextBar.Visible = false;
        }

        public void StartFlashing()
        {

            Ball.StartFlashing();

            // Bar and label join in only while both are parented. _ballText must be non-null here
            // because its ParentSprite is read directly.
            if (TextBar.ParentSprite != null && _ballText.ParentSprite != null)
            {
                TextBar.StartFlashing();
                _ballText.StartFlashing();
            }
        }
        public void StopFlashing()
        {
            Ball.StopFlashing();

            if (TextBar.ParentSprite != null && _ballText.ParentSprite != null)
            {
                TextBar.StopFlashing();
                _ballText.StopFlashing();
            }
        }

        public void Highlight()
        {
            Ball.Highlight();

            if (TextBar.ParentSprite != null && _ballText.ParentSprite != null)
            {
                TextBar.Highlight();
                _ballText.Highlight();
            }
        }

        public void Unhighlight()
        {
            Ball.Unhighlight();

            if (TextBar.ParentSprite != null && _ballText.ParentSprite != null)
            {
                TextBar.Unhighlight();
                _ballText.Unhighlight();
            }
        }

        /// <summary>
        /// Only the bar is grayed; the ball and label are left unchanged.
        /// </summary>
        public void Gray()
        {
            if (TextBar != null)
            {
                TextBar.Gray();
            }
        }

        public WaitEvent[] FadeIn(int miliseconds)
        {
            var waitEvents = new List<WaitEvent>();
            // The label is made visible at zero opacity so its fade starts from fully transparent.
            // It must already be assigned. All three fades run together, one wait event each.
            _ballText.Visible = true;
            _ballText.Opacity = 0;
            waitEvents.Add(_ballText.FadeIn(miliseconds));
            waitEvents.Add(Ball.FadeIn(miliseconds));
            waitEvents.Add(TextBar.FadeIn(miliseconds));
            return waitEvents.ToArray();
        }
        public WaitEvent[] FadeOut(int miliseconds)
        {
            // Null parts are skipped, so the array can hold fewer than three events.
            var waitEvents = new List<WaitEvent>();
            if (_ballText != null)
            {
                waitEvents.Add(_ballText.FadeOut(miliseconds));
                
            }
            if (Ball != null)
            {
                waitEvents.Add(Ball.FadeOut(miliseconds));
            }
            if (TextBar != null)
            {
                waitEvents.Add(TextBar.FadeOut(miliseconds));
            }
            
            return waitEvents.ToArray();
        }
        
    }
}
