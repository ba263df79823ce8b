using System;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;

namespace Imagine.Activities.JuegoDePalabras
{
    public class MovingItem : IDisposable
    {
        // Start and end points of each path
        private readonly QuaviTix.Point[] _startingPoints;
        private readonly QuaviTix.Point[] _endingPoints;

        // y coordinate for foreground offset
        private double _yForegroundOffset = 30;
        private double _xForegroundOffset;

        // how fast this will move
        private int _speed = 10000;
        private float _opacity;
        private int _zindex;
        public bool IsMoving;
        public bool IsCorrect;
        public bool AlreadyMoved;

        public IGraphic BackgroundImage;
        public IGraphic ForegroundImage;

        // index of where we are going in array of points
        private int _index;


        /// <summary>
        /// Constructor for the moving item class.
        /// </summary>
        public MovingItem(IGraphic background, QuaviTix.Point[] startPoints, QuaviTix.Point[] endPoints,double yOffset = 0)
        {
            BackgroundImage = background;
            _startingPoints = startPoints;
            _endingPoints = endPoints;
            // This overwrites the field's default of 30, so the default only applies if this
            // parameter is changed; callers that omit yOffset get 0.
            _yForegroundOffset = yOffset;
        }

        public int ZIndex
        {
            get { return _zindex; }
            set
            {
                _zindex = value;
                BackgroundImage.ZIndex = _zindex;
                // The overlay is optional, so every setter and action checks it for null before
                // applying the background change.
                if (ForegroundImage != null)
                    ForegroundImage.ZIndex = _zindex;
            }
        }

        public float Opacity
        {
            get { return _opacity; }
            set
            {
                _opacity = value;
                BackgroundImage.Opacity = _opacity;
                if (ForegroundImage != null)
                    ForegroundImage.Opacity = Opacity;
            }
        }

		/// <summary>
		/// Returns the location of the item.
		/// </summary>
        public QuaviTix.Point GetLocation()
        {
            return BackgroundImage.Location;
        }

		/// <summary>
		/// Sets the move speed.
		/// </summary>
        public void SetSpeed(int gameSpeed)
        {
            _speed = gameSpeed;
        }

		/// <summary>
		/// Get the index of the start point.
		/// </summary>
        public int GetStartPointIndex()
        {
            // After StartMoving this is the index for the next start, not the one just used.
            return _index;
        }

		/// <summary>
		/// Fade in or out.
		/// </summary>
        public void FadeTo(float milliseconds, float opacity)
        {
            if (ForegroundImage != null)
            {
                ForegroundImage.FadeTo(milliseconds, opacity);
            }
            BackgroundImage.FadeTo(milliseconds, opacity);
        }


		/// <summary>
		/// Set the item visibility.
		/// </summary>
        public void Visible(bool v = true)
        {
            if (ForegroundImage != null)
            {
                ForegroundImage.Visible = v;
            }
            BackgroundImage.Visible = v;

        }


		/// <summary>
		/// Set the item location.
		/// </summary>
        public void Location(QuaviTix.Point p)
        {
            if (ForegroundImage != null)
            {
                ForegroundImage.Location = p;
            }
            BackgroundImage.Location = p;
            
        }


		/// <summary>
		/// Gray out the item.
		/// </summary>
        public void Gray()
        {
            if (ForegroundImage != null)
            {
                ForegroundImage.Gray();
            }
            BackgroundImage.Gray();


        }

		/// <summary>
		/// Disable the object
		/// </summary>
        public void Disable()
        {
            if (ForegroundImage != null)
            {
                ForegroundImage.Disable();
            }
            BackgroundImage.Disable();
        }

		/// <summary>
		/// Dispose of the item.
		/// </summary>
        public void Dispose()
        {
            if (ForegroundImage != null)
                ForegroundImage.Dispose();
            BackgroundImage.Dispose();

        }

		/// <summary>
		/// Puts a picture on the item. The picture rides on the background as its child, centred
		/// across it at the vertical offset, and the item counts as correct when the picture is the
		/// target picture.
		/// </summary>
        public void SetForegroundImage(IGraphic foregroundImage, string targetMediaName)
        {
            ForegroundImage = foregroundImage;
            IsCorrect = ForegroundImage.MediaName == targetMediaName;

            ForegroundImage.ChangeParentTo(BackgroundImage);
            _xForegroundOffset = (BackgroundImage.Width - ForegroundImage.Width) / 2;
            ForegroundImage.Location = new QuaviTix.Point(_xForegroundOffset, _yForegroundOffset);
            ForegroundImage.ZIndex = _zindex;

            if (IsCorrect)
            {
                ForegroundImage.Pressed += CorrectOnPressed;
            }
            else
            {
                ForegroundImage.Pressed += WrongOnPressed;
            }
        }

		/// <summary>
		/// Takes the picture off the item and readies it for the next word: the fade at the end of
		/// a word is undone and the item stays hidden until it is launched again.
		/// </summary>
        public void Reset()
        {
            Opacity = 1;
            Visible(false);
            if (ForegroundImage != null)
            {
                ForegroundImage.Pressed -= CorrectOnPressed;
                ForegroundImage.Pressed -= WrongOnPressed;
                BackgroundImage.RemoveChild(ForegroundImage);
                ForegroundImage = null;
            }
            IsCorrect = false;
            IsMoving = false;
        }

		/// <summary>
		/// Start moving the item.
		/// </summary>
        public void StartMoving(int prevIndex)
        {
            // where item has started
            _index = prevIndex;

            Visible();

            if (ForegroundImage != null)
            {
                ForegroundImage.Ungray();
            }
            // Ungraying undoes Gray from a previous wrong answer so a reused item starts normal.
            BackgroundImage.Ungray();

            IsMoving = true;

            // Start and end arrays are indexed together, so endPoints must be at least as long as
            // startPoints and _index must be in range.
            QuaviTix.Point startingPoint = _startingPoints[_index];
            QuaviTix.Point endingPoint = _endingPoints[_index];

            // index of the next start point
            if (_index + 2 >= _startingPoints.Length)
            {
                _index = _index % 2 == 0 ? 1 : 0;
            }
            else
                _index += 2;


            BackgroundImage.Location = startingPoint;
            BackgroundImage.Enable();
            
            if (ForegroundImage != null)
            {
                // The overlay is placed at a fixed offset point rather than the start point and is
                // not moved with MoveTo, so it stays there unless the graphic library positions it
                // relative to the background.
                ForegroundImage.Location = new QuaviTix.Point(_xForegroundOffset, _yForegroundOffset);
                ForegroundImage.Enable();
            }

            // The handler is added on every start and never removed here, so DropCompleted runs
            // once per subscription; it only clears IsMoving, so repeats are harmless.
            BackgroundImage.MoveCompleted += DropCompleted;
            // The second argument is the speed value, 10000 unless SetSpeed changed it.
            BackgroundImage.MoveTo(endingPoint, _speed);

            // Set once the move is issued and never reset by this class.
            AlreadyMoved = true;
        }

		/// <summary>
		/// Stop the item from moving wherever it is.
		/// </summary>
        public void StopMoving()
        {
            if (ForegroundImage != null)
                ForegroundImage.StopMovement();

            BackgroundImage.StopMovement();

            // Only clears the flag; DropCompleted will not fire after a stop, so this is the only
            // way IsMoving returns to false early.
            IsMoving = false;

        }

		/// <summary>
		/// When the item is correct.
		/// </summary>
        private void CorrectOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            Disable();
            Visible(false);
            

        }

		/// <summary>
		/// When the item is wrong.
		/// </summary>
        private void WrongOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            Disable();
            Gray();

        }

		/// <summary>
		/// When the item has landed on its spot.
		/// </summary>
        private void DropCompleted(object sender, EventArgs eventArgs)
        {
            IsMoving = false;
        }
    }
}
