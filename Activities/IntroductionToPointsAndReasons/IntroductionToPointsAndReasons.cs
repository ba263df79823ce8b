/*
 * Runs a short drag-and-drop introduction activity as a set of numbered states, where each state
 * method handles the step given by StateManager.Interaction. The introduction state loads and lays
 * out the assets and plays an intro video, then hands off to the non-guided play state. There,
 * dragging the cat or dog picture onto the speech bubble picks an answer, and SelectionHandler
 * routes to the correct or incorrect state. The correct state clears _duringVideo and resumes the
 * introduction at step 4, which plays a second video and a closing instruction. The assets loaded
 * in step 0 are shared by every state, so the introduction must run first.
 */
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Data;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.IntroductionToPointsAndReasons
{
    [ActivityVisibility(ReleaseLevel.Development, ReleaseVisibility.Invisible)]
    [ProductFeature(Product.Scienceworks)]
    public class IntroductionToPointsAndReasons: Activity
    {
        #region Construction

        public IntroductionToPointsAndReasons(ActivityDependencies dependencies) : base(dependencies)
        {
            
        }

        #endregion

        #region Protected Variables

        /// <summary>
        /// State ids used both by the [State] attributes and by the GoToState calls, so each value
        /// must stay unique.
        /// </summary>
        protected const int IntroductionState = 1;
        protected const int NonGuidedPlayState = 2;
        protected const int CorrectAnswerState = 3;
        protected const int IncorrectAnswerState = 4;
        #endregion

        #region Variables

        private IAudio _dragYourAnswerRuthAudio, _noISaidDogsAudio, _thatsRightCatsAudio, _letsGoAudio;
        private IVideo _introVideo, _introPartTwoVideo;
        private IGraphic _backgroundGraphic, _screenshotGraphic,
            _speechBubbleGraphic, _speechBubbleHighGraphic, _catIconGraphic, _catPicGraphic, _dogPicGraphic;
        /// <summary>
        /// True on the first pass through Introduction step 4, which then goes to play.
        /// Correct_State3 sets it false before resuming at step 4, so the closing video runs only
        /// after a correct answer.
        /// </summary>
        private bool _duringVideo = true;

        #endregion

        #region Test Properties

        /// <summary>
        /// Protected accessors that give subclasses read access to the private graphics used in the
        /// drag logic.
        /// </summary>
        protected IGraphic test_speechBubbleGraphic { get { return _speechBubbleGraphic; } }
        protected IGraphic test_dogPicGraphic { get { return _dogPicGraphic; } }
        protected IGraphic test_catPicGraphic { get { return _catPicGraphic; } }

        #endregion

        #region Activity States

        [State(IntroductionState)]
        public void Introduction_State1()
        {
            switch (StateManager.Interaction)
            {
                // Loads every sprite, video and audio that later steps and states use. All of them
                // must exist before step 1 positions them.
                case 0:
                    // Load in audio for this instruction.
                    _dragYourAnswerRuthAudio = InitializeAudio("Drag_Answer", AudioType.Instruction);
                    // Load in intro video
                    _introVideo = InitializeVideo("instruction_vid", null, true);

                    // Load in activity assets
                    _backgroundGraphic = InitializeGraphic("background1");
                    _screenshotGraphic = InitializeGraphic("screenshot");
                    _speechBubbleGraphic = InitializeGraphic("speech_bubble");
                    // The highlight image starts hidden. Step 1 attaches it as the bubble's
                    // HighlightSprite.
                    _speechBubbleHighGraphic = InitializeGraphic("speech_bubble_hi", _speechBubbleGraphic);
                    _speechBubbleHighGraphic.Visible = false;
                    _catIconGraphic = InitializeGraphic("cat_icon");
                    _catPicGraphic = InitializeGraphic("cat_button");
                    _dogPicGraphic = InitializeGraphic("dog_button");
                    break;
                case 1:
                    // Position and adjust sizes of all graphics for this activity.
                    _backgroundGraphic.Location = new Point(0, 0);
                    // Everything is laid out here but kept hidden while the video plays. The
                    // Disposed handlers in step 3 reveal the answer screen.
                    _backgroundGraphic.Visible = false;

                    _screenshotGraphic.Location = Point.Origin;
                    _screenshotGraphic.Resize(800, 600);
                    _screenshotGraphic.Visible = false;

                    _speechBubbleGraphic.HighlightSprite = _speechBubbleHighGraphic;
                    _speechBubbleGraphic.Resize(0.25, true);
                    // The literal 050 is plain decimal 50 in C#, so the bubble sits at (425, 50).
                    _speechBubbleGraphic.Location = new Point(425, 050);
                    _speechBubbleGraphic.Visible = false;

                    _catPicGraphic.Resize(282, 92);
                    _dogPicGraphic.Resize(282, 92);

                    _catIconGraphic.Resize(0.25, true);
                    // Centres each reg point on its sprite after resizing. For the 282 by 92
                    // pictures this gives (141, 46), so the Location values below and the
                    // snap-back points in TextOnPressEnded refer to the picture centres.
                    _catIconGraphic.RegPoint = new Point(_catIconGraphic.Width / 2, _catIconGraphic.Height / 2);
                    _catPicGraphic.RegPoint = new Point(_catPicGraphic.Width / 2, _catPicGraphic.Height / 2);
                    _dogPicGraphic.RegPoint = new Point(_dogPicGraphic.Width / 2, _dogPicGraphic.Height / 2);
                    _catPicGraphic.Location = new Point(196, 523.25);
                    _dogPicGraphic.Location = new Point(606, 523.25);
                    _catPicGraphic.Visible = false;
                    _dogPicGraphic.Visible = false;


                    _introVideo.Location = Point.Origin;
                    break;
                case 2:
                    // play the video and wait for it to stop
                    StateManager.WaitFor(_introVideo.Play());
                    break;
                case 3:
                    // These handlers must be attached before the Dispose call below, which raises
                    // Disposed and makes the dog, cat, bubble and screenshot visible at once.
                    _introVideo.Disposed += (sender, args) =>
                    {
                        _dogPicGraphic.Visible = true;
                    };
                    _introVideo.Disposed += (sender, args) =>
                    {
                        _catPicGraphic.Visible = true;
                    };
                    _introVideo.Disposed += (sender, args) =>
                    {
                        _speechBubbleGraphic.Visible = true;
                    };
                    _introVideo.Disposed += (sender, args) =>
                    {
                        _screenshotGraphic.Visible = true;
                    };

                    // Registers the drag instruction as the last instruction before play begins.
                    AudioManager.SetLastInstruction(_dragYourAnswerRuthAudio);
                    _introVideo.Dispose();
                    _introPartTwoVideo = InitializeVideo("instruction_vid2", null, true);
                    break;
                case 4:
                    // On the first visit this only forwards to play. The rest of the step runs
                    // when Correct_State3 re-enters here with _duringVideo false.
                    if (_duringVideo)
                    {
                        StateManager.GoToState(NonGuidedPlayState);
                        break;
                    }

                    // disable the sprites on the activity screen
                    DisableUserInput();
                    _speechBubbleGraphic.Visible = false;
                    _catPicGraphic.Visible = false;
                    _dogPicGraphic.Visible = false;
                    _screenshotGraphic.Visible = false;
                    _catIconGraphic.Visible = false;
                    _introPartTwoVideo.Location = new Point(0, 0);

                    NavBar.EnableButton(NavBarButton.Replay, false);
                    _letsGoAudio = InitializeAudio("InstructLetsGo", AudioType.Instruction);

                    break;
                case 5:
                    // navBar flash
                    _letsGoAudio.Started += (sender, args) =>
                    {
                        NavBar.StartFlashing(NavBarButton.Replay);
                    };
                    _letsGoAudio.Stopped += (sender, args) =>
                    {
                        NavBar.StopFlashing(NavBarButton.Replay);
                    };
                    // Plays the second intro video, which step 4 created and positioned.
                    StateManager.WaitFor(_introPartTwoVideo.Play());
                    break;
                case 6:
                    NavBar.LegacyShow();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
                    // Reopens input after the closing instruction. The 15000 argument matches the
                    // value used in NonGuidedPlay.
                    EnableUserInput(15000);
                    break;
                // Any step past the last one calls RepeatInteraction.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(NonGuidedPlayState)]
        public void NonGuidedPlay_State2()
        {
            switch (StateManager.Interaction)
            {
                // Enables the two pictures and the bubble, and makes the bubble flash while the
                // drag instruction plays.
                case 0:
                    _catPicGraphic.Enable();
                    _dogPicGraphic.Enable();
                    _speechBubbleGraphic.Enable();

                    _dragYourAnswerRuthAudio.Started += (sender, args) =>
                    {
                        _speechBubbleGraphic.StartFlashing();
                    };
                    _dragYourAnswerRuthAudio.Stopped += (sender, args) =>
                    {
                        _speechBubbleGraphic.StopFlashing();
                    };

                    break;
                case 1:
                    // The same two handlers serve both pictures, and they tell the pictures apart
                    // by the sender.
                    _catPicGraphic.PressEnded += TextOnPressEnded;
                    _catPicGraphic.PressMoved += TextOnPressMoved;
                    _dogPicGraphic.PressEnded += TextOnPressEnded;
                    _dogPicGraphic.PressMoved += TextOnPressMoved;

                    EnableUserInput(15000);
                    
                    
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CorrectAnswerState)]
        public void Correct_State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loads the praise audio, then blocks input so no second drop can start
                    // another transition while it plays.
                    _thatsRightCatsAudio = InitializeAudio("Cat_choice", AudioType.Instruction);
                    DisableUserInput();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_thatsRightCatsAudio));
                    break;
                case 2:
                    // Clearing the flag makes Introduction step 4 run its closing path instead of
                    // looping back to play.
                    _duringVideo = false;
                    // The second argument picks the step to resume at, here 4.
                    StateManager.GoToState(IntroductionState, 4);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(IncorrectAnswerState)]
        public void Incorrect_State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Loads the retry audio and blocks input while it plays.
                    _noISaidDogsAudio = InitializeAudio("Dog_choice", AudioType.Instruction);
                    DisableUserInput();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_noISaidDogsAudio));
                    break;
                case 2:
                    // The second argument is IntroductionState, value 1. In the same form as the
                    // call in Correct_State3, it resumes NonGuidedPlay at step 1, skipping the
                    // enabling in step 0.
                    StateManager.GoToState(NonGuidedPlayState, IntroductionState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Turns on dragging for whichever picture is being pressed. It highlights the bubble while
        /// that picture overlaps it and removes the highlight when it does not.
        /// </summary>
        private void TextOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            var theCollidedGraphic = (IGraphic)sender;

            theCollidedGraphic.Dragging.IsEnabled = true;

            if (theCollidedGraphic.IsCollidingWith(_speechBubbleGraphic))
            {
                _speechBubbleGraphic.Highlight();
            }
            else
            {
                _speechBubbleGraphic.Unhighlight();
            }
        }

        /// <summary>
        /// A drop outside the bubble snaps the picture back to its start, using the cat's x of 196
        /// or otherwise 606, and switches dragging off again. A drop on the bubble counts as an
        /// answer.
        /// </summary>
        private void TextOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var theCollidedGraphic = (IGraphic)sender;
            if (!theCollidedGraphic.IsCollidingWith(_speechBubbleGraphic))
            {
                theCollidedGraphic.Location = theCollidedGraphic == _catPicGraphic ? new Point(196, 523.25) :
                    new Point(606, 523.25);
                theCollidedGraphic.Dragging.IsEnabled = false;
            }
            else
            {
                SelectionHandler(theCollidedGraphic, null, _speechBubbleGraphic);
            }
        }

        /// <summary>
        /// Only the cat is the correct answer. The cat icon is placed at the bubble's location plus
        /// (59, 56), which gives (484, 106) for the bubble at (425, 50), and the dragged picture is
        /// hidden. Any other picture is disabled, put back at its start of (606, 523.25), and sent
        /// to the incorrect state.
        /// </summary>
        private void SelectionHandler(IGraphic theSelectedBox, IText theSelectedText, IGraphic theCollidedGraphic)
        {
            _speechBubbleGraphic.Unhighlight();

            if (theSelectedBox == _catPicGraphic)
            {
                _catIconGraphic.Location = new Point(_speechBubbleGraphic.Location.X + 59, _speechBubbleGraphic.Location.Y + 56);
                theSelectedBox.Visible = false;
                StateManager.GoToState(CorrectAnswerState);
            }
            else
            {
                theSelectedBox.Disable();
                theSelectedBox.Location = new Point(606, 523.25);
                StateManager.GoToState(IncorrectAnswerState);
            }
        }


        #endregion


    }
}
