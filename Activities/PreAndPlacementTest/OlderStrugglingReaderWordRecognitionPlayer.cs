/*
 * Adds one extra prompt clip to the word recognition question: Initialize queues its download with
 * the base downloads, and SetUp puts the clip at the front of the question audio that the base
 * built.
 */
namespace Imagine.Activities.PreAndPlacementTest
{
    using System.Linq;
    using Imagine.Interface.Event;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Sprites;

    internal class OlderStrugglingReaderWordRecognitionPlayer : WordRecognitionPlayer
    {
        private IAudio _selectTheWordYouHear;

        public OlderStrugglingReaderWordRecognitionPlayer( QuestionPlayerDependencies dependencies ) : base( dependencies ) { }

        public override WaitEvent[] Initialize()
        {
            var baseWaitEvents = base.Initialize();
            _selectTheWordYouHear = Factory.AudioFactory.Create( MediaSet, "PT_50", GetAudioTypeByAudioName( "PT_50" ) );
            
            var moreWaitEvents = new[] { new DownloadWaitEvent( _selectTheWordYouHear ) };

            return baseWaitEvents.Concat( moreWaitEvents ).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();
            // This must run after base.SetUp, which creates QuestionAudio. On the first Play the
            // base then inserts its own clip ahead of this one, giving listen-again, this clip,
            // then the question audios.
            QuestionAudio.Audios.Insert( 0, _selectTheWordYouHear );
        }
    }
}
