/*
 * Runs a test question whose prompt is an audio sequence. SetUp lays the answer boxes out in a row
 * on a shaded frame and puts the question text above them. It also hooks the end of the audio to
 * EnableUserInput. Play starts the sequence on the instruction channel, so input is switched on
 * once the prompt has finished. Dispose unhooks the handler before the base class cleans up, so
 * SetUp must have run first.
 */
using System.Linq;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Factory;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;
using System.Xml.Linq;
using Imagine.Interface.Media;
using Imagine.Interface.Event;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Activities.Framework;
using Imagine.Interface.Session;

namespace Imagine.Activities.PreAndPlacementTest
{
    class AcademicVocabularyAudioPlayer : TestQuestionPlayer
    {
        private AudioSequence _questionAudio;

        private IText _questionText;

        public AcademicVocabularyAudioPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
        }

        public override void SetUp()
        {
            base.SetUp();

            _questionAudio = new AudioSequence(QuestionAudios.ToArray());
            Options = SetUpAnswerTextBoxes(Data.TestQuestionTestOptions.ToList(), 32);
            // Half the first box's height, used so the row is centred on y 300; a 40-high box
            // starts at y 280.
            var height = Options[0].Height / 2;
            
            Options.EvenlyDistribute(begin: new Point(0, 300 - height),
                end: new Point(800, 300 - height));

            // Built only after EvenlyDistribute so the rectangle matches where the options now
            // sit.
            var containingFrame = Factory.RectangleFactory.Create(Options.BoundingRect(15));
            containingFrame.SetColor(BoxBackgoundColor);
            QuestionDisposables.Add(containingFrame);

            _questionText = Factory.TextFactory.Create(Data.Text);
            _questionText.Width = 700;
            _questionText.ZIndex = 2;
            _questionText.FontSize = 24;
            // The text lines up with the frame's left edge and is centred on y 200, above the
            // options.
            _questionText.Location = new Point(containingFrame.X, 200 - _questionText.Height / 2);
            QuestionDisposables.Add(_questionText); 

            _questionAudio.Stopped += QuestionAudioStopped;
        }


        private void QuestionAudioStopped(object s, AudioSequenceEventArgs e)
        {
            EnableUserInput();
        }

        public override void Play()
        {
            base.Play();

            AudioManager.PlayInstruction(_questionAudio);
        }

        public override void Dispose()
        {
            _questionAudio.Stopped -= QuestionAudioStopped;

            base.Dispose();
        }
    }
}
