/*
 * Runs a drag-and-drop activity in which the learner sorts story buttons into the left, center or
 * right region of a Venn diagram. Seven state methods, each switched on StateManager.Interaction,
 * step through introduction, tutorial, placing, first and second incorrect feedback, correct
 * feedback and finish. The drag handlers attached in the tutorial pick the next state from where a
 * button is dropped. Most states load their media in a helper at interaction 0, so later steps of
 * that state rely on fields set there. The review tray, buttons and Venn diagram are created once
 * in the introduction and shared by later states and by the audio handlers that flash them while
 * named clips play.
 */
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.StoryCircles
{
    [ProductFeature(new[] { default(Product) })]
    [ActivityVisibility(ReleaseLevel.Unreleased)]
    public class StoryCircles : Activity
    {
        // The title-screen background and the Venn background share layer 1, the title sits at 2
        // and the arrows at 13, so the arrows draw above both. Only one of the two backgrounds is
        // visible at a time after the introduction swaps them.
        private const int BackgroundZindex = 1;
        private const int TitleZindex = 2;
        private const int ArrowsZindex = 13;

        // State identifiers used both in the State attributes on the state methods below and as
        // GoToState targets.
        protected const int Introduction = 1;
        protected const int Tutorial = 2;
        protected const int PlaceVennObjects = 3;
        protected const int FirstIncorrect = 4;
        protected const int SecondIncorrect = 5;
        protected const int Correct = 6;
        protected const int Finish = 7;

        private IGraphic _background;
        private IGraphic _titleGraphic;
        private IGraphic _vennBackground;
        private IGraphic _arrows;

        private IAudio _titleAudio;
        private IAudio _titleBackgroundMusic;
        private IAudio _introAudio;

        private VennDiagram _vennDiagram;
        private ReviewTray _reviewTray;
        private Buttons _buttons;

        // Tutorial
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;

        // First and Second incorrect
        private IAudio _incorrectSfx;
        private IAudio _incorrect1;
        private IAudio _incorrect2;

        // Correct
        private IAudio _correctSfx;
        private IAudio _finalCongrats;
        private IAudio _alexLetsGo;
        // Ten congratulation clips filled by Correct_DownloadMedia. One is picked at random when a
        // button is placed with no wrong tries.
        private IAudio[] _congrats;

        // _data is read when the review tray and buttons are built, and _dataProvider is handed to
        // the Venn diagram.
        private readonly StoryCirclesDatasetData _data;
        private readonly StoryCirclesDataProvider _dataProvider;

        // Read-only accessors for the shared components; they return null until
        // Intro_DownloadMedia has run.
        protected ReviewTray reveiwTray
        {
            get { return _reviewTray; }
            
        }

        protected Buttons StoryButtons
        {
            get { return _buttons; }

        }

        protected VennDiagram vennDiagram
        {
            get { return _vennDiagram; }
        }


        // Loads the data once, for the DataSet this activity was created with. GetDatasetData
        // returns null when the dataset has no Buttons list, and Intro_DownloadMedia later reads
        // _data.Buttons, so the dataset must supply one.
        public StoryCircles(ActivityDependencies dependencies) : base(dependencies)
        {
            _dataProvider = new StoryCirclesDataProvider(DynamicDataProvider);
            _data = _dataProvider.GetDatasetData(DataSet);
        }

        #region States

        [State(Introduction)]
        public void Introduction_State()
        {
            // Each case is one step of the state, and interaction numbers with no case fall to
            // default and call RepeatInteraction. Case 1 positions the graphics created in case 0,
            // so the download must come first.
            switch (StateManager.Interaction)
            {
                case 0:
                    Intro_DownloadMedia();
                    break;

                case 1:
                    Intro_InitializeMedia();
                    break;

                case 2:
                    // The title music plays as a sound effect at half volume alongside the title
                    // narration, and only the narration is passed to WaitFor.
                    AudioManager.PlaySfx(_titleBackgroundMusic, 0.5f);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_titleAudio));
                    break;

                case 3:
                    // Swaps the title screen for the Venn screen: the two graphics hidden in
                    // Intro_InitializeMedia become visible and the three components are shown.
                    _titleGraphic.Visible = false;
                    _background.Visible = false;
                    _vennBackground.Visible = true;
                    _arrows.Visible = true;

                    _vennDiagram.Show();
                    _reviewTray.Show();
                    _buttons.Show();
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_introAudio));
                    break;

                case 6:
                    // Step 6 is where the introduction hands over to the tutorial.
                    StateManager.GoToState(Tutorial);
                    break;

                case 5:
                    
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Tutorial)]
        public void Tutorial_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input and the Review nav button are turned off while the six tutorial clips
                    // load and play; input comes back at step 7.
                    DisableUserInput();
                    NavBar.DisableButton(NavBarButton.Review);
                    Tutorial_DownloadMedia();
                    break;
                
                case 1:
                    // Steps 1 to 5 play one clip each. AudioManager_AudioStarted and
                    // AudioManager_AudioStopped flash, in turn, the buttons, the left, right and
                    // center regions, and the review tray for the length of each clip.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3));
                    break;

                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                    break;

                case 5:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;

                case 6:
                    // When IsFirstTimeEver is false the last tutorial clip is not played, but it
                    // is still recorded with SetLastInstruction.
                    if (IsFirstTimeEver)
                        StateManager.WaitFor(AudioManager.PlayInstruction(_instruct6));

                    else
                        AudioManager.SetLastInstruction(_instruct6);

                    break;

                case 7:
                    // Enable again after step is sucessfully repeated
                    if (_buttons.CurrentButton == null)
                    {
                        // These handlers drive the rest of the activity: selecting a button enters
                        // PlaceVennObjects, dragging highlights the region under it, dropping
                        // picks Correct, FirstIncorrect or SecondIncorrect, and pressing plays the
                        // button's own audio.
                        _buttons.EnableAndUngray();

                        _buttons.ButtonSelected += ButtonsOnButtonSelected;
                        _buttons.ButtonMoved += ButtonsOnButtonMoved;
                        _buttons.ButtonDropped += ButtonsOnButtonDropped;
                        _buttons.ButtonPressed += ButtonsOnButtonPressed;
                    }

                    // Regions and input are enabled on every pass through step 7, even when a
                    // button is already current.
                    _vennDiagram.EnableAll();
                    EnableUserInput();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PlaceVennObjects)]
        public void PlaceVennObjects_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Only regions not grayed by an earlier wrong drop are enabled, so a region
                    // the current button was rejected from stays unavailable. Input is opened
                    // without a timeout.
                    _vennDiagram.EnableNonGray();
                    EnableUserInput(willTimeout: false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FirstIncorrect)]
        public void FirstIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Clears any highlight left by the drag, then disables and grays the buttons
                    // while the feedback plays; Correct step 1 enables them again.
                    _vennDiagram.UnhighlightAll();
                    FirstIncorrect_DownloadMedia();
                    _buttons.DisableAndGray();
                    break;

                case 1:
                    // The error sound and feedback1 play as one sequence without waiting. The
                    // Started and Stopped delegates attached in FirstIncorrect_DownloadMedia flash
                    // the review tray while feedback1 plays. Step 2 records it as the last
                    // instruction before step 3 returns to placing.
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _incorrect1), false);
                    break;

                case 2:
                    AudioManager.SetLastInstruction(_incorrect1);
                    break;

                case 3:
                    StateManager.GoToState(PlaceVennObjects);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(SecondIncorrect)]
        public void SecondIncorrect_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Same pattern as the first incorrect state but with feedback2, whose start
                    // and stop flash the current button's correct region through the audio
                    // handlers. The buttons are not grayed here.
                    _vennDiagram.UnhighlightAll();
                    SecondIncorrect_DownloadMedia();
                    break;

                case 1:
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _incorrect2), false);
                    break;

                case 2:
                    AudioManager.SetLastInstruction(_incorrect2);
                    break;

                case 3:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Correct)]
        public void Correct_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    Correct_DownloadMedia();
                    break;

                case 1:
                    // Input is closed during the feedback. While ButtonsLeft reports buttons
                    // remaining, all regions and the buttons are enabled again.
                    DisableUserInput();
                    if (_buttons.ButtonsLeft())
                    {
                        _vennDiagram.EnableAll();
                        _buttons.EnableAndUngray();
                    }
                    break;

                case 2:
                    // With TimesWrong at 0, a button placed on the first try gets the correct
                    // sound plus a random entry of _congrats; RandomFactory.Next(10) must yield 0
                    // to 9 to index the ten-element array. After any wrong drop only the sound
                    // plays. When no buttons remain, the sequence is passed to WaitFor before the
                    // finish check.
                    var c = new AudioSequence(_correctSfx);
                    if (_buttons.CurrentButton.TimesWrong == 0)
                        c.Audios.Add(_congrats[RandomFactory.Next(10)]);

                    if (_buttons.ButtonsLeft())
                        AudioManager.Play(c);

                    else
                        StateManager.WaitFor(AudioManager.Play(c));

                    break;

                case 3:
                    // Step 2 reads CurrentButton, so it must not be cleared before this step.
                    // ButtonsLeft is checked again only after the placed button is disabled, and
                    // an empty result sends the activity to Finish.
                    _buttons.CurrentButton.Disable();
                    _buttons.CurrentButton = null;

                    // No more buttons left go to Finish
                    if (!_buttons.ButtonsLeft())
                    {
                        StateManager.GoToState(Finish);
                    }
                    break;

                case 4:
                    // Otherwise step 4 restores the last tutorial clip as the last instruction and
                    // reopens input without a timeout for the next button.
                    AudioManager.SetLastInstruction(_instruct6);
                    EnableUserInput(willTimeout:false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Finish)]
        public void Finish_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    Finish_DownloadMedia();
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_finalCongrats));
                    // The LetsGo button is enabled in the same step that plays the final
                    // congratulations clip.
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    break;

                case 2:
                    // The Started delegate is attached in step 2, before step 3 plays the clip, so
                    // LetsGo begins flashing as soon as that clip starts.
                    _alexLetsGo.Started += delegate
                    {
                        NavBar.StartFlashing(NavBarButton.LetsGo);
                    };
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_alexLetsGo));
                    NavBar.LegacyShow();
                    EnableUserInput(willTimeout: false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Intro Methods
        private void Intro_DownloadMedia()
        {
            _background = InitializeGraphic("background");

            _titleGraphic = InitializeGraphic("title");

            _vennBackground = InitializeGraphic("venn_background");

            _arrows = InitializeGraphic("venn_arrows");

            _titleAudio = InitializeAudio("title", AudioType.Dialog, default(AudioRequirement), true);
            _titleBackgroundMusic = InitializeAudio("introMusic", AudioType.SFX, default(AudioRequirement), true);
            _introAudio = InitializeAudio("intro", AudioType.Dialog, default(AudioRequirement), true);

            // Each component is constructed and its Download result passed to WaitFor. The tray
            // gets the whole dataset, the buttons only its button list, and the diagram the data
            // provider itself.
            _reviewTray = new ReviewTray(_data, MediaSet, Factory.GraphicFactory, Factory.RectangleFactory, Factory.TextFactory);
            StateManager.WaitFor(_reviewTray.Download());
            _buttons = new Buttons(_data.Buttons, MediaSet, Factory.GraphicFactory, Factory.AudioFactory, Factory.TextFactory);
            StateManager.WaitFor(_buttons.Download());
            _vennDiagram = new VennDiagram(MediaSet, Factory.GraphicFactory, _dataProvider);
            StateManager.WaitFor(_vennDiagram.Download());
        }

        private void Intro_InitializeMedia()
        {
            // Fixed screen coordinates. The Venn background and arrows start hidden and are shown
            // in Introduction step 3.
            _background.Location = new Point(0, 0);
            _background.ZIndex = BackgroundZindex;

            _titleGraphic.Location = new Point(39, 18);
            _titleGraphic.ZIndex = TitleZindex;

            _vennBackground.Location = new Point(0, 0);
            _vennBackground.ZIndex = BackgroundZindex;
            _vennBackground.Visible = false;

            _arrows.Location = new Point(0, 0);
            _arrows.ZIndex = ArrowsZindex;
            _arrows.Visible = false;
        }
        #endregion

        #region Tutorial Methods
        private void Tutorial_DownloadMedia()
        {
            // The names instruct1 to instruct6 must match the strings compared in the audio
            // handlers, which decide what flashes during each clip.
            _instruct1 = InitializeAudio("instruct1", AudioType.Instruction, default(AudioRequirement), true);
            _instruct2 = InitializeAudio("instruct2", AudioType.Instruction, default(AudioRequirement), true);
            _instruct3 = InitializeAudio("instruct3", AudioType.Instruction, default(AudioRequirement), true);
            _instruct4 = InitializeAudio("instruct4", AudioType.Instruction, default(AudioRequirement), true);
            _instruct5 = InitializeAudio("instruct5", AudioType.Instruction, default(AudioRequirement), true);
            _instruct6 = InitializeAudio("instruct6", AudioType.Instruction, default(AudioRequirement), true); 
        }
        #endregion

        #region FirstIncorect Methods
        private void FirstIncorrect_DownloadMedia()
        {
            _incorrectSfx = InitializeAudio("incorrect", AudioType.SFX, default(AudioRequirement), true);
            _incorrect1 = InitializeAudio("feedback1", AudioType.Dialog, default(AudioRequirement), true);
            // The review tray flashes exactly while feedback1 plays. These delegates are attached
            // to the clip returned by InitializeAudio each time this method runs.
            _incorrect1.Started += delegate
            {
                _reviewTray.StartFlashing();
            };
            _incorrect1.Stopped += delegate
            {
                _reviewTray.StopFlashing();
            };
        }
        #endregion

        #region SecondIncorrect Methods
        private void SecondIncorrect_DownloadMedia()
        {
            // feedback2 is loaded on the first entry to SecondIncorrect and reused on later
            // entries.
            if (_incorrect2 == null)
            {
                _incorrect2 = InitializeAudio("feedback2", AudioType.Dialog, default(AudioRequirement), true);
            }
        }
        #endregion

        #region Correct Methods
        private void Correct_DownloadMedia()
        {
            _correctSfx = InitializeAudio("correct", AudioType.SFX, default(AudioRequirement), true);
            // Index i holds the asset congrats(i+1), so index 0 holds congrats1 and index 9 holds
            // congrats10.
            _congrats = new IAudio[10];
            for (int i = 0; i < 10; i++)
                _congrats[i] = InitializeAudio("congrats" + (i + 1), AudioType.Dialog, default(AudioRequirement), true);
        }
        #endregion

        #region Finish Methods
        private void Finish_DownloadMedia()
        {
            _finalCongrats = InitializeAudio("congrats_final", AudioType.Dialog, default(AudioRequirement), true);
            _alexLetsGo = InitializeAudio("alex_letsgo", AudioType.Dialog, default(AudioRequirement), true);
        }
        #endregion

        #region ButtonEvents

        private void ButtonsOnButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            // sender is cast to Button, so any sender of another type throws InvalidCastException.
            var button = (Button) sender;
            AudioManager.Play(button.ButtonAudio);
        }

        private void ButtonsOnButtonDropped(object sender, PressEventArgs eventArgs)
        {
            // Get Venn Diagram Background under Vennobject
            var region = _vennDiagram.FindRegionByBackground(eventArgs.SpritesUnderPoint.NextSprite);

            // check to see if object was dropped over a region
            if (region != null)
            {
                // Example: a button whose CorrectRegion is Left, dropped on Right, grays and
                // disables Right and raises TimesWrong from 0 to 1, which enters FirstIncorrect. A
                // second wrong drop makes it 2 and enters SecondIncorrect, as does every later
                // one. A right drop removes the highlight, adds the button to the region and
                // enters Correct.
                if (_buttons.CurrentButton.CorrectRegion == region.Region)
                {
                    region.Background.Unhighlight();
                    region.AddButton(_buttons.CurrentButton);
                    StateManager.GoToState(Correct);
                }
                else
                {
                    region.Gray();
                    region.Disable();
                    _buttons.CurrentButton.TimesWrong++;

                    if (_buttons.CurrentButton.TimesWrong == 1)
                        StateManager.GoToState(FirstIncorrect);
                    else
                        StateManager.GoToState(SecondIncorrect);

                    // After a wrong drop, or a drop outside every region, the button's graphic
                    // moves back to StartLocation with a duration argument of 500. A drop outside
                    // every region changes no state.
                    _buttons.CurrentButton.IGraphic.MoveTo(_buttons.CurrentButton.StartLocation, 500);
                }
            }

            // No venn object was found send Vennobject back to start.
            else
            {
                _buttons.CurrentButton.IGraphic.MoveTo(_buttons.CurrentButton.StartLocation, 500);
            }
        }

        private void ButtonsOnButtonMoved(object sender, PressEventArgs eventArgs)
        {
            // NextSprite is the sprite beneath the dragged one. Any sprite there is passed to the
            // diagram to highlight its region; with nothing there, all highlights are cleared.
            var mouse = eventArgs.SpritesUnderPoint;

            // check to see if object is over a closed region.
            if (mouse.NextSprite != null)
                _vennDiagram.HighlightRegionByBackground(eventArgs.SpritesUnderPoint.NextSprite);
            else
                _vennDiagram.UnhighlightAll();
        }

        private void ButtonsOnButtonSelected(object sender, PressEventArgs eventArgs)
        {
            // Picking up a button always switches to PlaceVennObjects, which enables the regions
            // that are not grayed.
            StateManager.GoToState(PlaceVennObjects);
        }

        #endregion

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Each named clip starts a flash here, and the matching branch in
            // AudioManager_AudioStopped stops it, so each flash lasts as long as its clip. Each
            // name matches at most one branch.
            if (e.AudioRecord.Name == "instruct1")
            {
                _buttons.StartFlashing();
            }

            if (e.AudioRecord.Name == "instruct2")
            {
                _vennDiagram.StartFlashingRegion(RegionLocation.Left);
            }
            if (e.AudioRecord.Name == "instruct3")
            {
                _vennDiagram.StartFlashingRegion(RegionLocation.Right);
            }
            if (e.AudioRecord.Name == "instruct4")
            {
                _vennDiagram.StartFlashingRegion(RegionLocation.Center);
            }
            if (e.AudioRecord.Name == "instruct5")
            {
                _reviewTray.StartFlashing();
            }
            if (e.AudioRecord.Name == "instruct6")
            {
                _buttons.StartFlashing();
            }
            if (e.AudioRecord.Name == "instruct7")
            {
                _reviewTray.StartFlashing();
            }
            if (e.AudioRecord.Name == "feedback2")
            {
                // CurrentButton is null after a correct placement until the next selection, and
                // the guard skips the flash then.
                if(_buttons.CurrentButton != null)
                    _vennDiagram.StartFlashingRegion(_buttons.CurrentButton.CorrectRegion);
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Mirrors AudioManager_AudioStarted branch for branch. A name added to one handler
            // needs the matching branch in the other, or its flash will not stop.
            if (e.AudioRecord.Name == "instruct1")
            {
                _buttons.StopFlashing();
            }

            if (e.AudioRecord.Name == "instruct2")
            {
                _vennDiagram.StopFlashingRegion(RegionLocation.Left);
            }
            if (e.AudioRecord.Name == "instruct3")
            {
                _vennDiagram.StopFlashingRegion(RegionLocation.Right);
            }
            if (e.AudioRecord.Name == "instruct4")
            {
                _vennDiagram.StopFlashingRegion(RegionLocation.Center);
            }
            if (e.AudioRecord.Name == "instruct5")
            {
                _reviewTray.StopFlashing();
            }
            if (e.AudioRecord.Name == "instruct6")
            {
                _buttons.StopFlashing();
            }
            if (e.AudioRecord.Name == "instruct7")
            {
                _reviewTray.StopFlashing();
            }
            if (e.AudioRecord.Name == "feedback2")
            {
                if (_buttons.CurrentButton != null)
                    _vennDiagram.StopFlashingRegion(_buttons.CurrentButton.CorrectRegion);
            }
        }

        public override void TimedOut(int timedOutTimes)
        {
            // Don't time out when tray is open.
            if(!_reviewTray.IsTrayShowing)
                base.TimedOut(timedOutTimes);
             
        }
    }
}
