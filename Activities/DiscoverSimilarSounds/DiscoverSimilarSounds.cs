/*
 * Adapts the shared similar-sounds activity to one letter set. It builds instruction sequences
 * that place the current LetterSound between two recorded clips and plays them at set interactions
 * of states 2 and 3. It also supplies the skill name and the picture and audio names, which the
 * base class reads through these overrides. A letter set counts as present only when its L1 audio
 * is not stubbed.
 */
#region Using

using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

#endregion

namespace Imagine.Activities.DiscoverSimilarSounds
{
    [ActivityVisibility(ReleaseLevel.Complete, ReleaseVisibility.Global)]
    [ProductFeature(Product.Level1)]
    public class DiscoverSimilarSounds: DiscoverAndMeetSimilarSounds
    {
        #region Public Methods

        public DiscoverSimilarSounds(ActivityDependencies dependencies)
            : base(dependencies) { }
        #endregion

        #region Protected Methods

        protected override void State2_Int0()
        {
            // The sequence plays clip 4a, then the letter's own sound, then clip 4b, so the letter
            // is spoken in the middle of the instruction.
            Instruct4 = InitializeAudioSequence(InitializeAudio("Instruct4a", AudioType.ActivityInstruction, AudioRequirement.Required, true),
                                                LetterSound,
                                                InitializeAudio("Instruct4b", AudioType.ActivityInstruction, AudioRequirement.Required, true));
            Instruct5 = InitializeAudioSequence("Instruct5", AudioType.ActivityInstruction, true);
        }

        protected override void State2_Int202()
        {
            // The state manager waits until Instruct4 finishes before moving to the next
            // interaction.
            StateManager.WaitFor(AudioManager.Play(Instruct4));
        }

        protected override void State2_Int204()
        {
            AudioManager.PlayInstruction(Instruct5);
            // Input is enabled only after Instruct5 starts, with 15000 passed as the input limit.
            EnableUserInput(15000);
        }

        protected override void State3_Int0()
        {
            // Built like Instruct4: clip 6a, the letter sound, then clip 6b.
            Instruct6 = InitializeAudioSequence(InitializeAudio("Instruct6a", AudioType.ActivityInstruction, AudioRequirement.Required, true),
                                                LetterSound,
                                                InitializeAudio("Instruct6b", AudioType.ActivityInstruction, AudioRequirement.Required, true));
        }

        protected override void State3_Int1()
        {
            StateManager.WaitFor(AudioManager.Play(Instruct6));
        }

        /// <summary>
        /// Left empty, so this activity does nothing at interaction 2 of state 3.
        /// </summary>
        protected override void State3_Int2() { }

        protected override bool LetterSetExists()
        {
            // For LetterSetIndex 3 this looks up "l1audio3" in the student's L1. Optional lookups
            // may return a stub, and a stub means the set is missing.
            return !MediaSet.LookupAudio(string.Format("l1audio{0}", LetterSetIndex), Student.L1, AudioRequirement.Optional).IsStubbed;
        }

        protected override string SkillName
        {
            get { return "Phonemic_Same Sound"; }
        }
        protected override string[] InstructionGraphicNames
        {
            get
            {
                // The L1 picture comes first, followed by three L2 pictures numbered .1 to .3. For
                // index 2 the names are "l1picture2" and "l2picture2.1" through "l2picture2.3".
                return new[] { string.Format("l1picture{0}", LetterSetIndex),
                               string.Format("l2picture{0}.1", LetterSetIndex),
                               string.Format("l2picture{0}.2", LetterSetIndex),
                               string.Format("l2picture{0}.3", LetterSetIndex)};
            }
        }
        protected override string[] InstructionAudioNames
        {
            get
            {
                // These entries pair by position with InstructionGraphicNames: entry 0 is the L1
                // audio, and entries 1 to 3 are the numbered L2 clips.
                return new[] { string.Format("l1audio{0}", LetterSetIndex),
                               string.Format("l2audio{0}.1", LetterSetIndex),
                               string.Format("l2audio{0}.2", LetterSetIndex),
                               string.Format("l2audio{0}.3", LetterSetIndex)};
            }
        }
        #endregion

    }
}
