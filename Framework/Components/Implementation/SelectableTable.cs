using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    /// <summary>
    /// A grid of checkbox cells with a header row of column labels and a header column of row
    /// labels. The top-left corner is an empty label cell and is RowLabels[0], so RowLabels[r]
    /// heads grid row r. SelectableCells are listed row by row: with 3 columns, cell 4 is the
    /// second row's second column. Cells are laid out on a root rectangle at the table's location,
    /// CellSpacing apart.
    /// </summary>
    public class SelectableTable : ISelectableTable, IDownloadable
    {
        /// <summary>
        /// Gap between neighbouring cells, across and down.
        /// </summary>
        private const double CellSpacing = 3;

        // Used when the caller gives no names or colors.
        private const string DefaultCheckbox = "Checkbox";
        private const string DefaultCheckboxSelected = "CheckboxSelected";
        private const string DefaultCorrectMark = "CorrectMark";
        private const string DefaultIncorrectMark = "IncorrectMark";
        private static readonly Color DefaultCellColor = Colors.LightGray;
        private static readonly Color DefaultCellHighlightColor = Colors.LightSlateGray;

        private readonly IRectangleSprite _root;
        private readonly Color _cellColor;

        public SelectableTable(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory,
            IMediaSet mediaSet, Point location, List<string> rowLabels, List<string> columnLabels,
            double cellWidth, double cellHeight, double fontSize)
            : this(graphicFactory, rectangleFactory, textFactory, mediaSet, location, rowLabels, columnLabels,
                   DefaultCellColor, DefaultCellHighlightColor, null, null, null, null, 20, 45,
                   cellWidth, cellHeight, fontSize)
        {
        }

        public SelectableTable(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory,
            IMediaSet mediaSet, Point location, List<string> rowLabels, List<string> columnLabels,
            Color cellColor, Color cellHighlightColor, double cellWidth, double cellHeight, double fontSize)
            : this(graphicFactory, rectangleFactory, textFactory, mediaSet, location, rowLabels, columnLabels,
                   cellColor, cellHighlightColor, null, null, null, null, 20, 45,
                   cellWidth, cellHeight, fontSize)
        {
        }

        public SelectableTable(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory,
            IMediaSet mediaSet, Point location, List<string> rowLabels, List<string> columnLabels,
            string checkbox, string checkboxSelected, string correctMark, string incorrectMark,
            double checkboxGraphicSize, double feedbackGraphicSize,
            double cellWidth, double cellHeight, double fontSize)
            : this(graphicFactory, rectangleFactory, textFactory, mediaSet, location, rowLabels, columnLabels,
                   DefaultCellColor, DefaultCellHighlightColor, checkbox, checkboxSelected, correctMark, incorrectMark,
                   checkboxGraphicSize, feedbackGraphicSize, cellWidth, cellHeight, fontSize)
        {
        }

        public SelectableTable(IGraphicFactory graphicFactory, IRectangleFactory rectangleFactory, ITextFactory textFactory,
            IMediaSet mediaSet, Point location, List<string> rowLabels, List<string> columnLabels,
            Color cellColor, Color cellHighlightColor,
            string checkbox, string checkboxSelected, string correctMark, string incorrectMark,
            double checkboxGraphicSize, double feedbackGraphicSize,
            double cellWidth, double cellHeight, double fontSize)
        {
            CellWidth = cellWidth;
            CellHeight = cellHeight;
            _cellColor = cellColor;

            checkbox = checkbox ?? DefaultCheckbox;
            checkboxSelected = checkboxSelected ?? DefaultCheckboxSelected;
            correctMark = correctMark ?? DefaultCorrectMark;
            incorrectMark = incorrectMark ?? DefaultIncorrectMark;

            // One header column before the answer columns and one header row above the answer
            // rows.
            int columns = columnLabels.Count + 1;
            int rows = rowLabels.Count + 1;
            double stepX = cellWidth + CellSpacing;
            double stepY = cellHeight + CellSpacing;

            // The root covers the whole grid, so its height is known before any layout.
            _root = rectangleFactory.Create(new Rect(location.X, location.Y, columns * stepX - CellSpacing,
                                                     rows * stepY - CellSpacing));

            RowLabels = new List<TableLabelCell>();
            ColumnLabels = new List<TableLabelCell>();
            SelectableCells = new List<SelectableCell>();

            RowLabels.Add(new TableLabelCell(rectangleFactory, textFactory, _root, new Rect(0, 0, cellWidth, cellHeight),
                                             string.Empty, cellColor, fontSize));
            for (int c = 0; c < columnLabels.Count; c++)
            {
                ColumnLabels.Add(new TableLabelCell(rectangleFactory, textFactory, _root,
                                                    new Rect((c + 1) * stepX, 0, cellWidth, cellHeight),
                                                    columnLabels[c], cellColor, fontSize));
            }

            for (int r = 0; r < rowLabels.Count; r++)
            {
                double y = (r + 1) * stepY;
                RowLabels.Add(new TableLabelCell(rectangleFactory, textFactory, _root, new Rect(0, y, cellWidth, cellHeight),
                                                 rowLabels[r], cellColor, fontSize));
                for (int c = 0; c < columnLabels.Count; c++)
                {
                    SelectableCells.Add(new SelectableCell(rectangleFactory, graphicFactory, mediaSet, _root,
                                                           new Rect((c + 1) * stepX, y, cellWidth, cellHeight),
                                                           cellColor, cellHighlightColor,
                                                           checkbox, checkboxSelected, correctMark, incorrectMark,
                                                           checkboxGraphicSize, feedbackGraphicSize));
                }
            }
        }

        public double CellWidth { get; private set; }

        public double CellHeight { get; private set; }

        public List<TableLabelCell> RowLabels { get; private set; }

        public List<TableLabelCell> ColumnLabels { get; private set; }

        public List<SelectableCell> SelectableCells { get; private set; }

        public ISprite GetRootSprite()
        {
            return _root;
        }

        public void ShowTable()
        {
            // Children keep their own visibility, so hidden ticks and marks stay hidden.
            _root.Visible = true;
        }

        /// <summary>
        /// Centres the label texts in their cells and sizes and places the checkboxes and marks.
        /// Call it after Download, since the graphics are resized.
        /// </summary>
        public void LayoutCells()
        {
            foreach (var label in RowLabels.Concat(ColumnLabels))
            {
                label.Layout();
            }
            foreach (var cell in SelectableCells)
            {
                cell.Layout();
            }
        }

        public void EnableSelectableCells()
        {
            SelectableCells.ForEach(x => x.Enable());
        }

        public void DisableSelectableCells()
        {
            SelectableCells.ForEach(x => x.Disable());
        }

        /// <summary>
        /// Marks every ticked cell right or wrong against correctAnswers (one entry per cell, in
        /// SelectableCells order) and locks it, grayed; unticked cells lose any earlier mark and
        /// stay as they are.
        /// </summary>
        public void ShowAnswerFeedback(List<bool> correctAnswers)
        {
            for (int i = 0; i < SelectableCells.Count; i++)
            {
                var cell = SelectableCells[i];
                if (!cell.IsSelected())
                {
                    cell.HideFeedback();
                    continue;
                }
                if (correctAnswers[i])
                {
                    cell.ShowCorrectFeedback();
                }
                else
                {
                    cell.ShowIncorrectFeedback();
                }
                cell.Disable();
            }
        }

        /// <summary>
        /// Ticks and highlights the cells that should be ticked and unticks the rest, clearing
        /// every mark.
        /// </summary>
        public void ShowCorrectAnswers(List<bool> correctAnswers)
        {
            for (int i = 0; i < SelectableCells.Count; i++)
            {
                var cell = SelectableCells[i];
                cell.HideFeedback();
                if (correctAnswers[i])
                {
                    cell.Select();
                    cell.Highlight();
                }
                else
                {
                    cell.Unselect();
                    cell.SetCellColor(_cellColor);
                }
            }
        }

        #region IDownloadable

        public bool IsDownloaded
        {
            get { return SelectableCells.All(x => x.IsDownloaded); }
        }

        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }

        #endregion
    }
}
