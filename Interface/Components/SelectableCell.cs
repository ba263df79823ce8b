using System;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    /// <summary>
    /// An answer cell of a selectable table: a rectangle holding a checkbox that a press ticks or
    /// unticks, and a correct and an incorrect mark shown as feedback. Presses are raised through
    /// CellPressed with this cell as the sender, after the selection has changed.
    /// </summary>
    public class SelectableCell : TableCell
    {
        /// <summary>
        /// Gap between the checkbox and the feedback mark.
        /// </summary>
        private const double GraphicSpacing = 3;

        private readonly IGraphic _checkbox;
        private readonly IGraphic _checkboxSelected;
        private readonly IGraphic _correctMark;
        private readonly IGraphic _incorrectMark;
        private readonly Color _highlightColor;
        private readonly double _checkboxGraphicSize;
        private readonly double _feedbackGraphicSize;
        private bool _selected;

        public event EventHandler<PressEventArgs> CellPressed;

        public SelectableCell(IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, IMediaSet mediaSet,
            ISprite parent, Rect rect, Color cellColor, Color highlightColor,
            string checkbox, string checkboxSelected, string correctMark, string incorrectMark,
            double checkboxGraphicSize, double feedbackGraphicSize)
            : base(rectangleFactory, parent, rect, cellColor)
        {
            _highlightColor = highlightColor;
            _checkboxGraphicSize = checkboxGraphicSize;
            _feedbackGraphicSize = feedbackGraphicSize;

            _checkbox = graphicFactory.Create(mediaSet, checkbox, Background);
            _checkboxSelected = graphicFactory.Create(mediaSet, checkboxSelected, Background);
            _correctMark = graphicFactory.Create(mediaSet, correctMark, Background);
            _incorrectMark = graphicFactory.Create(mediaSet, incorrectMark, Background);
            // The graphics sit on top of the cell; presses on them go through to the cell's
            // rectangle, which is what handles them.
            foreach (var graphic in new[] { _checkbox, _checkboxSelected, _correctMark, _incorrectMark })
            {
                graphic.PassthroughEvents = true;
            }

            Unselect();
            HideFeedback();

            Background.Pressed += BackgroundOnPressed;
        }

        /// <summary>
        /// The unticked box; the ticked one takes its place while the cell is selected.
        /// </summary>
        public ISprite Checkbox
        {
            get { return _checkbox; }
        }

        public IGraphic CheckboxSelected
        {
            get { return _checkboxSelected; }
        }

        public ISprite CorrectMark
        {
            get { return _correctMark; }
        }

        public ISprite IncorrectMark
        {
            get { return _incorrectMark; }
        }

        public bool IsDownloaded
        {
            get
            {
                return _checkbox.IsDownloaded && _checkboxSelected.IsDownloaded && _correctMark.IsDownloaded &&
                       _incorrectMark.IsDownloaded;
            }
        }

        public bool IsSelected()
        {
            return _selected;
        }

        public void Select()
        {
            _selected = true;
            _checkbox.Visible = false;
            _checkboxSelected.Visible = true;
        }

        public void Unselect()
        {
            _selected = false;
            _checkbox.Visible = true;
            _checkboxSelected.Visible = false;
        }

        /// <summary>
        /// Lets presses reach the cell; the checkboxes are ungrayed unless ungray is false.
        /// </summary>
        public void Enable(bool ungray = true)
        {
            Background.Enable();
            if (ungray)
            {
                _checkbox.Ungray();
                _checkboxSelected.Ungray();
            }
        }

        /// <summary>
        /// Stops presses on the cell; the checkboxes are grayed unless gray is false.
        /// </summary>
        public void Disable(bool gray = true)
        {
            Background.Disable();
            if (gray)
            {
                _checkbox.Gray();
                _checkboxSelected.Gray();
            }
        }

        /// <summary>
        /// The cell counts as highlighted while it has the table's highlight color.
        /// </summary>
        public bool IsHighlighted()
        {
            return CellColor == _highlightColor;
        }

        public void Highlight()
        {
            SetCellColor(_highlightColor);
        }

        public void ShowCorrectFeedback()
        {
            _incorrectMark.Visible = false;
            _correctMark.Visible = true;
        }

        public void ShowIncorrectFeedback()
        {
            _correctMark.Visible = false;
            _incorrectMark.Visible = true;
        }

        public void HideFeedback()
        {
            _correctMark.Visible = false;
            _incorrectMark.Visible = false;
        }

        public bool IsCorrectGraphicVisible()
        {
            return _correctMark.Visible;
        }

        public bool IsIncorrectGraphicVisible()
        {
            return _incorrectMark.Visible;
        }

        /// <summary>
        /// Sizes the checkboxes and marks and centres them side by side in the cell, the box on
        /// the left and the marks (which share one place) on its right. The graphics must be
        /// downloaded first.
        /// </summary>
        public void Layout()
        {
            _checkbox.Resize(_checkboxGraphicSize, _checkboxGraphicSize);
            _checkboxSelected.Resize(_checkboxGraphicSize, _checkboxGraphicSize);
            _correctMark.Resize(_feedbackGraphicSize, _feedbackGraphicSize);
            _incorrectMark.Resize(_feedbackGraphicSize, _feedbackGraphicSize);

            double left = (Background.Width - (_checkboxGraphicSize + GraphicSpacing + _feedbackGraphicSize)) / 2;
            var boxLocation = new Point(left, (Background.Height - _checkboxGraphicSize) / 2);
            var markLocation = new Point(left + _checkboxGraphicSize + GraphicSpacing,
                                         (Background.Height - _feedbackGraphicSize) / 2);

            _checkbox.Location = boxLocation;
            _checkboxSelected.Location = boxLocation;
            _correctMark.Location = markLocation;
            _incorrectMark.Location = markLocation;
        }

        private void BackgroundOnPressed(object sender, PressEventArgs e)
        {
            // Each press toggles the tick.
            if (_selected)
            {
                Unselect();
            }
            else
            {
                Select();
            }
            CellPressed.RaiseEvent(this, e);
        }
    }
}
