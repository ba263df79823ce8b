/*
 * Plays a word recognition question in which the question's audios run as one sequence, and the
 * user can answer only after it stops. Initialize gathers the base downloads plus those from the
 * overridable InitializeAudio. SetUp builds the sequence, the option boxes and their backing
 * rectangle, and wires the handlers. Play then starts the sequence as an instruction. On the first
 * play a listen-again clip goes at the front, and the Stopped handler removes it, so later replays
 * of the same sequence leave it out.
 */
namespace Imagine.Activities.PreAndPlacementTest
{
    using System.Collections.Generic;
    using System.Linq;
    using Imagine.Activities.Framework;
    using Imagine.Interface.Event;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;

    internal class WordRecognitionPlayer : TestQuestionPlayer
    {
        public WordRecognitionPlayer( QuestionPlayerDependencies dependencies ) : base( dependencies ) { }

        private IAudio _listenToQuestionAgain;

        protected AudioSequence QuestionAudio;

        public override WaitEvent[] Initialize()
        {
            var baseWaitEvents = base.Initialize();
            var moreWaitEvents = InitializeAudio();
            
            return baseWaitEvents.Concat( moreWaitEvents ).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();
            
            QuestionAudio = new AudioSequence( QuestionAudios.ToArray() );
            // The last audio is taken as the target. Clips that a subclass inserts at the front
            // after this line leave the target unchanged.
            TargetAudioName = QuestionAudio.Audios.Last();
            Options = SetUpAnswerTextBoxes( Data.TestQuestionTestOptions.ToList(), 32 );
            // This centres the row of boxes on y = 300: with 40-pixel-high boxes, y is 280.
            var y = 300 - Options[0].Height / 2;
            Options.EvenlyDistribute( new QuaviTix.Point( 0, y ), new QuaviTix.Point( 800, y ) );

            var rectangle = Factory.RectangleFactory.Create( Options.BoundingRect( 15 ) );
            rectangle.SetColor( BoxBackgoundColor );
            QuestionDisposables.Add( rectangle );

            // The user can answer only once this handler enables input at the end of the sequence.
            QuestionAudio.Stopped += QuestionAudioStopped;

            // The Listen button on the nav bar is highlighted only while the listen-again clip
            // plays.
            _listenToQuestionAgain.Started += ListenToQuestionAgainStarted;
            _listenToQuestionAgain.Stopped += ListenToQuestionAgainStopped;
        }

        public override void Play()
        {
            base.Play();
            if(IsFirstTime)
                QuestionAudio.Audios.Insert( 0, _listenToQuestionAgain );

            AudioManager.PlayInstruction( QuestionAudio, false );
        }

        private void ListenToQuestionAgainStopped( object s, AudioEventArgs e )
        {
            NavBar.Unhighlight( Imagine.Interface.Enum.NavBarButton.Listen );
        }

        private void ListenToQuestionAgainStarted( object s, AudioEventArgs e )
        {
            NavBar.Highlight( Imagine.Interface.Enum.NavBarButton.Listen );
        }

        private void QuestionAudioStopped( object s, AudioSequenceEventArgs e )
        {
            EnableUserInput();
            // Removing the clip after the first run means any later replay plays only the question
            // audios.
            if( QuestionAudio.Audios.Contains( _listenToQuestionAgain ) )
                QuestionAudio.Audios.Remove( _listenToQuestionAgain );
        }

        /// <summary>
        /// Subclasses can override this to load more clips. It also creates the listen-again clip
        /// used by SetUp and Dispose, so an override that skips this base method leaves that field
        /// null.
        /// </summary>
        protected virtual DownloadWaitEvent[] InitializeAudio()
        {
            _listenToQuestionAgain = Factory.AudioFactory.Create( MediaSet, "PT_26", GetAudioTypeByAudioName( "PT_26" ) );
            return new[] { new DownloadWaitEvent(_listenToQuestionAgain) };
        }

        public override void Dispose()
        {
            QuestionAudio.Stopped -= QuestionAudioStopped;
            _listenToQuestionAgain.Started -= ListenToQuestionAgainStarted;
            _listenToQuestionAgain.Stopped -= ListenToQuestionAgainStopped;
            base.Dispose();
        }
    }
}
