/*
 * Pairs an audio sequence with a text sprite to build a ticker-tape visualizer.
 */
using Imagine.Interface.Components;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface ITickerTapeVisualizerFactory
    {
        ITickerTapeVisualizer Create(AudioSequence audioSequence, IText text);
        /// <summary>
        /// The other overloads add custom word delimiters or a starting index.
        /// </summary>
        ITickerTapeVisualizer Create(AudioSequence audioSequence, IText text, char[] delimeters);
        ITickerTapeVisualizer Create(AudioSequence audioSequence, IText text, int startIndex);
    }
}
