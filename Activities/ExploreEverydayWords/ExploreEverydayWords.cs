/*
 * Runs a word-placement activity through four numbered states: Introduction, ForcePlaceItems,
 * FreePlay and Finish. Each state is a method whose switch on StateManager.Interaction handles one
 * step at a time. Introduction loads media and builds five GraphicStampGroups, one per word.
 * ForcePlaceItems asks for random unplaced words, and the GraphicPlacedInScene handler judges each
 * drop and picks the next state. When all five are placed, FreePlay allows free dragging until a
 * 30-second timer moves to Finish. Audio start and stop callbacks flash icons, the eraser and the
 * Continue button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.ExploreEverydayWords
{
    [ActivityVisibility(ReleaseLevel.Production, ReleaseVisibility.General)]
    [ProductFeature(Product.ImagineEnglish)]
    public class ExploreEverydayWords : Activity
    {
        /// <summary>
        /// Z-order values for the white left panel and the eraser. The eraser sits just above the
        /// panel until the Instruct3 narration raises it to 850.
        /// </summary>
        private const int WhiteLeftSideZindex = 34;
        private const int EraserZindex = 35;
        private readonly List<GraphicStampGroup> _stampGroups = new List<GraphicStampGroup>();
        private IAudio _eraserSound;
        private IAudio _music;
        private IAudio _cktAboutScene;
        private IAudio _instruct24;
        private IAudio _instruct3;
        private IAudio _instruct5;
        private IAudio _instruct18;
        private IAudio _instruct19;
        private IAudio _instruct21;
        private IAudio _instruct22;
        private IAudio _instruct17;
        private IAudio _instruct20;
        private IGraphic _background, _whiteLeftSide, _eraser;
        /// <summary>
        /// Counts wrong drops for the current target and is reset to 0 each time a new target is
        /// picked.
        /// </summary>
        private int _incorrectCount;
        private readonly GraphicStampGroupFactory _graphicStampGroupFactory;
        /// <summary>
        /// The group the child is currently asked to place. It is null until the first
        /// ForcePlaceItems step picks one.
        /// </summary>
        private GraphicStampGroup _targetGroup;
        private IAudio _correctSfx;
        private IAudio _incorrectSfx;
        private IGraphic _splash;
        private IActivityTimer _timer;
        /// <summary>
        /// Counts the targets picked so far. The values 1 and 2 select different lead-in prompts,
        /// and from 3 on only the word audio plays.
        /// </summary>
        private int _itemsAskedToBePlaced;
        private const int NumberOfStamps = 5;
        private const int PlaceableItems = 3;
        /// <summary>
        /// Keeps the looping music from being started again each time ForcePlaceItems is
        /// re-entered.
        /// </summary>
        private bool _musicPlaying;

        /// <summary>
        /// Read-only access to private state for subclasses.
        /// </summary>
        protected List<GraphicStampGroup> test_stampGroups{ get { return _stampGroups; } }
        protected GraphicStampGroup test_targetGroup { get { return _targetGroup; } }
        protected IGraphic test_background { get { return _background; } }
        protected IGraphic test_eraser { get { return _eraser; } }
        /// <summary>
        /// State ids, matched by the State attributes and passed to StateManager.GoToState.
        /// </summary>
        protected const int Introduction = 1;
        protected const int ForcePlaceItems = 2;
        protected const int FreePlay = 3;
        protected const int Finish = 4;

        public ExploreEverydayWords(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _graphicStampGroupFactory = new GraphicStampGroupFactory(MediaSet, Factory.GraphicFactory, Factory.AudioFactory);
        }
        
        [State(Introduction)]
        public void Introduction_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _splash = InitializeGraphic("splash_screen", null);
                    _splash.Location = new Point(0, 0);
                    _splash.Visible = true;
                    _instruct17 = InitializeAudio("instruct17", AudioType.Instruction, AudioRequirement.NotRequired);
                    break;
                case 1:
                    // Plays the splash-screen instruction and waits for it before the scene media
                    // is loaded.
                    StateManager.WaitFor(AudioManager.Play(_instruct17));
                    break;
                case 2:
                    DisableUserInput();
                    _background = InitializeGraphic("background", null);
                    _background.Location = new Point(0, 0);
                    _background.Visible = true;

                    _eraser = InitializeGraphic("eraser", null);
                    _eraser.Location = new Point(155, 535);
                    _eraser.ZIndex = EraserZindex;
                    // The eraser is created hidden and only becomes visible when the Instruct3
                    // narration starts in FreePlay.
                    _eraser.Visible = false;
                    _eraserSound = InitializeAudio("eraserSound", AudioType.Sfx);

                    // Datasets 3, 4, 9 and 10 get no white left-side graphic. In the other
                    // datasets it is created with its z-index, but nothing here makes it visible.
                    if (DataSet != 3 && DataSet != 4 && DataSet != 9 && DataSet != 10)
                    {
                        _whiteLeftSide = InitializeGraphic("extra1", null);
                        _whiteLeftSide.ZIndex = WhiteLeftSideZindex;
                        _whiteLeftSide.Location = new Point(0, 0);

                    }

                    _cktAboutScene = InitializeAudio("Instruct1.2", AudioType.Instruction, AudioRequirement.NotRequired);
                    _instruct24 = InitializeAudio("Instruct24", AudioType.Narration);
                    _instruct3 = InitializeAudio("Instruct3", AudioType.Narration);
                    _instruct5 = InitializeAudio("Instruct5", AudioType.Narration);

                    _music = InitializeAudio("Library_loop", AudioType.Sfx);

                    _instruct18 = InitializeAudio("instruct18", AudioType.Narration);
                    _instruct20 = InitializeAudio("instruct20", AudioType.Narration);
                    _instruct19 = InitializeAudio("instruct19", AudioType.Narration);
                    _instruct21 = InitializeAudio("instruct21", AudioType.Narration);
                    _instruct22 = InitializeAudio("instruct22", AudioType.Narration);

                    _correctSfx = InitializeAudio("correct_sfx", AudioType.Sfx);
                    _incorrectSfx = InitializeAudio("incorrect_sfx", AudioType.Sfx);
                    break;
                case 3:
                    // SetupGraphicStamps fills _stampGroups and passes each group's download wait
                    // events to StateManager.WaitFor. Case 4 below works on the groups it adds.
                    _splash.Dispose();
                    DisableUserInput();
                    SetupGraphicStamps();
                    PlaceIcons();
                    break;
                case 4:
                    _eraser.HighlightEffect = new TintEffect { TintColor = new Color(179, 179, 255) };

                    // Gives every group its first draggable icon. Until this runs, a group has no
                    // active stamp, so it has no icon audio for the ForcePlaceItems prompts.
                    foreach (var stampGroup in _stampGroups)
                    {
                        stampGroup.SetNextAvailableGraphicAsDraggableIcon();
                    }
                    break;
                case 5:
                    // Instruct24 and Instruct1.2 start and stop icon flashing through
                    // AudioManager_AudioStarted and AudioManager_AudioStopped.
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct24, _cktAboutScene)));
                    break;
                case 6:
                    StateManager.GoToState(ForcePlaceItems);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ForcePlaceItems)]
        public void ForcePlaceItems_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Draws groups at random until it finds one whose first item is not yet
                    // placed. The loop needs such a group to exist, which holds because
                    // StampGroupOnGraphicPlacedInScene switches to FreePlay once all five are
                    // placed.
                    DisableUserInput();
                    _targetGroup = null;
                    while (_targetGroup == null)
                    {
                        var x = _stampGroups[RandomFactory.Next(0, _stampGroups.Count)];
                        if (!x.FirstItemPlaced)
                        {
                            _incorrectCount = 0;
                            _targetGroup = x;
                            // Counted once per target, so with five groups the asks run from 1 to
                            // 5.
                            _itemsAskedToBePlaced++;
                        }
                    }
                    break;
                case 1:
                    // First ask: instruct18, the word audio, then instruct19. Second ask:
                    // instruct20 in place of instruct18. Third to fifth asks: the word audio
                    // alone.
                    if (_itemsAskedToBePlaced == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct18, _targetGroup.GetAudioOfCurrentIcon(), _instruct19)));
                    }
                    else if (_itemsAskedToBePlaced == 2)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct20, _targetGroup.GetAudioOfCurrentIcon(), _instruct19)));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_targetGroup.GetAudioOfCurrentIcon()));
                    }
                    break;
                case 2:
                    // The music is started only on the first pass and keeps its looping setting on
                    // later passes.
                    if (!_musicPlaying)
                    {
                        AudioManager.PlaySfx(_music, 0.75f, true, false);
                        _musicPlaying = true;
                    }
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(FreePlay)]
        public void FreePlay_State()
        {
            switch (StateManager.Interaction)
            {

                case 0:
                    // Each press plays the stamp's audio, passed up through the group's PressBegan
                    // event, and all stamps are enabled for free dragging.
                    foreach (GraphicStampGroup stamp in _stampGroups)
                    {
                        stamp.PressBegan += (sender, args) => AudioManager.Play(args.PlayBackAudio, false);
                        stamp.Enable();
                    }
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct21, _cktAboutScene, _instruct22)));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_instruct3));
                    break;
                case 3:
                    // After 30000 ms the timer callback jumps to Finish. The timer is released in
                    // Dispose.
                    _timer = InitializeActivityTimer(30000, (sender, args) => StateManager.GoToState(Finish));
                    _timer.Start();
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
                    // Turns off Continue, every stamp and the eraser for the closing narration.
                    // Continue flashes while Instruct5 plays, through the audio callbacks.
                    NavBar.EnableButton(NavBarButton.Continue, false);
                    NavBar.LegacyShow(false, false);
                    foreach (GraphicStampGroup stamp in _stampGroups)
                    {
                        stamp.Disable();
                    }
                    _eraser.Disable();
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        public void PlaceIcons()
        {
            // Each eraser press resets every group and plays the eraser sound. The handler is
            // attached once, during Introduction.
            _eraser.Pressed += (s, e) =>
            {
                Erase();
                AudioManager.Play(_eraserSound);
            };
            _eraser.Enable();
        }

        private void Erase()
        {
            foreach (GraphicStampGroup stampGroup in _stampGroups)
            {
                stampGroup.Reset();
            }
        }

        public void SetupGraphicStamps()
        {
            GraphicGroupZIndex graphicGroupZIndex = new GraphicGroupZIndex();

            // For i = 0 the names are "audio1" and "icon1" and the icon sits at (75, 100). For i =
            // 4 they are "audio5" and "icon5" at (75, 500). Each group holds 3 stamps and shares
            // one z-index counter.
            for (int i = 0; i < NumberOfStamps; i++)
            {
                string audioName = "audio" + (i + 1);
                string graphicName = "icon" + (i + 1);

                WaitEvent[] waitEvents;
                GraphicStampGroup graphicStampGroup = _graphicStampGroupFactory.Create(3, graphicName, audioName,
                    new Point(75, 100 * (i + 1)), graphicGroupZIndex, out waitEvents);

                graphicStampGroup.GraphicPlacedInScene += StampGroupOnGraphicPlacedInScene;
                _stampGroups.Add(graphicStampGroup);

                // Queues this group's download events so the state machine waits for its media.
                StateManager.WaitFor(waitEvents);

            }
        }

        private void StampGroupOnGraphicPlacedInScene(object sender, EventArgs eventArgs)
        {
            GraphicStampGroup stampGroup = (GraphicStampGroup)sender;
            // In FreePlay any drop is accepted and only brings up the group's next unplaced stamp
            // as the new icon.
            if (StateManager.State == FreePlay)
            {
                stampGroup.SetNextAvailableGraphicAsDraggableIcon();
            }
            else if (stampGroup == _targetGroup)
            {
                AudioManager.PlaySfx(_correctSfx, 0.5f, false, false);
                stampGroup.StopFlashingIcon();
                stampGroup.FirstItemPlaced = true;
                stampGroup.SetNextAvailableGraphicAsDraggableIcon();
                stampGroup.DisablePlacedIcon();

            }
            else
            {
                // On a drop into the wrong group, the drop is undone and the prompt repeats. At
                // the second wrong drop for this target (_incorrectCount = 2) the target icon
                // starts flashing, unless it already is. The return keeps the current state.
                _incorrectCount++;
                AudioManager.Play(new AudioSequence(
                    _incorrectSfx,
                    _instruct18,
                    _targetGroup.GetAudioOfCurrentIcon()
                    ));
                if (_incorrectCount >= 2 && !_targetGroup.IsFlashing)
                {
                    _targetGroup.StartFlashingIcon();
                }

                stampGroup.SetActiveIconBackToOriginalLocation();
                return;
            }
            // Example: after the third correct drop two groups are still unplaced, so
            // ForcePlaceItems restarts and picks again. After the fifth, FreePlay begins.
            bool areThereStillUnplaced = _stampGroups.Any(x => x.FirstItemPlaced == false);

            StateManager.GoToState(areThereStillUnplaced
                                       ? ForcePlaceItems
                                       : FreePlay);
        }

        private void FlashIcons()
        {
            foreach (var stampGroup in _stampGroups)
            {
                // Only groups with nothing placed yet flash, so words already used are left alone.
                if (!stampGroup.AtLeastOneStampPlaced())
                {
                    stampGroup.StartFlashingIcon();
                }
            }
        }

        private void StopFlashingIcons()
        {
            foreach (var stampGroup in _stampGroups)
            {
                stampGroup.StopFlashingIcon();
            }
        }

        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Compares AudioRecord.Name with literals that mirror the names given to
            // InitializeAudio. Instruct24 and Instruct1.2 flash the unused icons. Instruct3 brings
            // the eraser to the front at 850, shows it and flashes it. Instruct5 flashes Continue.
            switch (e.AudioRecord.Name)
            {
                case "Instruct5":
                    NavBar.StartFlashing(NavBarButton.Continue);
                    break;
                case "Instruct24":
                case "Instruct1.2":
                    FlashIcons();
                    break;
                case "Instruct3":
                    _eraser.ZIndex = 850;
                    _eraser.Visible = true;
                    _eraser.StartFlashing();
                    break;
            }
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Undoes each effect started in AudioManager_AudioStarted when the same audio stops.
            switch (e.AudioRecord.Name)
            {
                case "Instruct5":
                    NavBar.Unhighlight(NavBarButton.Continue);
                    break;
                case "Instruct24":
                case "Instruct1.2":
                    StopFlashingIcons();
                    break;
                case "Instruct3":
                   _eraser.StopFlashing();
                    break;
            }
        }

        public override void Dispose()
        {
            // _timer is only created in FreePlay's fourth step, so it may still be null here.
            if(_timer != null)
                _timer.Dispose();
            base.Dispose();
        }
    }
}
