/*
 * Runs a listening comprehension question with a spoken story passage, one spoken question and
 * text answer choices. Initialize creates three prompt clips, a passage sequence built from the
 * passage's audio names and a listen-again button. SetUp then builds the replay sequence, lays out
 * the question text, button and options inside a background box and attaches the audio handlers.
 * Play assembles one sequence whose content depends on IsFirstTime and IsNewPassage. User input is
 * locked while the question audio or a replay plays, and the listen-again button replays the
 * passage without its first clip, once.
 */
using System;
using System.Collections.Generic;
using Imagine.Interface.Event;
using System.Linq;
using Imagine.Interface.Sprites;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;

namespace Imagine.Activities.PreAndPlacementTest
{
    class ListeningComprehensionAudioPlayer : TestQuestionPlayer
    {
        private IButtonSprite _listenAgainButton;
        private IAudio _listenToStoryAndAnswerQuestions;
        private IAudio _listenToTheStoryAgain;
        private IAudio _thinkBackToStory;
        private IAudio _questionAudio;
        private AudioSequence _passage;
        private AudioSequence _replaySequence;
        private IText _questionText;

        /// <summary>
        /// Counts listen-again presses; Initialize resets it to zero.
        /// </summary>
        private int _numListenButtonClicks;

        public ListeningComprehensionAudioPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        { }

        public override WaitEvent[] Initialize()
        {
            var inheritedWaitEvents = base.Initialize();

            _listenToStoryAndAnswerQuestions = Factory.AudioFactory.Create(MediaSet, "PT_10", GetAudioTypeByAudioName("PT_10"), Interface.Enum.AudioRequirement.Mandatory);
            _listenToTheStoryAgain = Factory.AudioFactory.Create(MediaSet, "PT_11", GetAudioTypeByAudioName("PT_11"), Interface.Enum.AudioRequirement.Mandatory);
            _thinkBackToStory = Factory.AudioFactory.Create(MediaSet, "PT_46", GetAudioTypeByAudioName("PT_46"), Interface.Enum.AudioRequirement.Mandatory);
            // One clip is created for each audio name of the passage, in the order the names are
            // returned.
            _passage = new AudioSequence(Data.TestPassage.MediaItems.GetAudioNames()
                                                .Select(audioName =>
                                                 {
                                                     return Factory.AudioFactory.Create(MediaSet, audioName, GetAudioTypeByAudioName(audioName), Interface.Enum.AudioRequirement.Mandatory);
                                                 })
                                                .ToArray()
                                        );

            _listenAgainButton = Factory.ButtonFactory.Create(MediaSet, "speaker_button", "speaker_button_hi", "speaker_button_dim");
            QuestionDisposables.Add(_listenAgainButton);

            _numListenButtonClicks = 0;

            return inheritedWaitEvents
                .Concat(new DownloadWaitEvent[] {
                    new DownloadWaitEvent(_listenToStoryAndAnswerQuestions),
                    new DownloadWaitEvent(_listenToTheStoryAgain),
                    new DownloadWaitEvent(_thinkBackToStory),
                    new DownloadWaitEvent(_passage),
                    new DownloadWaitEvent(_listenAgainButton)
                })
                .ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            // Single requires exactly one question audio and throws otherwise. The replay sequence
            // below takes clips 1 to Count-1 of the passage, e.g. clips 1, 2 and 3 of a four-clip
            // passage. It needs at least one clip, since GetRange with a count of -1 throws.
            _questionAudio = QuestionAudios.Single();

            //Create replay sequence, which is essentially a passage minus first audio clip
            _replaySequence = new AudioSequence(_passage.Audios.GetRange(1, _passage.Audios.Count() - 1).ToArray());

            _questionText = Factory.TextFactory.Create(Data.Text);
            _questionText.ZIndex = 2;
            _questionText.FontSize = 32;
            _questionText.SetHighlightColor(HighlightColor);
            _questionText.Enable();
            QuestionDisposables.Add(_questionText);

            _listenAgainButton.ZIndex = 2;
            _listenAgainButton.Enable();
            QuestionDisposables.Add(_listenAgainButton);

            Options = SetUpAnswerTextBoxes(Data.TestQuestionTestOptions.ToList(), 32);

            //Distribute vertical positioning of elements
            new List<ISprite>
            {
                    _questionText,
                    _listenAgainButton,
                    Options[0] //Options[0] because they are all by default positioned at the same exact y-value
            }
                .EvenlyDistribute(new Point(0, 150), new Point(0, 450));

            //Horizontal positioning
            _questionText.Location = new Point(400 - _questionText.Width / 2, _questionText.Location.Y);
            // Centering on x = 400: a button 200 wide gets x = 300, and the y values from the
            // vertical distribution are kept.
            _listenAgainButton.Location = new Point(400 - _listenAgainButton.Width / 2, _listenAgainButton.Location.Y);
            // This is read after the vertical distribution, so every option takes the y that
            // Options[0] got there while being spread between x 20 and 780.
            double currentYPosition = Options[0].Y;
            Options.EvenlyDistribute(new Point(20, currentYPosition), new Point(780, currentYPosition));

            // The background rectangle is sized from the bounds of every option, the text and the
            // button, so it must be built after all the positioning above.
            var box = Factory.RectangleFactory.Create(Options
                                                        .Concat<ISprite>(new ISprite[] { _questionText, _listenAgainButton })
                                                        .BoundingRect(15)
                                                        );
            box.SetColor(BoxBackgoundColor);
            QuestionDisposables.Add(box);


            // Each of these subscriptions is matched by a removal in Dispose.
            _listenAgainButton.Pressed += ListenAgainButtonPressed;
            _questionAudio.Started += QuestionAudioStarted;
            _questionAudio.Stopped += QuestionAudioStopped;
            _listenToTheStoryAgain.Started += ListenToTheStoryAgainStarted;
            _listenToTheStoryAgain.Stopped += ListenToTheStoryAgainStopped;
        }

        private void ListenToTheStoryAgainStopped(object s, AudioEventArgs e)
        {
            _listenAgainButton.Unhighlight();
        }

        private void ListenToTheStoryAgainStarted(object s, AudioEventArgs e)
        {
            // The button is highlighted only while the _listenToTheStoryAgain prompt plays; the
            // Stopped handler clears it.
            _listenAgainButton.Highlight();
        }

        private void QuestionAudioStopped(object s, AudioEventArgs e)
        {
            _questionText.Unhighlight();
            // Input opens only when the question clip ends, so no answer can be picked while it is
            // read aloud; QuestionAudioStarted locks input again on any later play.
            EnableUserInput();
        }

        private void QuestionAudioStarted(object s, AudioEventArgs e)
        {
            _questionText.Highlight();
            DisableUserInput();
        }

        private void ListenAgainButtonPressed(object s, PressEventArgs e)
        {
            _numListenButtonClicks++;

            // The counter starts at 0, so the first press already makes it 1, and the button is
            // disabled and grayed after a single replay.
            if (_numListenButtonClicks >= 1)
            {
                _listenAgainButton.Disable();
                _listenAgainButton.Gray();
            }

            // Replay handlers are attached at press time rather than in SetUp, and Dispose removes
            // them.
            _replaySequence.Started += ReplaySequenceStarted;
            _replaySequence.Stopped += ReplaySequenceStopped;
            AudioManager.Play(_replaySequence);
        }

        private void ReplaySequenceStopped(object s1, AudioSequenceEventArgs e1)
        {
            EnableUserInput();
        }

        private void ReplaySequenceStarted(object s1, AudioSequenceEventArgs e1)
        {
            DisableUserInput();
        }

        public override void Play()
        {
            base.Play();
            var audiosToPlay = new List<IAudio>();

            // Example: the first time with a new passage plays the intro prompt, all passage
            // clips, the question and the listen-again prompt, while a later question on the same
            // passage plays only the think-back prompt and the question.
            if (IsFirstTime)
            {
                audiosToPlay.Add(_listenToStoryAndAnswerQuestions);
            }

            if (IsNewPassage)
            {
                audiosToPlay.AddRange(_passage.Audios);
            }
            else
            {
                audiosToPlay.Add(_thinkBackToStory);
            }

            audiosToPlay.Add(_questionAudio);

            if (IsFirstTime)
            {
                audiosToPlay.Add(_listenToTheStoryAgain);
            }

            // The question clip, not any of the prompts, is registered as the last instruction.
            AudioManager.SetLastInstruction(_questionAudio);
            AudioManager.Play(new AudioSequence(audiosToPlay.ToArray()));
        }

        public override void Dispose()
        {
            _listenAgainButton.Pressed -= ListenAgainButtonPressed;
            _questionAudio.Started -= QuestionAudioStarted;
            _questionAudio.Stopped -= QuestionAudioStopped;
            _listenToTheStoryAgain.Started -= ListenToTheStoryAgainStarted;
            _listenToTheStoryAgain.Stopped -= ListenToTheStoryAgainStopped;
            _replaySequence.Started -= ReplaySequenceStarted;
            _replaySequence.Stopped -= ReplaySequenceStopped;
            base.Dispose();
        }
    }
}
