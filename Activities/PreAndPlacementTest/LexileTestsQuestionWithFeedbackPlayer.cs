/*
 * Runs a practice question on top of the Lexile question player, so results are not recorded and
 * IsRealQuestion reports false. Initialize loads three numbered instruction clips, a feedback pair
 * and two mark graphics, and adds their downloads to the base wait events. SetUp must follow
 * Initialize, because it wires those objects into the question. Play runs only the instructions
 * and starts the base question flow once they stop. Pressing Check plays the feedback, shows the
 * correct mark and moves the incorrect mark onto a wrong choice. Answered fires only when the
 * feedback sequence stops.
 */
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System.Linq;

namespace Imagine.Activities.PreAndPlacementTest
{
    class LexileTestsQuestionWithFeedbackPlayer : LexileTestsQuestionPlayer
    {
        private const string INSTRUCTION_AUDIO = "LT_practiceInstruct";
        private const string CORRECT_ANSWER_IS_AUDIO = "LT_practiceFeedback";
        private const string CORRECT_ANSWER_AUDIO = "LT_sampleWord";
        private const string CORRECT_MARK = "LT_correctMark";
        private const string INCORRECT_MARK = "LT_incorrectMark";
        /// <summary>
        /// Holds a passage, then a stem with a blank, then four answer words; no code in this class
        /// reads it.
        /// </summary>
        public static readonly string[] SAMPLE_QUESTION = new[] { "She looked everywhere. She found a broken kite. She found her favorite books. But she still couldn't find her paint brushes.",
                                                                  "She thought they must be ________.",
                                                                  "lost",
                                                                  "flying",
                                                                  "pretty",
                                                                  "new"
                                                                  };
        /// <summary>
        /// Placed on the correct option's radio in SetUp and kept hidden until Check is pressed.
        /// </summary>
        private IGraphic _correctMark;
        /// <summary>
        /// Repositioned only when the selected option is not the correct one.
        /// </summary>
        private IGraphic _incorrectMark;

        private AudioSequence _instructionAudios;
        private AudioSequence _feedbackAudios;


        public LexileTestsQuestionWithFeedbackPlayer(
            QuestionPlayerDependencies dependencies,
            IVerticalScrollPaneFactory scrollPaneFactory)
            : base(dependencies, scrollPaneFactory)
        {
            // Answers to this practice item are not recorded.
            ShouldRecordResults = false;
        }

        protected override bool IsRealQuestion
        {
            get { return false; }
        }

        public override WaitEvent[] Initialize()
        {
            var inheritedWaitEvents = base.Initialize();

            // The three instruction clips are named by appending 1, 2 and 3 to the shared prefix,
            // and they play in that order as one sequence.
            IAudio instruction1 = Factory.AudioFactory.Create(MediaSet, INSTRUCTION_AUDIO + "1", AudioType.Voice, Interface.Enum.AudioRequirement.Mandatory);
            IAudio instruction2 = Factory.AudioFactory.Create(MediaSet, INSTRUCTION_AUDIO + "2", AudioType.Voice, Interface.Enum.AudioRequirement.Mandatory);
            IAudio instruction3 = Factory.AudioFactory.Create(MediaSet, INSTRUCTION_AUDIO + "3", AudioType.Voice, Interface.Enum.AudioRequirement.Mandatory);
            IAudio feedback = Factory.AudioFactory.Create(MediaSet, CORRECT_ANSWER_IS_AUDIO, AudioType.Voice, Interface.Enum.AudioRequirement.Mandatory);
            IAudio sampleWord = Factory.AudioFactory.Create(MediaSet, CORRECT_ANSWER_AUDIO, AudioType.Voice, Interface.Enum.AudioRequirement.Mandatory);
            _instructionAudios = new AudioSequence(instruction1, instruction2, instruction3);
            _feedbackAudios = new AudioSequence(feedback, sampleWord);
            
            _correctMark = Factory.GraphicFactory.Create(MediaSet, CORRECT_MARK);
            _incorrectMark = Factory.GraphicFactory.Create(MediaSet, INCORRECT_MARK);


            // The inherited wait events come first, so the base downloads and these four are
            // awaited together.
            return inheritedWaitEvents
                .Concat(new DownloadWaitEvent[] { 
                    new DownloadWaitEvent(_instructionAudios),
                    new DownloadWaitEvent(_feedbackAudios),
                    new DownloadWaitEvent(_correctMark),
                    new DownloadWaitEvent(_incorrectMark)
                })
                .ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();
            
            // When the instructions stop, OnInstructionStopped hands over to base.Play; Dispose
            // removes this subscription again.
            _instructionAudios.Stopped += OnInstructionStopped;
            // Registering the clips lets the question's disposal release them along with the other
            // question resources.
            QuestionDisposables.AddRange(_instructionAudios.Audios.ToArray());

            _feedbackAudios.Stopped += OnFeedbackStopped;
            QuestionDisposables.AddRange(_feedbackAudios.Audios.ToArray());

            //Set up correct mark - same position as radio of correct selection
            _correctMark.ChangeParentTo(CorrectOption);
            _correctMark.Location = GetRadioFromOption(CorrectOption).Location;
            // Stays hidden until CheckButtonPressed turns it on.
            _correctMark.Visible = false;
            QuestionDisposables.Add(_correctMark);
            QuestionDisposables.Add(_incorrectMark);
        }

        public override void Play()
        {
            // Only the instructions play here; base.Play waits for OnInstructionStopped, so the
            // question does not start under the instruction audio.
            AudioManager.Play(_instructionAudios, false);
        }

        protected override void CheckButtonPressed(object sender, Interface.Manager.PressEventArgs args)
        {
            AudioManager.Play(_feedbackAudios, false);
            //Turn on correct mark
            _correctMark.Visible = true;

            //Disable
            DisableCheckButton();

            //Show incorrect mark if necessary
            if (ReferenceEquals(SelectedOption, CorrectOption) == false)
            {
                // Reparenting to the selected option and copying its radio's location puts the
                // mark over the wrong choice; a correct pick leaves the mark where it was.
                _incorrectMark.ChangeParentTo(SelectedOption, false);
                _incorrectMark.Location = GetRadioFromOption(SelectedOption).Location;
            }
            // The correct option is then pressed in code, so the selection ends on the right
            // answer.
            SimulateOptionPress(CorrectOption);
        }

        public override void Dispose()
        {
            // Handlers are detached before base.Dispose so the sequences no longer call back into
            // this player.
            _instructionAudios.Stopped -= OnInstructionStopped;
            _feedbackAudios.Stopped -= OnFeedbackStopped;
            base.Dispose();
        }

        private void OnInstructionStopped(object sender, AudioSequenceEventArgs e)
        {
            base.Play();
        }

        private void OnFeedbackStopped(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            // Answered is raised only after the feedback sequence finishes, so moving on waits for
            // the spoken correct answer.
            FireAnswered(this, new System.EventArgs());
        }
    }
}
