/*
 * A sentence completion question that takes all its behavior from GrammarAudioPlayer and passes
 * its dependencies unchanged to the base constructor.
 */
using Imagine.Interface.WireEntities;
using Imagine.Activities.Framework;

namespace Imagine.Activities.PreAndPlacementTest
{
    class OlderStrugglingReaderSentenceCompletionPlayer : GrammarAudioPlayer
    {
        public OlderStrugglingReaderSentenceCompletionPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        { }
    }
}
