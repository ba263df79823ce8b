/*
 * Activity with a single state that plays the video named "animation" at the stage origin.
 * StateManager.Interaction picks the step. Interaction 0 creates the video, 1 positions it and
 * waits on Play, 2 does nothing, 3 calls LetsGo, and any other value repeats the interaction.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Display;
using Imagine.Interface.Enum;

namespace Imagine.Activities.SetTheStageScenes
{
    /// <summary>
    /// Plays an animation on the stage.
    ///  </summary>
    [ActivityVisibility(ReleaseLevel.Test, ReleaseVisibility.Student)]
    [ProductFeature(Product.RoadmapSeasons)]
    public class SetTheStageScenes : Activity
    {
        protected const int OneIsTheLoneliestState = 1;
        private Interface.Sprites.IVideo _stageToPlay;
        
        public SetTheStageScenes(ActivityDependencies dependencies) : base(dependencies)
        {

        }

        /// <summary>
        /// Gives subclasses read access to the loaded video; it is null until interaction 0 has
        /// run.
        /// </summary>
        protected Interface.Sprites.IVideo test_stageToPlay { 
            get { return _stageToPlay; }
        }

        /// <summary>
        /// This is the main state, here we perform the animation
        /// </summary>
        [State(OneIsTheLoneliestState)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _stageToPlay = InitializeVideo("animation", null, true);
                    break;
                case 1:
                    // If InitializeVideo returned null, nothing is played or awaited.
                    if (null != _stageToPlay)
                    {
                        _stageToPlay.Location = new Point(0, 0);
                        StateManager.WaitFor(_stageToPlay.Play());
                    }
                    break;
                    case 3:
                    LetsGo();
                    break;
                case 2:
                break;
                default:
                    // Interaction values other than 0 to 3 repeat instead of moving on.
                    StateManager.RepeatInteraction();
                    break;
            }
         
            
        }

    }
}
