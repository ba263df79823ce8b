/*
 * Runs the test introduction: an intro video with narration and a map, then one practice question
 * whose result is not recorded. Control passes through timers and audio events. The video's start
 * arms a 2375 ms timer that pauses the video and plays the first narration sequence. The map fades
 * in and out on two of that sequence's clips. The video then resumes, and 1000 ms later the second
 * sequence plays. When it stops, the options, background and check button fade in and the question
 * sequence runs. Only the correct-answer path ends the question.
 */
namespace Imagine.Activities.PreAndPlacementTest
{
    using System.Linq;
    using Imagine.Activities.Framework;
    using QuaviTix;
    using Imagine.Interface.Event;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.WireEntities;
    using Imagine.Interface.Manager;

    internal class PlacementTestIntroduction : TestQuestionPlayer
    {
        /// <summary>
        /// testType is compared in Initialize to choose between two versions of the do-your-best
        /// clip.
        /// </summary>
        public PlacementTestIntroduction( QuestionPlayerDependencies dependencies, TestType testType ) : base( dependencies )
        {
            _testType = testType;
            ShouldRecordResults = false;
        }

        private readonly TestType _testType;
        private IText _pickedText;
        private IText _correctText;
        private PressEventArgs _correctTextEventArgs;

        private IGraphic _islandMap;

        private IVideo _introVideo;

        public override WaitEvent[] Initialize()
        {
            var baseWaitEvents = base.Initialize();

            // The map starts transparent in SetUp and is shown only between the two narration
            // clips handled below.
            _islandMap = Factory.GraphicFactory.Create( MediaSet, "island_map", null, false );
            QuestionDisposables.Add( _islandMap );

            _introVideo = Factory.VideoFactory.Create( AudioManager, MediaSet, "introwraparound" );
            Videos.Add( _introVideo );

            _letsExploreImagineIsland = Factory.AudioFactory.Create( MediaSet, "PT_14", GetAudioTypeByAudioName( "PT_14" ) );
            _answerQuestionsMoveAround = Factory.AudioFactory.Create( MediaSet, "PT_15", GetAudioTypeByAudioName( "PT_15" ) );
            _whereYouAreLookAtMap = Factory.AudioFactory.Create( MediaSet, "PT_16", GetAudioTypeByAudioName( "PT_16" ) );
            _letsGetGoing = Factory.AudioFactory.Create( MediaSet, "PT_17", GetAudioTypeByAudioName( "PT_17" ) );
            // Picks PT_18 when the constructor's test type equals the inherited TestType value,
            // otherwise PT_19. Either way the clip fills the same field and the same slot in the
            // second intro sequence.
            _thisIsATestDoYourBest = _testType == TestType ? Factory.AudioFactory.Create( MediaSet, "PT_18", GetAudioTypeByAudioName( "PT_18" ) )
                                                           : Factory.AudioFactory.Create( MediaSet, "PT_19", GetAudioTypeByAudioName( "PT_19" ) );
            _firstWeAreGoingPractice = Factory.AudioFactory.Create( MediaSet, "PT_20", GetAudioTypeByAudioName( "PT_20" ) );
            _clickOnD = Factory.AudioFactory.Create( MediaSet, "PT_21", GetAudioTypeByAudioName( "PT_21" ) );
            _rightYouClickedD = Factory.AudioFactory.Create( MediaSet, "PT_22", GetAudioTypeByAudioName( "PT_22" ) );
            _goodJobReadyToAnswerQuestions = Factory.AudioFactory.Create( MediaSet, "PT_41", GetAudioTypeByAudioName( "PT_41" ) );
            _noThatsNotRight = Factory.AudioFactory.Create( MediaSet, "PT_23", GetAudioTypeByAudioName( "PT_23" ) );
            _thisIs = Factory.AudioFactory.Create( MediaSet, "PT_47", GetAudioTypeByAudioName( "PT_47" ) );
            _d = Factory.AudioFactory.Create( MediaSet, "PT_letrec_d", GetAudioTypeByAudioName( "PT_letrec_d" ) );
            _clickHereWhenYoureDone = Factory.AudioFactory.Create( MediaSet, "PT_49", GetAudioTypeByAudioName( "PT_49" ) );
            _clickHere = Factory.AudioFactory.Create( MediaSet, "PT_24", GetAudioTypeByAudioName( "PT_24" ) );
            
            // Each media object created above gets a download wait event, so the player waits for
            // all of them along with the base downloads.
            var moreWaitEvents = new[]
                {
                    new DownloadWaitEvent( _islandMap ),
                    new DownloadWaitEvent( _introVideo ),
                    new DownloadWaitEvent( _letsExploreImagineIsland ),
                    new DownloadWaitEvent( _answerQuestionsMoveAround ),
                    new DownloadWaitEvent( _whereYouAreLookAtMap ),
                    new DownloadWaitEvent( _letsGetGoing ),
                    new DownloadWaitEvent( _thisIsATestDoYourBest ),
                    new DownloadWaitEvent( _firstWeAreGoingPractice ),
                    new DownloadWaitEvent( _clickOnD ),
                    new DownloadWaitEvent( _rightYouClickedD ),
                    new DownloadWaitEvent( _goodJobReadyToAnswerQuestions ),
                    new DownloadWaitEvent( _noThatsNotRight ),
                    new DownloadWaitEvent( _thisIs ),
                    new DownloadWaitEvent( _d ),
                    new DownloadWaitEvent( _clickHereWhenYoureDone ),
                    new DownloadWaitEvent( _clickHere )
                };
           
            return baseWaitEvents.Concat( moreWaitEvents ).ToArray();
        }

        /// <summary>
        /// These sequences are built in SetUp from the clips created in Initialize, so Initialize
        /// must run first.
        /// </summary>
        private AudioSequence _introAudioSequenceA;
        private AudioSequence _introAudioSequenceB;
        private AudioSequence _questionAudioSequence;
        private AudioSequence _correctQuestionFeedbackAudioSequence;
        private AudioSequence _incorrectQuestionFeedbackAudioSequence;

        private IAudio _letsExploreImagineIsland;
        private IAudio _answerQuestionsMoveAround;
        private IAudio _whereYouAreLookAtMap;
        private IAudio _letsGetGoing;
        private IAudio _thisIsATestDoYourBest;
        private IAudio _firstWeAreGoingPractice;
        private IAudio _clickOnD;
        private IAudio _rightYouClickedD;
        private IAudio _goodJobReadyToAnswerQuestions;
        private IAudio _noThatsNotRight;
        private IAudio _thisIs;
        private IAudio _d;
        private IAudio _clickHereWhenYoureDone;
        private IAudio _clickHere;

        private IRectangleSprite _whiteBackgroundBox;

        /// <summary>
        /// These timers drive the handoff between the intro video and the narration. Both are
        /// created in SetUp and disposed in Dispose.
        /// </summary>
        private Imagine.Interface.Framework.IActivityTimer _videoResumeTimer;
        private Imagine.Interface.Framework.IActivityTimer _videoStartedTimer;

        public override void SetUp()
        {
            base.SetUp();

            // The check button stays invisible while the intro plays and fades in only after the
            // second intro sequence stops.
            CheckButton.Opacity = 0;

            _introAudioSequenceA = new AudioSequence( new[] { _letsExploreImagineIsland, _answerQuestionsMoveAround, _whereYouAreLookAtMap } );
            _introAudioSequenceB = new AudioSequence( new[] { _letsGetGoing, _thisIsATestDoYourBest } );
            _questionAudioSequence = new AudioSequence( new[] { _firstWeAreGoingPractice, _clickOnD, _clickHereWhenYoureDone } );
            _correctQuestionFeedbackAudioSequence = new AudioSequence( new[] { _rightYouClickedD, _goodJobReadyToAnswerQuestions } );
            // The incorrect feedback ends with the click-here clip. Input is re-enabled when that
            // sequence stops, which lets the user try again.
            _incorrectQuestionFeedbackAudioSequence = new AudioSequence( new[] { _noThatsNotRight, _thisIs, _d, _clickHere } );
            
            _introVideo.Location = new Point();
            Options = SetUpAnswerTextBoxes( Data.TestQuestionTestOptions.ToList(), 95 );
            // This centres the options on y = 336: with 50-pixel-high boxes, y becomes 311. The
            // options are then spread evenly between x = 0 and x = 800.
            var y = 336 - Options[0].Height / 2;
            Options.EvenlyDistribute( new Point( 0, y ), new Point( 800, y ) );
            // The options start transparent and fade in only after the second intro sequence
            // stops.
            Options.ForEach( opt => opt.Opacity = 0 );

            // The white box is sized from the options' bounding rectangle padded by 15, so it must
            // be created after the options are laid out.
            _whiteBackgroundBox = Factory.RectangleFactory.Create( Options.BoundingRect( 15 ) );
            _whiteBackgroundBox.SetColor( BoxBackgoundColor );
            _whiteBackgroundBox.Opacity = 0;
            _whiteBackgroundBox.ZIndex = 1;
            QuestionDisposables.Add( _whiteBackgroundBox );

            // The background, map and white box share ZIndex 1 and start hidden, so only the video
            // shows at first.
            Background.Opacity = 0;
            Background.ZIndex = 1;
            _islandMap.Location = new Point();
            _islandMap.Opacity = 0;
            _islandMap.ZIndex = 1;

            // 2375 ms after the video starts, the video pauses and the first narration sequence
            // plays. The second timer allows 1000 ms of resumed video before the second sequence.
            _videoStartedTimer = Factory.ActivityTimerFactory.Create( 2375, VideoStartedTimerElapsed );
            _videoResumeTimer = Factory.ActivityTimerFactory.Create( 1000, VideoResumeTimerElapsed );

            _introVideo.Started += IntroVideoStarted;
            _answerQuestionsMoveAround.Stopped += AnswerQuestionsMoveAroundStopped;
            _whereYouAreLookAtMap.Stopped += WhereYouAreLookAtMapStopped;
            _introAudioSequenceB.Stopped += IntroAudioSequenceBStopped;
            _questionAudioSequence.Stopped += QuestionAudioSequenceStopped;
            // The check button flashes from the start of the last question clip until the whole
            // question sequence stops.
            _clickHereWhenYoureDone.Started += ClickHereWhenYoureDoneStarted;

        }

        private void ClickHereWhenYoureDoneStarted( object s, AudioEventArgs e )
        {
            CheckButton.StartFlashing();
        }

        private void QuestionAudioSequenceStopped( object s, AudioSequenceEventArgs e )
        {
            CheckButton.StopFlashing();
            EnableUserInput();
        }

        private void IntroAudioSequenceBStopped( object s, AudioSequenceEventArgs e )
        {
            Options.ForEach( opt => opt.FadeIn( 250 ) );
            // This fades the box to its colour's alpha rather than to full opacity; an alpha of
            // 204 gives 0.8.
            _whiteBackgroundBox.FadeTo( 250, BoxBackgoundColor.A / 255f );
            Background.FadeIn( 250 );
            CheckButton.FadeIn( 250 );
            // Subtracting the button's relative centre puts its centre, not its corner, at (400,
            // 550).
            CheckButton.Location = new Point( 400, 550 ) - CheckButton.ScreenRect.RelativeCenter;
            // This drops the video below the ZIndex 1 elements so the question screen covers it.
            _introVideo.ZIndex = 0;
            AudioManager.Play( _questionAudioSequence );
        }

        private void WhereYouAreLookAtMapStopped( object s, AudioEventArgs e )
        {
            _islandMap.FadeOut( 250 );
            // This resumes the video that the start timer paused. The resume timer then delays the
            // second sequence by a second.
            _introVideo.Resume();
            _videoResumeTimer.Start( );
        }

        private void AnswerQuestionsMoveAroundStopped( object s, AudioEventArgs e )
        {
            _islandMap.FadeIn( 250 );
        }

        private void IntroVideoStarted( object s, System.EventArgs e )
        {
            _videoStartedTimer.Start();
        }

        private void VideoResumeTimerElapsed( object s, Imagine.Interface.Event.ActivityTimerEventArgs e )
        {
            AudioManager.Play( _introAudioSequenceB );
        }

        private void VideoStartedTimerElapsed( object s, Imagine.Interface.Event.ActivityTimerEventArgs e )
        {
            AudioManager.Play( _introAudioSequenceA );
            // Pausing right after starting the first sequence holds the video still while the
            // narration plays.
            _introVideo.Pause();
        }
        
        public override void Play()
        {
            base.Play();
            _introVideo.Play();
            AudioManager.SetLastInstruction( _clickOnD );
        }

        protected override void CheckButtonPressed( object s, PressEventArgs e )
        {
            // Input stays disabled through the feedback. It comes back only through the incorrect
            // path's Stopped handler; the correct path ends the question instead.
            DisableCheckButton();
            DisableUserInput();

            // Single throws unless exactly one option is highlighted. The picked option's Correct
            // var decides which branch runs.
            _pickedText = Options.Cast<IText>().Single( opt => opt.IsHighlighted );
            var correct = (bool) _pickedText.Vars["Correct"];

            if( correct )
            {
                // The handler is attached here on each correct press rather than in SetUp. Its
                // Stopped event ends the question through QuestionAnswered.
                _correctQuestionFeedbackAudioSequence.Stopped += CorrectQuestionFeedbackStopped;
                AudioManager.Play( _correctQuestionFeedbackAudioSequence );
                return;
            }

            if( _pickedText.IsHighlighted )
                _pickedText.Unhighlight();

            FlashCorrectAndDisableWrong();
            // Single throws unless exactly one option has Correct set to true.
            _correctText = Options.Cast<IText>().Single( opt => (bool) opt.Vars["Correct"] );
            // The original press arguments are kept so CorrectTextPressed can replay the check
            // press with them.
            _correctTextEventArgs = e;
            _correctText.Pressed -= SingleSelectionAnswerPressed;
            // After a wrong answer, pressing the correct option stops acting as a normal selection
            // and submits the answer directly.
            _correctText.Pressed += CorrectTextPressed;

            _incorrectQuestionFeedbackAudioSequence.Stopped += IncorrectFeedbackAudioSequenceStopped;
            AudioManager.Play( _incorrectQuestionFeedbackAudioSequence );
        }
        
        /// <summary>
        /// Highlights the correct option and re-runs the check press. With the wrong pick
        /// unhighlighted, Single finds only this option, so the correct branch runs and the
        /// question ends after the correct feedback.
        /// </summary>
        private void CorrectTextPressed( object s1, PressEventArgs e1 )
        {
            if( _correctText.IsFlashing) _correctText.StopFlashing();
            _correctText.Highlight();
            CheckButtonPressed( CheckButton, _correctTextEventArgs );
        }

        private void CorrectQuestionFeedbackStopped( object s1, AudioSequenceEventArgs e1 )
        {
            QuestionAnswered( new ISprite[]{ _pickedText } );
        }

        private void IncorrectFeedbackAudioSequenceStopped( object s2, AudioSequenceEventArgs e2 )
        {
            EnableUserInput();
        }
        
        public override void Dispose()
        {
            // The timers are created in SetUp, so they can be null if Dispose runs without SetUp;
            // the null checks cover that case.
            if(_videoStartedTimer!=null) _videoStartedTimer.Dispose();
            if(_videoResumeTimer!=null) _videoResumeTimer.Dispose();
            base.Dispose();
        }

    }
}
