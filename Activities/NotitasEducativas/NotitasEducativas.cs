/*
 * Plays an introductory video and then a "lets go" instruction inside a single activity state.
 * Each value of StateManager.Interaction selects one step of Activity_State: load the video, place
 * and show it, play it, stop it and load the audio, then play the instruction and set up the
 * LetsGo button and user input. The steps share _video and _letsGoAudio, so each object must be
 * created in an earlier step before a later step uses it.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.NotitasEducativas
{
    [ProductFeature(Product.Imagine)]
    [ActivityVisibility(ReleaseLevel.Private, ReleaseVisibility.Off)]
    public partial class NotitasEducativas : Activity
    {
        #region Constants
        protected const int ActivityState = 1;
        #endregion
        #region SpriteElements
        
        private IVideo _video;
        
        private IAudio _letsGoAudio;
        #endregion
        #region Constructor

        public NotitasEducativas(ActivityDependencies dependencies)
            : base(dependencies)
        {}
        
        #endregion
        #region Properties
        protected IVideo test_video
        {
            get 
            { 
                return _video; 
            }
        }
        #endregion
        #region Activity States

        /// <summary>
        /// Tied to state number ActivityState, which is 1.
        /// </summary>
        [StateAttribute(ActivityState)]
        public void Activity_State()
        {
            switch ( StateManager.Interaction)
            {
                case 0:    
                    _video = InitializeVideo("video");
                    break;
                
                // _video is null here unless case 0 has already run.
                case 1:
                    _video.Location = Point.Origin;
                    _video.Visible = true;
                    break;
                    
                case 2:
                    StateManager.WaitFor(_video.Play());
                    break;
                    
                case 3:
                    _video.Stop();
                    _letsGoAudio = InitializeAudio("NE_lets_go");
                    break;
                    
                // _letsGoAudio comes from case 3.
                case 4:
                    AudioManager.PlayInstruction(_letsGoAudio, false);
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    NavBar.StartFlashing(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false);
                    EnableUserInput(15000, false);
                    break;

                // Any interaction value outside 0 to 4 calls RepeatInteraction.
                default:
                    StateManager.RepeatInteraction();
                    break;
                }
        }
        #endregion
    }
}
