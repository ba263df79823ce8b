using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// One text of a drag-to-order component: a box (a rectangle that is dragged) holding the
    /// text, with a correct mark, an incorrect mark and an order number that show as feedback at
    /// its right edge. Presses and moves of the box are raised with this object as the sender. A
    /// text whose order is fixed cannot be dragged.
    /// </summary>
    public class DraggableOrderedText : IDisposable
    {
        private const double Padding = 8;

        private readonly IRectangleSprite _box;
        private readonly IText _text;
        private readonly IText _orderText;
        private bool _orderIsFixed;
        private bool _isEnabled;
        private bool _disposed;

        public DraggableOrderedText(IRectangleFactory rectangleFactory, ITextFactory textFactory, IMediaSet mediaSet,
            IGraphicFactory graphicFactory, string text, int correctIndex, double width, string correctMarkName,
            string incorrectMarkName, double fontSize, FontFamily font)
        {
            Text = text;
            CorrectIndex = correctIndex;

            _box = rectangleFactory.Create();
            _text = textFactory.Create(text, _box);
            _text.FontSize = fontSize;
            _text.FontFamily = font;
            _text.Width = width - 2 * Padding;
            _text.Location = new Point(Padding, Padding);

            _box.Width = width;
            _box.Height = _text.Height + 2 * Padding;

            CorrectMarkGraphic = graphicFactory.Create(mediaSet, correctMarkName, _box);
            IncorrectMarkGraphic = graphicFactory.Create(mediaSet, incorrectMarkName, _box);
            // The order number is the text's place in the correct order, counted from 1.
            _orderText = textFactory.Create((correctIndex + 1).ToString(), _box);
            _orderText.FontSize = fontSize;
            _orderText.FontFamily = font;
            HideFeedback();

            _box.PressBegan += BoxOnPressBegan;
            _box.PressEnded += BoxOnPressEnded;
            _box.MoveCompleted += BoxOnMoveCompleted;
        }

        public event EventHandler PressBegan;

        public event EventHandler PressEnded;

        public event EventHandler MoveCompleted;

        public string Text { get; private set; }

        public int CorrectIndex { get; private set; }

        public IGraphic CorrectMarkGraphic { get; private set; }

        public IGraphic IncorrectMarkGraphic { get; private set; }

        /// <summary>
        /// A fixed text keeps its place: it is not dragged, and the component puts it back at its
        /// CorrectIndex.
        /// </summary>
        public bool OrderIsFixed
        {
            get { return _orderIsFixed; }
            set
            {
                _orderIsFixed = value;
                _box.Dragging.IsEnabled = _isEnabled && !_orderIsFixed;
            }
        }

        public Point Location
        {
            get { return _box.Location; }
            set { _box.Location = value; }
        }

        public double Height
        {
            get { return _box.Height; }
        }

        public int ZIndex
        {
            get { return _box.ZIndex; }
            set { _box.ZIndex = value; }
        }

        public bool Visible
        {
            get { return _box.Visible; }
            set
            {
                _box.Visible = value;
                _text.Visible = value;
                if (!value)
                {
                    HideFeedback();
                }
            }
        }

        /// <summary>
        /// Where the box may be dragged; the component sets a zero-width rectangle so texts move
        /// only up and down.
        /// </summary>
        public Rect DraggingRectBounds
        {
            get { return _box.Dragging.Rect; }
            set { _box.Dragging.Rect = value; }
        }

        public void Enable()
        {
            _isEnabled = true;
            _box.Enable();
            _box.Dragging.IsEnabled = !_orderIsFixed;
        }

        public void Disable()
        {
            _isEnabled = false;
            _box.Dragging.IsEnabled = false;
            _box.Disable();
        }

        public WaitEvent MoveTo(Point point, int milliseconds, EaseType easeType, int delayMs)
        {
            return _box.MoveTo(point, milliseconds, easeType, delayMs);
        }

        public void SetBackgroudColor(Color color)
        {
            _box.SetColor(color);
        }

        public void SetFontColor(Color color)
        {
            _text.SetColor(color);
        }

        public void ChangeParentTo(ISprite parent)
        {
            _box.ChangeParentTo(parent);
        }

        public bool IsCollidingWith(DraggableOrderedText other)
        {
            return _box.IsCollidingWith(other._box);
        }

        public void DisplayCorrectFeedback()
        {
            HideFeedback();
            CorrectMarkGraphic.Visible = true;
        }

        public void DisplayIncorrectFeedback()
        {
            HideFeedback();
            IncorrectMarkGraphic.Visible = true;
        }

        public void DisplayOrderFeedback()
        {
            HideFeedback();
            _orderText.Visible = true;
        }

        public void HideFeedback()
        {
            CorrectMarkGraphic.Visible = false;
            IncorrectMarkGraphic.Visible = false;
            _orderText.Visible = false;
        }

        /// <summary>
        /// Puts the marks and the order number at the box's right edge, centred on its height.
        /// The marks must be downloaded, so their sizes are known.
        /// </summary>
        public void LayoutFeedback()
        {
            foreach (ISprite mark in new ISprite[] { CorrectMarkGraphic, IncorrectMarkGraphic, _orderText })
            {
                mark.Location = new Point(_box.Width - mark.Width - Padding, (_box.Height - mark.Height) / 2);
            }
        }

        private void BoxOnPressBegan(object sender, PressEventArgs e)
        {
            PressBegan.RaiseEvent(this, e);
        }

        private void BoxOnPressEnded(object sender, PressEventArgs e)
        {
            PressEnded.RaiseEvent(this, e);
        }

        private void BoxOnMoveCompleted(object sender, EventArgs e)
        {
            MoveCompleted.RaiseEvent(this, e);
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }
            _disposed = true;

            _box.PressBegan -= BoxOnPressBegan;
            _box.PressEnded -= BoxOnPressEnded;
            _box.MoveCompleted -= BoxOnMoveCompleted;
            PressBegan = null;
            PressEnded = null;
            MoveCompleted = null;

            CorrectMarkGraphic.Dispose();
            IncorrectMarkGraphic.Dispose();
            _orderText.Dispose();
            _text.Dispose();
            _box.Dispose();
        }
    }
}
