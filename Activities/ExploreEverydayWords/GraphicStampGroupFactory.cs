/*
 * Builds a GraphicStampGroup of numberOfObjects stamps. Each stamp gets its own graphic and audio,
 * created from the same names in the media set. The downloads start at once, and their wait events
 * come back through the out parameter, graphic then audio for each stamp. For 3 objects that gives
 * 6 events, which the caller should wait on before using the media.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;

namespace Imagine.Activities.ExploreEverydayWords
{
    public class GraphicStampGroupFactory
    {
        private readonly IMediaSet _mediaSet;
        private readonly IGraphicFactory _graphicFactory;
        private readonly IAudioFactory _audioFactory;

        public GraphicStampGroupFactory(IMediaSet mediaSet, IGraphicFactory graphicFactory, IAudioFactory audioFactory)
        {
            _mediaSet = mediaSet;
            _graphicFactory = graphicFactory;
            _audioFactory = audioFactory;
        }


        public GraphicStampGroup Create(int numberOfObjects, string graphicName, string audioName, Point iconLocation, GraphicGroupZIndex graphicGroupZIndex, out WaitEvent[] waitEvents)
        {
            List<GraphicStamp> graphics = new List<GraphicStamp>();
            List<WaitEvent> loadWaitEvents = new List<WaitEvent>();
            for (int i = 0; i < numberOfObjects; i++)
            {
                var graphic = _graphicFactory.Create(_mediaSet, graphicName, null);
                var iAudio = _audioFactory.Create(_mediaSet, audioName, AudioType.Instruction);
                loadWaitEvents.Add(graphic.Download());
                loadWaitEvents.Add(iAudio.Download());

                // Every stamp receives the same GraphicGroupZIndex, so one counter serves all
                // stamps built with it.
                graphics.Add(new GraphicStamp(graphic, iAudio, graphicGroupZIndex));
            }
            waitEvents = loadWaitEvents.ToArray();
            return new GraphicStampGroup(graphics.ToArray(), iconLocation);
        }

    }
}
