/*
 * Plays the reward tutorial video as a two-state activity. The constructor starts an asynchronous
 * media set lookup, and a continuation stores the result only if the lookup completes
 * successfully. State 1 polls until the media set is present and rethrows the lookup's exception
 * if it faulted. State 2 creates and downloads the video, sizes it to the full 800 by 600 screen,
 * plays it and then calls LetsGo.
 */
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;


namespace Imagine.Activities.RewardSystemVideo
{
    [ActivityVisibility(ReleaseLevel.Production, ReleaseVisibility.All)]
    public class RewardSystemVideo : Activity
    {
        private readonly IVideoFactory _videoFactory;
        private IMediaSet mediaSet;
        private readonly QuaviTix.Tasks.Task<IMediaSet> _mediaSetLookup;
        private IVideo _video;


        public RewardSystemVideo(ActivityDependencies dependencies, IMediaSetFactory mediaSetFactory, IVideoFactory videoFactory) : base(dependencies)
        {
            _mediaSetLookup = mediaSetFactory.LookupMedia("RewardScreen");
            // If the lookup faults or is cancelled, mediaSet stays null, and state 1 checks the
            // task itself.
            _mediaSetLookup.ContinueWith(SetMediaSet, QuaviTix.Tasks.TaskContinuationOptions.OnlyOnRanToCompletion);
            _videoFactory = videoFactory;
        }
       

        private void SetMediaSet(QuaviTix.Tasks.Task<IMediaSet> obj)
        {
            mediaSet = obj.Result;
           
        }

        /// <summary>
        /// Polls until mediaSet arrives; a failed lookup is thrown, so the state manager shows it
        /// as an error.
        /// </summary>
        [State(1)]
        public void WaitForMediaSet()
        {

            switch (StateManager.Interaction)
            {
                default:
                    // Success is tested first, so a stored media set always advances to state 2.
                    if(mediaSet!=null)
                        StateManager.GoToState(2);
                    else if(_mediaSetLookup.IsFaulted)
                        throw _mediaSetLookup.Exception;
                    else
                        StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(2)]
        public void PlayVideo()
        {
            switch(StateManager.Interaction)
            {
                case 0:
                    // The cases follow StateManager.Interaction, and each waits on its task before
                    // the next case runs.
                    _video = _videoFactory.Create(AudioManager, mediaSet, "RewardSystemTutorial");

                    StateManager.WaitFor(_video.Download());
                    break;
                case 1:

                    _video.Resize(800, 600);
                    _video.Location = QuaviTix.Point.Origin;

                    StateManager.WaitFor(_video.Play());
                    break;

                case 2:
                    // This runs once playback has finished, ending the activity.
                    LetsGo();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;


            }

        }
    }
}
