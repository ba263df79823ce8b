/*
 * Runs a listening question with picture answers: a spoken sentence plays and the student picks
 * one of several framed images. Initialize creates the prompts and, for each answer option, a
 * frame, a highlight frame and the option's first graphic, all awaited as downloads. SetUp nests
 * each picture and highlight in its frame, lays the frames out in a row and hooks the audio
 * events. After each playthrough of the sentence, input is enabled and a timer plays it again. On
 * the first time, prompts are wrapped around the sentence and each is removed once it finishes.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Event;
using System.Linq;
using Imagine.Interface.Sprites;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;

namespace Imagine.Activities.PreAndPlacementTest
{
    class ListeningComprehensionGraphicPlayer : TestQuestionPlayer
    {
        private IAudio _listenCarefullyToTheSentence;
        private IAudio _clickTheRightAnswer;
        private IAudio _clickHereToListenToSentenceAgain;
        private AudioSequence _questionAudio;
        private List<IGraphic> _answerFrameHighlights;
        private List<IGraphic> _answerFrames;

        private List<IGraphic> _answers;

        /// <summary>
        /// Started when the sentence ends; when it elapses, the sentence plays again.
        /// </summary>
        private IActivityTimer _optionGapTimer;

        public ListeningComprehensionGraphicPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        { }

        public override WaitEvent[] Initialize()
        {
            var inheritedWaitEvents = base.Initialize();


            _listenCarefullyToTheSentence = Factory.AudioFactory.Create(MediaSet, "PT_8", GetAudioTypeByAudioName("PT_8"), Interface.Enum.AudioRequirement.Mandatory);
            _clickHereToListenToSentenceAgain = Factory.AudioFactory.Create(MediaSet, "PT_9", GetAudioTypeByAudioName("PT_9"), Interface.Enum.AudioRequirement.Mandatory);
            _clickTheRightAnswer = Factory.AudioFactory.Create(MediaSet, "PT_33", GetAudioTypeByAudioName("PT_33"), Interface.Enum.AudioRequirement.Mandatory);
            _answers = new List<IGraphic>();
            _answerFrames = new List<IGraphic>();
            _answerFrameHighlights = new List<IGraphic>();

            var imageDownloads = new List<WaitEvent>();
            // The three lists are filled in step, so index i in each of them belongs to option i.
            for (int i = 0; i < Data.TestQuestionTestOptions.Count; i++)
            {
                var frame = Factory.GraphicFactory.Create(MediaSet, "image_icon_frame");
                _answerFrames.Add(frame);
                QuestionDisposables.Add(frame);
                imageDownloads.Add(new DownloadWaitEvent(frame));

                var highlight = Factory.GraphicFactory.Create(MediaSet, "image_icon_frame_hi");
                _answerFrameHighlights.Add(highlight);
                QuestionDisposables.Add(highlight);
                imageDownloads.Add(new DownloadWaitEvent(highlight));

                // Each option contributes the first graphic name in its media items; an option
                // without one makes First throw.
                var answer = Factory.GraphicFactory.Create(MediaSet, Data.TestQuestionTestOptions.ToList()[i].MediaItems.GetGraphicNames().First());
                _answers.Add(answer);
                QuestionDisposables.Add(answer);
                imageDownloads.Add(new DownloadWaitEvent(answer));
            }

            return inheritedWaitEvents
                .Concat(new DownloadWaitEvent[] {
                    new DownloadWaitEvent(_listenCarefullyToTheSentence),
                    new DownloadWaitEvent(_clickTheRightAnswer),
                    new DownloadWaitEvent(_clickHereToListenToSentenceAgain)
                })
                .Concat(imageDownloads)
                .ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            // Play and the prompt handlers edit this sequence's Audios list in place, so it starts
            // out holding just the question clips.
            _questionAudio = new AudioSequence(QuestionAudios.ToArray());
            
            //Set up answer locations
            for (int i = 0; i < _answers.Count; i++)
            {
                var answer = _answers[i];
                var frame = _answerFrames[i];
                var highlight = _answerFrameHighlights[i];

                answer.ChangeParentTo(frame);
                frame.Enable();
                answer.ZIndex = 2;
                // The answer is resized before GetIconPointInFrame computes its location, so
                // placement uses the 150 by 150 size.
                answer.Resize(150, 150, true, true);
                answer.Location = GetIconPointInFrame(frame, answer);

                highlight.ChangeParentTo(frame);
                frame.HighlightSprite = highlight;
            }

            // Options are built over the frames, not over the bare pictures.
            Options = SetUpAnswerGraphics(Data.TestQuestionTestOptions.ToList(), _answerFrames);

            //Distribute the options evenly
            _answerFrames.EvenlyDistribute(new Point(20, 200), new Point(780, 200));

            _answerFrames.ForEach(frame =>
            {
                frame.HighlightSprite.Location = new Point(-7, -8); //for some reason jsfl adjusts the options before sending them so the highlights are offset
            });
            // A single gap timer of 1000; its handler plays _questionAudio again.
            _optionGapTimer = Factory.ActivityTimerFactory.Create(1000, OptionGapTimerElapsed, false);
            QuestionDisposables.Add(_optionGapTimer);

            _questionAudio.Stopped += QuestionAudioStopped;
            _listenCarefullyToTheSentence.Stopped += ListenCarefullyToTheSentenceStopped;
            _clickHereToListenToSentenceAgain.Started += ClickHereToListenToSentenceAgainStarted;
            _clickHereToListenToSentenceAgain.Stopped += ClickHereToListenToSentenceAgainStopped;
        }

        private void OptionGapTimerElapsed(object s, ActivityTimerEventArgs e)
        {
            AudioManager.Play(_questionAudio);
        }

        private void QuestionAudioStopped(object s, AudioSequenceEventArgs e)
        {
            EnableUserInput();
            // Every end of the sentence enables input and restarts the gap timer, whose handler
            // plays the sentence again, so the sentence keeps cycling with a pause between plays.
            _optionGapTimer.Start();
        }

        private void ClickHereToListenToSentenceAgainStopped(object s, AudioEventArgs e)
        {
            // Drops the trailing prompt after it has played once. Example: the first time the list
            // is [L, Q1, Q2, C]; after L stops it becomes [Q1, Q2, C], and after C stops [Q1, Q2],
            // which later replays use.
            _questionAudio.Audios.RemoveAt(_questionAudio.Audios.Count - 1);
            NavBar.Unhighlight(Interface.Enum.NavBarButton.Stop);
        }

        private void ClickHereToListenToSentenceAgainStarted(object s, AudioEventArgs e)
        {
            // The nav bar's Stop button stays highlighted while this prompt plays and is cleared
            // when it stops.
            NavBar.Highlight(Interface.Enum.NavBarButton.Stop);
        }

        /// <summary>
        /// Relies on the prompt still sitting at index 0, where Play inserted it.
        /// </summary>
        private void ListenCarefullyToTheSentenceStopped(object s, AudioEventArgs e)
        {
            //Remove the "listen carefully to the sentence" audio
            _questionAudio.Audios.RemoveAt(0);
        }

        public override void Play()
        {
            base.Play();

            // Prompts are added only the first time, and the removal handlers depend on them being
            // first and last.
            if (IsFirstTime)
            {
                _questionAudio.Audios.Insert(0, _listenCarefullyToTheSentence);
                _questionAudio.Audios.Add(_clickHereToListenToSentenceAgain);
            }

            // _clickTheRightAnswer is registered as the last instruction even though it is not
            // part of the sequence played here.
            AudioManager.SetLastInstruction(_clickTheRightAnswer);
            AudioManager.Play(_questionAudio);
        }

        public override void Dispose()
        {
            _questionAudio.Stopped -= QuestionAudioStopped;
            _listenCarefullyToTheSentence.Stopped -= ListenCarefullyToTheSentenceStopped;
            _clickHereToListenToSentenceAgain.Started -= ClickHereToListenToSentenceAgainStarted;
            _clickHereToListenToSentenceAgain.Stopped -= ClickHereToListenToSentenceAgainStopped;
            base.Dispose();
        }
    }
}
