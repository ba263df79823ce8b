/*
 * Runs a congratulations screen as two numbered states whose steps are picked by
 * StateManager.Interaction. The Certificate state first loads the video and audio, then plays the
 * animation and the congratulations prompt. If printing is enabled, it flashes the printer button,
 * plays a print instruction and waits for input; otherwise it jumps to Finish. Pressing the
 * printer button stops the flashing and then also moves to Finish, where the Let's Go prompt
 * flashes its button and waits for input.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.CongratulationsScreen
{
    [ActivityVisibility(ReleaseLevel.Public, ReleaseVisibility.Public)]
    [ProductFeature(Product.LitCamp)]
    public class CongratulationsScreen : Activity
    {
        /// <summary>
        /// State identifiers that are shared by the State attributes and the GoToState calls.
        /// </summary>
        protected const int Certificate = 1;
        protected const int Finish = 2;
        private IVideo _congratsVideo;
        private IAudio _congratulations;
        private IAudio _letsGo;
        private IAudio _instruct1;

        public CongratulationsScreen(ActivityDependencies dependencies) : base(dependencies) { }

        [State(Certificate)]
        public void Certificate_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _congratsVideo = InitializeVideo("congrats_screenAnim");

                    _congratulations = InitializeAudio("Congratulations", AudioType.Instruction);
                    _letsGo = InitializeAudio("letsgo", AudioType.Feedback);
                    if (IsPrintingEnabled)
                    {
                        // The instruction audio is created only when printing is enabled; step 3
                        // uses it only under the same check.
                        _instruct1 = InitializeAudio("Instruct1", AudioType.Instruction);
                    }
                    break;

                case 1:
                    // The video is placed at the origin before it plays, and the play call is
                    // handed to WaitFor.
                    _congratsVideo.Location = new Point(0, 0);
                    StateManager.WaitFor(_congratsVideo.Play());
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_congratulations));
                    break;
                case 3:
                    // Without printing there is no printer step, so the flow skips straight to the
                    // Finish state.
                    if (IsPrintingEnabled)
                    {
                        NavBar.EnableButton(NavBarButton.Printer, false);
                        NavBar.StartFlashing(NavBarButton.Printer);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    }
                    else
                    {
                        StateManager.GoToState(Finish);
                    }
                    break;

                case 4:
                    // Opens user input with a value of 15 * 1000 = 15000.
                    EnableUserInput(15 * 1000);
                    break;

                default:
                    // Any interaction number past the last listed step falls here and calls
                    // RepeatInteraction.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Finish)]
        public void Finish_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The Let's Go button is set through EnableButton with false before its
                    // flashing handler is attached and the prompt plays.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    break;

                case 1:
                    // The handler is attached before playback starts in the next step, so the Let's Go
                    // button starts flashing as the prompt begins.
                    _letsGo.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.LetsGo);
                    break;

                case 2:
                    // Playback is not awaited, so the user can press Let's Go while the prompt is
                    // still playing.
                    AudioManager.PlayInstruction(_letsGo);
                    NavBar.LegacyShow(false, false);
                    EnableUserInput(15 * 1000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        public override void OnPrinterButton()
        {
            // The flashing is stopped before the base handling runs, and then the screen moves to
            // Finish.
            NavBar.StopFlashing(NavBarButton.Printer);
            base.OnPrinterButton();
            StateManager.GoToState(Finish);
        }
    }
}
