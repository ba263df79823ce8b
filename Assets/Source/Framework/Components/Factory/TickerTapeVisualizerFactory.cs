/*
 * Builds ticker-tape visualizers from an audio sequence and a text, passing along the logger given
 * at construction. The three Create overloads differ only in what else they supply: a start index,
 * a delimiter array, or neither, with the missing values defaulting to 0 and null.
 */
using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Assets.Source.Framework.Components.Factory
{
    internal class TickerTapeVisualizerFactory : ITickerTapeVisualizerFactory
    {
        /// <summary>
        /// Shared by every visualizer this factory creates.
        /// </summary>
        private ILogger _loggingManager;
        public TickerTapeVisualizerFactory(ILogger loggingManager)
        {
            _loggingManager = loggingManager;
        }
        public ITickerTapeVisualizer Create(AudioSequence audioSequence, IText text)
        {
            return new TickerTapeVisualizer(_loggingManager, audioSequence, text, null, 0);
        }

        public ITickerTapeVisualizer Create(AudioSequence audioSequence, IText text, int startIndex)
        {
            return new TickerTapeVisualizer(_loggingManager, audioSequence, text, null, startIndex);
        }

        public ITickerTapeVisualizer Create(AudioSequence audioSequence, IText text, char[] delimeters)
        {
            return new TickerTapeVisualizer(_loggingManager, audioSequence, text, delimeters, 0);
        }
    }
}
