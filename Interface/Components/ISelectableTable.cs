/*
 * Table of selectable cells with lists of row and column label cells and read-only cell
 * dimensions. ShowAnswerFeedback and ShowCorrectAnswers each take a List<bool> of correctness
 * values, and GetRootSprite returns the table's root sprite.
 */
using System.Collections.Generic;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Components
{
    public interface ISelectableTable
    {
        double CellHeight { get; }
        double CellWidth { get; }
        List<TableLabelCell> ColumnLabels { get; }
        List<TableLabelCell> RowLabels { get; }
        List<SelectableCell> SelectableCells { get; }
        void DisableSelectableCells();
        DownloadWaitEvent Download();
        void EnableSelectableCells();
        ISprite GetRootSprite();
        void LayoutCells();
        void ShowAnswerFeedback(List<bool> correctAnswers);
        void ShowCorrectAnswers(List<bool> correctAnswers);
        void ShowTable();
    }
}
