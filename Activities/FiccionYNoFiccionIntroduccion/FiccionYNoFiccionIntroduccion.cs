/*
 * Runs an introduction as one state whose interaction steps run in order. The steps load a video,
 * an instruction audio and a splash graphic, then show the splash for two seconds. Next the splash
 * fades over the video, the video plays, and afterwards the video is disposed, the back navigation
 * is hidden, and the instruction plays. The audio start and stop handlers flash the back button
 * only while the "letsGo" instruction is playing.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using StateAttribute = Imagine.Interface.Attributes.StateAttribute;

namespace Imagine.Activities.FiccionYNoFiccionIntroduccion
{
	[ProductFeature(Product.Core)]
	[ActivityVisibility(ReleaseLevel.Prototype, ReleaseVisibility.Hidden)]
	public class FiccionYNoFiccionIntroduccion : Activity
	{
		protected const int ActivityState = 1;
    private IVideo _vid;
    private IAudio _instruct1;
    private IGraphic _splashScreen;

    /// <summary>
    /// This exposes the loaded video to subclasses; it is null until interaction 0 has run.
    /// </summary>
    protected IVideo test_vid { get { return _vid; } }

    public FiccionYNoFiccionIntroduccion(ActivityDependencies dependencies)
			: base(dependencies)
		{
		}

	  [State(ActivityState)]
	  public void State_PlayVideo()
	  {
	    switch (StateManager.Interaction)
	    {
		    case 0:
			    _vid = InitializeVideo("video");
			    _instruct1 = InitializeAudio("letsGo");
			    _splashScreen = InitializeGraphic("SplashScreen", null, false);
			    break;

		    case 1:
			    _splashScreen.Location = Point.Origin;
			    // WaitFor holds off the next interaction until the 2000 ms delay completes.
			    StateManager.WaitFor(Delay(2000));
			    break;

		    case 2:
			    _vid.Location = Point.Origin;
			    _splashScreen.FadeOut(500f);
			    break;

		    case 3:
			    // Interaction 4 disposes the video, so it must not start until playback has
			    // finished.
			    StateManager.WaitFor(_vid.Play());
			    break;

		    case 4:
			    _vid.Dispose();
			    NavBar.EnableButton(NavBarButton.ButtonBack, false);           
			    NavBar.LegacyShow(false, false);
			    EnableUserInput(15000, false);
			    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
	      break;

			default:
	      // Any interaction past 4 repeats, so the activity stays on its final step.
	      StateManager.RepeatInteraction();
				break;
	    }
	  }

    public override void AudioManager_AudioStarted(System.Object sender, AudioEventArgs e)
		{
			var Audio = e.Audio;

			switch (Audio.AudioName)
			{
				// Matching by audio name ties the flashing to the instruction that was loaded in
				// interaction 0.
				case "letsGo":
					NavBar.StartFlashing(NavBarButton.ButtonBack);
					break;
			}
		}

		public override void AudioManager_AudioStopped(System.Object sender, AudioEventArgs e)
		{
			var Audio = e.Audio;

			switch (Audio.AudioName)
			{
				case "letsGo":
					// This stops the flashing that was started when the same audio began playing.
					NavBar.StopFlashing(NavBarButton.ButtonBack);
					break;
			}
		}
	}
}
