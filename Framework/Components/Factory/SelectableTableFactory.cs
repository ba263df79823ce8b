/*
 * Creates selectable tables whose row and column labels come from the caller, through four Create
 * overloads. The two overloads without a media set look up the default table media set
 * asynchronously. They return a TaskWaitEvent whose task completes with the table, or with any
 * exception thrown while reading the lookup result or constructing the table. The two overloads
 * that take a media set build the table at once and let the caller name the checkbox, selected
 * checkbox, correct mark and incorrect mark graphics and set their sizes. Within each pair, one
 * overload also sets the cell and highlight colors.
 */
#region

using System;
using System.Collections.Generic;
using QuaviTix;
using QuaviTix.Tasks;
using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;

#endregion

namespace Imagine.Framework.Components.Factory
{
    public class SelectableTableFactory : ISelectableTableFactory
    {
        /// <summary>
        /// Name of the media set the asynchronous overloads look up; the synchronous overloads use
        /// the caller's set instead.
        /// </summary>
        protected const string DefaultMediaSet = "Component_SelectableTable";

        protected readonly IGraphicFactory GraphicFactory;

        protected readonly IMediaSetFactory MediaSetFactory;

        protected readonly ITextFactory TextFactory;

        protected readonly IRectangleFactory RectangleFactory;

        public SelectableTableFactory(
            IGraphicFactory graphicFactory,
            IRectangleFactory rectangleFactory,
            ITextFactory textFactory,
            IMediaSetFactory mediaSetFactory)
        {
            GraphicFactory = graphicFactory;
            RectangleFactory = rectangleFactory;
            TextFactory = textFactory;
            MediaSetFactory = mediaSetFactory;
        }

        /// <summary>
        /// With the defaults, cells are 150 by 65 with 24-point text; every overload uses these
        /// same defaults.
        /// </summary>
        public TaskWaitEvent<ISelectableTable> Create(
            Point location,
            List<string> rowLabels,
            List<string> columnLabels,
            double cellWidth = 150,
            double cellHeight = 65,
            double fontSize = 24)
        {
            // The table-typed task is exposed through this completion source, which keeps the
            // media set lookup internal to the factory.
            var tcs = new TaskCompletionSource<ISelectableTable>();
            // ExecuteSynchronously runs the continuation on the completing thread. A faulted
            // lookup makes x.Result throw inside the continuation; that exception is passed on
            // to the returned task.
            MediaSetFactory.LookupMedia(DefaultMediaSet, 1, true)
                           .ContinueWith(x =>
                           {
                               // The try block covers both reading x.Result and running the
                               // SelectableTable constructor, so a failure in either faults the
                               // returned task instead of ending inside the continuation.
                               try
                               {
                                   tcs.SetResult(new SelectableTable(GraphicFactory, RectangleFactory, TextFactory, x.Result, location, rowLabels,
                                                                     columnLabels, cellWidth, cellHeight, fontSize));
                               }
                               catch (Exception e)
                               {
                                   tcs.SetException(e);
                               }
                           },
                                         TaskContinuationOptions.ExecuteSynchronously);
            // Returned immediately; callers wait on the event to get the table.
            return new TaskWaitEvent<ISelectableTable>(tcs.Task);
        }

        public TaskWaitEvent<ISelectableTable> Create(
            Point location,
            List<string> rowLabels,
            List<string> columnLabels,
            Color cellColor,
            Color cellHighlightColor,
            double cellWidth = 150,
            double cellHeight = 65,
            double fontSize = 24)
        {
            var tcs = new TaskCompletionSource<ISelectableTable>();
            // Same lookup and fault handling as the overload above; the only difference is that
            // the two colors go to the constructor.
            MediaSetFactory.LookupMedia(DefaultMediaSet, 1, true)
                           .ContinueWith(x =>
                           {
                               try
                               {
                                   tcs.SetResult(new SelectableTable(GraphicFactory, RectangleFactory, TextFactory, x.Result, location, rowLabels,
                                                                columnLabels, cellColor, cellHighlightColor,
                                                                cellWidth, cellHeight, fontSize));
                               }
                               catch (Exception e)
                               {
                                   tcs.SetException(e);
                               }
                           },
                                         TaskContinuationOptions.ExecuteSynchronously);
            return new TaskWaitEvent<ISelectableTable>(tcs.Task);
        }

        /// <summary>
        /// The graphic name parameters default to null and are passed on as given. The graphic
        /// sizes default to 20 for checkboxes and 45 for the feedback marks.
        /// </summary>
        public ISelectableTable Create(
            IMediaSet mediaSet,
            Point location,
            List<string> rowLabels,
            List<string> columnLabels,
            string checkbox = null,
            string checkboxSelected = null,
            string correctMark = null,
            string incorrectMark = null,
            double checkboxGraphicSize = 20,
            double feedbackGraphicSize = 45,
            double cellWidth = 150,
            double cellHeight = 65,
            double fontSize = 24)
        {
            return new SelectableTable(GraphicFactory, RectangleFactory, TextFactory, mediaSet, location, rowLabels, columnLabels,
                                       checkbox, checkboxSelected, correctMark, incorrectMark,
                                       checkboxGraphicSize, feedbackGraphicSize,
                                       cellWidth, cellHeight, fontSize);
        }

        /// <summary>
        /// Identical to the previous overload except that the cell and highlight colors also go to
        /// the constructor.
        /// </summary>
        public ISelectableTable Create(
            IMediaSet mediaSet,
            Point location,
            List<string> rowLabels,
            List<string> columnLabels,
            Color cellColor,
            Color cellHighlightColor,
            string checkbox = null,
            string checkboxSelected = null,
            string correctMark = null,
            string incorrectMark = null,
            double checkboxGraphicSize = 20,
            double feedbackGraphicSize = 45,
            double cellWidth = 150,
            double cellHeight = 65,
            double fontSize = 24)
        {
            return new SelectableTable(GraphicFactory, RectangleFactory, TextFactory, mediaSet, location, rowLabels, columnLabels, cellColor, cellHighlightColor,
                                       checkbox, checkboxSelected, correctMark, incorrectMark,
                                       checkboxGraphicSize, feedbackGraphicSize,
                                       cellWidth, cellHeight, fontSize);
        }
    }
}
