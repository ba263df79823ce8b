/*
 * Plays the shared grammar question setup and then the question audio as the instruction, adding
 * no sprites or handlers of its own.
 */
using Imagine.Interface.Components;
using Imagine.Activities.Framework;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class GrammarTextPlayer : GrammarQuestionPlayer
    {
        public GrammarTextPlayer(QuestionPlayerDependencies dependencies) : base(dependencies)
        {
        }

        public override void Play()
        {
            base.Play();
            AudioManager.PlayInstruction(QuestionAudio);
        }
    }
}
