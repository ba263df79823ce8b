/*
 * Runs a syllable lesson as a chain of numbered states, each a method tagged with a State id and
 * driven step by step through StateManager.Interaction. WaitFor holds a step until its video,
 * audio, move or delay ends, and GoToState passes control on. The learner drags the target word's
 * letters into a puzzle, taps the other vowels to swap them into the word, drags each vowel onto a
 * box in shuffled order to build syllables, then hears a highlighted review. Press and audio
 * handlers update the shared counters and the selected and previous vowel fields that the states
 * read, and tiles are told apart by the last character of their media names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
// ReSharper disable DoNotCallOverridableMethodsInConstructor

namespace Imagine.Activities.SilabasIntroduccion
{
    
    [ActivityVisibility(ReleaseLevel.FeatureComplete, ReleaseVisibility.ProductInternal)]
    [ProductFeature(Product.Espanol)]
    public class SilabasIntroduccion : Activity
    {
        /// <summary>
        /// State ids used by the State attributes and GoToState; the run goes Intro, PlaceLetters,
        /// then OnPressEnded enters ChangeVowel, taps in OnPressed enter LetterAnimation, then
        /// ClickOnEachSyllable, drops enter CorrectSyllableDragged, and finally
        /// HighlightEachSyllable.
        /// </summary>
        protected const int IntroState = 1;
        protected const int PlaceLettersState = 2;
        protected const int ChangeVowelState = 3;
        protected const int LetterAnimationState = 4;
        protected const int ClickOnEachSyllableState = 5;
        protected const int CorrectSyllableDragged = 6;
        protected const int HighlightEachSyllableState = 7;
       
        /// <summary>
        /// Dataset for the current DataSet: target word, grayed-out vowel, piece locations and
        /// rotations, and review syllables, read across the stages.
        /// </summary>
        private readonly SilabasIntroduccionDatasetData _data;

        private IVideo _video, _splash;
        private IAudio _incorrectSfx, _correctSfx, _swishSfx, _slideSfx, _popSfx, _instruct1, _instruct1b, _instruct2, _instruct3,
            _instruct4, _instruct5, _instruct6, _instruct7, _instruct8, _instruct9, _instruct10, _instruct11, _instruct12;
        private IAudio _mainWordAudio, _reviewSyllablesAudio, _mainVowelAudio;
        /// <summary>
        /// Sound of each vowel except the grayed-out one, keyed by the vowel letter;
        /// LetterAnimation looks the tapped vowel up here, so the grayed-out vowel has no entry.
        /// </summary>
        private readonly Dictionary<string, IAudio> _vowelList; 
        /// <summary>
        /// Syllable audio keyed by the dataset's review syllable text; callers pick a syllable by
        /// testing whether its key contains a vowel character, e.g. a key "so" matches 'o'.
        /// </summary>
        private readonly Dictionary<string, IAudio> _syllableList;
        private IGraphic _background1, _border, _puzzle;
        private IGraphic _dragbox, _vowels, _background2, _splashBg, _dragBoxHi;
        /// <summary>
        /// _lettersUpRight and _letterColliders are parallel by letter index: piece i and collider
        /// i share the media name letterNormal_{i}{letter}. _vowelsHiList is built in a, e, i, o, u
        /// order, so its index i pairs with _vowelLocations[i].
        /// </summary>
        private readonly List<IGraphic> _lettersUpRight, _letterColliders, _vowelsHiList, _reviewSyllables;
        private IGraphic _selectedLetter, _previousLetter;
        private IAnimation _outAnimation, _inAnimation;
        /// <summary>
        /// One string per character of the target word, filled in PlaceLetters step 0; its count
        /// sets how many pieces and colliders are made.
        /// </summary>
        private readonly List<string> _letters = new List<string>();
        /// <summary>
        /// Starts in a, e, i, o, u order, which ChangeVowel step 3 relies on to pair entries with
        /// _vowelsHiList by index; ClickOnEachSyllable step 2 shuffles it into the order syllables
        /// are asked for, after which vowels are matched by media-name suffix instead of index.
        /// </summary>
        private readonly List<string> _vowelLetterList = new List<string> { "a", "e", "i", "o", "u" };

        /// <summary>
        /// _numberOfVowelsPlaced counts taps in the first half, then is reset to 0 and used as the
        /// index into the shuffled _vowelLetterList for the syllable currently asked for.
        /// </summary>
        private int _numberOfLettersPlacedInPuzzle, _numberOfVowelsPlaced, _numberOfSyllablesSaid, _timesIncorrect;
        /// <summary>
        /// _isInLastSection turns OnPressed off once the drag-to-box section starts;
        /// _lettersNeedToBeSwitched records that a piece landed on another collider holding the
        /// same letter.
        /// </summary>
        private bool _isInLastSection, _lettersNeedToBeSwitched;
        /// <summary>
        /// Last characters of the previous and newly tapped vowel media names, e.g. 'a' and 'e',
        /// used for animation names, audio lookup and the special 'i' placement.
        /// </summary>
        private char _last, _last2;

        /// <summary>
        /// Fixed screen positions; the 'i' slot at (400,240) shares Y 240 with the chosen slot,
        /// which the Y test in OnPressed relies on to find the current vowel.
        /// </summary>
        private readonly QuaviTix.Point _animationLocation = new QuaviTix.Point(275,57);
        private readonly QuaviTix.Point _vowelChosenLocation = new QuaviTix.Point(351,240);
        private readonly QuaviTix.Point _vowelWithDragBoxLocation = new QuaviTix.Point(415,240);
        private readonly QuaviTix.Point _specialCaseVowelISpinLocation = new QuaviTix.Point(400,240);
        private readonly QuaviTix.Point _dragBoxLocation = new QuaviTix.Point(270,60);
        private readonly QuaviTix.Point _dragBoxHiLocation = new QuaviTix.Point(252,42);
        /// <summary>
        /// Top-left spots of the five vowel tiles in a, e, i, o, u order; placement code adds half
        /// the tile width and its full height, the same offsets used for the bottom-centre
        /// RegPoint.
        /// </summary>
        private readonly List<QuaviTix.Point> _vowelLocations = new List<QuaviTix.Point> { new QuaviTix.Point(80,349), new QuaviTix.Point(238,349), new QuaviTix.Point(385,311), new QuaviTix.Point(460,349), new QuaviTix.Point(615,350) };

        /// <summary>
        /// Read-only protected views of private state for derived classes.
        /// </summary>
        protected List<IGraphic> test_lettersUpRight{ get { return _lettersUpRight; } }
        protected List<IGraphic> test_letterColliders{ get { return _letterColliders; } }
        protected List<IGraphic> test_vowelsHiList{ get { return _vowelsHiList; } }
        protected Dictionary<string, IAudio> test_syllableList { get { return _syllableList; } }
        protected List<string> test_vowelLetterList { get { return _vowelLetterList; } }
        protected int test_numberOfVowelsPlaced { get { return _numberOfVowelsPlaced; } }
        protected IGraphic test_dragbox { get { return _dragbox; } }

        /// <summary>
        /// Creates the collections up front so states and handlers can add to them; the dataset is
        /// fetched once here.
        /// </summary>
        public SilabasIntroduccion(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _data = new SilabasIntroduccionDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
           
            _lettersUpRight = new List<IGraphic>();
            _letterColliders = new List<IGraphic>();
            _vowelsHiList = new List<IGraphic>();
            _reviewSyllables = new List<IGraphic>();
            _vowelList = new Dictionary<string, IAudio>();
            _syllableList = new Dictionary<string, IAudio>();
        }

        #region Initial States
        [State(IntroState)]
        public void Intro_State()
        {
            // Media is loaded one step ahead of where it is shown: the splash and audio load in
            // step 0, the second video while the splash background is placed, and the backgrounds
            // while that video plays.
            switch (StateManager.Interaction)
            {
                case 0:
                    _splash = InitializeVideo("splash");
                    _splashBg = InitializeGraphic("splashBg", visible:false);
                    // All instruction and syllable audio is created here, so _syllableList and
                    // _mainWordAudio exist before any later state uses them.
                    InitializeInstructAudios();
                    break;
                case 1:
                    _splash.Location = QuaviTix.Point.Origin;
                    StateManager.WaitFor(_splash.Play());
                    break;
                case 2:
                    // Step 1 waited on the splash, so it has finished; _splashBg stays behind the
                    // next video until PlaceLetters step 2 disposes it.
                    _splash.Dispose();
                    _splashBg.Location = QuaviTix.Point.Origin;
                    _video = InitializeVideo("video");
                    break;
                case 3:
                    _video.Location = QuaviTix.Point.Origin;
                    StateManager.WaitFor(_video.Play());
                    // Background, border and puzzle load hidden while the video plays and are
                    // placed in step 4.
                    _background1 = InitializeGraphic("background1", visible:false);
                    _border = InitializeGraphic("border", visible:false);
                    _puzzle = InitializeGraphic("puzzle", visible:false);
                    break;
                case 4:
                    _background1.Location = QuaviTix.Point.Origin;
                    _border.Location = QuaviTix.Point.Origin;
                    _puzzle.Location = QuaviTix.Point.Origin;
                    // Keeps the border above the vowel tiles (ZIndex 1), the review layer (2) and
                    // pieces raised by 3 while dragged.
                    _border.ZIndex = 10;

                    StateManager.GoToState(PlaceLettersState);
                    break;
               default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(PlaceLettersState)]
        public void PlaceLetters_State()
        {
            switch (StateManager.Interaction)
            {
                // Step 0 gives each letter an invisible drop target and a draggable piece with the
                // same media name, e.g. for "sol" both get letterNormal_0s, letterNormal_1o and
                // letterNormal_2l.
                case 0:
                    //go through all letters in the word, and put them in a list
                    foreach (var letter in _data.TargetWord)
                    {
                        _letters.Add(letter.ToString());
                    }
                    //Create a puzzle collider and a draggable piece (with highlight and gray sprites) for each letter
                    for (int i = 0; i < _letters.Count; i++)
                    {
                        _letterColliders.Add(InitializeGraphic("letterNormal_" + i + _letters[i], visible: false));

                        //The up right piece the user drags into the puzzle
                        IGraphic letter = InitializeGraphic("letterNormal_" + i + _letters[i], visible: false);

                        // The highlight sprite's rotation is kept equal to the piece's own
                        // rotation by the press handlers.
                        letter.HighlightSprite = InitializeGraphic("letterNormalHi_" + i + _letters[i], visible:false);
                        letter.GraySprite = InitializeGraphic("letter_" + i + _letters[i], visible:false);

                        _lettersUpRight.Add(letter);
                    }
                    break;

                case 1:
                    // Pieces start unrotated at LetterLocationsRotated; the dataset arrays need at
                    // least one entry per letter or the indexing throws.
                    for (int i = 0; i < _lettersUpRight.Count; i++)
                    {
                        // Colliders are fully transparent so they act only as drop targets that
                        // OnPressEnded tests for overlap.
                        _letterColliders[i].Opacity = 0;
                        _letterColliders[i].Location = _data.LetterColliderLocations[i];
                        _lettersUpRight[i].Visible = true;
                        _lettersUpRight[i].Location = _data.LetterLocationsRotated[i];
                        _lettersUpRight[i].Enable();
                        _lettersUpRight[i].Rotation = 0;
                        _lettersUpRight[i].HighlightSprite.Rotation = 0;
                        _lettersUpRight[i].Dragging.IsEnabled = true;
                        // The press handlers rotate a piece while it is held and test it against
                        // the colliders on release.
                        _lettersUpRight[i].PressBegan += OnPressBegan;
                        _lettersUpRight[i].PressEnded += OnPressEnded;
                    }
                    break;

                case 2:
                    _video.Dispose();
                    _splashBg.Dispose();
                    // The second clip, _instruct1b, makes the pieces flash through
                    // AudioManager_AudioStarted while it plays.
                    StateManager.WaitFor( AudioManager.PlayInstruction(new AudioSequence(_instruct1, _instruct1b)));
                    break;

                case 3:
                    // Makes _instruct1b the clip replayed as the last instruction while pieces are
                    // being dragged.
                    AudioManager.SetLastInstruction(_instruct1b);

                    EnableUserInput();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ChangeVowelState)]
        public void ChangeVowel_State()
        {
            if (StateManager.Interaction == 0)
            {
                // When two pieces with the same letter were dropped on each other's colliders,
                // each piece is moved onto the collider with its own media name, e.g.
                // letterNormal_3a moves to collider 3 even if it was dropped on collider 1, so
                // index order matches the word again.
                if (_lettersNeedToBeSwitched)
                {
                    foreach (var letter in _lettersUpRight)
                    {
                        foreach (var match in _letterColliders)
                        {
                            if (letter.MediaName == match.MediaName)
                            {
                                letter.Location = match.Location;
                            }
                        }
                    }
                }
                StateManager.WaitFor(Delay(250));
                return;
            }

            if (StateManager.Interaction == 1)
            {
                // Input is off while the puzzle is torn down and the vowel tiles are built; the
                // colliders and the puzzle image are not used after this.
                DisableUserInput(true);

                foreach (var letter in _letterColliders)
                {
                    letter.Dispose();
                }

                _puzzle.Dispose();

                _vowels = InitializeGraphic("vowels", visible: false);

                // Audio named by the grayed-out vowel, played between _instruct2 and _instruct3 in
                // step 3.
                _mainVowelAudio = InitializeAudio(_data.GrayedOutVowel, AudioType.Voiceover);

                //Setting up the graphics for the Vowels
                for (int i = 0; i < 5; i++)
                {
                    // The loop's fixed count of five matches _vowelLetterList and _vowelLocations.
                    IGraphic vowelHiLetter = InitializeGraphic("letterHighlight_" + _vowelLetterList[i], visible: false);
                    vowelHiLetter.HighlightSprite = InitializeGraphic("letter_" + _vowelLetterList[i], visible: false);
                    _vowelsHiList.Add(vowelHiLetter);
                }

                StateManager.WaitFor(AudioManager.Play(_mainWordAudio));
                
                //Setting up the audio
                foreach (string vowelLetter in _vowelLetterList)
                {
                    // The grayed-out vowel gets no sound; its tile is left without Enable() in
                    // step 3.
                    if (vowelLetter != _data.GrayedOutVowel)
                    {
                        _vowelList.Add(vowelLetter, InitializeAudio("sound_" + vowelLetter, AudioType.Voiceover, isLastInstruction:true));
                    }
                }
                return;
            }

            if (StateManager.Interaction == 2)
            {
                // Slides the word apart: piece 0, the one replaced by the grayed-out vowel tile in
                // step 3, goes to x 290 (378 when its letter is 'i'), piece 1 to 430 and pieces 2
                // and 3 to x 825; this step needs at least four letters.
                AudioManager.Play(_slideSfx);

                char currentSuffix = _lettersUpRight[0].MediaName[_lettersUpRight[0].MediaName.Length - 1];

                if (currentSuffix.ToString() == "i")
                {
                    StateManager.WaitFor(_lettersUpRight[0].MoveTo(new QuaviTix.Point(378, _lettersUpRight[0].Y), 500));
                }
                else
                {
                    StateManager.WaitFor(_lettersUpRight[0].MoveTo(new QuaviTix.Point(290, _lettersUpRight[0].Y), 500));
                }
                StateManager.WaitFor(_lettersUpRight[1].MoveTo(new QuaviTix.Point(430, _lettersUpRight[1].Y), 500));
                StateManager.WaitFor(_lettersUpRight[2].MoveTo(new QuaviTix.Point(825, _lettersUpRight[2].Y), 500));
                StateManager.WaitFor(_lettersUpRight[3].MoveTo(new QuaviTix.Point(825, _lettersUpRight[3].Y), 500));
                return;
            }
            
            if (StateManager.Interaction == 3)
            {
                // Still unshuffled here, so _vowelLetterList[i] names tile i. The grayed-out
                // vowel's tile takes piece 0's place, and the other four go to the bottom row
                // transparent and enabled, waiting for step 4 to fade them in.
                for (int i = 0; i < _vowelsHiList.Count; i++)
                {
                    if (_vowelLetterList[i] == _data.GrayedOutVowel)
                    {
                        char currentSuffix = _lettersUpRight[0].MediaName[_lettersUpRight[0].MediaName.Length - 1];

                        if (currentSuffix.ToString() == "i")
                        {
                            _vowelsHiList[i].Location = _specialCaseVowelISpinLocation;
                        }
                        else
                        {
                            _vowelsHiList[i].Location = _vowelChosenLocation;
                        }
                        
                        _lettersUpRight[0].Visible = false;
                        _lettersUpRight[0].Dispose();
                        _vowelsHiList[i].Visible = true;
                        // Bottom-centre registration point, e.g. a 60 by 90 tile gets (30, 90).
                        _vowelsHiList[i].RegPoint = new QuaviTix.Point(_vowelsHiList[i].Width / 2.0, _vowelsHiList[i].Height);
                    }
                    else
                    {
                        // Example: tile 'a' listed at (80,349) with width 60 and height 90 goes to
                        // (110,439), the added offsets equal to the RegPoint set next.
                        _vowelsHiList[i].Location = new QuaviTix.Point(_vowelLocations[i].X + _vowelsHiList[i].Width / 2.0, _vowelLocations[i].Y + _vowelsHiList[i].Height); ;
                        _vowelsHiList[i].RegPoint = new QuaviTix.Point(_vowelsHiList[i].Width / 2.0, _vowelsHiList[i].Height);
                        _vowelsHiList[i].Opacity = 0;
                        _vowelsHiList[i].Enable();
                    }
                    _vowelsHiList[i].ZIndex = 1;
                    // OnPressed is attached to all five tiles, including the grayed-out one.
                    _vowelsHiList[i].Pressed += OnPressed;
                }
                _vowels.Location = QuaviTix.Point.Origin;
                _vowels.Opacity = 0;

                StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instruct2, _mainVowelAudio, _instruct3)));
                return;
            }

            if (StateManager.Interaction == 4)
            {
                foreach (var vowelLetter in _vowelsHiList)
                {
                    // Every tile fade is queued on WaitFor, so the step waits for them; the vowels
                    // frame fade is not waited on.
                    StateManager.WaitFor(vowelLetter.FadeIn(500));
                }
                _vowels.FadeIn(500);

                // _instruct4 makes the tiles with Y over 400 flash for as long as it plays.
                StateManager.WaitFor(AudioManager.PlayInstruction(_instruct4));
                return;
            }

            if (StateManager.Interaction == 5)
            {
                EnableUserInput();
                return;
            }

            StateManager.RepeatInteraction();
        }

        [State(LetterAnimationState)]
        public void LetterAnimation_State()
        {
            if (StateManager.Interaction == 0)
            {
                // Runs right after a tap: it stops any prompt, locks input and records the leaving
                // and arriving vowels, e.g. previous tile letterHighlight_a and tapped
                // letterHighlight_e give 'a' and 'e', loading letter_off_a and letter_on_e.
                AudioManager.InterruptAllAudio();

                DisableUserInput(true);

                // The tapped tile stays hidden while the animations play and is shown in the
                // chosen slot in step 4.
                _selectedLetter.Visible = false;

                string fileName = _previousLetter.MediaName;

                _last = fileName[fileName.Length - 1];

                string fileName2 = _selectedLetter.MediaName;

                _last2 = fileName2[fileName2.Length - 1];

                _inAnimation = InitializeAnimation("letter_on_" + _last2);
                _outAnimation = InitializeAnimation("letter_off_" + _last);

                return;
            }

            if (StateManager.Interaction == 1)
            {
                //Move the previous vowel back to the chosen spot
                if (_last.ToString() == "i")
                {
                    // An 'i' sits at (400,240) instead of (351,240); it is moved back to the
                    // chosen slot before it is hidden.
                    StateManager.WaitFor(_previousLetter.MoveTo(_vowelChosenLocation, 500));
                    
                }

                return;
            }

            if (StateManager.Interaction == 2)
            {
                _previousLetter.Visible = false;

                _outAnimation.Location = _animationLocation;

                // Completed is hooked so OnCompleted disposes the animation; the 958 ms delay, not
                // the animation, paces this step, and the swish starts with it.
                _outAnimation.Play(true);
                _outAnimation.Completed += OnCompleted;
                StateManager.WaitFor(Delay(958));
                AudioManager.Play(_swishSfx);
                return;
            }

            if (StateManager.Interaction == 3)
            {
                _inAnimation.Location = _animationLocation;
                // This step waits for the in-animation to finish.
                StateManager.WaitFor(_inAnimation.Play(true));
                _inAnimation.Completed += OnCompleted;
                return;
            }

            if (StateManager.Interaction == 4)
            {
                _selectedLetter.Visible = true;
                _selectedLetter.Location = _vowelChosenLocation;
                // The previous tile is parked far off screen rather than disposed, so it stays in
                // _vowelsHiList and the Y test around 240 in OnPressed no longer finds it.
                _previousLetter.Location = new QuaviTix.Point(10000, 10000);
                // Lookup by the tapped vowel, which cannot be the grayed-out one because
                // _vowelList has no key for it.
                StateManager.WaitFor(AudioManager.Play(_vowelList[_last2.ToString()]));
                return;
            }

            if (StateManager.Interaction == 5)
            {
                // A tapped 'i' is moved from the chosen slot to its own slot at (400,240), the
                // reverse of step 1.
                if (_last2.ToString() == "i")
                {
                    StateManager.WaitFor(_selectedLetter.MoveTo(_specialCaseVowelISpinLocation, 500));
                }

                //Some amount of pause
                StateManager.WaitFor(Delay(500));
                return;
            }

            if (StateManager.Interaction == 6)
            {
                StateManager.WaitFor(Delay(500));
                return;
            }

            if (StateManager.Interaction == 7)
            {
                // Plays each syllable whose text contains the tapped vowel, e.g. 'e' matches "se";
                // two matching keys would queue two clips.
                foreach (var item in _syllableList)
                {
                    if (item.Key.Contains(_last2))
                    {
                        StateManager.WaitFor(AudioManager.Play(item.Value));
                    }
                }
                ((IHighlightable) _selectedLetter).Highlight();
                return;
            }

            if (StateManager.Interaction == 8)
            {
                StateManager.WaitFor(Delay(1000));
                return;
            }

            if (StateManager.Interaction == 9)
            {
                if (_numberOfVowelsPlaced == _vowelsHiList.Count - 1)//-1 is there because this goes in a loop. The last thing that happens is this states 0, 8 and then 9. So every time it hits this state 9, there is another letter to deal with. Once the last letter is dealt with, the activity should head to the next section
                {
                    StateManager.GoToState(ClickOnEachSyllableState);
                }
                else
                {
                    ((IHighlightable) _selectedLetter).Unhighlight();

                    // The counter here is 1 to 3, so the spoken prompt follows only the first tap;
                    // later taps just set it as the replayable last instruction.
                    if (_numberOfVowelsPlaced < 2)
                    {
                        AudioManager.PlayInstruction(_instruct5);
                    }

                    AudioManager.SetLastInstruction(_instruct5);

                    EnableUserInput();
                }

                return;
            }
            StateManager.RepeatInteraction();
        }
        #endregion   

        #region Second Half

        [State(ClickOnEachSyllableState)]
        public void ClickOnEachSyllable_State()
        {
            if (StateManager.Interaction == 0)
            {
                DisableUserInput(true);

                _dragbox = InitializeGraphic("dragbox", visible: false);
                _dragBoxHi = InitializeGraphic("dragboxHi", visible: false);

                StateManager.WaitFor(Delay(1000));
                return;
            }

            // _isInLastSection makes OnPressed ignore taps from now on, and the counter restarts
            // at 0 to index the shuffled vowel order.
            if (StateManager.Interaction == 1)
            {
                _isInLastSection = true;

                _numberOfVowelsPlaced = 0;

                //Unhighlight the top
                _selectedLetter.Unhighlight();

                // All five tiles, including the grayed-out one and the one in the chosen slot,
                // return to the bottom row as draggables; their Pressed handler stays attached but
                // does nothing now.
                for (int i = 0; i < _vowelsHiList.Count; i++)
                {
                    _vowelsHiList[i].Location = new QuaviTix.Point(_vowelLocations[i].X + _vowelsHiList[i].Width / 2.0, _vowelLocations[i].Y + _vowelsHiList[i].Height);

                    _vowelsHiList[i].Visible = true;
                    _vowelsHiList[i].Enable();
                    _vowelsHiList[i].Dragging.IsEnabled = true;
                    _vowelsHiList[i].PressEnded += VowelHiOnPressEnded;

                    _vowelsHiList[i].Opacity = 0;
                    _vowelsHiList[i].FadeIn(500);
                }

                _dragbox.Location = _dragBoxLocation;
                _dragbox.Opacity = 0;
                StateManager.WaitFor(_dragbox.FadeIn(500));

                _dragBoxHi.Location = _dragBoxHiLocation;
                // The highlight frame blinks while _instruct8 plays and is hidden again when it
                // stops.
                _dragBoxHi.Visible = false;
                return;
            }

            if (StateManager.Interaction == 2)
            {
                StateManager.WaitFor( AudioManager.Play(_instruct6));
                // The shuffle runs after the tiles are placed by index, so it moves no tiles; it
                // only sets the order in which syllables are asked for.
                _vowelLetterList.Shuffle(RandomFactory);
                return;
            }

            if (StateManager.Interaction == 3)
            {
                foreach (var item in _syllableList)
                {
                    // Asks for the first target syllable, the one whose text contains the vowel at
                    // index 0 of the shuffled list.
                    if (item.Key.Contains(_vowelLetterList[_numberOfVowelsPlaced]))
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct7, item.Value)));
                    }
                }
                return;
            }
            
            if (StateManager.Interaction == 4)
            {
                foreach (var item in _syllableList)
                {
                    if (item.Key.Contains(_vowelLetterList[_numberOfVowelsPlaced]))
                    {
                        // Repeats the request with _instruct8, which blinks the box highlight, and
                        // opens input; the drop is handled in VowelHiOnPressEnded.
                        AudioManager.PlayInstruction(new AudioSequence(_instruct8, item.Value));
                    }
                }
                EnableUserInput();
                return;
            }
            StateManager.RepeatInteraction();
        }

        [State(CorrectSyllableDragged)]
        public void CorrectSyllableDragged_State()
        {
            if (StateManager.Interaction == 0)
            {
                // Undoes any hint from VowelHiOnPressEnded: flashing stops and each tile whose
                // vowel is at or after the current index is enabled again, e.g. order e, a, u, o,
                // i at index 1 re-enables a, u, o and i.
                DisableUserInput(true);

                if (_selectedLetter.IsFlashing)
                {
                    _selectedLetter.StopFlashing();
                }

                for (int i = 0; i < _vowelsHiList.Count; i++)
                {
                    string mediaName = _vowelsHiList[i].MediaName;
                    char suffix = mediaName[mediaName.Length - 1];

                    for (int j = _numberOfVowelsPlaced; j < _vowelLetterList.Count; j++)
                    {
                        if (suffix.ToString() == (_vowelLetterList[j]))
                        {
                            _vowelsHiList[i].Enable();
                        }
                    }
                }
                StateManager.WaitFor(AudioManager.Play(_correctSfx));
                return;
            }

            if (StateManager.Interaction == 1)
            {
                foreach (var item in _syllableList)
                {
                    // Plays the syllable just built, then moves the index on to the next vowel.
                    if (item.Key.Contains(_vowelLetterList[_numberOfVowelsPlaced]))
                    {
                        StateManager.WaitFor(AudioManager.Play(item.Value));
                    }
                }

                _numberOfVowelsPlaced++;

                // The box is hidden while the dropped tile, still sitting in it, is highlighted.
                _dragbox.Visible = false;

                _selectedLetter.Highlight();

                return;
            }

            if (StateManager.Interaction == 2)
            {
                StateManager.WaitFor(Delay(500));
                return;
            }

            if (StateManager.Interaction == 3)
            {
                // The finished tile stays disabled; unless it was the last, it is hidden and the
                // box shown again for the next drop.
                _selectedLetter.Disable();

                if (_numberOfVowelsPlaced != _vowelsHiList.Count)
                {
                    _dragbox.Visible = true;

                    _selectedLetter.Unhighlight();
                    _selectedLetter.Visible = false;
                }

                // The counter was just raised, so this runs only at index 1, giving the full
                // _instruct7 request for the second syllable.
                if (_numberOfVowelsPlaced < 2)
                {
                    foreach (var item in _syllableList)
                    {
                        if (item.Key.Contains(_vowelLetterList[_numberOfVowelsPlaced]))
                        {
                            StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instruct7, item.Value)));
                        }
                    }
                }
                return;
            }

            if (StateManager.Interaction == 4)
            {
                if (_numberOfVowelsPlaced == _vowelsHiList.Count) //Reviw what the syllables are as you highlight them
                {
                    _selectedLetter.Visible = true;
                    StateManager.GoToState(HighlightEachSyllableState);
                    return;
                }

                // Each new syllable starts with a fresh miss count, so hinting in
                // VowelHiOnPressEnded begins again on the second miss.
                _timesIncorrect = 0;

                if (_numberOfVowelsPlaced > 1) //Don't have them stop mid way through the activity to review what the next syllable should be
                {
                    foreach (var item in _syllableList)
                    {
                        if (item.Key.Contains(_vowelLetterList[_numberOfVowelsPlaced]))
                        {
                            AudioManager.PlayInstruction(new AudioSequence(_instruct9, item.Value));
                        }
                    }
                }
                else 
                {
                    foreach (var item in _syllableList)
                    {
                        if (item.Key.Contains(_vowelLetterList[_numberOfVowelsPlaced]))
                        {
                            AudioManager.PlayInstruction(new AudioSequence(_instruct8, item.Value));
                        }
                    }
                }
                // Input reopens for the next drag.
                EnableUserInput();
                return;
            }
            StateManager.RepeatInteraction();
        }

        [State(HighlightEachSyllableState)]
        public void HighlightEachSyllable_State()
        {
            // Hooks the review clip's cue points before step 3 plays it, and loads five review
            // images, review1 to review5, with their highlight sprites.
            if (StateManager.Interaction == 0)
            {
                DisableUserInput(true);

                _reviewSyllablesAudio = InitializeAudio("review", AudioType.Voiceover);
                // Each cue point highlights the next review image; the clip can hold at most five
                // cue points, since the handler indexes _reviewSyllables by its count.
                _reviewSyllablesAudio.CuePointReached += ReviewSyllablesAudioOnCuePointReached;

                StateManager.WaitFor(AudioManager.Play(_instruct10));

                _background2 = InitializeGraphic("background2", visible:false);
                
                for (int i = 1; i < 6; i++)
                {
                    IGraphic graphic = InitializeGraphic("review" + i, visible: false);
                    graphic.HighlightSprite = InitializeGraphic("reviewhi" + i, visible: false);
                    _reviewSyllables.Add(graphic);
                }
                return;
            }
            if (StateManager.Interaction == 1)
            {
                _background2.Opacity = 0;
                _background2.ZIndex = 2;
                _background2.Location = QuaviTix.Point.Origin;

                foreach (var review in _reviewSyllables)
                {
                    review.Location = QuaviTix.Point.Origin;
                    review.Opacity = 0;
                    review.ZIndex = 2;
                    // Image and background fades are waited on; the letter pieces are not used
                    // again and are disposed with their sprites.
                    StateManager.WaitFor(review.FadeIn(500));
                }

                StateManager.WaitFor(_background2.FadeIn(500));

                foreach (var letter in _lettersUpRight)
                {
                    letter.HighlightSprite.Dispose();
                    letter.GraySprite.Dispose();
                    letter.Dispose();
                }
                return;
            }
            if (StateManager.Interaction == 2)
            {
                StateManager.WaitFor(Delay(1000));
                return;
            }
            if (StateManager.Interaction == 3)
            {
                StateManager.WaitFor(AudioManager.Play(_reviewSyllablesAudio));
                return;
            }
            if (StateManager.Interaction == 4)
            {
                // The cue handler leaves the last image highlighted, so all are cleared here.
                foreach (var syllable in _reviewSyllables)
                {
                    syllable.Unhighlight();
                }
                StateManager.WaitFor(Delay(500)); //some time after all vowels have been played
                return;
            }
            if (StateManager.Interaction == 5)
            {
                AudioManager.PlayInstruction(_instruct11);

                // Finishing is left to the learner: LetsGo is enabled and flashing, and
                // OnLetsGoButton releases the remaining media.
                NavBar.EnableButton(NavBarButton.LetsGo, false);
                NavBar.StartFlashing(NavBarButton.LetsGo);
                NavBar.LegacyShow(false, false);

                EnableUserInput();
                return;
            }
            StateManager.RepeatInteraction();
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// On cue n, counting from 0, image n-1 is unhighlighted and image n highlighted, e.g. the
        /// third cue clears review2 and lights review3; a sixth cue would index past the five
        /// images.
        /// </summary>
        private void ReviewSyllablesAudioOnCuePointReached(object sender, CuePointReachedEventArgs cuePointReachedEventArgs)
        {
            if (_numberOfSyllablesSaid > 0)
            {
                _reviewSyllables[_numberOfSyllablesSaid - 1].Unhighlight();
            }
            _reviewSyllables[_numberOfSyllablesSaid].Highlight();
            _numberOfSyllablesSaid++;
        }

        /// <summary>
        /// Disposes each animation that finishes; hooked on both the in and out animations in
        /// LetterAnimation.
        /// </summary>
        private void OnCompleted(object sender, EventArgs eventArgs)
        {
            var animation = sender as IAnimation;
            if (animation == null)
            {
                return;
            }
            animation.Dispose();
        }

        /// <summary>
        /// A drop on the box is checked against the current target vowel; a correct one hands off
        /// to CorrectSyllableDragged and leaves the tile in the box. The first wrong drop replays
        /// the request, and later ones flash the right tile and disable the rest. Wrong drops and
        /// drops elsewhere send the tile back to its bottom-row spot.
        /// </summary>
        private void VowelHiOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var syllable = sender as IGraphic;
            if (syllable == null)
            {
                return;
            }

            if (syllable.IsCollidingWith(_dragbox))
            {
                syllable.Location = _vowelWithDragBoxLocation;
                // Bottom-right registration so the tile sits inside the box at (415,240).
                syllable.RegPoint = new QuaviTix.Point(syllable.Width, syllable.Height);
                _selectedLetter = syllable;
                string fileName = _selectedLetter.MediaName;
                char last = fileName[fileName.Length - 1];

                // Compares the tile's last character to the target, e.g. tile letterHighlight_o
                // against shuffled entry "o".
                if (last.ToString() == _vowelLetterList[_numberOfVowelsPlaced])
                {
                    StateManager.GoToState(CorrectSyllableDragged);
                    return;
                }
                else
                {
                    _timesIncorrect++;

                    if (_timesIncorrect > 1) //Start doing some hinting
                    {
                        AudioManager.Play(new AudioSequence(_incorrectSfx, _instruct12));

                        for (int i = 0; i < _vowelsHiList.Count; i++)
                        {
                            string fileName2 = _vowelsHiList[i].MediaName;
                            char last2 = fileName2[fileName2.Length - 1];

                            if (last2.ToString() == _vowelLetterList[_numberOfVowelsPlaced])
                            {
                                _vowelsHiList[i].StartFlashing();
                            }
                            else
                            {
                                _vowelsHiList[i].Disable();
                            }
                        }
                    }
                    else
                    {
                        foreach (var item in _syllableList)
                        {
                            if (item.Key.Contains(_vowelLetterList[_numberOfVowelsPlaced]))
                            {
                                AudioManager.Play(new AudioSequence(_incorrectSfx, _instruct9, item.Value));
                            }
                        }
                    }
                }
            }

            for (int i = 0; i < _vowelsHiList.Count; i++) //This resets the letters to their starting positions
            {
                // Index i pairs with _vowelLocations[i] because _vowelsHiList keeps the a, e, i,
                // o, u order.
                if (_vowelsHiList[i] == syllable)
                {
                    syllable.Location = new QuaviTix.Point(_vowelLocations[i].X + _vowelsHiList[i].Width / 2.0, _vowelLocations[i].Y + _vowelsHiList[i].Height);
                    syllable.RegPoint = new QuaviTix.Point(syllable.Width / 2.0, syllable.Height);
                }
            }
        }

        /// <summary>
        /// First-half tap handler: the tile at the chosen slot (Y within 3 of 240) becomes
        /// _previousLetter, the tapped tile becomes _selectedLetter and is disabled so it is not
        /// tapped twice, and the counter feeds LetterAnimation step 9.
        /// </summary>
        private void OnPressed(object sender, PressEventArgs pressEventArgs)
        {
            var syllable = sender as IGraphic;
            if (syllable == null)
            {
                return;
            }

            if (!_isInLastSection)
            {
                foreach (var vowel in _vowelsHiList)
                {
                    if (vowel.Location.IsYBetween(_vowelChosenLocation.Y - 3, _vowelChosenLocation.Y + 3))
                    {
                        _previousLetter = vowel;
                    }
                }

                _selectedLetter = syllable;
                syllable.Disable();

                _numberOfVowelsPlaced++;

                StateManager.GoToState(LetterAnimationState);
            }
        }

        /// <summary>
        /// Raises the held piece by 3 in ZIndex so it draws over the others and gives it its
        /// dataset rotation, copied to the highlight sprite; flashing from _instruct1b stops on
        /// every piece.
        /// </summary>
        private void OnPressBegan(object sender, PressEventArgs pressEventArgs)
        {

            var letter = sender as IGraphic;
            if (letter == null)
            {
                return;
            }


            letter.ZIndex += 3;

            for (int i = 0; i < _lettersUpRight.Count; i++)
            {
                _lettersUpRight[i].StopFlashing();

                if (_lettersUpRight[i] == letter)
                {
                    _lettersUpRight[i].Rotation = _data.LetterRotation[i];
                    _lettersUpRight[i].HighlightSprite.Rotation = _lettersUpRight[i].Rotation;
                }
            }
        }

        /// <summary>
        /// On release the piece snaps into the first overlapping collider with the same media name
        /// or the same letter, e.g. either 'a' collider for "casa". The count before the drop
        /// decides the end: with four letters, drops one to three raise it to 3, and the fourth
        /// sees 3 == 4 - 1 and goes to ChangeVowelState. A miss returns the piece upright to its
        /// start.
        /// </summary>
        private void OnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var letter = sender as IGraphic;
            if (letter == null)
            {
                return;
            }

            letter.ZIndex -= 3;

            foreach (var match in _letterColliders)
            {
                string fileName = letter.MediaName;
                char suffix = fileName[fileName.Length - 1];

                string fileName2 = match.MediaName;
                char suffix2 = fileName2[fileName2.Length - 1];

                if (letter.IsCollidingWith(match))
                {
                    if (match.MediaName == letter.MediaName ||
                        (suffix == suffix2 && match.MediaName != letter.MediaName)) //This is for ex: SOL, string will try and create letter "L" to the place of "S" - this allows the pieces to be switched
                    {
                        // A same-letter collider leaves the piece at another index's spot;
                        // ChangeVowel step 0 moves it back.
                        if (suffix == suffix2 && match.MediaName != letter.MediaName)
                        {
                            _lettersNeedToBeSwitched = true;
                        }

                        AudioManager.Play(_popSfx);

                        letter.Location = match.Location;
                        letter.Opacity = 0;

                        letter.Gray();

                        letter.Disable();
                        match.Disable();

                        if (_numberOfLettersPlacedInPuzzle == _letterColliders.Count() - 1)
                        {
                            StateManager.GoToState(ChangeVowelState);
                        }
                        else
                        {
                            _numberOfLettersPlacedInPuzzle++;    
                        }

                        return;
                    }

                }
            }

            for (int i = 0; i < _lettersUpRight.Count; i++)
            {
                if (_lettersUpRight[i] == letter)
                {
                    _lettersUpRight[i].Location = _data.LetterLocationsRotated[i];
                    _lettersUpRight[i].Rotation = 0;
                    _lettersUpRight[i].HighlightSprite.Rotation = _lettersUpRight[i].Rotation;
                }   
            }
        }

        /// <summary>
        /// Ties visual cues to clips: _instruct8 blinks the box highlight, _instruct4 and
        /// _instruct5 flash tiles with Y over 400, which leaves out the chosen slot at 240, and
        /// _instruct1b flashes pieces with Y over 200.
        /// </summary>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            if (e.Audio == _instruct8)
            {
                _dragBoxHi.StartBlinking();
            }
            else if (e.Audio == _instruct4 || e.Audio == _instruct5)
            {
                foreach (var item in _vowelsHiList)
                {
                    if (item.Y > 400)
                    {
                        item.StartFlashing();
                    }
                }
            }
            else if (e.Audio == _instruct1b)
            {
                foreach (var letter in _lettersUpRight)
                {
                    if (letter.Y > 200)
                    {
                        letter.StartFlashing();
                    }
                }
            }
            base.AudioManager_AudioStarted(sender, e);
        }

        /// <summary>
        /// Stops the cues when the clips end; for _instruct1b every piece stops flashing, and the
        /// box highlight is hidden when _instruct8 stops.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.Audio == _instruct8)
            {
                _dragBoxHi.StopBlinking();
                _dragBoxHi.Visible = false;
            }
            else if (e.Audio == _instruct4 || e.Audio == _instruct5)
            {
                foreach (var item in _vowelsHiList)
                {
                    if (item.Y > 400)
                    {
                        item.StopFlashing();
                    }
                }
            }
            else if (e.Audio == _instruct1b)
            {
                foreach (var letter in _lettersUpRight)
                {
                    letter.StopFlashing();
                }
            }
            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// Releases what is still alive at the end; pieces, colliders and the puzzle image were
        /// disposed in earlier states and are not touched here.
        /// </summary>
        public override void OnLetsGoButton()
        {
            _background1.Dispose();
            _background2.Dispose();
            _border.Dispose();
            _vowels.Dispose();
            foreach (var vowel in _vowelsHiList)
            {
                vowel.HighlightSprite.Dispose();
                vowel.Dispose();
            }
            _dragbox.Dispose();
            _dragBoxHi.Dispose();
            foreach (var syllable in _reviewSyllables)
            {
                syllable.HighlightSprite.Dispose();
                syllable.Dispose();
            }
            base.OnLetsGoButton();
        }

        #endregion

        #region Audio Initializes

        /// <summary>
        /// Called from Intro step 0. Clips 7 to 9 are typed as CorrectResponse, the other
        /// instructions as Voiceover, sounds as Sfx. Review syllables become _syllableList keys,
        /// and Dictionary.Add throws on a repeated syllable, so the dataset's list must hold
        /// distinct entries.
        /// </summary>
        private void InitializeInstructAudios()
        {
            _incorrectSfx = InitializeAudio("incorrectAudio", AudioType.Sfx);
            _correctSfx = InitializeAudio("correctAudio", AudioType.Sfx);
            _swishSfx = InitializeAudio("swishsfx", AudioType.Sfx);
            _slideSfx = InitializeAudio("slidesfx", AudioType.Sfx);
            _popSfx = InitializeAudio("popsfx", AudioType.Sfx);

            _instruct1 = InitializeAudio("instruct1", AudioType.Voiceover);
            _instruct1b = InitializeAudio("instruct1b", AudioType.Voiceover);
            _instruct2 = InitializeAudio("instruct2", AudioType.Voiceover);
            _instruct3 = InitializeAudio("instruct3", AudioType.Voiceover);
            _instruct4 = InitializeAudio("instruct4", AudioType.Voiceover);
            _instruct5 = InitializeAudio("instruct5", AudioType.Voiceover);
            _instruct6 = InitializeAudio("instruct6", AudioType.Voiceover);
            _instruct7 = InitializeAudio("instruct7", AudioType.CorrectResponse);
            _instruct8 = InitializeAudio("instruct8", AudioType.CorrectResponse);
            _instruct9 = InitializeAudio("instruct9", AudioType.CorrectResponse);
            _instruct10 = InitializeAudio("instruct10", AudioType.Voiceover);
            _instruct11 = InitializeAudio("instruct11", AudioType.Voiceover);
            _instruct12 = InitializeAudio("instruct12", AudioType.Voiceover);

            // Named by the target word itself and played in ChangeVowel step 1.
            _mainWordAudio = InitializeAudio(_data.TargetWord, AudioType.Voiceover);

            foreach (var syllable in _data.ReviewScreenSyllables)
            {
                _syllableList.Add(syllable, InitializeAudio(syllable, AudioType.Voiceover));
            }
        }

        #endregion
    }
}
