/*
 * Reuses the letters-from-sound question for whole words, changing its two timing intervals and
 * swapping in a different instruction clip during Initialize.
 */
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class IdentifyWordsPlayer : IdentifyLettersFromSoundPlayer
    {
        protected override int LetterGapInterval { get { return 750; } }
        protected override int TimeoutInterval { get { return 15000; } }

        public IdentifyWordsPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
            // Cleared so the base class's own instruction clip is not the one used; Initialize
            // assigns the replacement to _clickTheLetter.
            _useOriginalClickTheLetter = false;
        }

        public override WaitEvent[] Initialize()
        {
            var initializationsWaitEvents = new List<WaitEvent>(base.Initialize());

            // Runs after base.Initialize, so this clip replaces whatever the base assigned.
            _clickTheLetter = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_clickword_audio", GetAudioTypeByAudioName("PPT_instruction_clickword_audio"), AudioRequirement.RandomStarting);
            initializationsWaitEvents.Add(_clickTheLetter.Download());

            return initializationsWaitEvents.ToArray();
        }

        public override void OnUnitTestSpeakerPressed(object sender, PressEventArgs e)
        {
            // Replays the instruction clip followed by the final clip of QuestionAudio.
            AudioManager.Play(new AudioSequence(_clickTheLetter, QuestionAudio.Audios.Last()), false);
        }
    }
}
