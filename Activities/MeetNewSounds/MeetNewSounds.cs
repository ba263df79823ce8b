/*
 * Builds a sound activity on top of DiscoverAndMeetSimilarSounds by supplying its skill name, the
 * instruction graphic and audio names for the current letter set, and overrides for state-machine
 * steps. Each Int0 hook creates the audio sequences that later hooks of the same state play, so it
 * must run first or those fields stay unset. Instruct4 plays as an instruction before user input
 * is enabled. Instruct5 and Instruct6 each place LetterSound between two clips and are awaited
 * through StateManager.
 */
using Imagine.Activities.DiscoverSimilarSounds;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Product = Imagine.Interface.Enum.Product;

namespace Imagine.Activities.MeetNewSounds
{
	[ActivityVisibility(ReleaseLevel.Live, ReleaseVisibility.Everyone)]
	[ProductFeature(Product.AlneriaReading)]
	public partial class MeetNewSounds : DiscoverAndMeetSimilarSounds
	{
		protected override string SkillName
		{
			get { return "Phonemic_Different Sound"; }
		}

		protected override string[] InstructionGraphicNames
		{
			get
			{
				// For LetterSetIndex 3 this gives picture3.1 through picture3.4; the audio names
				// below follow the same pattern.
				return new[]
				       {
				       	string.Format("picture{0}.1", LetterSetIndex),
				       	string.Format("picture{0}.2", LetterSetIndex),
				       	string.Format("picture{0}.3", LetterSetIndex),
				       	string.Format("picture{0}.4", LetterSetIndex)
				       };
			}
		}

		protected override string[] InstructionAudioNames
		{
			get
			{
				return new[]
				       {
				       	string.Format("audio{0}.1", LetterSetIndex),
				       	string.Format("audio{0}.2", LetterSetIndex),
				       	string.Format("audio{0}.3", LetterSetIndex),
				       	string.Format("audio{0}.4", LetterSetIndex),
				       };
			}
		}

		public MeetNewSounds(ActivityDependencies dependencies) : base(dependencies) {}


		protected override void State2_Int0()
		{
			Instruct4 = InitializeAudioSequence("Instruct4", AudioType.Dynamic, true);
		}

		/// <summary>
		/// The empty override means nothing runs at this step for this activity.
		/// </summary>
		protected override void State2_Int202() {}

		protected override void State2_Int204()
		{
			AudioManager.PlayInstruction(Instruct4, false);

			EnableUserInput(15000, false);
		}

		protected override void State3_Int0()
		{
			Instruct5 = InitializeAudioSequence(
				InitializeAudio("Instruct5a", AudioType.Dynamic, AudioRequirement.Yes, true),
				LetterSound,
				InitializeAudio("Instruct5b", AudioType.Dynamic, AudioRequirement.Yes, true)
				);

			Instruct6 = InitializeAudioSequence(
				InitializeAudio("Instruct6a", AudioType.Dynamic, AudioRequirement.Yes, true),
				LetterSound,
				InitializeAudio("Instruct6b", AudioType.Dynamic, AudioRequirement.Yes, true)
				);
		}

		protected override void State3_Int1()
		{
			StateManager.WaitFor(
				AudioManager.Play(Instruct5, false)
				);
		}

		protected override void State3_Int2()
		{
			StateManager.WaitFor(
				AudioManager.Play(Instruct6, false)
				);
		}

		protected override bool LetterSetExists()
		{
			// Only the first clip, audio{LetterSetIndex}.1 in the student's L1, is checked, and
			// the set counts as existing when that record is not stubbed; the cast throws if the
			// lookup returns something other than a MediaRecord.
			return !((MediaRecord)MediaSet.LookupAudio(string.Format("audio{0}.1", LetterSetIndex), Student.L1,
				AudioRequirement.No)).IsStubbed;
		}
	}
}
