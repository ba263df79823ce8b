/*
 * Runs a sound-counting exercise: for each of four words it shows a picture behind a sliding gate,
 * plays the word, and has the learner light one button per sound before pressing submit. Each
 * state method is a switch on StateManager.Interaction, where every case does one step and most
 * wait on audio, video or animation through StateManager.WaitFor. The button and submit handlers
 * change _selectedSound and move between states: a right count goes to Correct, a first wrong
 * count to FirstIncorrect, and a later wrong count to SecondIncorrect, which walks the learner
 * through each sound. Correct and SecondIncorrect swing the needle and advance _currentWord until
 * EndingAnimation plays the outro video.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Imagine.Interface.Activities;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using System.Collections.Generic;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Event;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Activities.SoundCheck;

namespace Imagine.Activities.SoundPlay
{

    [ProductFeature(Product.VR)]
    [ActivityVisibility(ReleaseLevel.Field, ReleaseVisibility.No)]
    
    public class SoundPlay : Activity
    {
        /// <summary>
        /// The full background is drawn at z-index 6, above the gate (5) and below the sound
        /// buttons (7), so this ordering controls what the gate covers.
        /// </summary>
        private IGraphic _background;
        private IGraphic _bkgPiece;
        private IGraphic _needle;
        /// <summary>
        /// _submitOff (z 9), _submitIncorrect (z 8) and _submitButton (z 7) share one location, so
        /// toggling the visibility of the two overlays chooses which submit look is seen.
        /// </summary>
        private IGraphic _submitIncorrect;
        private IGraphic _submitOff;
        /// <summary>
        /// Pressing this runs _doneSwitch_Pressed, which checks the count; it is disabled while
        /// nothing is selected.
        /// </summary>
        private IButtonSprite _submitButton;
        private IGraphic _screen, _screenHL;
        private IGraphic _gate;
        /// <summary>
        /// Picture for the current word, parented to _screen; each word disposes the previous one
        /// and loads "icon" plus the word number.
        /// </summary>
        private IGraphic _icon;

        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _word;
        private IAudio _clickHere;
        private IAudio _toyFixed;
        /// <summary>
        /// One clip per sound of the current word, named "word{n}sound{k}" with k starting at 1;
        /// Phoneme_Started reads k back from the last character of the name.
        /// </summary>
        private IAudio[] _sounds;
        /// <summary>
        /// Plays the _sounds clips in order; SecondIncorrect also indexes its Audios list to play
        /// one sound per guided click.
        /// </summary>
        private AudioSequence _wordSounds;
        private IAudio _great;

        private IAudio _thereAreNumSounds;
        private IAudio _say;

        private IAudio _incorrect1;
        private IAudio _incorrect2;

        private IAudio _SFXdoorOpen;
        private IAudio _SFXdoorClose;
        private IAudio _bgMusic;

        /// <summary>
        /// Prompts paired with the word in CountSounds interactions 6 and 9; loaded once, on the
        /// first word.
        /// </summary>
        private IAudio SP_2, SP_1;
        /// <summary>
        /// Outro choices; EndingAnimation picks one at random and builds the video name "outro"
        /// plus the entry, so the entries must match video asset names.
        /// </summary>
        private  readonly List<string> _toys = new List<string> {"Car","Bot","Rock"}; 
        private IAudio _toyReward;

        private IAudio _buttonClickedSFX,_correctSFX,_incorrectSFX,_needleMoveSfx;

        private IVideo _intro;
        private IVideo _outro;

        /// <summary>
        /// Five toggle buttons, one per possible sound; the button at index i stands for a count of
        /// i + 1.
        /// </summary>
        private List<ToggleButton> _buttons;

        /// <summary>
        /// The loop animation runs in the background, and the other one plays once per sound; its
        /// Completed handler hides it and shows the loop again.
        /// </summary>
        private IAnimation _soundWaveLoop,_soundWaveSound;

        /// <summary>
        /// Five slots 116 pixels apart on one row, matching the five buttons built in Intro.
        /// </summary>
        private static readonly Point[] BUTTONLOCS = {
            new Point(42, 348),
            new Point(158, 348),
            new Point(274, 348),
            new Point(390, 348),
            new Point(506, 348)
        };

        private static readonly Point ORIGIN = new Point(0, 0);
        private static readonly Point SCREEN = new Point(33, 0);
        private static readonly Point SCREENHL = new Point(21, 37);
        private static readonly Point GATEONSCREEN = new Point(34, -7);
        /// <summary>
        /// The gate slides between these two points; the off-screen one is 516 pixels higher, which
        /// reveals the word picture.
        /// </summary>
        private static readonly Point GATEOFFSCREEN = new Point(34, -523);
        private static readonly Point SUBMIT_BUTTON_LOC = new Point(658, 358);
        private static readonly Point NEEDLEPOINT=new Point(588,270);
        /// <summary>
        /// Registration point for the needle, so rotations turn it about this pivot instead of its
        /// corner.
        /// </summary>
        private static readonly Point NEEDLEPIVOT = new Point(12, 120);

        private static readonly Point SOUNDWAVELOC=new Point(240,450);

        /// <summary>
        /// 1-based index of the word being played; Intro sets it to 1, and Correct or
        /// SecondIncorrect end the activity once it reaches 5, so words 1 to 4 are used.
        /// </summary>
        private int _currentWord;
        /// <summary>
        /// Index of the highest lit button, or -1 when none is lit; a value of k means k + 1 sounds
        /// are selected.
        /// </summary>
        private int _selectedSound;

        /// <summary>
        /// Loaded once in the constructor and read at index _currentWord - 1, so it needs at least
        /// four entries for the four words.
        /// </summary>
        private readonly SoundCheckData[] _data;
        //Used to avoid trying to show phonemes break other states
        private bool _syncHighlightPhonemes, _forceClickThrouhPhonemes;
        /// <summary>
        /// Position in the guided walk through the sounds in SecondIncorrect; reset to 0 when that
        /// state starts.
        /// </summary>
        private int _phonemeIndex;

        /// <summary>
        /// Target needle angles indexed by _currentWord at the time MoveNeedle is called; word 1
        /// swings from the starting -60 to -30, and word 4 ends at 60.
        /// </summary>
        private static readonly int[] NEEDLEANGLES = new[] {-30, -30, 0, 30, 60, 90};

        /// <summary>
        /// Protected accessors give derived activities access to the buttons, submit button, screen
        /// and word data.
        /// </summary>
        protected List<ToggleButton> Buttons { get { return _buttons; } }
        protected IButtonSprite SubmitButton { get { return _submitButton; } }
        protected IGraphic Screen { get { return _screen; } }
        protected SoundCheckData[] Data { get { return _data; } }
        /// <summary>
        /// Loads the word data before any state runs; every graphic and audio is loaded later,
        /// inside the state methods.
        /// </summary>
        public SoundPlay(ActivityDependencies dependencies) : base(dependencies)
        {

            //Words table stuff
            var sp = new SoundCheckDataProvider(dependencies.DynamicDataProvider);
            // The words come from the activity's DataSet, so each data set gives its own four
            // words and their sound counts.
            _data = sp.GetWordsForDataSet(DataSet);
        }

        /// <summary>
        /// Loads shared assets, plays the intro video and lays out the scene, then starts the first
        /// word in COUNTSOUNDS.
        /// </summary>
        [State(StateNames.INTRO)]
        public void Intro()
        {
            int i;

            // Each case is one interaction; numbers without a case fall to the default, which
            // repeats the interaction.
            switch (StateManager.Interaction)
            {
                //Load the images and audio
                case 0:
                    //Images
                    _bkgPiece = InitializeGraphic("bkg_piece");
                    _soundWaveLoop = InitializeAnimation("waveformLoop");
                    _soundWaveSound = InitializeAnimation("waveformBig");
                    _gate = InitializeGraphic("icon_gate");
                    _background = InitializeGraphic("background");
                    _needle = InitializeGraphic("needle");
                    //Instructions
                    _clickHere = InitializeAudio("clickhere", AudioType.Instructional, AudioRequirement.None);
                    // The click-here prompt flashes the submit button while it plays and stops the
                    // flashing when it ends.
                    _clickHere.Started += _clickHere_Started;
                    _clickHere.Stopped +=_clickHere_Stopped;
                    
                    // After each one-shot waveform finishes, the scene returns to the looping
                    // waveform that Phoneme_Started and interaction 103 hid.
                    _soundWaveSound.Completed += (sender, args) =>
                    {
                        _soundWaveSound.Visible = false;
                        _soundWaveLoop.Visible = true;
                    };
                    //Sound screen and icon
                    _screen = InitializeGraphic("icon_screen");
                    // The highlight is parented to the screen and set as its highlight sprite, so
                    // Highlight and Unhighlight on _screen show it while the word or instruction
                    // plays.
                    _screenHL = InitializeGraphic("icon_screen_HL", _screen);
                    _screen.HighlightSprite = _screenHL;
                    // Pressing the screen replays the current word through _icon_Pressed.
                    _screen.Pressed += _icon_Pressed;
                    _screen.Enable();

                    //Words Buttons
                    _buttonClickedSFX = InitializeAudio("SP_buttonclicked_sfx", AudioType.SoundEffect);
                    _buttons = new List<ToggleButton>();
                    // Each toggle button is built from an inactive and an active sprite set, gets
                    // its list index, and shares button_click as its handler.
                    for (i = 0; i < 5; i++)
                    {
                        _buttons.Add(
                            new ToggleButton(InitializeButtonSprite("button_dim", "button_highlight", "button_depressed",
                                null), InitializeButtonSprite("button_on", "button_highlight", "button_depressed", null)));
                        _buttons[i].Index = i;
                        _buttons[i].Pressed += button_click;
                    }

                    //Submit Buttons
                    _submitButton = InitializeButtonSprite("Submit_On", "Submit_Correct", "Submit_Depressed");
                    _submitIncorrect = InitializeGraphic("Submit_Incorrect");
                    _submitOff = InitializeGraphic("Submit_Off");
                    // The submit handler reads _selectedSound and _currentWord, so these must be
                    // set before the button is enabled.
                    _submitButton.Pressed += _doneSwitch_Pressed;

                    //General purpose audio
                    _bgMusic = InitializeAudio("bkg_loop", AudioType.SoundEffect);
                    _SFXdoorOpen = InitializeAudio("door_open_sfx", AudioType.SoundEffect);
                    _SFXdoorClose = InitializeAudio("door_close_sfx", AudioType.SoundEffect);
                    
                    _correctSFX= InitializeAudio("CorrectSFX",AudioType.SoundEffect);
                    _incorrectSFX = InitializeAudio("IncorrectSFX", AudioType.SoundEffect);
                    _needleMoveSfx = InitializeAudio("NeedleMoveSFX", AudioType.SoundEffect);
                    break;

                //Load the intro animation
                case 1:
                    // The video is loaded in its own interaction, before case 2 positions it and
                    // case 3 plays it.
                    _intro = InitializeVideo("intro");
                    break;

                //Set the locations
                case 2:
                    _intro.Location = ORIGIN;
                    break;

                //Wait for the intro animation to finish
                case 3:
                    // The flow stays here until the intro video finishes.
                    StateManager.WaitFor(_intro.Play());
                    break;

                //Prepare the screen, background, buttons and needle
                case 4:
                    // The intro is disposed before the scene is laid out, since it is not used
                    // again.
                    _intro.Dispose();
                    _bkgPiece.Location = ORIGIN;
                    _background.Location = ORIGIN;
                    _background.ZIndex = 6;
                    _screen.Location = SCREEN;
                    _screenHL.Location = SCREENHL;
                    for (i = 0; i < 5; i++)
                    {
                        _buttons[i].Location = BUTTONLOCS[i];
                        // Buttons sit one level above the background so they draw over it.
                        _buttons[i].ZIndex = _background.ZIndex + 1;
                    }
                    _gate.Location = GATEONSCREEN;
                    // The gate starts closed, on screen and behind the background; CountSounds
                    // interaction 4 slides it away for each word.
                    _gate.ZIndex = 5;

                    // Submit starts disabled and covered by _submitOff, because no sound is
                    // selected yet.
                    _submitButton.Disable();
                    _submitButton.Location = SUBMIT_BUTTON_LOC;
                    _submitButton.ZIndex = 7;
                    _submitOff.Location = SUBMIT_BUTTON_LOC;
                    _submitOff.ZIndex = 9;
                    _submitOff.Visible = true;
                    _submitIncorrect.Location = SUBMIT_BUTTON_LOC;
                    _submitIncorrect.ZIndex = 8;
                    _submitIncorrect.Visible = false;

                    // The needle is placed, pivoted and turned to -60 here; MoveNeedle later turns
                    // it step by step toward the angle for each word.
                    _needle.Location = NEEDLEPOINT;
                    _needle.ZIndex = 20;
                    _needle.RegPoint = NEEDLEPIVOT;
                    _needle.Rotate(-60, false, Axis.Z);


                    _soundWaveLoop.Location = SOUNDWAVELOC;
                    _soundWaveLoop.Loop = true;
                    // The looping waveform plays at once; the one-shot waveform stays hidden until
                    // a sound plays.
                    _soundWaveLoop.Play(true);

                    _soundWaveSound.Location = SOUNDWAVELOC;
                    _soundWaveSound.Visible = false;

                    // The background music plays at half volume, and the final true argument is
                    // passed for the loop, as it is only for this sound.
                    AudioManager.PlaySfx(_bgMusic, 0.5f, true);
                    break;

                // Interaction 5 has an empty case and so does nothing; interaction 6 then starts
                // the first word.
                case 6:
                    _currentWord = 1;
                    StateManager.GoToState(StateNames.COUNTSOUNDS);
                    break;

                case 5:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Sets up one word: loads its picture and sounds, closes and reopens the gate, plays the
        /// word with prompts, and enables input for 15 seconds.
        /// </summary>
        [State(StateNames.COUNTSOUNDS)]
        public void CountSounds()
        {
            int i;

            switch (StateManager.Interaction)
            {
                // Audio instructions
                case 0:
                    // The instruction prompts are loaded only once, on the first word, and are
                    // reused for the later words.
                    if (_currentWord == 1)
                    {
                        //First introduction instruction
                        _instruct1 = InitializeAudio("SP_instruct1", AudioType.Instructional, AudioRequirement.None);

                        _instruct2 = InitializeAudio("SP_instruct2", AudioType.Instructional, AudioRequirement.None);

                        _instruct3 = InitializeAudio("SP_instruct3", AudioType.Instructional, AudioRequirement.None);
                        // While this prompt plays, the submit button is shown and flashes to draw
                        // attention to it.
                        _instruct3.Started += delegate
                        {
                            _submitOff.Visible = false;
                            _submitButton.StartFlashing();
                        };
                        // When the prompt stops, _submitOff covers the button again only if it is
                        // still disabled, so a selection made meanwhile keeps submit visible.
                        _instruct3.Stopped += delegate
                        {
                            if (!_submitButton.IsEnabled)
                            {
                                _submitOff.Visible = true;
                            }
                            _submitButton.StopFlashing();
                        };

                        SP_2 = InitializeAudio("SP_2", AudioType.Instructional, AudioRequirement.None);
                        SP_1 = InitializeAudio("SP_1", AudioType.Instructional, AudioRequirement.None);

                    }
                    break;

                // Reset the buttons and close the door
                case 1:
                    // Clearing the selection leaves every button inactive; UpdateButtons in
                    // interaction 2 then enables only the first.
                    ResetButtons();
                    _submitOff.Visible = true;
                    _submitButton.Unhighlight();
                    _submitIncorrect.Visible = false;

                    // The gate starts closed for word 1, so it only has to slide back for later
                    // words.
                    if (_currentWord > 1)
                    {
                        StateManager.WaitFor(
                            _gate.SlideTo(GATEONSCREEN, 1250, 0));
                        AudioManager.PlaySfx(_SFXdoorClose, 0.5f);
                    }
                    break;

                // Prepare word sound
                case 2:
                    UpdateButtons();
                    // The try count restarts for each word, so FirstIncorrect can tell a first
                    // wrong submission from a later one.
                    _numberOfTries = 0;

                    // The previous word's picture is disposed before the new one is loaded under
                    // the same field.
                    if (null != _icon)
                    {
                        _icon.Dispose();
                    }


                    //Word picture
                    _icon = InitializeGraphic("icon"+_currentWord,_screen);

                    //Words, phonemes and audio sequence
                    _word = InitializeAudio("word"+_currentWord, AudioType.VoiceOver, AudioRequirement.None);
                    _word.Started += delegate { _screen.Highlight(); };
                    _word.Stopped += delegate { _screen.Unhighlight(); };

                    // These handlers are added again on every word, so the instruction highlights
                    // the screen each time it plays.
                    _instruct2.Started += delegate { _screen.Highlight(); };
                    _instruct2.Stopped += delegate { _screen.Unhighlight(); };

                    _wordSounds = InitializeAudioSequence(false);
                    // The sound count comes from the data entry of the current word, for example 3
                    // sounds for word 2 gives word2sound1 to word2sound3.
                    _sounds = new IAudio[_data[_currentWord - 1].NumberOfSounds];
                    for (i = 0; i < _data[_currentWord - 1].NumberOfSounds; i++)
                    {
                        _sounds[i] = InitializeAudio("word"+_currentWord + "sound" + (i + 1), AudioType.VoiceOver, AudioRequirement.None);
                        _wordSounds.Audios.Add(_sounds[i]);
                        // Each sound start passes through Phoneme_Started, which acts only while
                        // _syncHighlightPhonemes is set.
                        _sounds[i].Started += Phoneme_Started;
                    }

                    break;

                //Show the word picture
                case 3:
                    _icon.Resize(220, 180);

                    // Moving the registration point to the center makes the location place the
                    // middle of the 220 by 180 picture.
                    _icon.RegPoint = new Point(_icon.Width / 2, _icon.Height / 2);
                    _icon.Location = new Point(191, 165);
                    break;

                //Open the door
                case 4:
                    AudioManager.PlaySfx(_SFXdoorOpen, 0.5f);
                    // The door sound starts while the gate slides up, and the flow waits for the
                    // slide to finish.
                    StateManager.WaitFor(_gate.SlideTo(GATEOFFSCREEN, 1250, 0));
                    break;

                //Audio
                case 5:
                    StateManager.WaitFor(AudioManager.Play(_word, false));
                    break;

                //Audio
                case 6:
                    // The last instruction is set to _instruct1 before the prompt plays.
                    AudioManager.SetLastInstruction(_instruct1);
                    StateManager.WaitFor(
                        AudioManager.Play(InitializeAudioSequence(new[] {SP_2,_word}), false)
                        );
                    break;

                //Pause
                case 7:
                    // A two-second pause before the next prompt.
                    StateManager.WaitFor(Delay(2000, true));
                    break;

                //Audio for the first word
                case 8:
                    // Interactions 8 and 10 play only on the first word; on later words they do
                    // nothing and the flow moves on.
                    if (_currentWord == 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct2, false));
                    }
                    break;

                case 9:
                        StateManager.WaitFor(
                        AudioManager.Play(InitializeAudioSequence(new[] {SP_1, _word}), false)
                        );
                    break;
                //Instructions for the first word
                case 10:
                    if (_currentWord == 1)
                    {
                        StateManager.WaitFor(
                            AudioManager.Play(InitializeAudioSequence(new[] {_instruct1,_instruct3}), false)
                            );
                    }
                    break;

                //Input
                case 11:
                    // Input is enabled for 15000 ms, and from here button_click and
                    // _doneSwitch_Pressed drive the state changes.
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Has a single empty interaction; any later interaction repeats.
        /// </summary>
        [State(StateNames._BUTTONCLICKED)]
        public void ButtonClicked()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Celebrates a right count: highlights submit, swings the needle, replays the word with
        /// its sounds lit one by one, then moves to the next word or the ending.
        /// </summary>
        [State(StateNames.CORRECTANIMATION)]
        public void Correct()
        {
            switch (StateManager.Interaction)
            {
                //Disable input and load audios
                case 0:
                    // Input is disabled first so no clicks can change _selectedSound during the
                    // feedback.
                    DisableUserInput(true);
                    // One of several praise clips is chosen at random, numbered from the random
                    // value plus one.
                    _great = InitializeAudio("phseg_reward"+(RandomFactory.Next(6) + 1)+"_Sam", AudioType.VoiceOver, AudioRequirement.None);
                    _thereAreNumSounds = InitializeAudio("SP_fdk_sounds", AudioType.Kelly, AudioRequirement.None);
                    _say = InitializeAudio("SP_instruct4", AudioType.Kelly, AudioRequirement.None);
                    break;

                //Highlight the submit button
                case 1:
                    _submitButton.Highlight();
                    break;

                //Ding
                case 2:
                    StateManager.WaitFor(AudioManager.PlaySfx(_correctSFX,1.0f));
                    break;

                //Move the needle
                case 3:
                    // Waits are registered for both the needle swing and the praise audio in this
                    // one interaction.
                    StateManager.WaitFor(MoveNeedle());
                    StateManager.WaitFor(AudioManager.Play(_great,false));
                    break;
                    
                //Reset the buttons and play the audio
                case 4:
                    // Clearing the buttons lets Phoneme_Started light them again one by one as the
                    // sounds play.
                    ResetButtons();
                    StateManager.WaitFor(
                        AudioManager.Play(InitializeAudioSequence(new[]
                        {_thereAreNumSounds,_word,_say}))
                        );
                    break;
                    
                //Play the phonemes audio
                case 5:
                    // The flag is set only while the sound sequence plays, so clips started
                    // elsewhere light nothing.
                    _syncHighlightPhonemes = true;
                    StateManager.WaitFor(AudioManager.Play(_wordSounds));
                    break;

                //Turn back to the default sound wave animation
                case 6:
                    _syncHighlightPhonemes = false;
                    break;

                //Go to the next word or the next state
                case 7:
                    _currentWord++;
                    // Words 1 to 4 go back to COUNTSOUNDS; after word 4 the count reaches 5 and
                    // the ending starts.
                    if (_currentWord < 5)
                    {
                        StateManager.GoToState(StateNames.COUNTSOUNDS);
                    }
                    else
                    {
                        StateManager.GoToState(StateNames.ENDINGANIMATION);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        /// <summary>
        /// Count of submit presses for the current word, reset in CountSounds and raised by
        /// _doneSwitch_Pressed.
        /// </summary>
        private int _numberOfTries;
        /// <summary>
        /// Handles a wrong count: marks submit as incorrect and clears the buttons; on the first
        /// try it also plays the word's sounds and an instruction, and otherwise it hands off to
        /// SecondIncorrect.
        /// </summary>
        [State(StateNames.FIRSTINCORRECTANIMATION)]
        public void FirstIncorrect()
        {
            switch (StateManager.Interaction)
            {
                //Disable input and load audio
                case 0:
                    DisableUserInput(true);
                    _incorrect1 = InitializeAudio("SP_incorrectfdk1",AudioType.Kelly,AudioRequirement.None);
                    // _instruct2 is loaded again here from a different audio name, which replaces
                    // the clip CountSounds highlights the screen for.
                    _instruct2 = InitializeAudio("SP_instruct1", AudioType.Instructional, AudioRequirement.None);
                
                    break;

                //Show the incorrect buttons
                case 1:
                    // The incorrect overlay replaces _submitOff so the red submit look shows.
                    _submitIncorrect.Visible = true;
                    _submitOff.Visible = false;
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.PlaySfx(_incorrectSFX,1.0f));
                    break;

                //Reset the buttons
                case 3:
                    // The selection is cleared and the buttons rebuilt, after which only the first
                    // button is enabled again.
                    ResetButtons();
                    UpdateButtons();
                    _submitIncorrect.Visible = true;
                    _submitOff.Visible = false;
                    break;

                //If the number of tries is one go to the next interaction
                //Go to the second incorrect state
                case 4:
                    // A value of 1 means this was the first submission for the word; for example a
                    // second wrong press gives 2 and goes to SECONDINCORRECTANIMATION.
                    if (_numberOfTries == 1)
                    {
                        StateManager.GoToNextInteraction();
                    }
                    else
                    {
                        StateManager.GoToState(StateNames.SECONDINCORRECTANIMATION);
                    }
                    break;

                //Audio
                case 5:
                    StateManager.WaitFor(AudioManager.Play(_incorrect1));
                    break;

                //Audio
                case 6:
                    // During FIRSTINCORRECTANIMATION, Phoneme_Started swaps the waveform but does
                    // not light buttons, so the answer is not shown.
                    _syncHighlightPhonemes = true;
                    StateManager.WaitFor(AudioManager.Play(_wordSounds));
                    break;

                //Audio
                case 7:
                    _syncHighlightPhonemes = false;
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct2, false));
                    break;

                //Restart input
                case 8:
                    // The normal submit cover returns before input is enabled for another try.
                    _submitIncorrect.Visible = false;
                    _submitOff.Visible = true;

                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Walks the learner through the word: names the number of sounds, then flashes each button
        /// in turn, waits for a click, plays that sound, and finally swings the needle and moves
        /// on.
        /// </summary>
        [State(StateNames.SECONDINCORRECTANIMATION)]
        public void SecondIncorrect()
        {
            switch (StateManager.Interaction)
            {
                //Load audio
                case 0:
                    // The guided walk starts from the first sound.
                    _phonemeIndex = 0;
                    _incorrect2 = InitializeAudio("SCH_16",AudioType.VoiceOver,AudioRequirement.None);
                    _thereAreNumSounds = InitializeAudio("SP_fdk_sounds", AudioType.Kelly, AudioRequirement.None);
                    _say = InitializeAudio("SP_instruct4", AudioType.Kelly, AudioRequirement.None);
                    break;

                //Disable input and clear the selection
                case 1:
                    DisableUserInput(true);
                    // Setting -1 and calling UpdateButtons clears every button before the buttons
                    // are disabled one by one in interaction 4.
                    _selectedSound = -1;
                    UpdateButtons();
                    break;

                //Play the incorrect feedback
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_incorrect2));
                    break;

                //Play the number of sounds and the word
                case 3:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(new []{_thereAreNumSounds,_word})));
                    break;

                //Disable the buttons and the screen, then play "say"
                case 4:
                    // All buttons, the screen and the picture are disabled, so only the button
                    // that the loop enables can be pressed.
                    _submitIncorrect.Visible = false;
                    foreach (var buttom in _buttons)
                    {
                        buttom.ShowInactiveButton();
                        buttom.Disable();
                    }
                    _submitOff.Visible = true;
                    _screen.Disable();
                    _icon.Disable();

                    // With this flag set, button_click jumps straight to interaction 103 and skips
                    // the count selection logic.
                    _forceClickThrouhPhonemes = true;
                    StateManager.WaitFor(AudioManager.Play(_say, false));
                    break;

                case 5:
                    // Jumps to the per-sound loop at 100; control returns to 6 when every sound
                    // has been clicked.
                    StateManager.GoToInteraction(100);
                    break;
                //Start flashing the button
                case 100:
                    // Only the button for the current sound flashes and is enabled.
                    _buttons[_phonemeIndex].StartFlashing();
                    _buttons[_phonemeIndex].Enable();
                    break;

                //Play audio to click here
                case 101:
                    // The click-here prompt plays only before the first sound, but it is set as
                    // the last instruction on every pass.
                    if (_phonemeIndex == 0)
                    {
                        StateManager.WaitFor(AudioManager.Play(_clickHere, false));
                    }
                    AudioManager.SetLastInstruction(_clickHere);

                    // No case exists for 102, so if reached the default repeats it, holding the
                    // flow until a button click jumps to 103.
                    EnableUserInput(15000, false);
                    break;

                case 103:
                    // Plays the sound matching the clicked button; _phonemeIndex must stay below
                    // the number of sounds, which the check in 104 keeps.
                    StateManager.WaitFor(AudioManager.Play(_wordSounds.Audios[_phonemeIndex], false));

                    // The button is disabled at once so a second click cannot jump to 103 again
                    // while the sound plays.
                    _buttons[_phonemeIndex].Disable();

                    _soundWaveLoop.Visible = false;
                    _soundWaveSound.Visible = true;
                    _soundWaveSound.Play();
                    break;

                // Input is disabled, and the clicked button stops flashing and stays lit as a
                // counted sound.
                case 104:
                    DisableUserInput(true);
                    _buttons[_phonemeIndex].StopFlashing();
                    _buttons[_phonemeIndex].ShowActiveButton();
                    _buttons[_phonemeIndex].Disable();

                    // The pre-increment moves to the next sound; for a 3-sound word, passes with
                    // index 0, 1 and 2 loop to 100, and the third pass goes to 6.
                    if (++_phonemeIndex < _wordSounds.Audios.Count)
                    {
                        StateManager.GoToInteraction(100);
                    }
                    else
                    {
                        StateManager.GoToInteraction(6);
                    }
                    break;

                // Restores the screen and picture and clears both flags, so button_click and
                // Phoneme_Started act normally again.
                case 6:
                    _screen.Enable();
                    _icon.Enable();
                    _forceClickThrouhPhonemes = false;
                    _syncHighlightPhonemes = false;
                    break;

                //Move the needle
                case 7:
                    // The needle still advances for the word, although the count was given by the
                    // walk-through.
                    StateManager.WaitFor(MoveNeedle());
                break;

                //Move to the next word or end the activity
                case 8:
                    // Same advance as in Correct: words 1 to 4 go back to COUNTSOUNDS, and after
                    // word 4 the ending starts.
                    _currentWord++;
                    if (_currentWord < 5)
                    {
                        StateManager.GoToState(StateNames.COUNTSOUNDS);
                    }
                    else
                    {
                        StateManager.GoToState(StateNames.ENDINGANIMATION);
                    }
                    break;

                    
                //Default: Repeat the interaction
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        /// <summary>
        /// Picks a random toy, plays the shared toy-fixed audio, then shows the matching outro
        /// video with its own voice line and ends the activity.
        /// </summary>
        [State(StateNames.ENDINGANIMATION)]
        public void EndingAnimation()
        {
            string toy;
            switch (StateManager.Interaction)
            {
                case 0:
                    // The random value must be a valid index into the three-entry _toys list.
                    toy = _toys[RandomFactory.Next(_toys.Count)];
                    _outro = InitializeVideo("outro" + toy);
                    // Maps each toy name to its own reward clip, with a generic toy-fixed clip as
                    // the fallback.
                    switch (toy)
                    {
                        case "Car":
                            _toyReward = InitializeAudio("SP_carfixed_anim_Sam", AudioType.VoiceOver,
                                AudioRequirement.None);
                            break;

                        case "Rock":
                            _toyReward = InitializeAudio("SP_rocketfixed_anim_Sam", AudioType.VoiceOver,
                                AudioRequirement.None);
                            break;

                        case "Bot":
                            _toyReward = InitializeAudio("SP_robotfixed_anim_Sam", AudioType.VoiceOver,
                                AudioRequirement.None);
                            break;

                        default:
                            _toyReward = InitializeAudio("SP_toyfixed_Sam", AudioType.VoiceOver,
                                AudioRequirement.None);
                            break;
                    }
                    _toyFixed = InitializeAudio("SP_toyfixed_Sam", AudioType.VoiceOver, AudioRequirement.None);
                    break;

                //Play the toy fixed audio
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_toyFixed,false));
                    break;

                case 2:
                    // The background is dropped to z 0 and the outro raised to 99 so the video
                    // draws over the whole scene.
                    _background.ZIndex = 0;
                    _outro.ZIndex = 99;

                    // The needle is disposed before the outro, so MoveNeedle must not be called
                    // after this point.
                    _needle.Dispose();
                    _outro.Location = ORIGIN;
                    break;

                case 3:
                    // Waits are registered for both the outro video and the reward voice line.
                    StateManager.WaitFor(_outro.Play());
                    StateManager.WaitFor(AudioManager.Play(_toyReward,false));
                    break;

                case 4:
                    // Called once the outro and its audio are done, ending the activity.
                    LetsGo();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        /// <summary>
        /// Reset the numbers of sounds buttons
        /// </summary>
        private void ResetButtons()
        {
            // Only the look and highlight are reset here; enabled state is left for UpdateButtons
            // to set.
            foreach (var button in _buttons)
            {
                button.ShowInactiveButton();
                button.Unhighlight();
            }
            // -1 means no sound is selected, which UpdateButtons treats as submit disabled.
            _selectedSound = -1;
        }

        /// <summary>
        /// Automatically update the numbers of sound buttons depending on the correct state
        /// </summary>
        private void UpdateButtons()
        {
            //If there isn't any selected, disable the submit button
            if (_selectedSound < 0)
            {
                // With nothing selected, submit is disabled and covered, and the count instruction
                // becomes the last instruction; once a sound is selected the submit instruction
                // takes its place.
                _submitButton.Disable();
                _submitOff.Visible = true;
                // The instruction fields stay null until CountSounds loads them on the first word,
                // so these checks guard earlier calls.
                if (null != _instruct1)
                {
                    AudioManager.SetLastInstruction(_instruct1);
                }
            }
            else
            {
                _submitButton.Enable();
                _submitOff.Visible = false;
                if (null != _instruct3)
                {
                    AudioManager.SetLastInstruction(_instruct3);
                }
            }

            // Only two buttons are ever enabled, the highest lit one and the next unlit one; for
            // example, with _selectedSound 2, buttons 0 to 2 are lit, 2 and 3 are enabled, and 4
            // is disabled, so the count changes by one at a time.
            for (int i = 0; i < 5; i++)
            {
                //If is less or equal (the number is selected)
                if (i <= _selectedSound)
                {
                    // Lit buttons below the top one are disabled, so only the top lit button can
                    // be pressed to remove a sound.
                    _buttons[i].ShowActiveButton();
                    if (i == _selectedSound)
                    {
                        _buttons[i].Enable();
                    }
                    else
                    {
                        _buttons[i].Disable();
                    }
                }
                //If is greater (the number isn't selected)
                else if (i > _selectedSound)
                {
                    _buttons[i].ShowInactiveButton();
                    // The first unlit button stays enabled so the next sound can be added; with -1
                    // that is button 0.
                    if (i == _selectedSound + 1)
                    {
                        _buttons[i].Enable();
                    }
                    else
                    {
                        _buttons[i].Disable();
                    }
                }
            }
        }
        /// <summary>
        /// Manage the buttons behaviors
        /// </summary>
        private void button_click(object sender, PressEventArgs e)
        {
            // Any playing audio is interrupted, so a click cuts off the current prompt before the
            // click sound plays.
            AudioManager.InterruptAudio();
            AudioManager.PlaySfx(_buttonClickedSFX, 0.5f);

            // In the guided walk of SecondIncorrect, a click only triggers playing the current
            // sound at interaction 103.
            if (_forceClickThrouhPhonemes)
            {
                StateManager.GoToInteraction(103);
                return;
            }
            AudioManager.SetLastInstruction(_instruct3);
            // The sender must be a ToggleButton, since its Index is read without a null check.
            ToggleButton button = sender as ToggleButton;
            int aux = button.Index;

            // Since only the top lit and the next unlit button are enabled, a press above the
            // selection adds one sound and any other press removes one; for example, pressing
            // button 3 with _selectedSound 2 makes it 3.
            if (aux > _selectedSound)
            {
                _selectedSound++;
                UpdateButtons();
            }
            else
            {
                _selectedSound--;
                UpdateButtons();
            }
            // In state 2, the button stops flashing and the flow jumps to interaction 20.
            if (StateManager.State == 2)
            {
                button.StopFlashing();
                StateManager.GoToInteraction(20);
            }
        }

        /// <summary>
        /// Checks the selected number of sounds when the submit button is pressed
        /// </summary>
        private void _doneSwitch_Pressed(object sender, PressEventArgs e)
        {
            // Every press counts as a try, whether the answer is right or wrong.
            _numberOfTries++;
            // In state 2, any submit goes to CORRECTANIMATION without checking the count.
            if (StateManager.State == 2)
            {
                _submitButton.StopFlashing();
                StateManager.GoToState(StateNames.CORRECTANIMATION);
            }
           else 
           {
               // _selectedSound is zero-based, so a word with 3 sounds is correct when it equals
               // 2, meaning buttons 0 to 2 are lit; with five buttons, only counts from 1 to 5 can
               // be matched.
               if (_selectedSound == _data[_currentWord-1].NumberOfSounds-1)
               {
                   StateManager.GoToState(StateNames.CORRECTANIMATION);
               }
               else
               {
                   StateManager.GoToState(StateNames.FIRSTINCORRECTANIMATION);
               }
           }
        }


        /// <summary>
        /// Activates a needle animation and wait for it to end
        /// </summary>
        internal AnimationActionWaitEvent MoveNeedle()
        {
            // Starts the needle sound without waiting; the returned wait event covers only the
            // rotation.
            AudioManager.PlaySfx(_needleMoveSfx, 1, false);
            // The target angle comes from NEEDLEANGLES at the current word, so this must run
            // before _currentWord is raised.
            return new AnimationActionWaitEvent(this, _moveNeedle, _needle, NEEDLEANGLES[_currentWord]);
        }

        /// <summary>
        /// Registered action run by the state manager while the needle wait is active; each call
        /// turns the needle 0.5 degrees from where it is.
        /// </summary>
        private void _moveNeedle()
        {
            // The step is 0.5, which is exact in binary floating point, so the rotation lands
            // exactly on the integer target; for example, -60 to -30 takes 60 steps.
            _needle.Rotate(0.5, true, Axis.Z);
        }

        /// <summary>
        /// Wait event that keeps a rotation action registered until the graphic reaches the target
        /// angle or the wait is interrupted.
        /// </summary>
        internal class AnimationActionWaitEvent : WaitEvent
        {
            private readonly Activity _activity;
            private readonly IGraphic _graphic;

            private readonly Action _action;

            private bool _interrupted;

            private readonly int _finalAngle;

            /// <summary>
            /// Registering the action in the constructor starts the rotation as soon as the event
            /// is created.
            /// </summary>
            public AnimationActionWaitEvent(Activity act, Action toRemove, IGraphic toRotate, int endingRotation)
            {
                _interrupted = false;
                _graphic = toRotate;
                _activity = act;
                _action = toRemove;
                _finalAngle = endingRotation;
                _activity.StateManager.RegisterAction(_action);
            }

            /// <summary>
            /// The rotation must reach the angle exactly, since equality is tested; the check
            /// unregisters the action when it reports finished.
            /// </summary>
            public override bool IsFinished
            {
                get
                {
                    if (_interrupted || _graphic.Rotation == _finalAngle)
                    {
                        _activity.StateManager.UnRegisterAction(_action);
                        return true;
                    }
                    
                    return false;
                }
            }

            /// <summary>
            /// Turns the needle straight to the final angle, with the false argument for an
            /// absolute rotation as in Intro, and marks the wait interrupted so the next IsFinished
            /// check unregisters the action.
            /// </summary>
            public override void Interrupt()
            {
                _graphic.Rotate(_finalAngle, false, Axis.Z);
                _interrupted = true;
            }
        }

        /// <summary>
        /// Lights the button for each sound as it starts and swaps in the one-shot waveform, but
        /// only while a sound sequence is playing with the flag set.
        /// </summary>
        private void Phoneme_Started(object sender, AudioEventArgs e)
        {
            if(_syncHighlightPhonemes)
            {
                // The button index comes from the last character of the clip name, for example
                // "word2sound3" gives 3 and index 2, so this relies on sound numbers of one digit.
                int index =Convert.ToInt32(e.Audio.AudioName.Substring(e.Audio.AudioName.Length -1)) -1;
                //SHOW THE PHONEMES
                if (StateManager.State!= StateNames.FIRSTINCORRECTANIMATION)
                {
                    _buttons[index].ShowActiveButton();

                }
                // The one-shot waveform replaces the loop; its Completed handler from Intro
                // restores the loop.
                _soundWaveLoop.Visible = false;
                _soundWaveSound.Visible = true;
                _soundWaveSound.Play();
            }
        }

        /// <summary>
        /// Replays the current word when the screen is pressed; the screen is disabled during the
        /// guided walk, so this does not fire then.
        /// </summary>
        private void _icon_Pressed(object sender, PressEventArgs e)
        {
            AudioManager.Play(_word,false);
        }

        /// <summary>
        /// Stops the submit flashing that the click-here prompt started.
        /// </summary>
        void _clickHere_Stopped(object sender, AudioEventArgs e)
        {
            SubmitButton.StopFlashing();
        }

        /// <summary>
        /// Flashes the submit button for as long as the click-here prompt plays.
        /// </summary>
        void _clickHere_Started(object sender, AudioEventArgs e)
        {
            SubmitButton.StartFlashing();
        }
    }
}
