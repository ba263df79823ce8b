/*
 * A word button whose label can be dragged off it and then slides back. The label rides on a
 * draggable rectangle that sits over the button and is parented to it. On press the rectangle is
 * detached so it can follow the pointer. On release it is disabled and slid back to the button;
 * when the move completes it is reattached and re-enabled. Initialize must run before Enable,
 * Disable, Reset or HideText, because those use the rectangle it creates.
 */
using System;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using Imagine.Interface.Factory;
using QuaviTix;
using QuaviTix.Extensions;

namespace Imagine.Activities.TimeSeekers
{
    public class BlankButton
    {
        private readonly Color TextHighlightColor = new Color(255, 207, 72, 178);
        /// <summary>
        /// Position of the label inside the drag rectangle; it is also subtracted in RectPressMoved
        /// so the pointer lands on the label rather than the rectangle's corner.
        /// </summary>
        private readonly Point TextOffset = new Point(5, 31);
        private const int TextWidth = 150;
        private const int TextFontSize = 30;
        private const int SmallTextFontSize = 20;

        /// <summary>
        /// Only stored and exposed here; nothing in this class plays it.
        /// </summary>
        public IAudio IconAudio { get; private set; }
        
        private readonly IGraphic _button;
        private readonly IGraphic _buttonHighlight;
        private readonly IGraphic _buttonGray;
        private readonly IText _text;
        private readonly IRectangleFactory _rectFactory;
        /// <summary>
        /// Created in Initialize and null until then.
        /// </summary>
        private IRectangleSprite _buttonRect;

        public IText Text { get { return _text; } }
        
        private EventHandler<PressEventArgs> _pressBegan;
        public event EventHandler<PressEventArgs> PressBegan { add { _pressBegan += value; } remove { _pressBegan -= value; } }

        private EventHandler<PressEventArgs> _pressEnded;
        public event EventHandler<PressEventArgs> PressEnded { add { _pressEnded += value; } remove { _pressEnded -= value; } }

        /// <summary>
        /// Write-only; the highlight, gray and drag sprites are parented to the button in
        /// Initialize, so they follow it.
        /// </summary>
        public Point Location { set { _button.Location = value; } }

        public IGraphic Button { get { return _button; } }

        public string Word { get { return _text.GetText(); } }

        public bool Visible
        {
            get { return _button.Visible; }
            set { _button.Visible = value; }
        }

        public BlankButton(IGraphic button, IGraphic hiButton, IGraphic dimButton, IAudio iconAudio, IText word, IRectangleFactory rectFactory)
        {
            _button = button;
            _buttonHighlight = hiButton;
            _buttonGray = dimButton;
            _text = word;

            _rectFactory = rectFactory;

            IconAudio = iconAudio;
        }

        public void Initialize()
        {
            //button sprites
            _button.HighlightSprite = _buttonHighlight;
            _buttonHighlight.Location = Point.Origin;
            _buttonHighlight.ChangeParentTo(_button);

            _button.GraySprite = _buttonGray;
            _buttonGray.Location = Point.Origin;
            _buttonGray.ChangeParentTo(_button);
            
            //rect to drag text around
            _buttonRect = _rectFactory.Create(_button.ScreenRect, null);
            _buttonRect.Dragging.IsEnabled = true;
            _buttonRect.Location = Point.Origin;
            _buttonRect.PressBegan += RectPressBegan;
            _buttonRect.PressEnded += RectPressEnded;
            _buttonRect.PressMoved += RectPressMoved;
            _buttonRect.ChangeParentTo(_button);

            //text
            _text.FontSize = TextFontSize;
            _text.Width = TextWidth;
            _text.Location = TextOffset; 
            _text.PassthroughEvents = true;
            _text.TextAlignment = TextAlignment.Center;
            _text.SetHighlightColor(TextHighlightColor);
            // Parenting the label to the rectangle rather than the button is what lets dragging
            // the rectangle carry the word.
            _text.ChangeParentTo(_buttonRect);

            // Checked after the width and size are set, so wrapping reflects the 150-wide, size-30
            // layout. Wrapped labels, and the word "Astronomers", drop to size 20 and move 7 down.
            if (_text.IsWrapped || _text.GetText() == "Astronomers")
            {
                _text.FontSize = SmallTextFontSize;
                _text.Location += new Point(0, 7);
            }
        }

        private void RectPressBegan(object sender, PressEventArgs args)
        {
            // Detached so the location set in RectPressMoved is not taken relative to the button.
            _buttonRect.ChangeParentTo(null);

            _pressBegan.RaiseEvent(this, args);
        }

        private void RectPressEnded(object sender, PressEventArgs args)
        {
            // Disabled while sliding so it cannot be grabbed mid-move. The completion handler
            // removes itself in ReattachTextToButton, so each release leaves one subscription at
            // most.
            _buttonRect.Disable();
            _buttonRect.SlideTo(_button.Location, 500);
            _buttonRect.MoveCompleted += TextReturnedToButton;

            _pressEnded.RaiseEvent(this, args);
        }

        private void RectPressMoved(object sender, PressEventArgs args)
        {
            // Centres the label under the pointer. For example, with the label at (5,31), width
            // 150 and height 40, a pointer at (300,200) puts the rectangle at (300-5-75,
            // 200-31-20) = (220,149).
            _buttonRect.Location = args.Point - _text.Location - new Point(_text.Width/2, _text.Height/2);
        }

        private void TextReturnedToButton(object sender, EventArgs args)
        {
            ReattachTextToButton();
        }

        private void ReattachTextToButton()
        {
            _buttonRect.Visible = true;
            _buttonRect.MoveCompleted -= TextReturnedToButton;
            // Reset to the origin before reparenting so it lands back over the button.
            _buttonRect.Location = Point.Origin;
            _buttonRect.Enable();
            _buttonRect.ChangeParentTo(_button);
        }

        public void Reset()
        {
            Enable();
            StopFlashing();
        }

        public void Enable()
        {
            _buttonRect.Enable();
            _button.Enable();
            _button.Ungray();
            _text.Enable();
        }

        public void Disable()
        {
            _buttonRect.Disable();
            _button.Disable();
            _button.Gray();
            _text.Disable();
        }

        public void StartFlashing()
        {
            _button.StartFlashing();
        }

        public void StopFlashing()
        {
            _button.StopFlashing();
        }

        public void Dispose()
        {
            _button.Dispose();
            _text.Dispose();
        }

        /// <summary>
        /// Hides the label by hiding its carrier rectangle; ReattachTextToButton makes it visible
        /// again after a slide.
        /// </summary>
        public void HideText()
        {
            _buttonRect.Visible = false;
        }
    }
}
