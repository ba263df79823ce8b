/*
 * Builds a table of selectable cells, labeled by row and column, at a given location. The two
 * overloads that take a media set, with checkbox and correct or incorrect mark graphics, return
 * the table directly. The two that take no media set return it through a wait event.
 */
using System.Collections.Generic;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using QuaviTix;

namespace Imagine.Interface.Factory
{
    public interface ISelectableTableFactory
    {
        /// <summary>
        /// Cell colors are given explicitly here; the next overload leaves them out.
        /// </summary>
        ISelectableTable Create( IMediaSet mediaSet, Point location, List<string> rowLabels, List<string> columnLabels, Color cellColor, Color cellHighlightColor, string checkbox = null, string checkboxSelected = null, string correctMark = null, string incorrectMark = null, double checkboxGraphicSize = 20, double feedbackGraphicSize = 45, double cellWidth = 150, double cellHeight = 65, double fontSize = 24);
        ISelectableTable Create( IMediaSet mediaSet, Point location, List<string> rowLabels, List<string> columnLabels, string checkbox = null, string checkboxSelected = null, string correctMark = null, string incorrectMark = null, double checkboxGraphicSize = 20, double feedbackGraphicSize = 45, double cellWidth = 150, double cellHeight = 65, double fontSize = 24);
        /// <summary>
        /// Its defaults match the media-set overloads: cells 150 by 65 and font size 24.
        /// </summary>
        TaskWaitEvent<ISelectableTable> Create( Point location, List<string> rowLabels, List<string> columnLabels, Color cellColor, Color cellHighlightColor, double cellWidth = 150, double cellHeight = 65, double fontSize = 24);
        TaskWaitEvent<ISelectableTable> Create( Point location, List<string> rowLabels, List<string> columnLabels, double cellWidth = 150, double cellHeight = 65, double fontSize = 24);
    }
}
