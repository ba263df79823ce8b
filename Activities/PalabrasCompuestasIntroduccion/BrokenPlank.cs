/*
 * A draggable word plank is built around a hidden clickable rectangle. The rectangle is the parent
 * of a collision rectangle, a background graphic, and either text (with an optional icon) or an
 * icon alone, so moving the rectangle carries all of them. SetLocation records the home point that
 * MoveBack returns to. NumTries counts how many times the plank was sent back as incorrect.
 * Fading, graying and locating go to the background graphic when there is one, and to the icon
 * otherwise.
 */
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;

namespace Imagine.Activities.PalabrasCompuestasIntroduccion
{
    public class BrokenPlank
    {
        public readonly IRectangleSprite ClickableRectangle;
        public readonly IRectangleSprite CollidableRectangle;
        private readonly IText _text;
        public IGraphic Icon;
        public IGraphic BackgroundGraphic;
        private Point _prevLocation;
        public string FullWord;
        public bool LeftSide;
        public int NumTries;

        public BrokenPlank(IGraphic graphic, IRectangleSprite rect, IRectangleSprite cRect,string fullWord,bool leftSide = true, IText text = null, IGraphic icon = null)
        {
            BackgroundGraphic = graphic;
            Icon = icon;
            ClickableRectangle = rect;
            CollidableRectangle = cRect;
            // Parenting the collision rectangle to the clickable one keeps it aligned during
            // drags. Left-side planks place it 110 units right of the rectangle's origin, while
            // right-side planks keep whatever location it already had.
            CollidableRectangle.ChangeParentTo(rect);

            if (leftSide)
            {
                CollidableRectangle.Location = new Point(110,0);
            }

            _text = text;
            FullWord = fullWord; 
            LeftSide = leftSide;

            if (BackgroundGraphic != null)
            {
                // The background sits at (-10, -6) relative to the rectangle, so its screen
                // position differs from the rectangle's by that offset.
                BackgroundGraphic.ChangeParentTo(rect);
                BackgroundGraphic.Location = new Point(-10,-6);
            }

            if (_text != null)
            {
                // Text and icon are children of the background graphic. With an icon, the icon
                // sits at (19, 15) and the text starts at x 95 with width 133. Without one, the
                // text spans width 135 from the origin.
                _text.ChangeParentTo(BackgroundGraphic);
                _text.Height = 119;
                _text.VerticalContentAlignment = VerticalContentAlignment.Center;
                if (Icon != null)
                {
                    Icon.ChangeParentTo(BackgroundGraphic);
                    Icon.Location = new Point(19, 15);
                    _text.Location = new Point(95,0);
                    _text.Width = 133;
                }
                else
                {
                    _text.Location = new Point(0,0);
                    _text.Width = 135;
                }
                _text.TextAlignment = TextAlignment.Center;
            }
            else
            {
                // When there is no text, Icon must not be null. It is placed directly on the
                // rectangle at its origin, with ZIndex 3.
                Icon.ZIndex = 3;
                Icon.ChangeParentTo(rect);
                Icon.Location = new Point(0, 0);
            }


            ClickableRectangle.Visible = false;
        }

    

        public void RemoveIcons()
        {
            if (Icon != null)
            {
                Icon.Dispose();
            }
        }
        /// <summary>
        /// This does not update _prevLocation, so a later MoveBack still returns to the point last
        /// given to SetLocation.
        /// </summary>
        public WaitEvent MoveTo(Point p, float millis)
        {
            return ClickableRectangle.MoveTo(p, millis, EaseType.Linear);
        }

        /// <summary>
        /// An incorrect return increments NumTries. A fun return uses a 500 ms elastic ease instead
        /// of the 400 ms linear move.
        /// </summary>
        public WaitEvent MoveBack(bool incorrect, bool fun = false)
        {
            if (incorrect)
            {
                NumTries++;
            }
            if (fun)
            {
                return ClickableRectangle.MoveTo(_prevLocation, 500, EaseType.ElasticIn);
            }
            return ClickableRectangle.MoveTo(_prevLocation, 400, EaseType.Linear);
        }

        public void Zindex(int z)
        {
            ClickableRectangle.ZIndex = z;
        }

        public override bool Equals(object obj)
        {
            // Two planks are equal when they share the side and the full word. A non-BrokenPlank
            // argument makes the cast throw.
            var p = (BrokenPlank)obj;

            return p.LeftSide == LeftSide && p.FullWord == FullWord;
        }

        /// <summary>
        /// This disables the rectangle but, unlike Disable, does not change Dragging.IsEnabled.
        /// Icon must not be null.
        /// </summary>
        public void Gray()
        {
            if (BackgroundGraphic != null)
            {
                BackgroundGraphic.Gray();               
            }
            Icon.Gray();
           ClickableRectangle.Disable();
        }

        public void Ungray()
        {
            if (BackgroundGraphic != null)
            {
                BackgroundGraphic.Ungray();
            }
            Icon.Ungray();
            ClickableRectangle.Enable();
        }

        public void Enable()
        {
            ClickableRectangle.Enable();
            ClickableRectangle.Dragging.IsEnabled = true;
        }

        public void Disable()
        {
            ClickableRectangle.Disable();
            ClickableRectangle.Dragging.IsEnabled = false;
        }

        /// <summary>
        /// Icon is not disposed here; RemoveIcons handles it separately.
        /// </summary>
        public void Dispose()
        {
            if (_text != null)
            {
                _text.Dispose();
            }
            if (BackgroundGraphic != null)
            {
                BackgroundGraphic.Dispose();
            }
            ClickableRectangle.Dispose();
        }

        public void Highlight()
        {
            BackgroundGraphic.Highlight();
        }

        public void Unhighlight()
        {
            BackgroundGraphic.Unhighlight();
        }

        public WaitEvent FadeOut(float millis = 500, int delayMs = 0)
        {
            if (BackgroundGraphic != null)
            {
                return BackgroundGraphic.FadeOut(millis, delayMs);
            }
            return Icon.FadeOut(millis,delayMs);
        }

        public WaitEvent FadeIn(float millis = 500, int delayMs = 0)
        {
            if (BackgroundGraphic != null)
            {
                return BackgroundGraphic.FadeIn(millis, delayMs);
            }
            return Icon.FadeIn(millis, delayMs);
        }

        public void SetLocation(Point p)
        {
            _prevLocation = p;
            ClickableRectangle.Location = p;
        }

        public Point GetLocation()
        {
            // When there is a background, this returns its screen location. Otherwise it returns
            // the rectangle's Location, which is relative to its parent.
            if (BackgroundGraphic != null)
            {
                return BackgroundGraphic.ScreenLocation;
            }
            return ClickableRectangle.Location;
        }

        public Point GetPreviousLocation()
        {
            return _prevLocation;
        }

        /// <summary>
        /// The rectangle is shown with opacity 0, so it stays fully transparent until its opacity
        /// is raised.
        /// </summary>
        public void MakeVisible()
        {
            ClickableRectangle.Visible = true;
            ClickableRectangle.Opacity = 0;
        }

        public void MakeInvisible()
        {
            ClickableRectangle.Visible = false;
        }
    }
}
