/*
 * Runs a guided lesson as a chain of numbered states: the pupil presses books and media on a shelf
 * scene to watch their animations, then sorts two shelves in a two-round quiz. Each state method
 * switches on StateManager.Interaction and runs one step per call, waits on audio or video through
 * StateManager.WaitFor, and falls into RepeatInteraction once its steps run out. State 1 builds
 * the shared graphics and wires each item's Pressed handler to the state that shows it, so presses
 * carry the pupil from state 2 through 3, 4 (which moves on to 5 by itself), 6, 7 and 8. The
 * forward button then leads to state 9, where _answered, starting at 0, picks the quiz round and
 * decides which shelf leads to state 10 (correct) or state 11 (retry); state 10 raises _answered
 * to 1 and returns to 9 after the first round, and moves to 13 after the second.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Effects;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.TextTypes {
    [ProductFeatureAttribute(new Product[] { Product.Imagine })]
    [ActivityVisibilityAttribute(ReleaseLevel.Beta)]
    public partial class TextTypes : Activity {

        // Some variables used in multiple states
        private int _answered;

        // Video variables
        private IVideo _stateVideo;

        // Images
        private IGraphic _background;
        // The two shelf graphics outlive the intro states: they carry highlights through states 2
        // to 8 and act as the answer buttons in states 9 to 11.
        private IGraphic _litShelf;
        private IGraphic _infoShelf;
        // The five pressable items; each one's Pressed handler, attached in State1 interaction 0,
        // disables that item and jumps to its animation state.
        private IGraphic _litBook1;
        private IGraphic _litBook2;
        private IGraphic _newspaper;
        private IGraphic _internet;
        private IGraphic _textbook;
        // Holds every scene graphic in the order State1 interaction 4 adds them, so ShowBookshelf
        // can reveal the whole scene in one loop.
        private List<IGraphic> _bookshelf;

        // Audio variables
        private IAudio _klak1;
        // Each audio field is loaded in the state that first plays it and stays null until then;
        // State11 relies on _klak25 being null as its load-once check.
        private IAudio _klak8;
        private IAudio _klak10;
        private IAudio _klak12;
        private IAudio _klak14;
        private IAudio _klak16;
        private IAudio _klak17;
        private IAudio _klak18;
        private IAudio _klak19;
        private IAudio _klak20;
        private IAudio _klak21;
        private IAudio _klak22;
        private IAudio _klak23;
        private IAudio _klak24;
        private IAudio _klak25;
        private IAudio _klak26;
        private IAudio _klak27;
        private IAudio _klak28;

        // Audio sequence
        private AudioSequence _instruction;

        /// <summary>
        /// Initializes a new instance of the <see cref="TextTypes"/> class.
        /// </summary>
        /// <param name="dependencies">The activity dependencies.</param>
        public TextTypes(ActivityDependencies dependencies)
			: base(dependencies) {
		}

		/// <summary>
		/// Initialize the activity, called after all dependencies has been resolved.
		/// </summary>
		protected override void Init() {
		}

        // properties for testing
        protected IGraphic test_litBook1 {
            // Each test accessor returns the field itself, so it is null until State1 interaction
            // 0 has run, and a test sees the same object, with the same handlers and enabled
            // state, that the activity drives.
            get { return _litBook1; }
        }

        protected IGraphic test_litBook2 {
            get { return _litBook2; }
        }

        protected IGraphic test_internet {
            get { return _internet; }
        }

        protected IGraphic test_newspaper {
            get { return _newspaper; }
        }

        protected IGraphic test_textbook {
            get { return _textbook; }
        }

        protected IGraphic test_litShelf {
            get { return _litShelf; }
        }

        protected IGraphic test_infoShelf {
            get { return _infoShelf; }
        }

        /// <summary>
        /// State 1: Step 1: Welcoming titles
        /// </summary>
        [StateAttribute(1)]
        public void State1() {
            // Steps: 0 loads the intro video and every scene graphic, 1 to 3 place, play and
            // dispose the video, 4 lays out and hides the scene, 5 moves to state 2.
            switch(StateManager.Interaction) {
                // Resetting _answered here makes every pass through state 1 start the quiz in its
                // first round; states 9, 10 and 11 all branch on whether it is still 0.
                case 0:
                    // Interaction 0
                    //*************

                    // Limit the times to answer the questions
                    _answered = 0;

                    // Initalize videos
                    _stateVideo = InitializeVideo("state1");

                    // Initalize bookshelf
                    _bookshelf = new List<IGraphic>(6);

                    // Initalize Image variables
                    _background = InitializeGraphic("background");
                    _litShelf = InitializeGraphic("lit_button");
                    _infoShelf = InitializeGraphic("info_button");

                    // Each item handler disables its own item before changing state, so the item
                    // is already inactive when its animation state starts; states 2, 3, 5, 6 and 7
                    // each enable only the one item they prompt for.
                    _litBook1 = InitializeGraphic("storybook");
                    _litBook1.Pressed += (s, e) => { _litBook1.Disable(); StateManager.GoToState(3); };

                    _litBook2 = InitializeGraphic("litBook");
                    _litBook2.Pressed += (s, e) => { _litBook2.Disable(); StateManager.GoToState(4); };

                    _internet = InitializeGraphic("internet");
                    // Internet goes to state 6, not 5, because state 5 is reached from state 4
                    // without a press.
                    _internet.Pressed += (s, e) => { _internet.Disable(); StateManager.GoToState(6); };

                    _newspaper = InitializeGraphic("newspaper");
                    _newspaper.Pressed += (s, e) => { _newspaper.Disable(); StateManager.GoToState(7); };

                    _textbook = InitializeGraphic("textbook");
                    _textbook.Pressed += (s, e) => { _textbook.Disable(); StateManager.GoToState(8); };
                    break;
                case 1:
                    //Interaction 1
                    //*************

                    // Go to 0, 0
                    _stateVideo.Location = new Point(0, 0);
                    // The video is placed in its own step, before step 2 plays it.
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    // Play video
                    StateManager.WaitFor(_stateVideo.Play());
                    // Step 3 does not run until this wait ends, so the video is disposed only
                    // after it has played.
                    break;
                case 3:
                    // Interaction 3
                    //*************

                    // Dispose video
                    _stateVideo.Dispose();
                    // Each later state assigns a new video to _stateVideo, and each disposes its
                    // own video before the field is overwritten in the next state.
                    break;
                case 4:
                    // Interaction 4
                    //*************

                    // Set location on the background
                    _background.Location = new Point(0, 0);
                    // Layout only: the items stay hidden until ShowBookshelf runs in State2
                    // interaction 1.
                    _litShelf.Location = new Point(14, 60);
                    _infoShelf.Location = new Point(22, 335);
                    _litBook1.Location = new Point(116, 82);
                    _litBook2.Location = new Point(413, 90);
                    _internet.Location = new Point(49, 332);
                    _newspaper.Location = new Point(500, 361);
                    _textbook.Location = new Point(334, 341);
                    
                    // Hide for now
                    _background.Visible = false;
                    // Everything is hidden here, so the scene appears all at once when state 2
                    // sets each graphic in _bookshelf visible.
                    _litShelf.Visible = false;
                    _infoShelf.Visible = false;
                    _litBook2.Visible = false;
                    _litBook1.Visible = false;
                    _newspaper.Visible = false;
                    _internet.Visible = false;
                    _textbook.Visible = false;

                    // Add to Bookshelf
                    _bookshelf.Add(_background);
                    // The Add order only sets the order in which ShowBookshelf makes each graphic
                    // visible.
                    _bookshelf.Add(_litShelf);
                    _bookshelf.Add(_infoShelf);
                    _bookshelf.Add(_litBook2);
                    _bookshelf.Add(_litBook1);
                    _bookshelf.Add(_newspaper);
                    _bookshelf.Add(_internet);
                    _bookshelf.Add(_textbook);
                    break;
                case 5:
                    // Interaction 5
                    //*************

                    // Go to the next state
                    StateManager.GoToState(2);
                    // Step 5 is reached only after the video has played and the scene is laid out,
                    // so state 2 can rely on all graphics and _bookshelf being ready.
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    // Any later interaction repeats the last step; the other states end the same
                    // way.
                    break;
            }
        }

        /// <summary>
        /// State 2: Step 2: Text types: Story, lit_button
        /// </summary>
        [StateAttribute(2)]
        public void State2() {
            // Steps: 0 loads highlights and klak1, 1 reveals the scene and highlights litShelf, 2
            // plays klak1 while litBook1 flashes, 3 opens input and enables litBook1, whose state
            // 1 handler leads to state 3.
            switch(StateManager.Interaction) {
                case 0:
                    // Interaction 0
                    //*************

                    // Initalize highlight images
                    _litShelf.HighlightSprite = InitializeGraphic("litShelf_hi");
                    // The shelf highlight is created without a parent and placed at the origin,
                    // while the item highlights are created with their item as parent and given
                    // small offsets.
                    _litShelf.HighlightSprite.Location = new Point(0, 0);

                    // Unlike the shelf highlight, this one is created with litBook1 as its parent
                    // before its offset is set.
                    _litBook1.HighlightSprite = InitializeGraphic("storybook_hi", parent: _litBook1);
                    _litBook1.HighlightSprite.Location = new Point(-16, -27);

                    // Initalize audio
                    _klak1 = InitializeAudio("klak1", type: AudioType.Instruction);
                    break;
                case 1:
                    // Interaction 1
                    //*************

                    // Show the bookshelf
                    ShowBookshelf();
                    // litShelf stays highlighted through states 3 and 4, until State4 interaction
                    // 3 unhighlights it.
                    _litShelf.Highlight();
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    // Play introduction of the state
                    StateManager.WaitFor(AudioManager.PlayInstruction(_klak1));

                    // Let the user press the book
                    _litBook1.StartFlashing();
                    break;
                case 3:
                    // Interaction 3
                    //*************
                    
                    EnableUserInput(15000, false);
                    // litBook1 is the only item enabled here, so the only press that can advance
                    // the lesson is the one that leads to state 3.
                    _litBook1.Enable();
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 3: Step 3: Text types: Story animation
        /// </summary>
        [StateAttribute(3)]
        public void State3() {
            // Entered by pressing litBook1. Step 0 ends the state 2 prompt; 1 to 3 load, play and
            // dispose the story video; 4 prompts with klak8 and flashes litBook2; 5 enables it, so
            // a press leads to state 4.
            switch(StateManager.Interaction) {
                case 0:
                    // Interaction 0
                    //*************

                    // Stop flashing instruction
                    DisableUserInput(true);
                    // Interrupting audio cuts off klak1 when the book is pressed before that
                    // instruction has finished.
                    AudioManager.InterruptAllAudio();
                    _litBook1.StopFlashing();

                    // Initalize video
                    _stateVideo = InitializeVideo("state3");
                    break;
                case 1:
                    // Interaction 1
                    //*************

                    // Place video
                    _stateVideo.Location = new Point(0, 0);

                    // Initalize audio
                    _klak8 = InitializeAudio("klak8", type: AudioType.Instruction);

                    // Initalize highlight image
                    _litBook2.HighlightSprite = InitializeGraphic("litBook_hi", _litBook2);
                    // klak8 and this highlight are loaded early, in the step before the video
                    // plays, so they are ready when step 4 uses them.
                    _litBook2.HighlightSprite.Location = new Point(-10, -25);
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    // Stop timeout
                    TimeOutManager.Stop();

                    // Hide navbar
                    NavBar.LegacyHide(false);

                    // Play video
                    StateManager.WaitFor(_stateVideo.Play());
                    // The timeout is stopped in step 2 and restarted with 15000 in step 3, so it
                    // is off while the video plays; the nav bar is hidden over the same span.
                    break;
                case 3:
                    // Interaction 3
                    //*************

                    // Start timeout
                    TimeOutManager.Start(15000);

                    // Dispose video
                    _stateVideo.Dispose();
                    break;
                case 4:
                    // Interaction 4
                    //*************
                    
                    // Play audio and start flashing
                    StateManager.WaitFor(AudioManager.PlayInstruction(_klak8));
                    // Flashing starts in the same step that plays klak8, so litBook2 flashes while
                    // the prompt plays.
                    _litBook2.StartFlashing();
                    break;
                case 5:
                    // Interaction 5
                    //*************

                    EnableUserInput(15000, false);
                    // litBook2's handler from state 1 disables it and goes to state 4.
                    _litBook2.Enable();
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 4: Step 4: Text types: Lit button present
        /// </summary>
        [StateAttribute(4)]
        public void State4() {
            // Entered by pressing litBook2. It stops the state 3 prompt, plays and disposes the
            // state4 video, ends the litShelf highlight begun in state 2, and moves on to state 5
            // without waiting for a press.
            switch(StateManager.Interaction) {
                case 0:
                    // Interaction 0
                    //*************

                    // Stop flashing instruction
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();
                    // Stops the flashing begun in State3 interaction 4.
                    _litBook2.StopFlashing();
                    
                    // Initalize video
                    _stateVideo = InitializeVideo("state4");
                    break;
                case 1:
                    //Interaction 1
                    //*************

                    // Place video
                    _stateVideo.Location = new Point(0, 0);
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    // Stop timeout
                    TimeOutManager.Stop();

                    // Hide navbar
                    NavBar.LegacyHide(false);

                    // Play video
                    StateManager.WaitFor(_stateVideo.Play());
                    break;
                case 3:
                    // Interaction 3
                    //*************

                    // Start timeout
                    TimeOutManager.Start(15000);

                    // Unhighlight
                    _litShelf.Unhighlight();

                    // Dispose video
                    _stateVideo.Dispose();
                    break;
                case 4:
                    // Interaction 4
                    //*************

                    // Go to the next state
                    StateManager.GoToState(5);
                    // No press is needed here: state 4 hands over to state 5 as soon as its video
                    // is done and disposed.
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 5: Step 5: Text types: Info, Internet
        /// </summary>
        [StateAttribute(5)]
        public void State5() {
            // Reached only from state 4, so step 0 only loads the video and has no prompt to stop.
            // Later steps play the video, highlight infoShelf, prompt with klak10 and enable
            // internet, whose handler leads to state 6.
            switch(StateManager.Interaction) {
                case 0:
                    // Interaction 0
                    //*************

                    // Initalize video
                    _stateVideo = InitializeVideo("state5");
                    break;
                case 1:
                    // Interaction 1
                    //*************

                    // Place video
                    _stateVideo.Location = new Point(0, 0);

                    // Initalize audio and highlights
                    _klak10 = InitializeAudio("klak10", type: AudioType.Instruction);

                    // The second shelf highlight, like litShelf's, has no parent and sits at the
                    // origin.
                    _infoShelf.HighlightSprite = InitializeGraphic("infoShelf_hi");
                    _infoShelf.HighlightSprite.Location = new Point(0, 0);

                    _internet.HighlightSprite = InitializeGraphic("internet_hi", _internet);
                    _internet.HighlightSprite.Location = new Point(-3.9, -15);
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    // Stop timeout
                    TimeOutManager.Stop();

                    // Hide navbar
                    NavBar.LegacyHide(false);

                    // Play video
                    StateManager.WaitFor(_stateVideo.Play());
                    break;
                case 3:
                    // Interaction 3
                    //*************

                    // Start timeout
                    TimeOutManager.Start(15000);

                    // Dispose video
                    _stateVideo.Dispose();

                    // Highlight
                    _infoShelf.Highlight();
                    break;
                case 4:
                    // Interaction 4
                    //*************

                    // Start playing the audio and flash the internet image
                    StateManager.WaitFor(AudioManager.PlayInstruction(_klak10));
                    // infoShelf stays highlighted through states 6 and 7, until State8 interaction
                    // 3 unhighlights it.
                    _internet.StartFlashing();
                    break;
                case 5:
                    // Interaction 5
                    //*************

                    EnableUserInput(15000, false);
                    // internet's handler from state 1 disables it and goes to state 6.
                    _internet.Enable();
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 6: Step 6: Text types: Internet animation
        /// </summary>
        [StateAttribute(6)]
        public void State6() {
            // Entered by pressing internet. Same pattern as state 3: stop the prompt, play and
            // dispose the state6 video, then prompt with klak12 and enable newspaper, which leads
            // to state 7.
            switch(StateManager.Interaction) {
                case 0:
                    // Interaction 0
                    //*************

                    // Stop flashing instruction
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();
                    // Stops the flashing begun in State5 interaction 4.
                    _internet.StopFlashing();
                    
                    // Initalize video
                    _stateVideo = InitializeVideo("state6");
                    break;
                case 1:
                    //Interaction 1
                    //*************

                    // Place video
                    _stateVideo.Location = new Point(0, 0);

                    // Initalize audio and highlights
                    _klak12 = InitializeAudio("klak12", type: AudioType.Instruction);

                    _newspaper.HighlightSprite = InitializeGraphic("newspaper_hi", _newspaper);
                    // The newspaper highlight, parented to the newspaper, is prepared here for the
                    // prompt in step 4.
                    _newspaper.HighlightSprite.Location = new Point(8, -12);
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    // Stop timeout
                    TimeOutManager.Stop();

                    // Hide navbar
                    NavBar.LegacyHide(false);

                    // Play video
                    StateManager.WaitFor(_stateVideo.Play());
                    break;
                case 3:
                    // Interaction 3
                    //*************

                    // Start timeout
                    TimeOutManager.Start(15000);

                    // Dispose video
                    _stateVideo.Dispose();
                    break;
                case 4:
                    // Interaction 4
                    //*************

                    // Start playing the audio and flash the newspaper image
                    StateManager.WaitFor(AudioManager.PlayInstruction(_klak12));
                    // Flashing starts in the same step that plays klak12.
                    _newspaper.StartFlashing();
                    break;
                case 5:
                    // Interaction 5
                    //*************

                    EnableUserInput(15000, false);
                    // newspaper's handler from state 1 disables it and goes to state 7.
                    _newspaper.Enable();
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 7: Step 7: Text types: Newspaper animation
        /// </summary>
        [StateAttribute(7)]
        public void State7() {
            // Entered by pressing newspaper. Same pattern again: play and dispose the state7
            // video, then prompt with klak14 and enable textbook, which leads to state 8.
            switch(StateManager.Interaction) {
                case 0:
                    // Interaction 0
                    //*************

                    // Stop flashing instruction
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();
                    // Stops the flashing begun in State6 interaction 4.
                    _newspaper.StopFlashing();
                    
                    // Initalize video
                    _stateVideo = InitializeVideo("state7");
                    break;
                case 1:
                    //Interaction 1
                    //*************

                    // Place video
                    _stateVideo.Location = new Point(0, 0);

                    // Initalize audio and highlights
                    _klak14 = InitializeAudio("klak14", type: AudioType.Instruction);

                    _textbook.HighlightSprite = InitializeGraphic("textbook_hi", _textbook);
                    // The textbook highlight, parented to the textbook, is prepared for the prompt
                    // in step 4.
                    _textbook.HighlightSprite.Location = new Point(-13, -16);
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    // Stop timeout
                    TimeOutManager.Stop();

                    // Hide navbar
                    NavBar.LegacyHide(false);

                    // Play video
                    StateManager.WaitFor(_stateVideo.Play());
                    break;
                case 3:
                    // Interaction 3
                    //*************

                    // Start timeout
                    TimeOutManager.Start(15000);

                    // Dispose video
                    _stateVideo.Dispose();
                    break;
                case 4:
                    // Interaction 4
                    //*************

                    // Start playing the audio and flash the textbook image
                    StateManager.WaitFor(AudioManager.PlayInstruction(_klak14));
                    // Flashing starts in the same step that plays klak14.
                    _textbook.StartFlashing();
                    break;
                case 5:
                    // Interaction 5
                    //*************

                    EnableUserInput(15000, false);
                    // textbook's handler from state 1 disables it and goes to state 8, the last of
                    // the item animations.
                    _textbook.Enable();
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 8: Step 8: Text types: Textbook animation
        /// </summary>
        [StateAttribute(8)]
        public void State8() {
            // Entered by pressing textbook. After the video, steps 4 to 7 narrate the two shelves
            // and move the highlight from litShelf to infoShelf and then off. Step 8 prompts with
            // klak19 and enables the forward button, which OnMoveOnButton turns into state 9.
            switch(StateManager.Interaction) {
                case 0:
                    // Interaction 0
                    //*************

                    // Stop flashing instruction
                    DisableUserInput(true);
                    AudioManager.InterruptAllAudio();
                    _textbook.StopFlashing();
                    
                    // Initalize video
                    _stateVideo = InitializeVideo("state8");
                    break;
                case 1:
                    // Interaction 1
                    //*************

                    // Place video
                    _stateVideo.Location = new Point(0, 0);

                    // Initalize audio
                    _klak16 = InitializeAudio("klak16", type: AudioType.Instruction);
                    // All four narration clips are loaded at once, because steps 4 to 8 play them
                    // in turn.
                    _klak17 = InitializeAudio("klak17", type: AudioType.Instruction);
                    _klak18 = InitializeAudio("klak18", type: AudioType.Instruction);
                    _klak19 = InitializeAudio("klak19", type: AudioType.Instruction);
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    // Stop timeout
                    TimeOutManager.Stop();

                    // Hide navbar
                    NavBar.LegacyHide(false);

                    // Play video
                    StateManager.WaitFor(_stateVideo.Play());
                    break;
                case 3:
                    // Interaction 3
                    //*************

                    // Start timeout
                    TimeOutManager.Start(15000);

                    // Unhighlight infoShelf
                    _infoShelf.Unhighlight();
                    break;
                case 4:
                    // Interaction 4
                    //*************

                    // Dispose video
                    _stateVideo.Dispose();
                    
                    // Start playing the audio
                    StateManager.WaitFor(AudioManager.Play(_klak16));
                    // Unlike states 3 to 7, the video is disposed here in step 4, after step 3 has
                    // already restarted the timeout and cleared the infoShelf highlight.
                    break;
                case 5:
                    // Interaction 5
                    //*************

                    StateManager.WaitFor(AudioManager.Play(_klak17));
                    // litShelf is highlighted in the same step that plays klak17.
                    _litShelf.Highlight();
                    break;
                case 6:
                    // Interaction 6
                    //*************
                    
                    StateManager.WaitFor(AudioManager.Play(_klak18));
                    // With klak18, the highlight moves from litShelf to infoShelf, so only one
                    // shelf is lit at a time.
                    _litShelf.Unhighlight();
                    _infoShelf.Highlight();
                    break;
                case 7:
                    // Interaction 7
                    //*************

                    //Unhighlight
                    _infoShelf.Unhighlight();
                    break;
                case 8:
                    // Interaction 8
                    //*************

                    // Start playing the audio, enable and flash the forward button and set the user input
                    AudioManager.PlayInstruction(_klak19);
                    // klak19 is not passed to WaitFor; this state is left through the forward
                    // button enabled here, which OnMoveOnButton answers by going to state 9.
                    NavBar.EnableButton(NavBarButton.Forward, false);
                    NavBar.StartFlashing(NavBarButton.Forward);
                    // Input opens with the same 15000 value that the timeout steps use.
                    EnableUserInput(15000, false);
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 9: Step 9: Text types: Instructions
        /// </summary>
        [StateAttribute(9)]
        public void State9() {
            // Asks the shelf question. Steps 0 to 2 load and play the round's intro, chosen by
            // _answered, followed by klak22. Step 3 attaches the shelf handlers for this round and
            // enables both shelves.
            switch(StateManager.Interaction) {
                case 0:
                    // Interaction 0
                    //*************

                    DisableUserInput(true);

                    // Initalize audio
                    _klak20 = InitializeAudio("klak20", type: AudioType.Instruction);
                    // Both intro clips are loaded on every entry, though each round plays only one
                    // of them.
                    _klak21 = InitializeAudio("klak21", type: AudioType.Instruction);
                    _klak22 = InitializeAudio("klak22", type: AudioType.Instruction);

                    // Initalize audio sequenc
                    _instruction = InitializeAudioSequence(_answered == 0 ? InitializeAudio("klak20", type: AudioType.Instruction) : InitializeAudio("klak21", type: AudioType.Instruction), InitializeAudio("klak22", type: AudioType.Instruction));
                    
                    // Disable movements
                    NavBar.DisableButton(NavBarButton.Forward, true);
                    break;
                case 1:
                    // Interaction 1
                    //*************
                    
                    StateManager.WaitFor(_answered == 0 ? AudioManager.Play(_klak20) : AudioManager.Play(_klak21));
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    StateManager.WaitFor(AudioManager.Play(_klak22));
                    break;
                case 3:
                    // Interaction 3
                    //*************

                    if(_answered == 0) {
                        // First round: litShelf is the right answer (state 10) and infoShelf the
                        // wrong one (state 11). Because += runs on every entry, handlers from both
                        // rounds stay attached, and each returns early unless _answered matches
                        // the round it was added in.
                        _litShelf.Pressed += (s, e) => { if (_answered != 0) return; _infoShelf.StopFlashing(); _litShelf.StopFlashing(); StateManager.GoToState(10); };
                        _infoShelf.Pressed += (s, e) => { if (_answered != 0) return; _infoShelf.StopFlashing(); _litShelf.StopFlashing(); StateManager.GoToState(11); };
                    } else {
                        // Second round swaps the answers. Example: with _answered at 1, pressing
                        // infoShelf skips the first-round handler, since _answered is not 0, and
                        // the second-round handler goes to state 10.
                        _infoShelf.Pressed += (s, e) => { if (_answered == 0) return; _infoShelf.StopFlashing(); _litShelf.StopFlashing(); StateManager.GoToState(10); };
                        _litShelf.Pressed += (s, e) => { if (_answered == 0) return; _infoShelf.StopFlashing(); _litShelf.StopFlashing(); StateManager.GoToState(11); };
                    }

                    // Sets the two-part sequence built in step 0 as the instruction to use as the
                    // last instruction.
                    AudioManager.SetLastInstruction(_instruction);
                    EnableUserInput(15000, false);
                    // Both shelves are enabled here; states 10 and 11 disable both again in their
                    // first step.
                    _litShelf.Enable();
                    _infoShelf.Enable();
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 10: Step 10: Text types: Correct and false choise
        /// </summary>
        [StateAttribute(10)]
        public void State10() {
            // Right answer. It speaks the round's praise while the correct shelf is highlighted,
            // then either starts round two through state 9 or ends the quiz in state 13.
            switch(StateManager.Interaction) {
                case 0:
                    // Interaction 0
                    //*************

                    DisableUserInput(true);

                    // Disable menu items
                    _litShelf.Disable();
                    // Both shelves are disabled first, so another press cannot trigger the state 9
                    // handlers again while this state runs.
                    _infoShelf.Disable();

                    // Only the clip for the current round is loaded: klak23 in round 0, klak24 in
                    // round 1.
                    if (_answered == 0) {
                        _klak23 = InitializeAudio("klak23", type: AudioType.Instruction);
                    } else {
                        _klak24 = InitializeAudio("klak24", type: AudioType.Instruction);
                    }
                    break;
                case 1:
                    // Interaction 1
                    //*************

                    if (_answered == 0) {
                        StateManager.WaitFor(AudioManager.Play(_klak23));
                        // The highlighted shelf is the one that was correct this round: litShelf
                        // in round 0, infoShelf in round 1.
                        _litShelf.Highlight();
                    } else {
                        StateManager.WaitFor(AudioManager.Play(_klak24));
                        _infoShelf.Highlight();
                    }
                    break;
                case 2:
                    // Interaction 2
                    //*************

                    if (_answered == 0) {
                        _litShelf.Unhighlight();
                        // Raising _answered from 0 to 1 before returning to state 9 makes that
                        // state play klak21 and swap the shelf handlers. Round 1 never increments,
                        // so a second correct answer goes to state 13 instead.
                        _answered++;
                        StateManager.GoToState(9);
                    } else {
                        _infoShelf.Unhighlight();
                        // The quiz ends after the second correct answer.
                        StateManager.GoToState(13);
                    }
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 11: Step 11: Text types: Correct and false choise
        /// </summary>
        [StateAttribute(11)]
        public void State11() {
            // Wrong answer. It highlights the wrongly chosen shelf while a correction plays, then
            // klak28 switches the highlight to the correct shelf and enables it, so the pupil can
            // only go on by pressing that shelf.
            switch(StateManager.Interaction) {
                case 0: // Interaction 0
                    //*************

                    DisableUserInput(true);

                    // Disable menu items
                    _litShelf.Disable();
                    // Both shelves are disabled first; the klak28 handler later re-enables only
                    // the correct one.
                    _infoShelf.Disable();

                    // Initalize audio and highlight
                    if (_klak25 == null) {
                        // This state can be entered once in each round, so the null check loads
                        // these three clips once and round two reuses them.
                        _klak25 = InitializeAudio("klak25", type: AudioType.Instruction);
                        _klak26 = InitializeAudio("klak26", type: AudioType.Instruction);
                        _klak28 = InitializeAudio("klak28", type: AudioType.Instruction);
                    }

                    // Started handlers are added on every entry with +=, so each handler checks
                    // _answered and only acts on its own pass when _klak28 starts.
                    if (_answered == 0) {
                        // In round 0, the start of klak28 clears the highlight on infoShelf and
                        // highlights and enables litShelf; pressing it fires its state 9 handler,
                        // which leads to state 10.
                        _klak28.Started += (s, e) => { if (_answered != 0) return; _infoShelf.Unhighlight(); _litShelf.Highlight(); _litShelf.Enable(); };
                    } else {
                        // The round 1 mirror: infoShelf becomes the one enabled shelf, and its
                        // second-round state 9 handler leads to state 10.
                        _klak28.Started += (s, e) => { if (_answered == 0) return; _litShelf.Unhighlight(); _infoShelf.Highlight(); _infoShelf.Enable(); };
                    }
                    break;
                case 1: // Interaction 1
                    //*************

                    if (_answered == 0) {
                        // The highlighted shelf is the one the pupil wrongly chose: infoShelf with
                        // klak26 in round 0, litShelf with klak25 in round 1.
                        StateManager.WaitFor(AudioManager.Play(_klak26));
                        _infoShelf.Highlight();
                    } else {
                        StateManager.WaitFor(AudioManager.Play(_klak25));
                        _litShelf.Highlight();
                    }
                    break;
                case 2: // Interaction 2
                    //*************

                    StateManager.WaitFor(AudioManager.PlayInstruction(_klak28));
                    // Input opens in the same step that plays klak28, whose Started handler
                    // enables the correct shelf.
                    EnableUserInput(15000, false);
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// State 13: Step 12: Text types: Final question
        /// </summary>
        [StateAttribute(13)]
        public void State13() {
            // Final state, reached only from State10 after the second correct answer. It plays its
            // video, then leaves the backwards button enabled and flashing, with klak27 set as the
            // last instruction; it starts no further state itself.
            switch(StateManager.Interaction) {
                case 0: // Interaction 0
                    //*************

                    DisableUserInput(true);

                    // Initalize video
                    _stateVideo = InitializeVideo("state12");
                    break;
                case 1: // Interaction 1
                    //*************

                    // Place video
                    _stateVideo.Location = new Point(0, 0);

                    // Inalize audio
                    _klak27 = InitializeAudio("klak27", type: AudioType.Instruction);
                    // klak27 is only loaded here and set as the last instruction in step 3; no
                    // step here plays it directly.
                    break;
                case 2: // Interaction 2
                    //*************

                    // Stop timeout
                    TimeOutManager.Stop();
                    
                    // Hide navbar
                    NavBar.LegacyHide(false);

                    // Play video
                    StateManager.WaitFor(_stateVideo.Play());
                    break;
                case 3: // Interaction 3
                    //*************

                    // Start timeout
                    TimeOutManager.Start(15000);

                    // Enable nacBar buttons and user input
                    NavBar.EnableButton(NavBarButton.Backwards, false);
                    // The backwards button is enabled and made to flash in the same step that
                    // opens input.
                    EnableUserInput(15000, false);

                    // Flash the backwards button
                    NavBar.StartFlashing(NavBarButton.Backwards);

                    // Set the last instruction
                    AudioManager.SetLastInstruction(_klak27);
                    break;
                default:
                    // No more interactions, repeat the last one
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Show hidden objects
        /// </summary>
        private void ShowBookshelf() {
            // Sets every graphic in _bookshelf visible; before State1 interaction 4 fills the list
            // it is empty and nothing changes.
            foreach (IGraphic book in _bookshelf) {
                book.Visible = true;
            }
        }

        /// <summary>
        /// Called when the MoveOn navBar button is pressed
        /// </summary>
        public override void OnMoveOnButton() {
            // Handles the forward button that State8 interaction 8 enables and flashes: it stops
            // that flashing and disables the button before changing state.
            NavBar.LegacyHide(false);
            NavBar.StopFlashing(NavBarButton.Forward);
            NavBar.DisableButton(NavBarButton.Forward, true);

            // Always goes to state 9, whichever state is current, and state 9 keeps the forward
            // button disabled in its own first step.
            StateManager.GoToState(9);
        }
    }
}
