/*
 * Makes a pressable button out of a background rectangle, four border graphics and a text supplied
 * by the caller, laid out for a given width and a fixed 60-pixel height. The border graphics act
 * as an on/off indicator: "on" means all four are visible, and SetState or Toggle switch them as a
 * group. A press on the text is re-raised as this button's Pressed event, and Enable, Disable and
 * Dispose pass on to every part.
 */
using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
    public class PreferenceScreenBorderedButton : IDisposable
    {
        private const double BorderLeftWidth  = 28;
        private const double BorderRightWidth = 29;
        private const double BorderHeight     = 60;
        private const double BorderLineHeight = 19;

        /// <summary>
        /// Slots are left, right, top, bottom; Toggle reads slot 0 as the button's state.
        /// </summary>
        private IGraphic[] _borderGraphics = new IGraphic[4];

        public PreferenceScreenBorderedButton(
            IRectangleSprite background, 
            IGraphic borderLeft,
            IGraphic borderRight,
            IGraphic borderTop,
            IGraphic borderBottom,
            IText text,
            double width,
            bool intiallyOn = false)
        {            
            Background   = background;
            Text         = text;       
            BorderLeft   = borderLeft;
            BorderRight  = borderRight;
            BorderTop    = borderTop;
            BorderBottom = borderBottom;

            // Every part is re-parented onto Background; the layout below places children from
            // Background's corner, and Location and Visible below set only Background.
            borderLeft.ChangeParentTo(Background, false);
            borderRight.ChangeParentTo(Background, false);
            borderTop.ChangeParentTo(Background, false);
            borderBottom.ChangeParentTo(Background, false);
            Text.ChangeParentTo(Background, false);

            _borderGraphics[0] = borderLeft;
            _borderGraphics[1] = borderRight;
            _borderGraphics[2] = borderTop;
            _borderGraphics[3] = borderBottom;

            // The top and bottom lines fill the gap between the corner pieces; e.g. width 200
            // gives 200 - 28 - 29 = 143, with the right piece at x = 171.
            borderTop.Width = borderBottom.Width = width - BorderLeftWidth - BorderRightWidth;
            borderLeft.Location = Point.Origin;
            borderRight.Location = new Point(width - BorderRightWidth, 0);
            borderTop.Location = new Point(BorderLeftWidth, 0);
            // The literal 60 equals BorderHeight, so the bottom line starts at y = 41 and ends at
            // the bottom edge.
            borderBottom.Location = new Point(BorderLeftWidth, 60 - BorderLineHeight);
            Background.Width = width;
            Background.Height = BorderHeight;
            Text.TextAlignment = TextAlignment.Center;
            Text.VerticalContentAlignment = VerticalContentAlignment.Middle;
            Text.Width = width;
            // The text covers the full width, and its Pressed event is the button's press source.
            Text.Height = 54;
            Text.Location = Point.Origin;
            Text.Pressed += ButtonPressed;
            SetState(intiallyOn);
        }

        public IRectangleSprite Background
        {
            get; private set;
        }

        public IGraphic BorderLeft
        {
            get; private set;
        }

        public IGraphic BorderRight
        {
            get; private set;
        }

        public IGraphic BorderTop
        {
            get; private set;
        }

        public IGraphic BorderBottom
        {
            get; private set;
        }

        public IText Text
        {
            get; private set;
        }

        public Point Location
        {
            get { return Background.Location; }
            set { Background.Location = value; }
        }

        public bool Visible
        {
            get { return Background.Visible; }
            set { Background.Visible = value; }
        }

        public event EventHandler<PressEventArgs> Pressed;

        public bool IsClickable
        {
            // Reflects the text only, since presses come from it.
            get { return Text.IsClickable; }
        }

        public bool HitTest(Point point)
        {
            // Tests the whole 60-pixel-high background, not just the text.
            return Background.HitTest(point);
        }

        public void SetState(bool isTurningOn)
        {
            if (isTurningOn)
            {
                TurnOn();
            }
            else
            {
                TurnOff();
            }
        }

        public void Toggle()
        {
            // The state is read from the left border alone; SetState and the private helpers keep
            // all four in step, so one is enough.
            if (_borderGraphics[0].Visible)
            {
                TurnOff();
            }
            else
            {
                TurnOn();
            }
        }

        private void TurnOn()
        {
            for (var i = 0; i < _borderGraphics.Length; i++)
            {
                _borderGraphics[i].Visible = true;
            }
        }

        private void TurnOff()
        {
            for (var i = 0; i < _borderGraphics.Length; i++)
            {
                _borderGraphics[i].Visible = false;
            }
        }

        private void ButtonPressed(object sender, PressEventArgs args)
        {
            // Re-raised with the button as sender, so handlers get this object rather than the
            // inner text.
            Pressed.RaiseEvent(this, args);
        }

        public void Enable()
        {
            Background.Enable();
            Text.Enable();
            for (var i = 0; i < _borderGraphics.Length; i++)
            {
                _borderGraphics[i].Enable();
            }
        }

        public void Disable()
        {
            Background.Disable();
            Text.Disable();
            for (var i = 0; i < _borderGraphics.Length; i++)
            {
                _borderGraphics[i].Disable();
            }
        }
        
        /// <summary>
        /// The text handler is removed before disposal; the border properties point to the same
        /// objects as the array, so they are only nulled, and a second call skips every block.
        /// </summary>
        public void Dispose()
        {
            if (Background != null)
            {
                Background.Dispose();
                Background = null;
            }

            if (Text != null)
            {
                Text.Pressed -= ButtonPressed;
                Text.Dispose();
                Text = null;
            }

            if (_borderGraphics != null)
            {
                for (var i = 0; i < _borderGraphics.Length; i++)
                {
                    if (_borderGraphics[i] != null)
                    {
                        _borderGraphics[i].Dispose();
                        _borderGraphics[i] = null;
                    }
                }

                _borderGraphics = null;
                BorderLeft = null;
                BorderRight = null;
                BorderTop = null;
                BorderBottom = null;
            }
        }
    }
}
