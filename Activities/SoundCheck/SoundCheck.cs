/*
 * Runs a sound-by-sound word activity. For each word in the data set, an icon is shown behind a
 * gate and the word is played. The learner then presses buttons one at a time, each press playing
 * the word's next sound. After the last sound the word is replayed sound by sound and the gate
 * closes. Every state is a switch on StateManager.Interaction that moves forward one case at a
 * time, and any unlisted case repeats. Flow runs Intro, then State2 and State3 for each word, then
 * State4. _currentWord and _currentSound are shared by the states and the button handler, which
 * sends State2 to interaction 10.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Point = QuaviTix.Point;

namespace Imagine.Activities.SoundCheck
{
    [ActivityVisibility(ReleaseLevel.Production, ReleaseVisibility.Ciel2)]
    [ProductFeature(Product.Ciel2)]
    public class SoundCheck : Activity
    {
        #region CONSTANTS

        /// <summary>
        /// One location per button. Intro creates exactly five buttons and indexes this array by
        /// button number.
        /// </summary>
        private readonly Point[] _buttonLocs = { new Point(110, 348), new Point(227.5, 348), new Point(345, 348), new Point(462.5, 348), new Point(580, 348) };
        /// <summary>
        /// The gate covers the screen at the origin and is out of view when slid 500 up.
        /// </summary>
        private readonly Point _gatePoint = new Point(0, 0);
        private readonly Point _gatePointOffScreen = new Point(0, -500);

        #endregion

        #region OBJECTS AND COMPONENTS

        private IGraphic _background, _bkgPiece, _title, _screen, _screenHL, _gate, _icon;
        private IAudio _titleAudio, _instruct, _clickHere, _done, _letsGo, _word, _SFXdoorOpen, _SFXdoorClose, _bgMusic;
        private IAudio[] _sounds;
        private List<IButtonSprite> _buttons;
        private IAnimation _soundWaveLoop, _soundWaveSound;
        protected List<IButtonSprite> Buttons { get { return _buttons; } }

        #endregion

        #region DATA

        private SoundCheckData[] _data;
        /// <summary>
        /// Zero-based index into _data. Asset names use it plus one, for example "icon1" and
        /// "word1".
        /// </summary>
        private int _currentWord;
        /// <summary>
        /// Index of the next sound to play. Only the button at this index is enabled or flashed at
        /// any time.
        /// </summary>
        private int _currentSound;
        protected int CurrentSound { get { return _currentSound; } }

        #endregion

        #region INITIALIZATION METHODS

        public SoundCheck(ActivityDependencies dependencies) : base(dependencies)
        {
            // The word list is read once here, for the activity's DataSet, and every state reads
            // it.
            SoundCheckDataProvider dataProvider = new SoundCheckDataProvider(DynamicDataProvider);
            _data = dataProvider.GetWordsForDataSet(DataSet);
        }

        #endregion

        #region STATES

        [State(1)]
        public void Intro()
        {
            // Case 0 loads assets and case 1 lays them out. Cases 2 to 4 play the title and
            // instruction, then close the gate. The title is disposed only once the gate has
            // covered it.
            switch (StateManager.Interaction)
            {
                // First interaction: initialize
                case 0:
                    // Load graphics
                    _bkgPiece = InitializeGraphic("bkg_piece");
                    _soundWaveLoop = InitializeAnimation("waveformLoop");
                    _soundWaveSound = InitializeAnimation("waveformBig");
                    _screen = InitializeGraphic("icon_screen");
                    _screenHL = InitializeGraphic("icon_screen_HL");
                    _title = InitializeGraphic("title");
                    _gate = InitializeGraphic("icon_gate");
                    _background = InitializeGraphic("background");

                    // Load Audio Assets
                    _titleAudio = InitializeAudio("SC_title", AudioType.Word, AudioRequirement.Mandatory, true);
                    _instruct = InitializeAudio("SC_instruct", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _SFXdoorOpen = InitializeAudio("door_open_sfx", AudioType.SFX, AudioRequirement.Mandatory, true);
                    _SFXdoorClose = InitializeAudio("door_close_sfx", AudioType.SFX, AudioRequirement.Mandatory, true);
                    _bgMusic = InitializeAudio("bkg_loop", AudioType.SFX, AudioRequirement.Mandatory, true);

                    // Waveform flipping
                    _soundWaveSound.Completed += (s, e) => { _soundWaveSound.Visible = false; _soundWaveLoop.Visible = true; };

                    break;

                case 1:
                    // Position things
                    _bkgPiece.Location = new Point(0, 0);
                    _screenHL.Location = new Point(230, 30);
                    _screenHL.ZIndex = 999;
                    _screenHL.Visible = false;

                    // Start BGM
                    AudioManager.PlaySfx(_bgMusic, 0.5f, true, false);

                    // Position all game assets
                    _screen.Location = new Point(0, 0);
                    // The gate starts off screen so the title stays visible until case 4 slides
                    // the gate down.
                    _gate.Location = _gatePointOffScreen;
                    _title.Location = new Point(0, 0);
                    _background.Location = new Point(0, 0);

                    _soundWaveLoop.Location = new Point(240, 450);
                    _soundWaveLoop.Loop = true;
                    _soundWaveLoop.Play(true);
                    _soundWaveSound.Location = new Point(240, 450);
                    _soundWaveSound.Visible = false;

                    // Initialize buttons and label them
                    _buttons = new List<IButtonSprite>();
                    // All five buttons start ungrayed and idle. State2 grays the ones past each
                    // word's sound count.
                    for (int i = 0; i < 5; i++)
                    {
                        _buttons.Add(InitializeButtonSprite("button_normal", "button_highlight", "button_depressed"));
                        _buttons[i].GraySprite = InitializeGraphic("button_dim");
                        _buttons[i].IsJiggable = false;

                        _buttons[i].Location = _buttonLocs[i];
                        _buttons[i].Pressed += SoundCheckButton_Pressed;
                        _buttons[i].GraySprite.Visible = false;
                        _buttons[i].Ungray();
                    }
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_titleAudio));
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct));
                    break;

                case 4:
                    AudioManager.Play(_SFXdoorClose);
                    // WaitFor holds the state machine until the gate slide completes, so the title
                    // is not disposed while still in view.
                    StateManager.WaitFor(_gate.SlideTo(_gatePoint, 1000.0f));
                    break;

                case 5:
                    _title.Dispose();
                    break;

                case 6:
                    StateManager.GoToState(2);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(2)]
        public void State2()
        {
            int i;

            switch (StateManager.Interaction)
            {
                // Create and load word icon
                case 0:
                    // The icon is parented to _screen. For the second word, _currentWord is 1,
                    // which loads "icon2".
                    _icon = InitializeGraphic("icon" + (_currentWord + 1), _screen);
					// The click-here prompt is created only for the first word. Later words reuse
					// it through SetLastInstruction.
					if (_currentWord == 0)
					{
						_clickHere = InitializeAudio("SC_clickhere", AudioType.Instruction, AudioRequirement.Mandatory, true);
						_clickHere.Started += _clickHere_Started;
					}

                    // For a word with 3 sounds, buttons 0 to 2 are ungrayed and buttons 3 and 4
                    // are grayed with their dim sprite shown.
                    for (i = 0; i < _buttons.Count; i++)
                    {
                        if (i >= _data[_currentWord].NumberOfSounds)
                        {
                            _buttons[i].GraySprite.Visible = true;
                            _buttons[i].Gray();
                        }
                        else
                        {
                            _buttons[i].GraySprite.Visible = false;
                            _buttons[i].Ungray();
                        }
                    }

                    // Load word and sound assets 
                    _word = InitializeAudio("word" + (_currentWord + 1), AudioType.Word, AudioRequirement.Mandatory, true);
                    // Sound assets are named per word and sound, so the second word's first sound
                    // is "word2sound1". Each one swaps in the big waveform when it starts.
                    _sounds = new IAudio[_data[_currentWord].NumberOfSounds];
                    for (int j = 0; j < _data[_currentWord].NumberOfSounds; j++)
                    {
                        _sounds[j] = InitializeAudio("word" + (_currentWord + 1) + "sound" + (j + 1), AudioType.Word, AudioRequirement.Mandatory, true);
                        _sounds[j].Started += SandboxActivity_Started;
                    }
                    break;

                case 1:
                    _icon.Resize(220, 180, true, true);
                    // Centering the registration point makes the location (400, 167) the center of
                    // the resized icon.
                    _icon.RegPoint = new Point(_icon.Width / 2, _icon.Height / 2);
                    _icon.Location = new Point(400, 167);
                    AudioManager.Play(_SFXdoorOpen);
                    StateManager.WaitFor(_gate.SlideTo(_gatePointOffScreen, 1000.0f));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_word));
                    break;

                case 3:
                    // Only the very first prompt plays the click-here audio, and its Started
                    // handler flashes the button. Every later prompt just records it as the last
                    // instruction and flashes the current button directly.
                    if (_currentWord == 0 && _currentSound == 0)
					{
						AudioManager.PlayInstruction(_clickHere);
					}
					else
					{
						AudioManager.SetLastInstruction(_clickHere);
						_buttons[_currentSound].StartFlashing();
					}
                    break;

                case 4:
                    // Only the current button is enabled, so the sounds must be pressed in order.
                    // The handler then takes over through interaction 10.
                    _buttons[_currentSound].Enable();
                    EnableUserInput(15000);
                    break;

                // Reached only from SoundCheckButton_Pressed. Earlier sounds play without waiting.
                // The last sound is waited on so State3 does not start the replay over it.
                case 10:
                    if (_currentSound + 1 < _data[_currentWord].NumberOfSounds)
                        AudioManager.Play(_sounds[_currentSound]);
                    else
                        StateManager.WaitFor(AudioManager.Play(_sounds[_currentSound]));
                    break;

                case 11:
                    // The pressed button is unhighlighted and disabled before the index moves on,
                    // so it cannot be pressed again.
                    _buttons[_currentSound].Unhighlight();
                    _buttons[_currentSound].Disable();
                    break;

                case 12:
                    _currentSound++;
                    // With 3 sounds, pressing the third button makes _currentSound 3, which fails
                    // the test and moves to State3. Otherwise flow returns to the prompt at
                    // interaction 3.
                    if (_currentSound < _data[_currentWord].NumberOfSounds)
                    {
                        StateManager.GoToInteraction(3);
                    }
                    else
                    {
                        StateManager.GoToState(3);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(3)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Replays the whole word while the screen highlight shows.
                    StateManager.WaitFor(AudioManager.Play(_word));
                    _screenHL.Visible = true;
                    break;

                case 1:
                    // Resets the index so the replay walks the sounds from the first button.
                    _currentSound = 0;
                    break;

                case 2:
                    _buttons[_currentSound].StartFlashing();
                    // Stops any playing instance of the sound before case 3 plays it again.
                    _sounds[_currentSound].Stop();
                    break;

                case 3:
                    StateManager.WaitFor(AudioManager.Play(_sounds[_currentSound]));
                    break;

                case 4:
                    _buttons[_currentSound].StopFlashing();
                    _currentSound++;
                    // After the last sound the jump goes to 10, skipping cases 5 to 9, which are
                    // never reached.
                    StateManager.GoToInteraction(_currentSound < _data[_currentWord].NumberOfSounds ? 2 : 10);
                    break;

                case 10:
                    StateManager.WaitFor(AudioManager.Play(_word));
                    break;

                case 11:
                    _screenHL.Visible = false;
                    AudioManager.Play(_SFXdoorClose);
                    // The gate closes over the icon before case 12 disposes it, so the swap to the
                    // next icon is hidden.
                    StateManager.WaitFor(_gate.SlideTo(_gatePoint, 1000.0f));
                    break;

                case 12:
                    _icon.Dispose();
                    // Set to null because State2 creates a fresh icon for the next word.
                    _icon = null;
                    break;

                case 13:
                    _currentWord++;
                    _currentSound = 0;
                    // Past the last word the activity moves to the closing state. Otherwise State2
                    // runs again for the next word.
                    if (_currentWord >= _data.Length)
                    {
                        StateManager.GoToState(4);
                    }
                    else
                    {
                        StateManager.GoToState(2);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(4)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _done = InitializeAudio("SC_done", AudioType.Word, AudioRequirement.Mandatory, true);
                    _letsGo = InitializeAudio("SC_letsgo", AudioType.Instruction, AudioRequirement.Mandatory, true);
                    _letsGo.Started += _letsGo_Started;
                    _letsGo.Stopped += _letsGo_Stopped;                    
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_done));
                    break;

                case 2:
                    // The Let's Go button is enabled and the nav bar shown while the instruction
                    // plays. The event handlers make the button flash only during that audio.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_letsGo));
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false, false);
                    break;

                case 3:
                    // Waits for input with the same 15000 value State2 uses for the button
                    // presses.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

		/// <summary>
		/// Flashes the current button as the first click-here prompt begins. On the first pass the
		/// index is 0.
		/// </summary>
		private void _clickHere_Started(object sender, AudioEventArgs e)
		{
			_buttons[_currentSound].StartFlashing();
		}

        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Fires on the start of every word sound, in both the press phase and the State3 replay,
        /// so the big waveform shows each time.
        /// </summary>
        private void SandboxActivity_Started(object sender, AudioEventArgs e)
        {
            _soundWaveLoop.Visible = false;
            _soundWaveSound.Visible = true;
            _soundWaveSound.Play(true);
        }

        private void SoundCheckButton_Pressed(object sender, Interface.Manager.PressEventArgs e)
        {
            // Acts on _currentSound rather than the sender; this matches because only that button
            // is enabled.
            _buttons[_currentSound].StopFlashing();
            _buttons[_currentSound].Highlight();
            // Interrupting audio cuts off any prompt still playing. Input is disabled before the
            // jump to interaction 10 so no second press lands while the sound plays.
            AudioManager.InterruptAudio();
            DisableUserInput(true);
            StateManager.GoToInteraction(10);
        }

        private void _letsGo_Stopped(object sender, AudioEventArgs e)
        {
            // Flashing stops when the Let's Go instruction finishes; the button stays enabled.
            NavBar.StopFlashing(NavBarButton.LetsGo);
        }

        private void _letsGo_Started(object sender, AudioEventArgs e)
        {
            NavBar.StartFlashing(NavBarButton.LetsGo);
        }

        #endregion
    }
}
