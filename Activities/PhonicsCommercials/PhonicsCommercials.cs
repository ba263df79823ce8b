/*
 * Runs a phonics commercial activity as three states: an intro video, the commercial video and a
 * replay prompt. Each state method branches on StateManager.Interaction, does one step per value
 * and repeats the interaction for any value past its last step. The intro state loads all
 * narration, video and curtain assets and then hands off to the commercial state, which hands off
 * to the replay prompt. Pressing Play Again re-enters the commercial state, and _timesThroough,
 * kept across passes, decides which narration and buttons the prompt offers. The audio event
 * handlers flash nav bar buttons while the matching narration plays.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;


namespace Imagine.Activities.PhonicsCommercials
{

    [ActivityVisibility(ReleaseLevel.Beta, ReleaseVisibility.Bins)]
    [ProductFeature(Product.All)]
    public class PhonicsCommercials : Activity
    {
        /// <summary>
        /// These are the state identifiers used both in the State attributes and in the
        /// StateManager.GoToState calls.
        /// </summary>
        protected const int Introduction = 1;
        protected const int Commerical = 2;
        protected const int Replay = 3;

        private IVideo _intro;
        private IVideo _commercial;
        private IGraphic _curtains;

        private IAudio _playAgain;
        private IAudio _letsGo;
        private IAudio _letsGoCut;

        /// <summary>
        /// Counts entries into the replay state. Nothing in this class resets it, so repeated Play
        /// Again presses move the prompt through its three variants.
        /// </summary>
        private int _timesThroough;

        protected IAudio PlayAgain
        {
            get { return _playAgain; }
        }

        protected IVideo Intro
        {
            get { return _intro; }
        }

        public PhonicsCommercials(ActivityDependencies dependencies) : base(dependencies)
        {
        }


        [State(Introduction)]
        public void Intro_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // These audio names must match the names checked in AudioManager_AudioStarted
                    // and AudioManager_AudioStopped, or the buttons will not flash.
                    _letsGo = InitializeAudio("lets_go", AudioType.Narration, AudioRequirement.Required, true);
                    _letsGoCut = InitializeAudio("lets_go_cut", AudioType.Narration, AudioRequirement.Required, true);
                   _playAgain = InitializeAudio("see_again", AudioType.Narration, AudioRequirement.Required, true);
 
                    _intro = InitializeVideo("intro_jingle", null, true);
                    _curtains = InitializeGraphic("curtains", null, default(bool), true);

                    break;
                case 1:
                    _intro.Location = new Point(0, 0);
                    StateManager.WaitFor(_intro.Play());
                    break;

                case 2:

                    // The curtains stay loaded with ZIndex -1 while the intro video is disposed,
                    // since nothing here plays the intro again.
                    _curtains.Location = Point.Origin;
                    _curtains.ZIndex = -1;
                    _intro.Dispose();

                    StateManager.GoToState(Commerical);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Commerical)]
        public void Commercial_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:

                    DisableUserInput(true);
                    // The video is created only on the first pass, and Play Again passes reuse it.
                    if (_commercial == null)
                    {
                        _commercial = InitializeVideo("CommercialVideo", null, true);
                    }
                    break;
                case 1:
                    _commercial.Location = new Point(0, 0);
                    break;
                case 2:
                    _commercial.Visible = true;
                    StateManager.WaitFor(_commercial.Play());
                  break;     
                case 3:
                    StateManager.GoToState(Replay);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;

            }
        }

        [State(Replay)]
        public void Replay_State()
        {
           
            switch (StateManager.Interaction)
            {
                case 0:
                    AudioSequence nextInstruction;

                    // On the first pass only the see-again narration plays and Play Again is
                    // enabled. On the second, see-again plays and then lets-go, and Lets Go is
                    // enabled. On the third and later passes only the short lets-go narration
                    // plays and Play Again is disabled.
                    switch (_timesThroough)
                    {
                        case 0:
                            NavBar.EnableButton(NavBarButton.PlayAgain, false);
                            nextInstruction = new AudioSequence(_playAgain);
                            break;
                        case 1:
                            NavBar.EnableButton(NavBarButton.LetsGo, false);
                            nextInstruction = new AudioSequence(_playAgain, _letsGo);
                            break;
                        default:
                            NavBar.DisableButton(NavBarButton.PlayAgain, true);
                            nextInstruction = new AudioSequence(_letsGoCut);
                            break;
                    }

                    _timesThroough++;


                    NavBar.LegacyShow(false, false);

                    // The state waits for the instruction audio to finish before interaction 1
                    // enables user input.
                    StateManager.WaitFor(AudioManager.PlayInstruction(nextInstruction, false));
                    break;

                case 1:
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Flashing is keyed on audio record names: see_again flashes Play Again, and either
        /// lets-go clip flashes Lets Go.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "see_again")
            {
                NavBar.StartFlashing(NavBarButton.PlayAgain);
            }
            if (e.AudioRecord.Name == "lets_go" || e.AudioRecord.Name == "lets_go_cut")
            {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// Stops the same flashing when each clip ends, matching AudioManager_AudioStarted.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "see_again")
            {
                NavBar.StopFlashing(NavBarButton.PlayAgain);
            }
            if (e.AudioRecord.Name == "lets_go" || e.AudioRecord.Name == "lets_go_cut")
            {
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }

        }

        /// <summary>
        /// Interrupting first stops the replay narration. The commercial state then runs again, and
        /// the next replay pass sees _timesThroough one higher.
        /// </summary>
        public override void OnPlayAgainButton()
        {
            AudioManager.InterruptAllAudio();
            StateManager.GoToState(Commerical);
        }

    }

}
