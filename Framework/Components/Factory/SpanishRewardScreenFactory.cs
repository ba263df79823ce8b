/*
 * Creates reward screens by combining a caller-supplied media set and score with the graphic,
 * audio and text factories injected at construction. The three factories are stored once and
 * shared by every screen this factory creates, while Create adds only the per-call media set,
 * point counts and progress flag.
 */
#region

using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Media;

#endregion

namespace Imagine.Framework.Components.Factory
{
    public class SpanishRewardScreenFactory : ISpanishRewardScreenFactory
    {
        protected readonly IGraphicFactory _graphicFactory;
        protected readonly IAudioFactory _audioFactory;
        protected readonly ITextFactory _textFactory;

        public SpanishRewardScreenFactory(
            IGraphicFactory graphicFactory,
            IAudioFactory audioFactory,
            ITextFactory textFactory)
        {
            _graphicFactory = graphicFactory;
            _audioFactory = audioFactory;
            _textFactory = textFactory;
        }

        /// <summary>
        /// The point counts and the progressDotsActivity flag pass straight to the screen with no
        /// range check here.
        /// </summary>
        public ISpanishRewardScreen Create(IMediaSet mediaSet, int pointsCorrect, int pointsTotal,
                                      bool progressDotsActivity)
        {
            // Arguments follow the screen constructor's order: media set first, then the three
            // factories, then the two point counts and the flag.
            return new SpanishRewardScreen(mediaSet, _graphicFactory, _audioFactory, _textFactory, pointsCorrect,
                                      pointsTotal, progressDotsActivity);
        }
    }
}
