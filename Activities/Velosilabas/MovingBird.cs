/*
 * Pairs a bird or fish graphic with an optional syllable text that rides on it as a child, and
 * forwards visibility, opacity, location, enabling and fading to both. The activity calls
 * SetForegroundText to load a syllable, StartMoving to launch the bird along one lane, and Reset
 * before the next word. A press on the text hides a correct bird or grays a wrong one, and
 * StartMoving undoes both. Each launch also yields the lane index the next bird should use.
 */
using Imagine.Interface.Sprites;
using Point = QuaviTix.Point;

namespace Imagine.Activities.Velosilabas
{
public class MovingBird
    {
        public IGraphic BackgroundImage;
        public bool IsCorrect;
        /// <summary>
        /// Start and end points are paired by index: lane k runs from _startingPoints[k] to
        /// _endingPoints[k]. The lane index is bounded only by _startingPoints.Length, so the end
        /// array must be at least as long.
        /// </summary>
        private readonly Point[] _startingPoints;
        private readonly Point[] _endingPoints;
        private IText _foregroundImage;
        private double _xForegroundOffset = 0;
        private double _xOffset = 0;
        private double _yForegroundOffset = 0;
        private double _yOffset = 0;
        private float _opacity;
        private int _speed;
        /// <summary>
        /// Holds the lane for the next bird, already advanced by StartMoving past the lane this
        /// bird took; GetStartPointIndex returns it.
        /// </summary>
        private int _index;
        
        public MovingBird(IGraphic background, Point[] startPoints, Point[] endPoints, double yOffset = 0, double xOffset = 0)
        {
            BackgroundImage = background;
            _startingPoints = startPoints;
            _endingPoints = endPoints;
            _yOffset = yOffset;
            _xOffset = xOffset;
        }

        public float Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                BackgroundImage.Opacity = _opacity;
                if (_foregroundImage != null)
                {
                    _foregroundImage.Opacity = Opacity;
                }
            }
        }

        public void SetSpeed(int gameSpeed)
        {
            _speed = gameSpeed;
        }

        public int GetStartPointIndex()
        {
            return _index;
        }

        public void FadeTo(float milliseconds, float opacity)
        {
            if (_foregroundImage != null)
                _foregroundImage.FadeTo(milliseconds, opacity);
            BackgroundImage.FadeTo(milliseconds, opacity);
        }

        public void Visible(bool v = true)
        {
            if (_foregroundImage != null)
                _foregroundImage.Visible = v;
            BackgroundImage.Visible = v;
        }

        public void Location(Point p)
        {
            if (_foregroundImage != null)
                _foregroundImage.Location = p;
            BackgroundImage.Location = p;
        }

        public void Gray()
        {
            BackgroundImage.Gray();
        }

        public void Disable()
        {
            if (_foregroundImage != null)
                _foregroundImage.Disable();
            BackgroundImage.Disable();
        }

        public void Dispose()
        {
            if (_foregroundImage != null)
            {
                _foregroundImage.Dispose();
            }
            BackgroundImage.Dispose();
        }

        /// <summary>
        /// Puts a syllable on the bird. The text rides on the background as its child at the
        /// offsets the bird was made with, and the bird counts as correct when the text is the
        /// target syllable.
        /// </summary>
        public void SetForegroundText(IText foregroundText, string targetWord)
        {
            _foregroundImage = foregroundText;
            // Correctness is an exact ordinal string match against the target syllable.
            IsCorrect = _foregroundImage.GetText() == targetWord;

            // The text is parented before its location is set, so the constructor's offsets place
            // it within the background rather than on the screen.
            _foregroundImage.ChangeParentTo(BackgroundImage);
            _xForegroundOffset = _xOffset;
            _yForegroundOffset = _yOffset;
            _foregroundImage.Location = new Point(_xForegroundOffset, _yForegroundOffset);

            if (IsCorrect)
            {
                _foregroundImage.Pressed += CorrectOnPressed;
            }
            else
            {
                _foregroundImage.Pressed += WrongOnPressed;
            }
        }

        /// <summary>
        /// Takes the syllable off the bird and readies it for the next word: the fade at the end of
        /// a word is undone and the bird stays hidden until it is launched again.
        /// </summary>
        public void Reset()
        {
            // Restores the opacity that the word-end fade brought to 0, and keeps the bird hidden
            // until StartMoving shows it. Only one press handler was attached, depending on
            // IsCorrect, so both are removed.
            Opacity = 1;
            Visible(false);
            if (_foregroundImage != null)
            {
                _foregroundImage.Pressed -= CorrectOnPressed;
                _foregroundImage.Pressed -= WrongOnPressed;
                BackgroundImage.RemoveChild(_foregroundImage);
                _foregroundImage = null;
            }
            IsCorrect = false;
        }

        public void StartMoving(int prevIndex)
        {
            // The caller passes the index returned by the previous bird's GetStartPointIndex, so
            // lanes rotate from one bird to the next.
            _index = prevIndex;
            Visible();
            if (_foregroundImage != null)
            {
                _foregroundImage.Ungray();
            }
            BackgroundImage.Ungray();
            var source = _startingPoints[_index];
            var target = _endingPoints[_index];
            // Advances the lane by two and wraps to the other parity when that runs past the end.
            // With three lanes the order is 0, 2, 1, 0: from 2, 4 is out of range and 2 is even,
            // so 1 follows; from 1, 3 is out of range and 1 is odd, so 0 follows.
            if (_index + 2 >= _startingPoints.Length)
            {
                _index = _index % 2 == 0 ? 1 : 0;
            }
            else
            {
                _index += 2;
            }

            BackgroundImage.Location = source;
            BackgroundImage.Enable();
            if (_foregroundImage != null)
            {
                _foregroundImage.Location = new Point(_xForegroundOffset, _yForegroundOffset);
                _foregroundImage.Enable();
            }
            BackgroundImage.MoveTo(target, _speed);
        }

        public void StopMoving()
        {
            if (_foregroundImage != null)
                _foregroundImage.StopMovement();
            BackgroundImage.StopMovement();
        }
        
        /// <summary>
        /// Both press handlers disable the bird and its text. A correct bird is then hidden and a
        /// wrong one grayed, and StartMoving clears both states with Visible, Ungray and Enable on
        /// the next launch.
        /// </summary>
        private void CorrectOnPressed(object sender, Interface.Manager.PressEventArgs pressEventArgs)
        {
            Disable();
            Visible(false);
        }

        private void WrongOnPressed(object sender, Interface.Manager.PressEventArgs pressEventArgs)
        {
            Disable();
            Gray();
        }
    }
}
