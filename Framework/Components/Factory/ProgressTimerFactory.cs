/*
 * Creates progress timers from a media set, handing each one the graphic factory supplied at
 * construction; a timer is vertical unless the caller passes false.
 */
#region

using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;

#endregion

namespace Imagine.Framework.Components.Factory
{
    public class ProgressTimerFactory : IProgressTimerFactory
    {
        protected readonly IGraphicFactory GraphicFactory;

        public ProgressTimerFactory(IGraphicFactory graphicFactory)
        {
            GraphicFactory = graphicFactory;
        }

        public IProgressTimer Create(IMediaSet mediaSet, bool vertical = true)
        {
            return new ProgressTimer(mediaSet, GraphicFactory, vertical);
        }
    }
}
