/*
 * Plays an instructional video and then its spoken instructions, with the nav bar speaker and
 * replay buttons flashing while each instruction plays. State 1 runs interactions 0 and 1, then
 * jumps to 10 and runs 10 to 13. The first viewing plays both instructions, and a play-again
 * replays the video followed by only the second instruction.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SilabasYAplausos
{
	[ProductFeature(Product.Everest)]
	[ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.All)]
	[ActivitySequenceName("SílabasYAplausos")]
	public class SilabasYAplausos : Activity
	{
		protected const int ActivityState = 1;
		private const int Play = 10;

		private IVideo _vid;
		private IAudio _instruct1;
		private IAudio _instruct2;

		private bool _firstTime;

		private AudioSequence _instructSeq;


		public SilabasYAplausos(ActivityDependencies dependencies)
			: base(dependencies)
		{
		}
		protected IVideo test_video { get { return _vid; } }


		[State(ActivityState)]
		public void State_PlayVideo()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_firstTime = true;
					_instruct1 = InitializeAudio("instruct1", AudioType.Instruction);
					_instruct2 = InitializeAudio("instruct2", AudioType.Instruction);
					break;
				case 1:
					NavBar.EnableButton(NavBarButton.Speaker, false);
					NavBar.EnableButton(NavBarButton.Replay, false);
					// Skips interactions 2 to 9.
					StateManager.GoToInteraction(Play);
					break;
				case Play:
					_vid = InitializeVideo("video");
					break;
				case 11:
					_vid.Location = Point.Origin;
					_vid.Height = 600;
					AudioManager.InterruptAudioSequence();
					DisableUserInput(true);
					StateManager.WaitFor(_vid.Play());
					break;
				case 12:
					_vid.Dispose();

					// On replays the speaker is disabled because instruct1, the audio that flashes
					// it, is no longer played.
					if (_firstTime)
					{
						_instructSeq = new AudioSequence(_instruct1, _instruct2);
					}
					else
					{
						NavBar.DisableButton(NavBarButton.Speaker);
						_instructSeq = new AudioSequence(_instruct2);
					}
					break;
				case 13:
					EnableUserInput(15000);
					StateManager.WaitFor(
						AudioManager.PlayInstruction(_instructSeq)
					);
					break;
				default:
					// Any interaction past 13 is repeated rather than advanced.
					StateManager.RepeatInteraction();
					break;
			}
		}


		public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
		{
			// Flashing starts and stops with the matching audio, so the speaker flashes only
			// during instruct1 and replay only during instruct2.
			switch (e.Audio.AudioName)
			{
				case "instruct1":
					NavBar.StartFlashing(NavBarButton.Speaker);
					break;
				case "instruct2":
					NavBar.StartFlashing(NavBarButton.Replay);
					break;
				default:
					break;
			}
		}
		public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
		{
			switch (e.Audio.AudioName)
			{
				case "instruct1":
					NavBar.StopFlashing(NavBarButton.Speaker);
					break;
				case "instruct2":
					NavBar.StopFlashing(NavBarButton.Replay);
					break;
				default:
					break;
			}
		}

		public override void OnPlayAgainButton()
		{
			// Clearing the flag before jumping back to 10 makes interaction 12 choose the shorter
			// instruction.
			_firstTime = false;
			StateManager.GoToInteraction(Play);
			base.OnPlayAgainButton();
		}

		public override void OnLetsGoButton()
		{
			_vid.Dispose();
			base.OnLetsGoButton();
		}
	}
}
