/*
 * Plays a closing video followed by a closing audio clip, then reports the question as answered.
 * Play starts the video, the video's Finished event plays the clip, and the clip's Stopped event
 * calls FireAnswered. SetUp must therefore wire both handlers before Play runs.
 */
namespace Imagine.Activities.PreAndPlacementTest
{
    using System;
    using System.Linq;
    using Imagine.Interface.Event;
    using Imagine.Interface.Sprites;

    internal class PlacementTestFinale : TestQuestionPlayer
    {
        public PlacementTestFinale( QuestionPlayerDependencies dependencies ) : base( dependencies )
        {
            ShouldRecordResults = false;
        }

        private IVideo _finaleVideo;
        private IAudio _youveFinishedTheTestLetsGo;

        public override WaitEvent[] Initialize()
        {
            var baseWaitEvents = base.Initialize();
            _youveFinishedTheTestLetsGo = Factory.AudioFactory.Create( MediaSet, "PT_39", GetAudioTypeByAudioName( "PT_39" ) );
            // The video name comes from the location manager's current location rather than a
            // fixed name. Adding it to Videos places it alongside any videos the base player
            // handles.
            _finaleVideo = Factory.VideoFactory.Create( AudioManager, MediaSet, LocationManager.CurrentLocationVideoName );
            Videos.Add( _finaleVideo );

            var moreWaitEvents = new[] { new DownloadWaitEvent( _finaleVideo ),
                                         new DownloadWaitEvent( _youveFinishedTheTestLetsGo ) };

            return baseWaitEvents.Concat( moreWaitEvents ).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            // The button is hidden because this screen advances on its own through FireAnswered,
            // not through a check press.
            CheckButton.Visible = false;
            _finaleVideo.Location = new QuaviTix.Point();
            _finaleVideo.ZIndex = 2;
            // The video sits at the origin with ZIndex 2. Its end is the only trigger for the
            // closing clip.
            _finaleVideo.Finished += OnFinaleVideoOnFinished;
            _youveFinishedTheTestLetsGo.Stopped += OnYouveFinishedTheTestLetsGoOnStopped;
        }

        private void OnYouveFinishedTheTestLetsGoOnStopped( object s, AudioEventArgs e )
        {
            FireAnswered( this, new EventArgs() );
        }

        private void OnFinaleVideoOnFinished( object s, EventArgs e )
        {
            AudioManager.Play( _youveFinishedTheTestLetsGo );
        }

        public override void Play()
        {
            base.Play();
            _finaleVideo.Play();
        }

        public override void Dispose()
        {
            // Both handlers are detached before base disposal, so this player's callbacks stop
            // running on any later events from these media.
            _finaleVideo.Finished -= OnFinaleVideoOnFinished;
            _youveFinishedTheTestLetsGo.Stopped -= OnYouveFinishedTheTestLetsGoOnStopped;
            base.Dispose();
        }
    }
}
