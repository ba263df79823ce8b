/*
 * Runs a teaching activity in which the learner finds crayons in a fixed order on a scene that
 * also holds distractor objects, then reviews one prepositional phrase per crayon. Control moves
 * between state methods through StateManager: ActivityStart builds and places the scene,
 * StartCrayon prompts for the crayon at _crayonToSelectIndex, and the press handlers send each
 * choice to the correct or incorrect state. After the last crayon, PrepositionalZoom shows each
 * phrase enlarged, then all four in a grid, and ActivityEnd waits for the OK button. The states
 * share the three counters and the graphic lists, so each state relies on objects that an earlier
 * state created and placed.
 */
using System.Collections.Generic;
using Imagine.Activities;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;

#pragma warning disable 436

namespace Imagine.Activities.FrasesDeLugarIntroduccion
{
    /// <summary>
    /// Entry point of the crayon-finding and phrase-review activity; the state numbers below are
    /// the ids that the State attributes and StateManager.GoToState calls refer to.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Final, ReleaseVisibility.All)]
    [ProductFeature(Product.Optimal)]
    public class FrasesDeLugarIntroduccion : Activity
    {
        #region Declarations

        #region Constants

        /// <summary>
        /// State ids; the constants are passed both to the State attributes on the state methods
        /// and to GoToState, so changing one value moves both ends together.
        /// </summary>
        protected const int ActivityStart = 1;
        protected const int StartCrayon = 2;
        protected const int IncorrectCrayonSelectedState = 3;
        protected const int CorrectCrayonSelectedState = 4;
        protected const int PrepositionalZoomState = 5;
        protected const int ActivityEndState = 6;

        /// <summary>
        /// Shared duration for every fade and for the Delay calls between steps, in whatever unit
        /// FadeIn, FadeOut and Delay take.
        /// </summary>
        private const int FadeTime = 500;
        /// <summary>
        /// Font size for the review phrase texts created in PrepositionalZoom.
        /// </summary>
        private const int FontSize = 25;

        #endregion // Constants

        #region Fields

        private readonly FrasesDeLugarIntroduccionDatasetData _data;
        /// <summary>
        /// Position of each enlarged phrase during the one-at-a-time review; the text is centred on
        /// it with CenterRegPoint.
        /// </summary>
        private readonly Point _phraseTextZoomedInLocation = new Point(400, 460);
        /// <summary>
        /// Top-left offsets of the four review boxes in the final 2x2 grid, after each box is
        /// resized to half its size.
        /// </summary>
        private readonly Point[] _reviewboxLocations = new Point[] {new Point(0, 0), new Point(400, 0), new Point(0, 300), new Point(400, 300)};
        /// <summary>
        /// Phrase positions for the final grid, one per box; entry i belongs to the box at
        /// _reviewboxLocations[i].
        /// </summary>
        private readonly Point[] _phraseTextLocations = new Point[] {new Point(190, 235), new Point(600, 235), new Point(190, 535), new Point(600, 535)};
        private IGraphic _background;
        private IGraphic _fadebox;
        private IGraphic _splash;
        /// <summary>
        /// Crayons to find, in the order given by the data's crayon points; a crayon's list index
        /// is what CrayonOnPressed compares with _crayonToSelectIndex.
        /// </summary>
        private readonly List<IGraphic> _crayons;
        private readonly List<IGraphic> _distractors;
        /// <summary>
        /// Always four images, one per crayon, shown when that crayon is found; indexing by
        /// _crayonToSelectIndex requires the data to hold no more than four crayon points.
        /// </summary>
        private readonly List<IGraphic> _targetCrayons;

        /// <summary>
        /// Built only when the review starts, so they are null before PrepositionalZoom runs.
        /// </summary>
        private List<IGraphic> _reviewBoxes;
        private List<IText> _prepositionalPhrases;

        private IAudio _splashAudio;
        private IAudio _correctsfx;
        private IAudio _letsgo;
        private IAudio _instruct1;
        private IAudio _instruct2;
        private IAudio _instruct3;
        private IAudio _instruct4;
        private IAudio _instruct5;
        private IAudio _instruct6;
        private IAudio _instruct7;
        private IAudio _crayonInstruct;
        private IAudio _crayonInstruct1;
        private IAudio _crayonInstruct2;
        private IAudio _crayonInstruct3;
        private IAudio _crayonInstruct4;
        private List<IAudio> _prepPhrases;

        /// <summary>
        /// Index of the crayon the learner must find next; it advances after each correct find, and
        /// once it passes the last crayon the activity goes to the review.
        /// </summary>
        private int _crayonToSelectIndex;
        /// <summary>
        /// Wrong presses on the current crayon; it is reset to zero whenever a crayon is found.
        /// </summary>
        private int _incorrectCount;
        /// <summary>
        /// Index of the phrase being reviewed, from 0 to 3.
        /// </summary>
        private int _prepositionalIndex;

        #endregion // Fields

        #region Test Properties

        /// <summary>
        /// Read-only views of internal state, exposed to subclasses such as tests.
        /// </summary>
        protected List<IGraphic> test_crayons
        {
            get { return _crayons; }
        }

        protected List<IGraphic> test_distractors
        {
            get { return _distractors; }
        }

        protected int test_crayonToSelectIndex
        {
            get { return _crayonToSelectIndex; }
        }

        protected int test_incorrectCount
        {
            get { return _incorrectCount; }
        }

        #endregion // Test Properties

        #endregion // Declarations
		
        #region Initializers
		
        /// <summary>
        /// Loads the dataset for the current DataSet and creates the crayon, target and distractor
        /// lists here so that they can be readonly; the review lists are created later.
        /// </summary>
        public FrasesDeLugarIntroduccion(ActivityDependencies dependencies)
            : base(dependencies)
        {
            _data =
                new FrasesDeLugarIntroduccionDataProvider(DynamicDataProvider).GetDatasetData(
                    DataSet);

            _targetCrayons = new List<IGraphic>();
            _crayons = new List<IGraphic>();
            _distractors = new List<IGraphic>();
        }

        #endregion // Initializers

        #region States

        #region ActivityStart State

        /// <summary>
        /// Builds the scene, plays the splash and the opening instructions, then hands over to
        /// StartCrayon.
        /// </summary>
        [State(ActivityStart)]
        public void ActivityStart_State()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Setup Variables, Audios, Graphics, DynamicData.
                    // Input stays off for the whole intro and is turned back on only in
                    // StartCrayon.
                    DisableUserInput();
                    InitializeAudios();
                    
                    _splash = InitializeGraphic("splash");
                    _background = InitializeGraphic("background");
                    
                    // Each distractor from the data gets a pressable graphic and a highlight
                    // sprite named after it with the "_hi" suffix.
                    foreach (FrasesDeLugarIntroduccionDataProvider.DistractorObject distractor in
                        FrasesDeLugarIntroduccionDataProvider.DistractorObjects(DataSet))
                    {
                        IGraphic iternalDistractor = InitializeGraphic(distractor.Distractor, null, true);
                        iternalDistractor.HighlightSprite = InitializeGraphic(distractor.Distractor + "_hi");
                        _distractors.Add(iternalDistractor);
                    }

                    // Target images are numbered from 1, so index 0 loads "targetcrayon1".
                    for (int i = 0; i < 4; i++)
                    {
                        IGraphic targetCrayon = InitializeGraphic("targetcrayon" + (i + 1));
                        _targetCrayons.Add(targetCrayon);
                    }

                    // One crayon per crayon point in the data; crayon i loads "findcrayon(i+1)"
                    // and its highlight "findcrayonhi(i+1)", so the media names must follow that
                    // numbering.
                    for (int i = 0; i < _data.CrayonPointsList.Count; i++)
                    {
                        IGraphic crayon = InitializeGraphic("findcrayon" + (i + 1), null, true);
                        crayon.HighlightSprite = InitializeGraphic("findcrayonhi" + (i + 1));
                        _crayons.Add(crayon);
                    }

                    break;
                // Placement happens only after interaction 0 has created every graphic.
                case 1: // Initialize the stage.
                    _background.Location = Point.Origin;
                    _splash.Location = Point.Origin;
                    // Keeps the splash above the scene until it fades out in interaction 3.
                    _splash.ZIndex = 99;

                    for (int i = 0; i < _crayons.Count; i++)
                    {
                        // Crayon i takes its position from crayon point i, so the two lists stay
                        // aligned by index.
                        _crayons[i].Location = new Point(
                            _data.CrayonPointsList[i].X,
                            _data.CrayonPointsList[i].Y);

                        _crayons[i].Pressed += CrayonOnPressed;
                    }

                    // Places distractors by comparing each graphic's MediaName with the data
                    // entry's name; if two entries share a name, every graphic with that name ends
                    // at the later entry's location.
                    foreach (FrasesDeLugarIntroduccionDataProvider.DistractorObject distractor in
                        FrasesDeLugarIntroduccionDataProvider.DistractorObjects(DataSet))
                    {
                        foreach (IGraphic internalDistractor in _distractors)
                        {
                            if (distractor.Distractor == internalDistractor.MediaName)
                            {
                                internalDistractor.Location = distractor.Location;
                            }
                        }
                    }

                    foreach (IGraphic targetCrayon in _targetCrayons)
                    {
                        // Targets sit at the origin fully transparent and appear one at a time in
                        // CorrectCrayonSelected.
                        targetCrayon.Location = Point.Origin;
                        targetCrayon.Opacity = 0;
                    }

                    foreach (IGraphic distractor in _distractors)
                    {
                        distractor.Pressed += DistractorOnPressed;
                    }

                    break;
                case 2: // Play Intro Audio.
                    StateManager.WaitFor(AudioManager.Play(_splashAudio));
                    break;
                case 3: // Fade Out Splash.
                    StateManager.WaitFor(_splash.FadeOut(FadeTime));
                    break;
                case 4: // Delay to State 5.
                    StateManager.WaitFor(Delay(FadeTime));
                    break;
                // Dispose only after the fade and the extra delay, so the splash is removed once
                // it is no longer visible.
                case 5: // Dispose the splash and play the instructions.
                    _splash.Dispose();
                    AudioSequence instructions = InitializeAudioSequence(_instruct1, _instruct2);
                    StateManager.WaitFor(AudioManager.Play(instructions));
                    break;
                case 6: // Goto State 2.
                    StateManager.GoToState(StartCrayon);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion // ActivityStart State

        #region StartCrayon State

        /// <summary>
        /// Prompts for the crayon at _crayonToSelectIndex; the state is entered again for each
        /// crayon.
        /// </summary>
        [State(StartCrayon)]
        public void StartCrayon_State()
        {
            switch (StateManager.Interaction)
            {
                // Re-enables every item, undoing the Disable calls made by the incorrect and
                // correct states for the previous crayon.
                case 0:
                    foreach (IGraphic distractor in _distractors)
                    {
                        distractor.Enable();
                    }
                    foreach (IGraphic crayon in _crayons)
                    {
                        crayon.Enable();
                    }
                    break;
                case 1: // Setup audios for the crayon to click.
                    // Prompt audio is numbered from 1 by crayon, so index 0 loads
                    // "crayoninstructaudio1" and index 2 loads "crayoninstructaudio3".
                    _crayonInstruct = InitializeAudio("crayoninstructaudio" + (_crayonToSelectIndex + 1));
                    _crayonInstruct1 = InitializeAudio("crayoninstruct1audio" + (_crayonToSelectIndex + 1));
                    _crayonInstruct2 = InitializeAudio("crayoninstruct2audio" + (_crayonToSelectIndex + 1));

                    _crayonInstruct3 = InitializeAudio("crayoninstruct3audio" + (_crayonToSelectIndex + 1));
                    _crayonInstruct4 = InitializeAudio("crayoninstruct4audio" + (_crayonToSelectIndex + 1));
                    break;
                case 2: // Play instruction to click the crayon.
                    // Only the first crayon adds _crayonInstruct2 after its prompt; later crayons
                    // play just _crayonInstruct.
                    if (_crayonToSelectIndex == 0)
                    {
                        AudioManager.Play(new AudioSequence(_crayonInstruct, _crayonInstruct2));
                    }
                    else
                    {
                        AudioManager.Play(_crayonInstruct);
                    }
                    break;
                case 3: // SetLastInstruction.
                    AudioManager.SetLastInstruction(_crayonInstruct2);
                    break;
                case 4: // Enable user input.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion // StartCrayon State

        #region IncorrectCrayonSelected State

        /// <summary>
        /// Responds to a wrong press; the first miss only repeats the prompt, and the second or
        /// later miss steers the learner to the answer.
        /// </summary>
        [State(IncorrectCrayonSelectedState)]
        public void IncorrectCrayonSelected_State()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Sequence the audio to indicate incorrect answer.
                    // Counting happens before the check below, so on the first miss the count is 1
                    // and the hints are skipped, while on the second it is 2 and they run.
                    _incorrectCount += 1;
                    var instructions = InitializeAudioSequence(_instruct4, _crayonInstruct3);
                    StateManager.WaitFor(AudioManager.Play(instructions));
                    if (_incorrectCount > 1)
                    {
                        foreach (IGraphic distractor in _distractors)
                        {
                            distractor.Disable();
                        }
                        foreach (IGraphic crayon in _crayons)
                        {
                            // Leaves only the target crayon pressable, so after two misses the
                            // next press on the board can only be the correct one.
                            if (crayon != _crayons[_crayonToSelectIndex])
                            {
                                crayon.Disable();
                            }
                        }
                    }
                    break;
                // Unhighlighting removes the highlight that the press handler put on the wrongly
                // pressed item.
                case 1: // Show them the correct answer.
                    // Clear all.
                    foreach (IGraphic distractor in _distractors)
                    {
                        distractor.Unhighlight();
                    }
                    foreach (IGraphic crayon in _crayons)
                    {
                        crayon.Unhighlight();
                    }

                    if (_incorrectCount > 1)
                    {
                        StateManager.WaitFor(AudioManager.Play(_instruct5));
                        _crayons[_crayonToSelectIndex].Highlight();
                    }
                    break;
                case 2:
                    if (_incorrectCount > 1)
                    {
                        // The flashing started here is stopped in CorrectCrayonSelected when the
                        // target is pressed.
                        StateManager.WaitFor(AudioManager.Play(_crayonInstruct4));
                        _crayons[_crayonToSelectIndex].StartFlashing();
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion // IncorrectCrayonSelected State

        #region CorrectCrayonSelected State

        /// <summary>
        /// Rewards a correct find, swaps the crayon for its target image, then moves to the next
        /// crayon or to the review.
        /// </summary>
        [State(CorrectCrayonSelectedState)]
        public void CorrectCrayonSelected_State()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Sequence the audio to indicate correct answer.
                    DisableUserInput();
                    foreach (IGraphic distractor in _distractors)
                    {
                        distractor.Disable();
                    }

                    // Clear distractors and crayons.
                    foreach (IGraphic distractor in _distractors)
                    {
                        distractor.Unhighlight();
                    }
                    foreach (IGraphic crayon in _crayons)
                    {
                        crayon.Unhighlight();
                    }

                    StateManager.WaitFor(AudioManager.Play(_correctsfx));
                    // StopFlashing covers the case where the crayon was flashing after repeated
                    // misses.
                    _crayons[_crayonToSelectIndex].StopFlashing();
                    _crayons[_crayonToSelectIndex].Highlight();

                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_instruct3));
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_crayonInstruct1));
                    break;
                case 3:
                    // The found crayon fades out and is hidden before its target image fades in,
                    // so the two never show together.
                    _crayons[_crayonToSelectIndex].Unhighlight();
                    StateManager.WaitFor(_crayons[_crayonToSelectIndex].FadeOut(FadeTime));
                    break;
                case 4:
                    _crayons[_crayonToSelectIndex].Visible = false;
                    StateManager.WaitFor(_targetCrayons[_crayonToSelectIndex].FadeIn(FadeTime));
                    break;
                case 5: // Move on to the next crayon, or to the review once all crayons have been found.
                    _crayonToSelectIndex += 1;
                    _incorrectCount = 0;

                    // Example with four crayon points: the index goes from 3 to 4, 4 > 3, so the
                    // activity enters the review; with a smaller index it prompts for the next
                    // crayon.
                    if (_crayonToSelectIndex > _crayons.Count - 1)
                    {
                        StateManager.GoToState(PrepositionalZoomState);
                    }
                    else
                    {
                        StateManager.GoToState(StartCrayon);
                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion // CorrectCrayonSelected State

        #region PrepositionalZoom State

        /// <summary>
        /// Reviews the phrases one at a time with a highlighted box and audio, then lays all four
        /// out together before ending.
        /// </summary>
        [State(PrepositionalZoomState)]
        public void PrepositionalZoom_State()
        {
            switch (StateManager.Interaction)
            {
                case 0: // Setup the review audios, boxes and phrases.
                    DisableUserInput();
                    StateManager.WaitFor(AudioManager.Play(_instruct6));
                    _prepPhrases = new List<IAudio>();
                    // Exactly four phrase audios are loaded, named "prepphrase1" to "prepphrase4",
                    // independent of the number of crayon points.
                    for (int i = 0; i < 4; i++)
                    {
                        IAudio prepositionalPhrase = InitializeAudio("prepphrase" + (i + 1));
                        _prepPhrases.Add(prepositionalPhrase);
                    }

                    _fadebox = InitializeGraphic("fadebox", _background);

                    _reviewBoxes = new List<IGraphic>();
                    for (int i = 0; i < 4; i++)
                    {
                        // Boxes and their highlights are created with _background as the second
                        // argument, as are the phrase texts below.
                        IGraphic reviewbox = InitializeGraphic("reviewbox" + (i + 1), _background);
                        reviewbox.HighlightSprite = InitializeGraphic("reviewboxhi" + (i + 1), _background);
                        _reviewBoxes.Add(reviewbox);
                    }

                    _prepositionalPhrases = new List<IText>();
                    // One text per crayon point; the review steps index this list up to 3 and
                    // _phraseTextLocations has four entries, so the data must supply exactly four
                    // points.
                    foreach (FrasesDeLugarIntroduccionPreposition crayonPoint in _data.CrayonPointsList)
                    {
                        IText phrase = InitializeText(
                            crayonPoint.PrepositionalPhrase,
                            FontSize,
                            _background);
                        phrase.FontFamily = FontFamily.LatinNormal;
                        _prepositionalPhrases.Add(phrase);
                    }
                    break;
                case 1: //Initialize advancing elements.
                    // Clear gameboard.
                    foreach (IGraphic crayon in _crayons)
                    {
                        crayon.Pressed -= CrayonOnPressed;
                        crayon.Dispose();
                        crayon.HighlightSprite.Dispose();
                    }

                    foreach (IGraphic targetCrayon in _targetCrayons)
                    {
                        targetCrayon.Dispose();
                    }

                    foreach (IGraphic distractor in _distractors)
                    {
                        distractor.Pressed -= DistractorOnPressed;
                        distractor.Dispose();
                        distractor.HighlightSprite.Dispose();
                    }

                    _fadebox.Location = Point.Origin;
                    _fadebox.Opacity = 0;

                    // Every phrase starts invisible at double scale at the shared zoom position;
                    // only the current one is faded in at a time.
                    for (int i = 0; i < _prepositionalPhrases.Count; i++)
                    {
                        _prepositionalPhrases[i].ZIndex = 1;
                        _prepositionalPhrases[i].Location = _phraseTextZoomedInLocation;
                        _prepositionalPhrases[i].TextAlignment = TextAlignment.Center;
                        _prepositionalPhrases[i].Opacity = 0;
                        _prepositionalPhrases[i].Scale = 2.0;
                        _prepositionalPhrases[i].CenterRegPoint(false, true);

                        // The preposition may span several words; each word is bolded on its own
                        // as a whole word, ignoring case, so a two-word preposition is bolded word
                        // by word.
                        string[] prepositions = _data.CrayonPointsList[i].Preposition.Split(' ');
                        foreach (string word in prepositions)
                        {
                            _prepositionalPhrases[i].BoldText(word, 1, ignoreCase: true, wholeWordOnly: true);
                        }
                    }

                    for (int i = 0; i < _reviewBoxes.Count; i++)
                    {
                        _reviewBoxes[i].Opacity = 0;
                        _reviewBoxes[i].Location = Point.Origin;
                    }
                    // Shows the first phrase, the fade box and the first box together before the
                    // per-phrase loop starts at interaction 2.
                    StateManager.WaitFor(_prepositionalPhrases[_prepositionalIndex].FadeIn(FadeTime));
                    StateManager.WaitFor(_fadebox.FadeIn(FadeTime));
                    StateManager.WaitFor(_reviewBoxes[_prepositionalIndex].FadeIn(FadeTime));
                    break;
                case 2:
                    StateManager.WaitFor(Delay(FadeTime));
                    break;
                case 3:
                    StateManager.WaitFor(Delay(FadeTime));
                    _reviewBoxes[_prepositionalIndex].Highlight();
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_prepPhrases[_prepositionalIndex]));
                    break;
                case 5:
                    _reviewBoxes[_prepositionalIndex].Unhighlight();
                    StateManager.WaitFor(Delay(FadeTime));
                    break;
                // Interactions 2 to 8 form a loop over the phrases: pause, highlight the box, play
                // the phrase audio, unhighlight, fade out, fade in the next.
                case 6: // Fade out the current phrase and review box.
                    StateManager.WaitFor(_prepositionalPhrases[_prepositionalIndex].FadeOut(FadeTime));
                    StateManager.WaitFor(_reviewBoxes[_prepositionalIndex].FadeOut(FadeTime));
                    break;
                case 7:
                    // The next phrase fades in here while the index still points at the current
                    // one, hence the +1; for the last phrase, at index 3, nothing follows.
                    if (_prepositionalIndex < 3)
                    {
                        StateManager.WaitFor(_prepositionalPhrases[_prepositionalIndex + 1].FadeIn(FadeTime));
                        StateManager.WaitFor(_reviewBoxes[_prepositionalIndex + 1].FadeIn(FadeTime));
                    }
                    break;
                case 8:
                    // Example: at index 1 the index becomes 2 and control returns to interaction 2
                    // for the third phrase; at index 3 the loop ends and the grid is laid out.
                    if (_prepositionalIndex < 3)
                    {
                        _prepositionalIndex += 1;
                        StateManager.GoToInteraction(2);
                    }
                    else
                    {
                        for (int i = 0; i < _prepositionalPhrases.Count; i++)
                        {
                            // Phrases return to normal scale at their grid positions and are
                            // centred again, because the scale change alters where the
                            // registration point falls.
                            _prepositionalPhrases[i].Location = _phraseTextLocations[i];
                            _prepositionalPhrases[i].Opacity = 0;
                            _prepositionalPhrases[i].Scale = 1;
                            _prepositionalPhrases[i].CenterRegPoint(false, true);
                            StateManager.WaitFor(_prepositionalPhrases[i].FadeIn(FadeTime));
                        }

                        for (int i = 0; i < _reviewBoxes.Count; i++)
                        {
                            // Halving each box lets the four fit the 2x2 grid given by
                            // _reviewboxLocations.
                            _reviewBoxes[i].Resize(.5);
                            _reviewBoxes[i].Location = _reviewboxLocations[i];
                            StateManager.WaitFor(_reviewBoxes[i].FadeIn(FadeTime));
                        }
                    }
                    break;
                case 9:
                    StateManager.GoToState(ActivityEndState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
		
        #endregion // PrepositionalZoom State

        #region ActivityEnd State

        /// <summary>
        /// Closes the activity by playing the last instruction and asking the learner to press the
        /// flashing OK button.
        /// </summary>
        [State(ActivityEndState)]
        public void ActivityEnd_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.Play(_instruct7));
                    // The "letsgo" audio is loaded while _instruct7 plays, then played as an
                    // instruction in the next interaction.
                    _letsgo = InitializeAudio("letsgo");
                    break;
                case 1:
                    AudioManager.PlayInstruction(_letsgo);
                    NavBar.EnableButton(NavBarButton.Ok, false);
                    NavBar.StartFlashing(NavBarButton.Ok);
                    NavBar.LegacyShow(false);
                    break;
                case 2:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Disposes what the review created, then lets the base class finish; it relies on
        /// PrepositionalZoom having filled _fadebox, _reviewBoxes and _prepositionalPhrases.
        /// </summary>
        public override void OnLetsGoButton()
        {
            _background.Dispose();
            _fadebox.Dispose();

            foreach (IGraphic reviewBox in _reviewBoxes)
            {
                reviewBox.Dispose();
                reviewBox.HighlightSprite.Dispose();
            }

            foreach (IText pharse in _prepositionalPhrases)
            {
                pharse.Dispose();
            }

            base.OnLetsGoButton();
        }

        #endregion // ActivityEnd State

        #endregion // States

        #region Methods

        /// <summary>
        /// Adds one to the count from the second timeout on, so the base class gets 1 for the first
        /// timeout, 3 for the second and 4 for the third.
        /// </summary>
        public override void TimedOut(int timedOutTimes)
        {
            if (timedOutTimes > 1)
            {
                // Skip instructions after 2 timeouts.
                timedOutTimes += 1;
            }
            base.TimedOut(timedOutTimes);
        }

        /// <summary>
        /// Finds the pressed crayon by reference in _crayons; a match at _crayonToSelectIndex is
        /// correct, any other crayon is highlighted and counted as a miss.
        /// </summary>
        private void CrayonOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            // The cast throws if the sender is not an IGraphic, so the null check only guards
            // against a null sender.
            IGraphic crayon = (IGraphic)sender;
            if (crayon == null)
            {
                return;
            }

            for (int i = 0; i < _crayons.Count; i++)
            {
                if (_crayons[i] == crayon && i == _crayonToSelectIndex)
                {
                    StateManager.GoToState(CorrectCrayonSelectedState);
                }
                else if (_crayons[i] == crayon)
                {
                    crayon.Highlight();
                    StateManager.GoToState(IncorrectCrayonSelectedState);
                }
            }
        }

        /// <summary>
        /// Any distractor press counts as a miss; the highlight shows which item was chosen and is
        /// cleared in the incorrect state.
        /// </summary>
        private void DistractorOnPressed(object sender, PressEventArgs pressEventArgs)
        {
            IGraphic distractor = (IGraphic)sender;
            if (distractor == null)
            {
                return;
            }
            distractor.Highlight();
            StateManager.GoToState(IncorrectCrayonSelectedState);
        }

        /// <summary>
        /// Loads the fixed audios once during setup; the correct sound is a sound effect and
        /// instruct1, instruct2 and instruct7 are loaded as instructions, while the rest use the
        /// default type.
        /// </summary>
        private void InitializeAudios()
        {
            _correctsfx = InitializeAudio("correctsfx", AudioType.SoundEffect);
            _splashAudio = InitializeAudio("splashaudio");
            _instruct1 = InitializeAudio("instruct1", AudioType.Instruction);
            _instruct2 = InitializeAudio("instruct2", AudioType.Instruction);
            _instruct3 = InitializeAudio("instruct3");
            _instruct4 = InitializeAudio("instruct4");
            _instruct5 = InitializeAudio("instruct5");
            _instruct6 = InitializeAudio("instruct6");
            _instruct7 = InitializeAudio("instruct7", AudioType.Instruction);
        }
        #endregion // Methods
    }
}
