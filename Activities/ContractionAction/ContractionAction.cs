/*
 * Plays an intro video and then a spoken prompt by stepping through the numbered interactions of
 * the PlayVid state. The first interaction creates the media, and the next plays the video. The
 * one after that makes the forward button flash while the prompt plays. The last hides the nav
 * bar, plays the prompt and enables user input.
 */
using System.Diagnostics;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ContractionAction
{
    [ProductFeature(Product.Core)]
    [ActivityVisibility(ReleaseLevel.Alpha, ReleaseVisibility.Everyone)]
    public class ContractionAction : Activity
    {
        #region Member Variables

        protected const int PlayVid = 1;

        /// <summary>
        /// Named interactions of the video state.
        /// </summary>
        private enum Interaction
        {
            Initialize
        }
        
        private IVideo _contractVid;
        private IAudio _letsGo;

        #endregion
        public ContractionAction(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }
        protected IVideo test_video { get { return _contractVid; } }
        [State(ContractionAction.PlayVid)]
        public void PlayVid_State1()
        {
            // Interaction 0 must run before the others, because cases 1 to 3 use the fields it
            // assigns.
            switch (StateManager.Interaction)
            {
                case (int)Interaction.Initialize:
                    _contractVid = InitializeVideo("Contraction_Vid");
                    _letsGo = InitializeAudio("lets_go");
                    break;
                case 1:
                     
                    _contractVid.Location = Point.Origin;
                    StateManager.WaitFor(_contractVid.Play());
                    break;
                case 2: //AUDIO_LETS_GO
                    NavBar.EnableButton(NavBarButton.Forward, false);
                    // These handlers are attached before case 3 plays the audio, so the flashing
                    // tracks that playback.
                    _letsGo.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.Forward);
                    _letsGo.Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.Forward);
                    break;
               case 3: 
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    EnableUserInput(15000, false);

                        break;
                default:
                    // Any interaction number past 3 lands here.
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
