/*
 * Runs a song activity: a song video plays over a hidden background, then the background appears
 * and either a closing instruction plays (data sets 8 and 9) or a set of 26 letters or 10 numbers
 * is downloaded, placed and made pressable. Init derives every set-dependent setting from DataSet,
 * and state 1 steps through the intro one StateManager interaction at a time. Each letter's
 * Pressed handler counts the press, stores the sprite in _letterSelected and jumps to state 2 or
 * state 3 according to _letterType. Those states build audio from the selected letter, play its
 * dub and a milestone instruction chosen from the press count, then re-enable input with a
 * timeout. The two audio overrides keep the LetsGo button highlighted while particular clips play.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using QuaviTix;

using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.Songs
{
    /// <summary>
    /// Activity whose layout, media names and letter behavior all depend on the DataSet value read
    /// in Init.
    /// </summary>
    [ProductFeature(Product.Journey)]
    [ActivityVisibility(ReleaseLevel.Supported, ReleaseVisibility.Public)]
    public class Songs : Activity
    {
        /// <summary>
        /// Chooses both how letters are loaded and what a press does. LoadLetter builds an
        /// animation only for IAnimation and a graphic otherwise. On a press, IAnimation plays the
        /// letter's own animation and goes to state 2, IGraphic greys the letter and goes to state
        /// 2, and GraphicThenAnimation goes to state 3, which overlays a separate animation. Data
        /// sets 8, 9 and any value outside 1–9 never assign the field, so it keeps its default,
        /// IGraphic.
        /// </summary>
        private enum LetterType { IGraphic, IAnimation, GraphicThenAnimation }

        /// <summary>
        /// True for data sets 8 and 9, which load no letters and only play Instruct5 after the
        /// song.
        /// </summary>
        private bool _standalone;

        private LetterType _letterType;
        /// <summary>
        /// Press count that ends the activity: 10 for the number set (DataSet 6) and 26 otherwise.
        /// States 2 and 3 compare _lettersClicked with it to decide when Instruct5 plays.
        /// </summary>
        private int _letterTotal;
        /// <summary>
        /// Suffix for the Instruct1/2/3 audio names, so the number and sound sets use their own
        /// recordings; for example "Instruct2" + "Num" gives "Instruct2Num".
        /// </summary>
        private string _instructionAppendix;
        /// <summary>
        /// Prefix for the pressed letter's dub in state 2, and "snd_" only for DataSet 7. DataSet 6
        /// never assigns it, so it stays null. C# string concatenation treats null as empty, so the
        /// "num_" name from PlaceSprite passes through unchanged.
        /// </summary>
        private string _soundTypePrefix;
        /// <summary>
        /// Press counter, raised in the Pressed handler before the state change, so states 2 and 3
        /// see 1 on the first press. The values 1, 7 and _letterTotal select the milestone
        /// instructions.
        /// </summary>
        private int _lettersClicked;

        private IVideo _songVideo;
        private IGraphic _background;

        /// <summary>
        /// Only Instruct1 is built in state 1. States 2 and 3 rebuild Instruct2, 3, 5 and 6 on
        /// every press, using the currently selected letter.
        /// </summary>
        private AudioSequence _instruct1;
        private AudioSequence _instruct2;
        private AudioSequence _instruct3;
        private AudioSequence _instruct5;
        private AudioSequence _instruct6;

        /// <summary>
        /// Sprites keyed by letter 'a'..'z' or, in the number set, by the chars with codes 1..10
        /// rather than the digit characters. LoadLetter and LoadNumber fill it, and PlaceSprite
        /// reads it.
        /// </summary>
        private Dictionary<char, ISprite> _letters;
        /// <summary>
        /// Sprite of the latest press, set by the Pressed handler before GoToState. Both letter
        /// states read its Vars["charLetter"], and state 3 also reads its MediaName.
        /// </summary>
        private ISprite _letterSelected;

        /// <summary>
        /// Overlay animation built for each press in state 3 and disposed once it has played.
        /// </summary>
        private IAnimation _sLetterAnimation;
        private IAudio _letterSelectedAudio;

        /// <summary>
        /// Gives subclasses the same dictionary instance that the load and place methods use.
        /// </summary>
        protected Dictionary<char, ISprite> Letters { get { return _letters; } }

        public Songs(ActivityDependencies dependencies) : base(dependencies) { }

        protected override void Init()
        {
            // Data sets 8 and 9 are the standalone song-only sets.
            _standalone = DataSet == 8 || DataSet == 9;

            if (!_standalone)
            {
                // Only sets with letters pick a letter type. DataSet 3 is the only set that routes
                // presses through state 3.
                switch (DataSet)
                {
                    case 2:
                        _letterType = LetterType.IAnimation;
                        break;

                    case 3:
                        _letterType = LetterType.GraphicThenAnimation;
                        break;

                    case 1:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                        _letterType = LetterType.IGraphic;
                        break;
                }
            }

            // For example, DataSet 6 gives 10 and DataSet 1 gives 26.
            _letterTotal = DataSet == 6 ? 10 : 26;
            // Only DataSet 7 gets a non-empty sound prefix. The default branch also covers the
            // standalone sets 8 and 9.
            switch (DataSet)
            {
                case 6:
                    _instructionAppendix = "Num";
                    break;
                case 7:
                    _instructionAppendix = "Sound";
                    _soundTypePrefix = "snd_";
                    break;
                default:
                    _instructionAppendix = "";
                    _soundTypePrefix = "";
                    break;
            }
            // A fresh dictionary and a zero count are created on every Init, so a rerun starts
            // with no letters loaded or pressed.
            _letters = new Dictionary<char, ISprite>();
            _lettersClicked = 0;
        }

        [State(1)]
        public void PlaySong()
        {
            // Each case is one interaction step of the intro. Any interaction past step 5 falls to
            // RepeatInteraction.
            switch (StateManager.Interaction)
            {
                case 0:
                    // initialize the song video and background sprite
                    _background = InitializeGraphic("Background");
                    // The background is created here because LoadLetter and LoadNumber later pass
                    // it to every letter sprite in step 3.
                    _songVideo = InitializeVideo("Song");
                    break;
                case 1:
                    _background.Location = new Point(0, 0);
                    // If the video is the full size, resize to the standard 800x600
                    // for clarity
                    if (DataSet == 6 || DataSet == 9)
                    {
                        _songVideo.Resize(800, 600);
                        _background.Resize(800, 600);
                    }

                    // The background stays hidden while the video plays and is shown again in step
                    // 3.
                    _background.Visible = false;
                    break;
                // Worked example of the centering: a video with a natural size of 640x480 lands at
                // (80, 60), and an 800x600 video lands at (0, 0).
                case 2:
                    // Calculate the video's location based on its natural width and height - Used
                    // to center the video on video sets where the dimensions are not 800x600
                    _songVideo.Location = new Point(
                        (800 - _songVideo.NaturalWidth) / 2f,
                        (600 - _songVideo.NaturalHeight) / 2f
                    );

                    // Wait for the song video to finish
                    StateManager.WaitFor(_songVideo.Play());
                    break;
                case 3:
                    // Show the background
                    _background.Visible = true;
                    // Step 3 runs after the video wait, so the video is disposed only after it has
                    // finished.
                    _songVideo.Dispose();

                    if (_standalone)
                    {
                        // Standalone sets need only Instruct5 and load no letters.
                        _instruct5 = InitializeAudioSequence("Instruct5");
                    }
                    else
                    {
                        if (DataSet == 6)
                        {
                            // The number set loads num_1..num_10, each keyed by the char with that
                            // code.
                            for (var i = 1; i <= 10; i++)
                            {
                                LoadNumber(i);
                            }
                        }
                        else
                        {
                            // Gets letters a->z and loads them into a Dictionary
                            for (var i = 'a'; i <= 'z'; i++)
                            {
                                LoadLetter(i);
                            }
                        }
                        
                        // The appendix picks the set's variant, for example "Instruct1Num" or
                        // "Instruct1Sound".
                        _instruct1 = InitializeAudioSequence("Instruct1" + _instructionAppendix);
                    }
                    break;
                case 4:
                    if (_standalone)
                    {
                        AudioManager.PlayInstruction(_instruct5);
                        // In standalone sets, LetsGo is disabled right after Instruct5 starts.
                        NavBar.EnableButton(NavBarButton.LetsGo, false);
                    }
                    else
                    {
                        // Instruct1 plays while ArrangeLetters positions the letters, enables them
                        // and attaches their press handlers. ArrangeLetters needs every key loaded
                        // in step 3.
                        AudioManager.PlayInstruction(_instruct1);
                        // Position the letters in their default places
                        ArrangeLetters();
                    }
                            
                    NavBar.LegacyShow(false, false);
                    
                    
                    // Input is enabled only after the letters have their handlers attached.
                    UserInput.Enable();
                    break;
                case 5:
                    // The 15000 timeout starts after the intro finishes.
                    TimeOutManager.Start(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        [State(2)]
        public void LetterSelected()
        {
            // Reached from a letter's Pressed handler for the IAnimation and IGraphic sets, with
            // _letterSelected and _lettersClicked already updated.
            switch (StateManager.Interaction)
            {
                // Step 0 rebuilds this press's audio from the selected letter and restarts the
                // timeout that the press handler stopped.
                case 0:
                    // Reinitialize the timeout to its 15 second default
                    TimeOutManager.Restart();
                    
                    // Initialize the instructions used on this interaction and simultaneously retrieve references to already-initialized
                    // instructions
                    _instruct2 = InitializeAudioSequence("Instruct2" + _instructionAppendix);
                    _instruct3 = InitializeAudioSequence(
                        InitializeAudio("Instruct3" + _instructionAppendix),
                        InitializeAudio("letsgo")
                    );
                    _instruct5 = InitializeAudioSequence("Instruct5");
                    
                    // If the set IS number-based, dubs are prefixed by num_, so snd_ isn't added, whereas
                    // if the set IS NOT number-based but IS sound, dubs are prefixed by snd_ IN ADDITION to being sounds
                    // That's why this variable exists and is appended to the file reference
                    _letterSelectedAudio = InitializeAudio(_soundTypePrefix + _letterSelected.Vars["charLetter"], AudioType.Dubbing);
                    // The sequence plays the letter dub, then Instruct6, then the same dub object
                    // a second time.
                    _instruct6 = InitializeAudioSequence(
                        _letterSelectedAudio,
                        InitializeAudio("Instruct6"),
                        _letterSelectedAudio
                    );
                    break;
                case 1:
                    // Waits for the whole Instruct6 sequence before the milestone step.
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    break;
                case 2:
                    // First press plays Instruct2. The seventh press disables and reshows LetsGo
                    // and plays Instruct3 followed by "letsgo". Any other count plays Instruct5
                    // only when it equals _letterTotal, for example the 26th press in a letter set
                    // or the 10th in the number set.
                    switch (_lettersClicked)
                    {
                        case 1:
                            // This first branch is needed because _instruct2 isn't initialized until this state, but we're trying to play it
                            AudioManager.PlayInstruction(_instruct2);
                            break;
                        
                        // Halfway through the song
                        case 7:
                            NavBar.EnableButton(NavBarButton.LetsGo, false);
                            NavBar.LegacyShow(false);
                            AudioManager.PlayInstruction(_instruct3);
                            break;
                        
                        // 26 out of 26 (well, it should be), done!
                        default:
                            if (_lettersClicked == _letterTotal)
                            {
                                AudioManager.PlayInstruction(_instruct5);
                            }
                            break;
                    }
                    break;
                case 3:
                    // Input comes back through the base helper with the same 15000 timeout used
                    // elsewhere.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(3)]
        public void PlayLetterVideo()
        {
            // Used only for GraphicThenAnimation (DataSet 3). The pressed graphic is hidden while
            // a separate animation named after the letter plays over its spot.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Stop the timeout manager, because they're now choosing a letter
                    TimeOutManager.Stop();
                    
                    // Initialize the instructions used on this interaction and simultaneously retrieve references to
                    // initialized instructions
                    _instruct2 = InitializeAudioSequence("Instruct2" + _instructionAppendix);
                    _instruct3 = InitializeAudioSequence(
                        InitializeAudio("Instruct3" + _instructionAppendix),
                        InitializeAudio("letsgo")
                    );
                    _instruct5 = InitializeAudioSequence("Instruct5");
                    // Here Instruct6 is the instruction followed by the letter's dub. It has two
                    // parts, unlike state 2's three, and uses no sound prefix.
                    _instruct6 = InitializeAudioSequence(
                        InitializeAudio("Instruct6"),
                        InitializeAudio((string) _letterSelected.Vars["charLetter"], AudioType.Dubbing)
                    );
                    // The animation name is the letter's Vars value, for example "b" for the b
                    // sprite.
                    _sLetterAnimation = InitializeAnimation((string) _letterSelected.Vars["charLetter"]);
                    break;
                case 1:
                    Point position = new Point(0, 0);
                    // Fixed top-left position of the overlay for each letter's media name. A name
                    // outside 'a'..'z' leaves the starting point (0, 0).
                    switch (_letterSelected.MediaName)
                    {
                        case "a":
                            position = new Point(56, 0);
                            break;
                        case "b":
                            position = new Point(240, 0);
                            break;
                        case "c":
                            position = new Point(448, 0);
                            break;
                        case "d":
                            position = new Point(618, 0);
                            break;
                        case "e":
                            position = new Point(25, 99.7);
                            break;
                        case "f":
                            position = new Point(179, 114.4);
                            break;
                        case "g":
                            position = new Point(299, 142.1);
                            break;
                        case "h":
                            position = new Point(436.3, 95.5);
                            break;
                        case "i":
                            position = new Point(608.4, 127.4);
                            break;
                        case "j":
                            position = new Point(0, 177.3);
                            break;
                        case "k":
                            position = new Point(154, 214.6);
                            break;
                        case "l":
                            position = new Point(343.7, 222.7);
                            break;
                        case "m":
                            position = new Point(479.6, 201);
                            break;
                        case "n":
                            position = new Point(654.1, 236.1);
                            break;
                        case "o":
                            position = new Point(11.6, 286.7);
                            break;
                        case "p":
                            position = new Point(204.6, 308.2);
                            break;
                        case "q":
                            position = new Point(330.6, 309.4);
                            break;
                        case "r":
                            position = new Point(493.4, 294.3);
                            break;
                        case "s":
                            position = new Point(610.5, 307.2);
                            break;
                        case "t":
                            position = new Point(59.6, 383.3);
                            break;
                        case "u":
                            position = new Point(207.2, 382.4);
                            break;
                        case "v":
                            position = new Point(400.7, 397.1);
                            break;
                        case "w":
                            position = new Point(545.7, 388.5);
                            break;
                        case "x":
                            position = new Point(159.2, 453.2);
                            break;
                        case "y":
                            position = new Point(327, 448.6);
                            break;
                        case "z":
                            position = new Point(467.6, 462.5);
                            break;
                    }

                    // Move the cleared animation to the top-left corner of the letter being displayed
                    _sLetterAnimation.Location = new Point(position.X, position.Y);
                    
                    // Hide the graphic of the letter behind the animation of it being removed
                    _letterSelected.Visible = false;
                    
                    // Now that the animation is in place, wait for the letter's sound to finish playing
                    StateManager.WaitFor(AudioManager.Play((string) _letterSelected.Vars["charLetter"], AudioType.Dubbing));
                    // The graphic is hidden before the dub plays, so only the overlay shows from
                    // here until step 3.
                    break;
                case 2:
                    // Plays the overlay animation and waits for it to end before the letter is
                    // restored.
                    StateManager.WaitFor(_sLetterAnimation.Play(true));
                    break;
                case 3:
                    // Restores the graphic, frees the overlay, then waits for Instruct6.
                    _letterSelected.Visible = true;
                    _sLetterAnimation.Dispose();
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    break;
                case 4:
                    // The pressed letter is greyed here rather than in the handler, through a cast
                    // that needs the sprite to implement IGrayable.
                    TimeOutManager.Start(15000);
                    ((IGrayable) _letterSelected).Disable();
                    
                    // Same milestones as state 2, except that the final Instruct5 is waited on
                    // here.
                    switch (_lettersClicked)
                    {
                        case 1:
                            // This first branch is needed because _instruct2 isn't initialized until this state, but we're trying to play it
                            AudioManager.PlayInstruction(_instruct2);
                            break;
                        
                        // Halfway through the song
                        case 7:
                            NavBar.EnableButton(NavBarButton.LetsGo, false);
                            NavBar.LegacyShow(false);
                            AudioManager.PlayInstruction(_instruct3);
                            break;
                        
                        // 26 out of 26 (well, it should be), done!
                        default:
                            if (_lettersClicked == _letterTotal)
                            {
                                StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
                            }
                            break;
                    }
                    break;
                case 5:
                    // The timeout is started again after input returns.
                    UserInput.Enable();
                    TimeOutManager.Start(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Places the loaded letters on the screen in their default locations
        /// </summary>
        private void ArrangeLetters()
        {
            // Places each set's sprites at hard-coded coordinates. Sets 8, 9 and any other value
            // place nothing. Each PlaceSprite call needs its key to have been loaded, or the
            // dictionary lookup throws.
            switch (DataSet)
            {
                // p.1 from SongsMediaList
                case 1:
                    PlaceSprite('a', 67, 92);
                    PlaceSprite('b', 156, 92);
                    PlaceSprite('c', 229, 92);
                    PlaceSprite('d', 316, 92);
                    PlaceSprite('e', 393, 92);
                    PlaceSprite('f', 459, 92);
                    PlaceSprite('g', 524, 92);
                    PlaceSprite('h', 619, 92);
                    PlaceSprite('i', 692, 92);
                    PlaceSprite('j', 78, 236);
                    PlaceSprite('k', 154, 236);
                    PlaceSprite('l', 224, 236);
                    PlaceSprite('m', 290, 236);
                    PlaceSprite('n', 379, 236);
                    PlaceSprite('o', 451, 236);
                    PlaceSprite('p', 543, 236);
                    PlaceSprite('q', 613, 236);
                    PlaceSprite('r', 69, 380);
                    PlaceSprite('s', 139, 380);
                    PlaceSprite('t', 203, 380);
                    PlaceSprite('u', 279, 380);
                    PlaceSprite('v', 350, 380);
                    PlaceSprite('w', 420, 380);
                    PlaceSprite('x', 540, 380);
                    PlaceSprite('y', 614, 380);
                    PlaceSprite('z', 692, 380);
                    break;
                    
                // p.2 from SongsMediaList
                case 2:
                    PlaceSprite('a', 41, 60);
                    PlaceSprite('b', 144, 60);
                    PlaceSprite('c', 247, 60);
                    PlaceSprite('d', 350, 60);
                    PlaceSprite('e', 453, 60);
                    PlaceSprite('f', 556, 60);
                    PlaceSprite('g', 659, 60);
                    PlaceSprite('h', 112, 180);
                    PlaceSprite('i', 221, 180);
                    PlaceSprite('j', 279, 180);
                    PlaceSprite('k', 382, 180);
                    PlaceSprite('l', 485, 180);
                    PlaceSprite('m', 588, 180);
                    PlaceSprite('n', 41, 300);
                    PlaceSprite('o', 144, 300);
                    PlaceSprite('p', 247, 300);
                    PlaceSprite('q', 350, 300);
                    PlaceSprite('r', 453, 300);
                    PlaceSprite('s', 556, 300);
                    PlaceSprite('t', 659, 300);
                    PlaceSprite('u', 85, 420);
                    PlaceSprite('v', 188, 420);
                    PlaceSprite('w', 291, 420);
                    PlaceSprite('x', 414, 420);
                    PlaceSprite('y', 517, 420);
                    PlaceSprite('z', 620, 420);
                    break;
                    
                // p.3 from SongsMediaList
                case 3:
                    PlaceSprite('a', 123, 39);
                    PlaceSprite('b', 321, 57);
                    PlaceSprite('c', 514, 25);
                    PlaceSprite('d', 668, 39);
                    PlaceSprite('e', 77, 123);
                    PlaceSprite('f', 228, 131);
                    PlaceSprite('g', 358, 165);
                    PlaceSprite('h', 508, 119);
                    PlaceSprite('i', 679, 148);
                    PlaceSprite('j', 70, 200);
                    PlaceSprite('k', 229, 238);
                    PlaceSprite('l', 403, 240);
                    PlaceSprite('m', 549, 233);
                    PlaceSprite('n', 706, 257);
                    PlaceSprite('o', 88, 319);
                    PlaceSprite('p', 252, 329);
                    PlaceSprite('q', 399, 339);
                    PlaceSprite('r', 546, 310);
                    PlaceSprite('s', 675, 331);
                    PlaceSprite('t', 132, 398);
                    PlaceSprite('u', 276, 409);
                    PlaceSprite('v', 449, 414);
                    PlaceSprite('w', 598, 408);
                    PlaceSprite('x', 219, 474);
                    PlaceSprite('y', 375, 465);
                    PlaceSprite('z', 518, 480);
                    break;
                    
                    // p.4 from SongsMediaList
                case 4:
                    PlaceSprite('a', 76, 273);
                    PlaceSprite('b', 230, 224);
                    PlaceSprite('c', 326, 259);
                    PlaceSprite('d', 462, 223);
                    PlaceSprite('e', 600, 270);
                    PlaceSprite('f', 682, 246);
                    PlaceSprite('g', 81, 332);
                    PlaceSprite('h', 202, 288);
                    PlaceSprite('i', 320, 297);
                    PlaceSprite('j', 414, 265);
                    PlaceSprite('k', 560, 283);
                    PlaceSprite('l', 723, 301);
                    PlaceSprite('m', 23, 398);
                    PlaceSprite('n', 175, 388);
                    PlaceSprite('o', 284, 377);
                    PlaceSprite('p', 418, 386);
                    PlaceSprite('q', 526, 356);
                    PlaceSprite('r', 683, 413);
                    PlaceSprite('s', 60, 481);
                    PlaceSprite('t', 182, 441);
                    PlaceSprite('u', 316, 442);
                    PlaceSprite('v', 458, 449);
                    PlaceSprite('w', 564, 451);
                    PlaceSprite('x', 712, 472);
                    PlaceSprite('y', 277, 496);
                    PlaceSprite('z', 445, 502);
                    break;
                    
                // p.5 from SongsMediaList
                case 5:
                    PlaceSprite('a', 195, 98);
                    PlaceSprite('b', 292, 80);
                    PlaceSprite('c', 374, 77);
                    PlaceSprite('d', 465, 105);
                    PlaceSprite('e', 146, 176);
                    PlaceSprite('f', 228, 175);
                    PlaceSprite('g', 316, 175);
                    PlaceSprite('h', 415, 179);
                    PlaceSprite('i', 505, 180);
                    PlaceSprite('j', 550, 171);
                    PlaceSprite('k', 134, 249);
                    PlaceSprite('l', 231, 251);
                    PlaceSprite('m', 316, 251);
                    PlaceSprite('n', 442, 250);
                    PlaceSprite('o', 538, 249);
                    PlaceSprite('p', 138, 320);
                    PlaceSprite('q', 234, 323);
                    PlaceSprite('r', 361, 330);
                    PlaceSprite('s', 457, 328);
                    PlaceSprite('t', 544, 325);
                    PlaceSprite('u', 170, 402);
                    PlaceSprite('v', 267, 406);
                    PlaceSprite('w', 368, 403);
                    PlaceSprite('x', 503, 401);
                    PlaceSprite('y', 279, 474);
                    PlaceSprite('z', 396, 477);
                    break;
                    
                // p.6 from SongsMediaList
                case 6:
                    // These keys are the chars with codes 1..10, matching the keys LoadNumber
                    // uses, not the characters '1'..'9'.
                    PlaceSprite((char)1, 109, 166);
                    PlaceSprite((char)2, 217, 166);
                    PlaceSprite((char)3, 333, 166);
                    PlaceSprite((char)4, 456, 166);
                    PlaceSprite((char)5, 573, 166);
                    PlaceSprite((char)6, 109, 343);
                    PlaceSprite((char)7, 217, 343);
                    PlaceSprite((char)8, 333, 343);
                    PlaceSprite((char)9, 456, 348);
                    PlaceSprite((char)10, 551, 343);
                    break;
                    
                // p.7 from SongsMediaList
                case 7:
                    PlaceSprite('a', 29, 111);
                    PlaceSprite('b', 126, 110);
                    PlaceSprite('c', 205, 107);
                    PlaceSprite('d', 298, 106);
                    PlaceSprite('e', 392, 103);
                    PlaceSprite('f', 473, 103);
                    PlaceSprite('g', 548, 96);
                    PlaceSprite('h', 644, 98);
                    PlaceSprite('i', 731, 96);
                    PlaceSprite('j', 19, 234);
                    PlaceSprite('k', 95, 242);
                    PlaceSprite('l', 177, 245);
                    PlaceSprite('m', 239, 248);
                    PlaceSprite('n', 346, 252);
                    PlaceSprite('o', 426, 257);
                    PlaceSprite('p', 523, 261);
                    PlaceSprite('q', 607, 262);
                    PlaceSprite('r', 718, 277);
                    PlaceSprite('s', 49, 437);
                    PlaceSprite('t', 127, 418);
                    PlaceSprite('u', 215, 437);
                    PlaceSprite('v', 297, 411);
                    PlaceSprite('w', 380, 436);
                    PlaceSprite('x', 517, 396);
                    PlaceSprite('y', 603, 425);
                    PlaceSprite('z', 695, 424);
                    break;
            }
        }

        /// <summary>
        /// Loads a letter's graphic and audio into the game for future use
        /// </summary>
        /// <param name="charLetter"></param>
        private void LoadLetter(char charLetter)
        {
            // An animation is built only for IAnimation sets, so GraphicThenAnimation sets get
            // plain graphics here. Both kinds are created with _background, which state 1 step 0
            // must already have initialized.
            IDownloadable sprite = _letterType == LetterType.IAnimation ?
                (IDownloadable) InitializeAnimation(charLetter.ToString(), _background) :
                (IDownloadable) InitializeGraphic(charLetter.ToString(), _background);

            // The All check acts as a missing-key test. A repeated letter keeps the first sprite,
            // though the new one is still downloaded below.
            if(_letters.All(l => l.Key != charLetter))
                _letters.Add(charLetter, (ISprite) sprite);

            // Both the sprite and the letter's dub, which shares the letter's name, are downloaded
            // and handed to StateManager.WaitFor.
            StateManager.WaitFor(sprite.Download());
            StateManager.WaitFor(InitializeAudio(charLetter.ToString(), AudioType.Dubbing).Download());
        }

        private void LoadNumber(int number)
        {
            // For example, number 3 loads "num_3" and is keyed by (char)3.
            IGraphic sprite = InitializeGraphic("num_" + number, _background);

            if (_letters.All(l => l.Key != (char) number))
                _letters.Add((char) number, sprite);

            StateManager.WaitFor(sprite.Download());
            StateManager.WaitFor(InitializeAudio("num_" + number, AudioType.Dubbing).Download());
        }

        /// <summary>
        /// With a specified letter and their position on the screen, this method will
        /// place that letter at the specified location 
        /// </summary>
        /// <param name="charLetter">The letter being used (a, b, c...z)</param>
        /// <param name="x">The letter's X position on the screen</param>
        /// <param name="y">The letter's Y position on the screen</param>
        private void PlaceSprite(char charLetter, int x, int y)
        {
            // Worked example: in DataSet 6 the key (char)4 stores "num_4", and in other sets 'q'
            // stores "q". States 2 and 3 use that string to name the dub and the animation.
            var letter = _letters[charLetter];
            // format string if it's a number set
            letter.Vars["charLetter"] = (DataSet == 6 ? "num_" + Convert.ToInt32(charLetter) : charLetter.ToString());
            
            letter.Location = new Point(x, y);
            // The sprite is enabled and gets its handler here. Each call attaches one more Pressed
            // handler.
            letter.Enable();
            // create event for clicking letter
            letter.Pressed += (sender, args) =>
            {
                // Order matters in the handler. Input and the timeout stop first. The count is
                // raised and _letterSelected set before GoToState, because step 0 of states 2 and
                // 3 reads both.
                UserInput.Disable();

                TimeOutManager.Stop();
                NavBar.Unhighlight(NavBarButton.LetsGo);
                _lettersClicked++;

                _letterSelected = letter;
                switch (_letterType)
                {
                    case LetterType.IAnimation:
                        // In IAnimation sets LoadLetter built the sprite as an animation, so this
                        // cast yields it. The animation greys itself through its Completed handler
                        // once playback ends.
                        IAnimation animLetter = letter as IAnimation;

                        animLetter.Completed += (s, e) =>
                        {
                            ((IGrayable) s).Disable();
                        };
                        animLetter.Play(true);

                        StateManager.GoToState(2);
                        break;

                    // The graphic is greyed at once, before state 2 starts.
                    case LetterType.IGraphic:
                        ((IGrayable) letter).Disable();
                        StateManager.GoToState(2);
                        break;

                    // Greying waits until state 3 step 4, after the overlay has played.
                    case LetterType.GraphicThenAnimation:
                        StateManager.GoToState(3);
                        break;
                }
            };
        }

        /// <summary>
        /// Overriden method from base class - we extend this to highlight/unhighlight the navbar repeat button in the songs games
        /// </summary>
        /// <param name="sender">The audio manager raising the event</param>
        /// <param name="e">Event arguments</param>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            // Matches by record name. This override unhighlights LetsGo when "letsgo" or
            // "Instruct5" stops, and AudioStarted highlights it when either starts, so the button
            // is lit while those clips play.
            if (e.AudioRecord.Name == "letsgo" || e.AudioRecord.Name == "Instruct5")
            {
                NavBar.Unhighlight(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// Overriden method from base class - we extend this to highlight/unhighlight the navbar repeat button in the songs games
        /// </summary>
        /// <param name="sender">The audio manager raising the event</param>
        /// <param name="e">Event arguments</param>
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // Pairs with AudioStopped: highlights LetsGo when either named clip starts playing.
            if (e.AudioRecord.Name == "letsgo" || e.AudioRecord.Name == "Instruct5")
            {
                NavBar.Highlight(NavBarButton.LetsGo);
            }
        }
    }
}
