/*
 * Runs the intro of an admin-only English activity. The cases are keyed by
 * StateManager.Interaction and go in order: load media, show the splash screen with its audio,
 * dispose of the splash and play the intro video, then play the "LetsGo" instruction and enable
 * user input. Any later interaction value repeats the current interaction.
 */
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.CompoundBreakdown
{    
    [ProductFeature(Product.ImagineEnglish)]
    [ActivitySequenceName("CompoundBreakDown")]
    [ActivityVisibility(ReleaseLevel.NonProgressing, ReleaseVisibility.AdminOnly)]
    public class CompoundBreakdown : Activity
    {
        protected const int IntroState = 1;
        IGraphic _splashScreen;
        IVideo _video;
        IAudio _letsGoAudio;
        IAudio _splashAudio;
        /// <summary>
        /// Gives subclasses read access to the intro video.
        /// </summary>
        protected IVideo test_video => _video;
        
        public CompoundBreakdown(ActivityDependencies dependencies) : base(dependencies)
        {
        }
        
        [State(IntroState)]
        public void Intro()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                {
                    // All four media objects are created here so that the later cases can use
                    // them.
                    _video = InitializeVideo("IntroVideo");
                    _letsGoAudio = InitializeAudio("LetsGo", AudioType.Instruction);
                    _splashAudio = InitializeAudio("splashAudio", AudioType.Instruction);
                    _splashScreen = InitializeGraphic("splashscreen");
                    break;
                }
                case 1:
                {
                    _splashScreen.Location = Point.Origin;
                    StateManager.WaitFor(AudioManager.Play(_splashAudio));
                    break;
                }
                case 2:
                {
                    // The splash graphic is disposed of before the video is placed at the same
                    // origin, so the two are never shown together.
                    _splashScreen.Dispose();
                    _video.Location = Point.Origin;
                    StateManager.WaitFor(_video.Play());
                    break;
                }
                case 3:
                {
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
                    // Input is enabled while the instruction is playing, and the help button is
                    // disabled.
                    EnableUserInput(15000,false);
                    NavBar.EnableButton(NavBarButton.HelpMenu, false);
                    NavBar.LegacyShow(false,false);
                    break;
                }
                default:
                {
                    StateManager.RepeatInteraction();
                    break;
                }
            }
        }
    }
}
