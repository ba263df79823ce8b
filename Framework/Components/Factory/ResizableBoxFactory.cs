/*
 * Creates resizable boxes in two ways. The long Create overload takes an already loaded media set
 * and the names of every edge, corner and fill graphic for the normal, highlighted and gray
 * states, and passes them straight to the ResizableBox constructor. The short overload instead
 * looks up the default media set asynchronously. It returns a TaskWaitEvent that completes with a
 * box using that media set once the lookup finishes.
 */
#region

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
    public class ResizableBoxFactory : IResizableBoxFactory
    {
        /// <summary>
        /// Media set name looked up by the short Create overload; the long overload ignores it and
        /// uses the caller's media set.
        /// </summary>
        protected const string DefaultMediaSet = "Component_ResizableBox";
        protected readonly IGraphicFactory GraphicFactory;
        protected readonly IMediaSetFactory MediaSetFactory;

        public ResizableBoxFactory(IGraphicFactory graphicFactory, IMediaSetFactory mediaSetFactory)
        {
            GraphicFactory = graphicFactory;
            MediaSetFactory = mediaSetFactory;
        }

        /// <summary>
        /// The graphic names come in three groups of eight border pieces, four corners and four
        /// sides each. The normal and gray groups each add a middle fill, for 26 names in all.
        /// </summary>
        public IResizableBox Create(
            IMediaSet mediaSet,
            double width,
            double height,
            Point location,
            string topLeftCornerLine,
            string topLine,
            string topRightCornerLine,
            string rightLine,
            string bottomRightCornerLine,
            string bottomLine,
            string bottomLeftCornerLine,
            string leftLine,
            string middleFill,
            string topLeftCornerHi,
            string topHi,
            string topRightCornerHi,
            string rightHi,
            string bottomRightCornerHi,
            string bottomHi,
            string bottomLeftCornerHi,
            string leftHi,
            string topLeftCornerGray,
            string topGray,
            string topRightCornerGray,
            string rightGray,
            string bottomRightCornerGray,
            string bottomGray,
            string bottomLeftCornerGray,
            string leftGray,
            string middleFillGray)

        {
            return new ResizableBox(mediaSet, GraphicFactory, width, height, location,
                                    topLeftCornerLine, topLine, topRightCornerLine,
                                    rightLine, bottomRightCornerLine, bottomLine,
                                    bottomLeftCornerLine, leftLine, middleFill,
                                    topLeftCornerHi, topHi, topRightCornerHi,
                                    rightHi, bottomRightCornerHi, bottomHi,
                                    bottomLeftCornerHi, leftHi,
                                    topLeftCornerGray, topGray, topRightCornerGray,
                                    rightGray, bottomRightCornerGray, bottomGray,
                                    bottomLeftCornerGray, leftGray, middleFillGray);
        }

        /// <summary>
        /// With the defaults the box is 236 by 75. The continuation captures these arguments, so
        /// the box is built with the values passed here even though construction happens later.
        /// </summary>
        public TaskWaitEvent<IResizableBox> Create(Point location, double width = 236, double height = 75)
        {
            // The completion source turns the media set lookup into a task of the box type, so
            // callers wait on the box rather than on the media set.
            var tcs = new TaskCompletionSource<IResizableBox>();
            // ExecuteSynchronously runs the continuation on the thread that completes the lookup.
            // If the lookup faults, the returned event faults the same way.
            MediaSetFactory.LookupMedia(DefaultMediaSet, 1, true)
                           .ContinueWith(x =>
                                         {
                                             if (x.IsFaulted)
                                                 tcs.SetException(x.Exception);
                                             else
                                                 tcs.SetResult(new ResizableBox(x.Result, GraphicFactory, width, height,
                                                                                location));
                                         },
                                         TaskContinuationOptions.ExecuteSynchronously);
            // The event is returned before the lookup completes; the box exists only once its task
            // finishes.
            return new TaskWaitEvent<IResizableBox>(tcs.Task);
        }
    }
}
