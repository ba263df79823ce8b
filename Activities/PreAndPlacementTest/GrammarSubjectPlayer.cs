using System.Linq;
using Imagine.Interface.Components;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
//Question Template Id: 22105
//Name: Grammar Subject Text

    /// <summary>
    /// This multiple-choice Question type gives an evaluation statement ("yes, because…" or "no, because…") after the student picks the correct response. A Grammar problem is displayed visually along with textual or audio based dialogue (two speakers talking to one another). The problem requires the student to read or listen to the dialogue and assess the correctness of the answer based on what he read or listened to.(Teacher may ask the student to repeat the story before asking if the evaluation sentence is correct)
    /// </summary>
    internal class GrammarSubjectPlayer : GrammarQuestionPlayer
    {
        private IText _passageText;

        private IAudio _passageAudio;
        private AudioSequence _questionAudioWithPassage;

        public GrammarSubjectPlayer(QuestionPlayerDependencies dependencies) : base(dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {
            var baseElements = base.Initialize();

            var audioName = Data.TestPassage.MediaItems.GetAudioNames().Single();
            _passageAudio = Factory.AudioFactory.Create(MediaSet, audioName, GetAudioTypeByAudioName(audioName));

            return baseElements.Concat(new[]
            {
                new DownloadWaitEvent(_passageAudio),
            }).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            _passageText = Factory.TextFactory.Create(Data.TestPassage.Text);
            _passageText.SetHighlightColor(HighlightColor);
            _passageText.FontSize = QuestionText.FontSize;
            _passageText.ZIndex = 2;
            // Places the passage centred under the question with a 15-pixel gap; QuestionText is
            // already placed by base.SetUp.
            _passageText.Location = new Point(
                QuestionText.Location.X + QuestionText.Width / 2 - _passageText.Width / 2,
                QuestionText.Location.Y + QuestionText.Height + 15);

            _passageText.Enable();

            QuestionDisposables.Add(_passageText);

            // A highlight rectangle is built around the passage text, 5 pixels out.
            var bg = Factory.RectangleFactory.Create(new[] {_passageText}.BoundingRect(5));
            bg.SetColor(new Color(255, 255, 128, 204));
            QuestionDisposables.Add(bg);

            // Pushes the options and the white box down by the passage height plus the same
            // 15-pixel gap, so the passage does not overlap them.
            foreach (var option in Options)
            {
                option.Location += new Point(0, _passageText.Height + 15);
            }

            WhiteBox.Location += new Point(0, _passageText.Height + 15);

            // The question and the passage play back to back as a single instruction, so a replay
            // repeats both.
            _questionAudioWithPassage = new AudioSequence(new IAudio[] {QuestionAudio, _passageAudio});

            _passageAudio.Started += PassageAudioStarted;
            _passageAudio.Stopped += PassageAudioStopped;
        }

        private void PassageAudioStopped(object s, AudioEventArgs e)
        {
            EnableUserInput();
            _passageText.Unhighlight();
        }

        /// <summary>
        /// Input is blocked while the passage plays and opened again when it ends, so an answer
        /// cannot be given mid-narration.
        /// </summary>
        private void PassageAudioStarted(object s, AudioEventArgs e)
        {
            DisableUserInput();
            _passageText.Highlight();
        }

        public override void Play()
        {
            base.Play();
            AudioManager.PlayInstruction(_questionAudioWithPassage);
        }

        public override void Dispose()
        {
            _passageAudio.Started -= PassageAudioStarted;
            _passageAudio.Stopped -= PassageAudioStopped;
            base.Dispose();
        }
    }
}
