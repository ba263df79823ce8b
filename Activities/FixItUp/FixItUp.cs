/*
 * Runs a reading activity as a chain of numbered states. Each state is a switch on
 * StateManager.Interaction: step 0 loads media, and each later call advances one step, moving on
 * through StateManager.GoToState or after waiting on audio, video or sprite motion. The player
 * first clicks a bullet to split a chopped word at its affix, then clicks the list words that take
 * that affix, then drags the finished words into a paragraph and presses a done button to have it
 * checked. Sprites built in one state are kept in fields and moved, reused or disposed in later
 * states, so the states depend on running in their set order. One data set record, loaded in the
 * constructor, supplies the chopped word, the word list, the distraction word, the affix and the
 * paragraph.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using AudioType = Imagine.Interface.Enum.AudioType;
using BoosterBitColor = Imagine.Interface.Enum.BoosterBitColor;
using Color = QuaviTix.Color;
using EaseType = Imagine.Interface.Enum.EaseType;
using FontFamily = QuaviTix.FontFamily;
using IGraphic = Imagine.Interface.Sprites.IGraphic;
using Point = QuaviTix.Point;
using Product = Imagine.Interface.Enum.Product;
using ReleaseLevel = Imagine.Interface.Enum.ReleaseLevel;
using ReleaseVisibility = Imagine.Interface.Enum.ReleaseVisibility;
using TextAlignment = QuaviTix.TextAlignment;
using WaitEvent = Imagine.Interface.Event.WaitEvent;

namespace Imagine.Activities.FixItUp
{
    [ActivityVisibility(ReleaseLevel.Released, ReleaseVisibility.Default)]
    [ProductFeature(Product.Reader)]
    public partial class FixItUp : Activity
    {
        #region CONSTANTS
        /// <summary>
        /// Drawn in place of each '*' in the data's chop word, one character for one, so character
        /// positions in the shown word match positions in the raw data string.
        /// </summary>
        const char Bullet = '•';
        /// <summary>
        /// Marks a possible chop point in the raw chop word; a word with two asterisks shows two
        /// clickable bullets.
        /// </summary>
        const char Astsrik = '*';
        /// <summary>
        /// Blank shown where the affix goes in word list items: before the word for prefixes
        /// ("___happy") and after it for suffixes. CorrectWord_State swaps it for the affix.
        /// </summary>
        const string AffixBlank = "___";
        /// <summary>
        /// Horizontal pixel offset added to each overlay bullet in PositionDots; the larger value
        /// below is used instead only when the data set id equals HawaiianDataSet.
        /// </summary>
        const int BulletPadding = 7;
        const int HawaiianBulletPadding = 11;
        const int HawaiianDataSet = 22;
        /// <summary>
        /// Highest index into the seven left and right half-block graphics; a left part longer than
        /// seven characters reuses the seventh pair.
        /// </summary>
        const int MaxBlockSize = 6;
        /// <summary>
        /// Number of list words taken from the data word list; the distraction word fills a fourth
        /// slot, and the paragraph step later keeps only these three.
        /// </summary>
        const int NumberOfCorrectWords = 3;

        //StateConstants
        protected const int ChopIt = 1;
        /// <summary>
        /// State ids. Several are also passed to NickAudio as clip numbers, so changing a value
        /// here changes which sound file those calls load; for example Reminder makes
        /// WrongParagraph_State load "FIU_13".
        /// </summary>
        protected const int WrongChop = 2;
        protected const int RightChop = 3;
        protected const int Meaning = 4;
        protected const int WrongWord = 5;
        protected const int CorrectWord = 6;
        protected const int PlayWord = 7;
        protected const int Pause = 8;
        protected const int ReadParagraph = 9;
        protected const int FillInTheBlank = 10;
        protected const int WrongParagraph = 11;
        protected const int CorrectParagraph = 12;
        protected const int Reminder = 13;
        protected const int ActivityCompleteState = 14;
        #endregion

        #region Fields---this is basically all the sprites and sounds in the activity
        // media
        //audios
        private IVideo _introVideo;

        private IAnimation _segueAnimation;

        //FIU_21
        private IAudio _nowItsYourTurnToChopAudio;

        private IAudio _theresAnAffixAudion;

        private IAudio _chopItOffAudio;

        //FIU_correct_break
        private IAudio _correctBreakAudio;

        private IAudio _hiYahAudio;

        //FIU_screen_open
        private IAudio _screenOpenAudio;

        //FIU_screen_close
        private IAudio _screenCloseAudio;

        private IAudio _okIKnowAffixAudio;

        private IAudio _clickHereToLearnMoreAboutItAudio;

        //AffixExplanation
        private IAudio _affixExplanationAudio;

        private IAudio _clickWordToAddAffixAudio;

        //FIU_correct_gong
        private IAudio _correctGongAudio;

        //FIU_wrong_gong
        private IAudio _wrongGongAudio;

        //FIU_23
        private IAudio _illFixSpelling1Audio;

        //FIU_27
        private IAudio _illFixSpelling2Audio;

        private IAudio _tryANewWordAudio;

        private IAudio _thatDoesntFixContextAudio;

        private IAudio _theseWordsWillHelpAudio;

        private IAudio _tryUsingDifferentWordAudio;

        private IAudio _wordAudio;

        //BlankParagraph
        private IAudio _paragraphBlankAudio;

        private IAudio _thisParagraphDoesntMakeSenseAudio;

        private IAudio _useWordsYouMadeAudio;

        private IAudio _clickHereWhenYoureReadyAudio;

        //FIU_12
        private IAudio _ifYouMadeAMistakeAudio;

        private IAudio _niceWorkAudio;

        //CompleteParagraph
        private IAudio _completeParagraphAudio;

        private IAudio _nowYouKnowAudio;

        private IAudio _soNextTimeAudio;

        private IAudio _realizeDontKnowAudio;

        private IAudio _nextIsFunPartAudio;

        //WC_12
        private IAudio _wordChopAudio;

        private IAudio _figureOutWhatEachPartMeansAudio;

        private IAudio _doAContextCheckAudio;

        private IAudio _looksLikeYouGotItAudio;

        //WC_LetsGo
        private IAudio _letsGoAudio;

        /// <summary>
        /// Wrong-break sound plus the two spoken lines of WrongChop_State, filled in its step 0 and
        /// read by index in its later steps.
        /// </summary>
        private IAudio[] _owChopHereAudios;

        /// <summary>
        /// Three spoken reactions to the distraction word. The array is created in Meaning_State
        /// and filled in WrongWord_State, which picks one at random on each wrong click.
        /// </summary>
        private IAudio[] _wrongWordAudios;
        /// <summary>
        /// Built only on the first entry into FillInTheBlank_State; because it is non-null on later
        /// entries, the flash handlers are not added a second time.
        /// </summary>
        private AudioSequence _doneAudioSeq;

        //graphics
        private IGraphic _chopBackgroundGraphic;
        private IGraphic _dragonGraphic;
        private IGraphic _wholeBlockGraphic;
        private IGraphic _leftBlockGraphic;
        private IGraphic _rightBlockGraphic;
        private IGraphic _screenLeftGraphic;
        private IGraphic _screenRightGraphic;
        private IGraphic _wordListBackgroundGraphic;
        private IGraphic _doneButtonGraphic;
        private IGraphic _doneButtonHilightGraphic;
        private IGraphic _doneButtonGrayGraphic;
        private IGraphic _paragraphBackgroundGraphic;
        private IGraphic _storyIllustrationGraphic;
        private IGraphic _plainBackgroundGraphic;
        /// <summary>
        /// Seven left and seven right half-block images loaded in ChopIt_State; RightChop_State
        /// picks one pair by the length of the word's left part.
        /// </summary>
        private IGraphic[] _leftBlocksGraphics;
        private IGraphic[] _rightBlocksGraphics;

        //Images are just Graphic Sprites
        //TEXTS
        private IText _wordText;

        private IText _leftText;
        private IText _rightText;
        private IText _affixText;
        private IText _wordText1;

        /// <summary>
        /// One red overlay bullet per asterisk in the chop word, in left-to-right order, so element
        /// i-1 belongs to dot position i.
        /// </summary>
        private IText[] _hiBulletsTexts;

        private IText[] _stepTexts;
        /// <summary>
        /// Holds the four shuffled list items (three words plus the distraction) during the meaning
        /// step; ReinitializeWordListForParagraph replaces it with a three-item array for the
        /// paragraph step.
        /// </summary>
        private IText[] _wordListTexts;
        /// <summary>
        /// Invisible container that holds and positions the four list items during the meaning
        /// step. KeepWordListTextsCentered centers the items against its width, and it is disposed
        /// when the items move to the paragraph screen.
        /// </summary>
        private IRectangleSprite _wordListTextsParent;

        private IParagraphWithHotspotsFactory _hotspotsFactory;
        private IParagraphWithHotspots _paragraphWithHotspots;

        //ints for index tracking
        private int _clickedWordIndex;

        /// <summary>
        /// Count of correct list words fixed so far; PlayWord_State moves on to the paragraph once
        /// it reaches three.
        /// </summary>
        private int _clickedWords;
        /// <summary>
        /// Position in _paragraphWords of the next word to highlight; each audio cue point moves it
        /// on by one.
        /// </summary>
        private int _wordIndex;
        /// <summary>
        /// Step lines revealed one at a time in Reminder_State, indexed 0 to 3.
        /// </summary>
        private readonly string[] _steps =
            {"1. Realize you don't know", "2. Chop it up", "3. Figure out the meaning", "4. Check the context"};
        /// <summary>
        /// Final spelling of the fixed word, with hyphens removed, which CorrectWord_State writes
        /// into the clicked list item.
        /// </summary>
        private string _spellingFix;

        //arrays
        private string[] _paragraphWords;

        /// <summary>
        /// Counts how many times each word text has been read so far, so a repeated word lights its
        /// nth copy; the second cue for "the" highlights the second "the". It is cleared whenever a
        /// paragraph audio starts.
        /// </summary>
        private Dictionary<string, int> _wordOcurrencesDict;

        //vars
        private readonly FixItUpDataSetData _data;

        /// <summary>
        /// Orange is the flash, drag and idle highlight colour; blue replaces it on the paragraph
        /// only while a paragraph audio plays.
        /// </summary>
        private readonly Color _highlightOrange = new Color(255, 132, 0);
        private readonly Color _highlightBlue = new Color(0, 0, 255);
        /// <summary>
        /// Top-left of the whole word block; RightChop_State starts the two split halves from the
        /// block's location.
        /// </summary>
        private readonly Point _wholeBlockLocation = new Point(110, 282);
        /// <summary>
        /// When false, ReadParagraph_State does not load FIU_12 into _ifYouMadeAMistakeAudio.
        /// </summary>
        private bool _isFirstTimeOnDataSet = true;
        /// <summary>
        /// Chooses FIU_23 for the first spelling fix in the run and FIU_27 for each later one.
        /// </summary>
        private bool _isFirstSpellingFix = true;
        /// <summary>
        /// True while a list word is being dragged, so a press on the paragraph during a drag is
        /// not also handled as a paragraph click.
        /// </summary>
        private bool _wordHeld;
        #endregion
        /// <summary>
        /// Keeps the factory for the paragraph built in ReadParagraph_State and loads the data for
        /// the current DataSet once; every state reads words, affix and paragraph from _data.
        /// </summary>
        public FixItUp(ActivityDependencies dependencies, IParagraphWithHotspotsFactory hotspotsFactory) : base(dependencies)
        {
            _hotspotsFactory = hotspotsFactory;
            //we only need to do this one in this activity
            _data = new FixItUpDataProvider(DynamicDataProvider).GetDataSetData(DataSet);
        }

        #region GETTERS and SETTERS
        protected IText[] Bullets
        {
            get { return _hiBulletsTexts; }
        }

        /// <summary>
        /// 1-based order of the correct dot among the asterisks in the chop word; 2 means the
        /// second '*'.
        /// </summary>
        protected int CorrectBullet
        {
            get { return _data.CorrectDotPosition; }
        }

        protected IText AffixText
        {
            get { return _affixText; }
        }

        protected IText WordText {
            get { return _wordText; }
        }

        protected IText[] WordList
        {
            get { return _wordListTexts; }
        }

        protected string WrongText
        {
            get { return _data.DistractionWord; }
        }

        protected IGraphic CheckMark
        {
            get { return _doneButtonGraphic; }
        }

        protected IParagraphWithHotspots Paragraph
        {
            get { return _paragraphWithHotspots; }
        }

        /// <summary>
        /// Read from the paragraph object, which exists only after step 2 of ReadParagraph_State.
        /// </summary>
        protected string CorrectPara
        {
            get { return _paragraphWithHotspots.CorrectParagraph; }
        }
        #endregion

        #region STATES

        /// <summary>
        /// Plays the intro video and segue, shows the word with bullets at its possible chop
        /// points, and then waits for a click on the word. Step 0 only loads media; each later case
        /// runs on its own call. The press handler attached in step 9 stays attached through
        /// WrongChop, so every later click is judged by the same code.
        /// </summary>
        [State(ChopIt)]
        public void ChopIt_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _nowItsYourTurnToChopAudio = NickAudio(21, "FIU");

                    // Reminder is 13, so prefix data sets load "WC_13" and suffix data sets
                    // "WC_22"; the next line likewise loads "WC_14" through ActivityCompleteState.
                    _theresAnAffixAudion = NickAudio(IsPrefix() ? Reminder : 22, "WC");
                    _chopItOffAudio = NickAudio(ActivityCompleteState, "WC");

                    // graphics
                    _chopBackgroundGraphic = InitializeGraphic("FIU_block_bg", null, false, true);
                    _dragonGraphic = InitializeGraphic("FIU_dragon", null, false, true);
                    _wholeBlockGraphic = InitializeGraphic("FIU_wordblock", null, false, true);
                    // Seven size steps of half blocks named FIU_wordblock_1 to FIU_wordblock_7;
                    // index i holds size i+1.
                    _leftBlocksGraphics = new IGraphic[7];
                    _rightBlocksGraphics = new IGraphic[7];
                    for (int i = 0; i < 7; ++i)
                    {
                        _leftBlocksGraphics[i] = InitializeGraphic(
                            string.Format("FIU_wordblock_{0}_left", i + 1), null, false, true);
                        _rightBlocksGraphics[i] = InitializeGraphic(
                            string.Format("FIU_wordblock_{0}_right", i + 1), null, false, true);
                        
                    }
                    _introVideo = InitializeVideo("FIU_intro");

                    _segueAnimation = InitializeAnimation("FIU_segue_1");
                    // NOTE: There is a "swirl" animation that plays preceding this spoken activity.
                    // It will proceed upon completion of this animation.

                    break;
                case 1:
                    DisableUserInput();
                    _introVideo.Location = new Point(0, 0);
                    // The step waits until the video ends; the next step disposes it before the
                    // segue animation is placed.
                    StateManager.WaitFor(new [] { _introVideo.Play() });
                    break;
                case 2:
                    _introVideo.Dispose();
                    break;
                case 3:
                    _segueAnimation.Location = new Point(0, 0);
                    break;
                case 4:
                    StateManager.WaitFor(new[] { _segueAnimation.Play() });
                    break;
                case 5:
                    // The segue is hidden and disposed before the chop scene is laid out over the
                    // same area.
                    _segueAnimation.Visible = false;
                    _segueAnimation.Dispose();

                    _chopBackgroundGraphic.Location = new Point(0, 0);
                    _dragonGraphic.Location = new Point(32, 374);
                    _wholeBlockGraphic.Location = _wholeBlockLocation;

                    // Each '*' in the shown word becomes a bullet. Its length stays equal to the
                    // raw word's, which IsBullet relies on when it maps a click back to the data.
                    _wordText = InitializeText(ReplaceAsterisks(_data.WordChopWord));
                    SetBlockTextStyle(_wordText);
                    _wordText.TextAlignment = TextAlignment.Center;
                    _wordText.Location = new Point(115, 310);
                    break;
                case 6:
                    StateManager.WaitFor(new[] { AudioManager.Play(_nowItsYourTurnToChopAudio) });
                    break;
                case 7:
                    StateManager.WaitFor(new[] { AudioManager.Play(_theresAnAffixAudion) });
                    break;
                case 8:
                    StateManager.WaitFor(new[] {AudioManager.PlayInstruction(_chopItOffAudio)});
                    // The overlay dots are measured against _wordText, so they are placed only
                    // after its text, style and location were set in step 5.
                    PositionDots();
                    break;
                // Waiting for users to click on the dots
                case 9:
                    EnableUserInput(15000);
                    // The press handler is attached only here; WrongChop_State just re-enables the
                    // word, so this same handler judges every retry.
                    _wordText.Pressed += (s, e) =>
                    {
                        DisableUserInput();
                        foreach (IText t in _hiBulletsTexts)
                        {

                            t.StopBlinking();
                            t.Visible = false;
                        }
                        // Turns the click point, made relative to the word, into a character
                        // index, clamping negative results to 0. A click on the third character
                        // gives 2, which IsBullet then checks against the raw data word.
                        int inputIndex = (_wordText.ConvertLocationToCharacterPosition(e.Point - _wordText.Location) < 0)
                            ? 0
                            : _wordText.ConvertLocationToCharacterPosition(e.Point - _wordText.Location);
                        // A click is right only if the clicked character is an asterisk and is the
                        // CorrectDotPosition-th one; anything else, including a letter, counts as
                        // wrong.
                        if (IsBullet(inputIndex) && IsCorrectBullet(inputIndex))
                        {
                            StateManager.GoToState(RightChop);
                            return;
                        }
                        // All dots were hidden above; this re-shows only the correct dot,
                        // blinking, as a hint before going to WrongChop.
                        for (int i = 1; i <= Bullets.Count(); ++i)
                        {
                            if (i == _data.CorrectDotPosition)
                            {
                                _hiBulletsTexts[i - 1].Visible = true;
                                _hiBulletsTexts[i - 1].StartBlinking();
                            }
                        }
                        StateManager.GoToState(WrongChop);
                    };
                    _wordText.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        // The word is incorrectly chopped in this state. The student is gently urged to try again
        [State(WrongChop)]
        public void WrongChop_State()
        {
            // Plays a break sound with the first spoken line, then the instruction, then
            // re-enables the word and input so the ChopIt press handler can judge another click.
            switch (StateManager.Interaction)
            {
                case 0:
                    // NOTE: The following audios are used exclusively in this state.
                    // SFX
                    _owChopHereAudios = new IAudio[3];
                    _owChopHereAudios[0] = InitializeAudio("FIU_wrong_break");
                    _owChopHereAudios[1] = NickAudio(25, "FIU");
                    _owChopHereAudios[2] = NickAudio(26, "FIU");
                    break;
                case 1:
                    DisableUserInput();
                    AudioManager.PlaySfx(_owChopHereAudios[0], .5f);
                    StateManager.WaitFor(new[] { AudioManager.Play(_owChopHereAudios[1]) });
                    break;
                case 2:
                    StateManager.WaitFor(new[] { AudioManager.PlayInstruction(_owChopHereAudios[2]) });
                    break;
                case 3:
                    _wordText.Enable();
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(RightChop)]
        public void RightChop_State()
        {
            // Splits the word block at the correct bullet into left and right halves and slides
            // them apart. It then closes the two screens over the scene, shows the affix and waits
            // for the affix to be clicked, which leads to Meaning.
            switch (StateManager.Interaction)
            {
                case 0:
                    _correctBreakAudio = InitializeAudio("FIU_correct_break");
                    _hiYahAudio = NickAudio(15, "WC");

                    // depending on if it's prefix or suffix, appropriate affix audio - only used in this state
                    _okIKnowAffixAudio = IsPrefix() ? NickAudio(18, "WC") : NickAudio(2, "FIU");

                    _clickHereToLearnMoreAboutItAudio = NickAudio(19, "WC");
        
                    _screenOpenAudio = InitializeAudio("FIU_screen_open");
                    _screenCloseAudio = InitializeAudio("FIU_screen_close");

                    // screen sprites
                    _screenLeftGraphic = InitializeGraphic(GetLeftScreenName(), null, false, true);
                    _screenRightGraphic = InitializeGraphic(GetRightScreenName(), null, false, true);
                    DisableUserInput();
                    break;
                case 1:
                    // play hiyah
                    AudioManager.Play(_hiYahAudio);
                    StateManager.WaitFor(new[] { Delay(500, true) });
                    break;

                case 2:

                    _wholeBlockGraphic.Dispose();
                    _wordText.Dispose();
                    // Block index is the left part's length minus one. For raw word "re*form*er"
                    // with CorrectDotPosition 2, the correct '*' is at 7, the left part "re*form"
                    // is 7 long, and the index is 6.
                    int blockIdx = ReplaceAsterisks(GetChopWord().Substring(0, GetIndexOfCorrectBullet())).Length - 1;

                    // The size of the blocks sprite must be limited to 7 larger sizes.
                    _leftBlockGraphic = _leftBlocksGraphics[blockIdx < MaxBlockSize ? blockIdx : MaxBlockSize];
                    _leftBlockGraphic.Location = _wholeBlockGraphic.Location;


                    _rightBlockGraphic = _rightBlocksGraphics[blockIdx < MaxBlockSize ? blockIdx : MaxBlockSize];
                    // The right half starts at the whole block's X plus the left half's width,
                    // less 80 pixels, on the same row.
                    _rightBlockGraphic.Location =
                        new Point(_wholeBlockGraphic.Location.X + _leftBlockGraphic.Width - 80,
                                  _wholeBlockGraphic.Location.Y);

                    // Left text is everything before the correct bullet, with any other bullets
                    // dropped; "re*form" becomes "re•form" and then "reform".
                    string leftText = RemoveAsterisks(ReplaceAsterisks(
                        GetChopWord().Substring(0, GetIndexOfCorrectBullet())));
                    // Right text is everything after the correct bullet, its length being total
                    // length minus index minus one. With "re*form*er" and index 7 this is
                    // Substring(8, 2), giving "er".
                    string rightText = RemoveAsterisks(ReplaceAsterisks(
                        GetChopWord().Substring(GetIndexOfCorrectBullet() + 1,
                                                (GetChopWord().Length - GetIndexOfCorrectBullet()) - 1)));
                    _leftText = InitializeText(leftText);
                    SetBlockTextStyle(_leftText);

                    _leftText.ChangeParentTo(_leftBlockGraphic);
                    // Places the left text against the right side of its half, at the half's width
                    // minus the text's natural width minus 75.
                    _leftText.Location = new Point(_leftBlockGraphic.Width - _leftText.NaturalWidth - 75, 27);

                    _rightText = InitializeText(rightText);
                    SetBlockTextStyle(_rightText);
                    _rightText.ChangeParentTo(_rightBlockGraphic);
                    _rightText.Location = new Point(60, 27);


                    // Both halves slide 25 pixels outward over 350 ms while the break sound plays;
                    // the step waits only on the sound.
                    _leftBlockGraphic.SlideTo(
                        new Point(_leftBlockGraphic.Location.X - 25,
                                  _leftBlockGraphic.Location.Y), 350);
                    _rightBlockGraphic.SlideTo(
                        new Point(_rightBlockGraphic.Location.X + 25,
                                  _rightBlockGraphic.Location.Y), 350);

                    StateManager.WaitFor(new[] { AudioManager.PlaySfx(_correctBreakAudio, .5f) });
                    break;

// Break open blocks, reveal meaning screens
                case 3:
                    // Screens start out of view at x -400 and 800 and slide to 0 and 400 in
                    // CloseScreens. They sit at z 100 so they cover the blocks.
                    _screenLeftGraphic.Location = new Point(-400, 0);
                    _screenLeftGraphic.ZIndex = 100;
                    _screenRightGraphic.Location = new Point(800, 0);
                    _screenRightGraphic.ZIndex = 100;
                    CloseScreens();
                    break;
                case 4:


                    // Shows the affix without its hyphen ("un-" becomes "un") at z 120, so it sits
                    // above the closed screens.
                    _affixText = InitializeText(RemoveHyphen(_data.TargetAffix));
                    _affixText.Location = new Point(285, 70);
                    _affixText.ZIndex = 120;
                    _affixText.SetHighlightColor(_highlightOrange);
                    _affixText.TextAlignment = TextAlignment.Center;
                    _affixText.Width = 232;
                    _affixText.Height = 120;
                    _affixText.FontSize = 76;

                    // A click stops any playing audio, stops the flash and goes to Meaning, even
                    // while the step 6 instruction is still playing.
                    _affixText.Pressed += (s, e) =>
                    {
                        AudioManager.InterruptAllAudio();

                        _affixText.StopFlashing();
                        _affixText.Disable();
                        StateManager.GoToState(Meaning);
                    };
                    StateManager.WaitFor(new[]{AudioManager.Play(_okIKnowAffixAudio)});
                    break;
                case 5:
                    DisableUserInput();

                    break;
                case 6:


                    _affixText.Enable();
                    
                    EnableUserInput(15000);
                    _affixText.StartFlashing();

                    AudioManager.PlayInstruction(_clickHereToLearnMoreAboutItAudio);
                    break;
                case 7:
                    break;
                // Past the last step the interaction repeats, so the state idles until an event
                // handler calls GoToState.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        /// <summary>
        /// Removes the chop scene, opens the screens partway and builds the four-item word list:
        /// three words plus the distraction, each with a blank where the affix goes. After the
        /// affix explanation and the instruction play, every item gets WordMeaningWord_Pressed,
        /// which sends the player to WrongWord or CorrectWord.
        /// </summary>
        [State(Meaning)]
        public void Meaning_State()
        {

            switch (StateManager.Interaction)
            {
                case 0:
DisableUserInput();
                    _affixExplanationAudio = InitializeAudio("AffixExplanation", AudioType.UserAudio); 

                    _wordListBackgroundGraphic = InitializeGraphic("FIU_wordlist_bg", null, false, true);
                    
                    _affixText.Disable();

                    _clickWordToAddAffixAudio = IsPrefix() ? NickAudio(3, "FIU") : NickAudio(4, "FIU");

                    _correctGongAudio = InitializeAudio("FIU_correct_gong");
                    _wrongGongAudio = InitializeAudio("FIU_wrong_gong");

                    // Only the array is made here; WrongWord_State fills it on its first step.
                    _wrongWordAudios = new IAudio[3];

                    _illFixSpelling1Audio = NickAudio(23, "FIU");
                    _illFixSpelling2Audio = NickAudio(27, "FIU");
                    
                    _wordListTextsParent = InitializeRectangleSprite();
                    
                    break;
                case 1:

_chopBackgroundGraphic.Dispose();
                    _dragonGraphic.Dispose();
                    _leftBlockGraphic.Dispose();
                    _rightBlockGraphic.Dispose();
                
                    _wordListBackgroundGraphic.Location = new Point(0, 0);
                    _wordListTextsParent.Location = new Point(258, 200);
                    _wordListTextsParent.SetColor(new Color(255, 255, 255, 0));
                    _wordListTextsParent.Width = 286;
                    _wordListTextsParent.Height = 326;
                    OpenScreensPartial();

                    // The array is sized from the data word list plus one. Slots 0 to 2 take the
                    // first three words and slot 3 the distraction word, before the shuffle mixes
                    // their order.
                    _wordListTexts = new IText[_data.WordList.Count() + 1];

                    for (int i = 0; i < NumberOfCorrectWords; ++i)
                        _wordListTexts[i] = InitializeText(_data.WordList[i].MainWord, parent: _wordListTextsParent);

                    var wrongWord = InitializeText(_data.DistractionWord, parent: _wordListTextsParent);

                        _wordListTexts[3] = wrongWord;
       
                    // After the shuffle the distraction word can sit in any slot, so later code
                    // finds items by their text, not by slot.
                    _wordListTexts.Shuffle(RandomFactory);

                    // ORDERS ALL OF THEM
                    for (int i = 0; i <= 3; ++i)
                    {

                        SetWordListStyle(_wordListTexts[i]);
                        
                        // Rows are 65 pixels apart inside the parent, at y 0, 65, 130 and 195.
                        _wordListTexts[i].Location = new Point(0, (65 * i));

                        // Prefix items become "___word", aligned left, and suffix items "word___",
                        // aligned right, so the blank always sits on the affix side.
                        if (IsPrefix())
                        {
                            SetPrefixText(_wordListTexts[i].GetText(), i);
                            _wordListTexts[i].TextAlignment = TextAlignment.Left;
                        }
                        // must be suffix
                        else
                        {
                            SetSuffixText(_wordListTexts[i].GetText(), i);
                            _wordListTexts[i].TextAlignment = TextAlignment.Right;
                        }
                        
                    }

                    // Runs after the text change, so widths include the added blanks.
                    KeepWordListTextsCentered();
                    break;
                case 2:
                    _affixText.Disable();
                    DisableUserInput();
                    break;
                // Play audio explaining what an affix is:
                case 3:
                    StateManager.WaitFor(new[] { AudioManager.Play(_affixExplanationAudio) });
                    break;
                case 4:
                    StateManager.WaitFor(new[] { AudioManager.PlayInstruction(_clickWordToAddAffixAudio) });
                    break;
                case 5:
                    // Accept answers
                    EnableUserInput(15000);
                    // All four items get the same handler. It disables whichever item is clicked,
                    // so each item can be answered once.
                    for (int i = 0; i < 4; ++i)
                    {
                        _wordListTexts[i].Pressed += WordMeaningWord_Pressed;
                        _wordListTexts[i].Enable();
                    }
                    
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Adds a red booster bit, grays and disables the clicked distraction word, and plays one
        /// of three random reactions plus the retry prompt. It then re-enables input so the
        /// remaining list items can still be clicked.
        /// </summary>
        [State(WrongWord)]
        public void WrongWord_State()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    for (int i = 0; i < 3; ++i)
                    {
                        // Loads FIU_5, FIU_6 and FIU_7 into slots 0 to 2.
                        _wrongWordAudios[i] = NickAudio(5 + i, "FIU");
                    }

                    _tryANewWordAudio = NickAudio(8, "FIU");
                    break;
                case 1:
                    DisableUserInput();
                    RewardManager.AddBoosterBit(BoosterBitColor.Red);
                    AudioManager.PlaySfx(_wrongGongAudio, .5f);
                    _wordListTexts[_clickedWordIndex].Gray();
                    _wordListTexts[_clickedWordIndex].Disable();
                    break;
                case 2:
                    // RandomFactory.Next(3) picks slot 0, 1 or 2.
                    StateManager.WaitFor(new[] { AudioManager.Play(_wrongWordAudios[RandomFactory.Next(3)]) });
                    break;
                // "Try a new word"
                case 3:
                    StateManager.WaitFor(new[] { AudioManager.PlayInstruction(_tryANewWordAudio) });
                    break;
                case 4:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Puts the affix into the clicked word, fixes its spelling when the data marks a change,
        /// and hands off to PlayWord. The lookup above the switch runs on every call, but its
        /// result is read only in steps 0 and 1, while the list text still holds its blank.
        /// </summary>
        [State(CorrectWord)]
        public void CorrectWord_State()
        {
            _wordText1 = _wordListTexts[_clickedWordIndex];
            var wordList = _data.WordList;
            // Matches the list text, with underscores stripped, to a MainWord: "___happy" matches
            // "happy". SingleOrDefault gives null when nothing matches.
            FixItUpWord word = wordList.SingleOrDefault(l => l.MainWord == RemoveUnderscore(RemoveAffix(_wordListTexts[_clickedWordIndex].GetText())));
            switch (StateManager.Interaction)
            {
// Load answer word sound
                case 0:
                    // The word's sound file is named by its FullWord.
                    _wordAudio = InitializeAudio(word.FullWord, AudioType.UserAudio);
                    break;
                case 1:
                    // fix word in list
                    RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                    _clickedWords++;
                    AudioManager.InterruptSfxChannel();
                    AudioManager.PlaySfx(_correctGongAudio, .5f);
                    var temp = _wordListTexts[_clickedWordIndex].GetText();
                    // Swaps the blank for the hyphenless affix, so "___happy" with "un-" becomes
                    // "unhappy".
                    temp = temp.Replace(AffixBlank, RemoveHyphen(GetAffix()));
                    _wordListTexts[_clickedWordIndex].SetText(temp);
                    KeepWordListTextsCentered();
                    // A '|' in SpellingCorrection marks the letters that differ between the joined
                    // text and the final spelling.
                    var hasSpellingCorrection = (word != null && word.SpellingCorrection.ToLowerInvariant().Contains("|"));
                    if (word != null)
                    {
                        _spellingFix = RemoveHyphen(word.FullWord);
                    }
                    // If there is no spelling correction then proceed to next state and fade into the complete word.
                    if (!hasSpellingCorrection)
                    {
                        _wordText1.SetText(_spellingFix);
                        StateManager.GoToState(PlayWord);
                        break;
                    }
                    // Otherwise there is some correction to be made, so make it then proceed.
                    var highlight = word.SpellingCorrection.Split('|');
                    var cleaned = word.SpellingCorrection.Replace(Convert.ToString('|'), "");
                    var length = highlight[1].Length;
                    // The text before the first '|' gives the highlight's start and the text
                    // between the bars its length. For "happ|i|ness" on the joined text
                    // "happyness", cleaned "happiness" is 9 long, which is not longer than the
                    // shown 9, so start 4 and length 1 highlight the "y". When cleaned is longer,
                    // the start moves back by one.
                    var index = (cleaned.Length > _wordText1.GetText().Length) ? highlight[0].Length - 1 : highlight[0].Length;
                    _wordText1.HighlightSubstring(index, length);
                    break;
                case 2:
                    // Only the first spelling fix of the run plays FIU_23; later ones play FIU_27.
                    if (_isFirstSpellingFix)
                    {
                        _isFirstSpellingFix = false;
                        StateManager.WaitFor(new[] { AudioManager.Play(_illFixSpelling1Audio)});
                    }
                    else
                    {
                        StateManager.WaitFor(new[] { AudioManager.Play(_illFixSpelling2Audio) });
                    }
                    break;
                case 3:
                    // Replaces the highlighted text with the full spelling, then re-centers the
                    // list for the new width.
                    _wordText1.SetText(_spellingFix);
                    KeepWordListTextsCentered();
                    break;
                case 4:
                    StateManager.GoToState(PlayWord);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(PlayWord)]
        public void PlayWord_State()
        {
            // Plays the fixed word's sound. After the third correct word it goes to Pause;
            // otherwise it re-enables input so the other list items can be clicked.
            switch (StateManager.Interaction)
            {
                case 0:
                    // play word
                    StateManager.WaitFor(new[] { AudioManager.Play(_wordAudio) });
                    break;
                case 1:
                    // _clickedWords grows only in CorrectWord_State, so wrong clicks do not count
                    // toward the three.
                    if (_clickedWords >= 3)
                    {
                        StateManager.GoToState(Pause);
                    }
                    else
                    {
                        EnableUserInput(15000);

                    }
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(Pause)]
        public void Pause_State()
        {
            // Holds for 1500 ms before the paragraph part starts.
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(new[] { Delay(1500, false) });
                    break;
                case 1:
                    StateManager.GoToState(ReadParagraph);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(ReadParagraph)]
        public void ReadParagraph_State()
        {
            // Closes the screens and builds the paragraph with blanks, with the three fixed words
            // as draggable items. It reads the blank paragraph aloud with word-by-word
            // highlighting and then asks the player to drag the words in. Filling every blank
            // leads to FillInTheBlank through WordListText_PressEnded.
            switch (StateManager.Interaction)
            {
                case 0:
                    _paragraphBlankAudio = InitializeAudio("BlankParagraph", AudioType.UserAudio);

                    _completeParagraphAudio = InitializeAudio("CompleteParagraph", AudioType.UserAudio);
                    _paragraphBackgroundGraphic = InitializeGraphic("FIU_paragraph_bg", null, false, true);
                    _storyIllustrationGraphic = InitializeGraphic("StoryIllustration", null, false, true);

                    //The draggable meaning sprites and sounds
                    _doneButtonGraphic = InitializeGraphic("FIU_done", null, false, true);
                    // The highlight and gray images are children of the done button and are shown
                    // through its HighlightSprite and GraySprite.
                    _doneButtonHilightGraphic = InitializeGraphic("FIU_done_hi", _doneButtonGraphic, false, true);
                    _doneButtonGrayGraphic = InitializeGraphic("FIU_done_gray", _doneButtonGraphic, false, true);

                    _doneButtonGraphic.GraySprite = _doneButtonGrayGraphic;
                    _doneButtonGraphic.HighlightSprite = _doneButtonHilightGraphic;

                    _doneButtonGraphic.PressBegan += _doneButtonGraphic_PressBegan;
                    _doneButtonGraphic.PressEnded += _doneButtonGraphic_PressEnded;
                    _doneButtonGraphic.Pressed += _doneButtonGraphic_Pressed; 
                    _thisParagraphDoesntMakeSenseAudio = NickAudio(9, "FIU");

                    _useWordsYouMadeAudio = NickAudio(10, "FIU");

                    _clickHereWhenYoureReadyAudio = NickAudio(11, "FIU");


                    if (_isFirstTimeOnDataSet)
                    {
                        _ifYouMadeAMistakeAudio = NickAudio(12, "FIU");
                    }


                    
                    break;
                case 1:
                    // jump screens
                    BringAffixToFront();

                    // The affix is lifted above the paragraph background before the screens close
                    // over the scene.
                    CloseScreens();
                    break;
                case 2:

                    _wordListBackgroundGraphic.Dispose();
                    _paragraphBackgroundGraphic.Location = new Point(0, 0);
                    _affixText.Location = new Point(68, 30);
                    _storyIllustrationGraphic.Location = new Point(418, 49);

                    var wordList = new List<string>();
                    var correctWordList = new List<string>();
                    // For each data word, its FullWord goes into the first list passed to the
                    // paragraph factory and its ContextHighlightWord into the second.
                    for (int i = 0; i < _data.WordList.Count; i++)
                    {
                        wordList.Add(_data.WordList[i].FullWord);
                        correctWordList.Add(_data.WordList[i].ContextHighlightWord);
                    }
                    // Font size is 22 for data set 32 and 24 for all others.
                    var fontSize = (DataSet == 32) ? 22 : 24;
                    _paragraphWithHotspots = _hotspotsFactory.Create(_data.Paragraph, wordList, correctWordList, fontSize, 350, 300, true);

                    _paragraphWithHotspots.BlankWidth = 9;
                    _paragraphWithHotspots.Location = new Point(375, 275);
                    _paragraphWithHotspots.CurrentParagraph.Pressed += CurrentParagraph_Pressed;
                    // When a placed word is taken out of the paragraph, the done button is grayed
                    // and disabled again and the word slides back to its list spot.
                    _paragraphWithHotspots.WordRemoved += (s, e) =>
                    {
                        _doneButtonGraphic.Disable(true);
                        MoveWordBackToSide(e.Word, e.StartIndex);
                    };

                    _paragraphWithHotspots.HighlightColor = _highlightOrange;
                    _paragraphWithHotspots.Enable();

                    // Runs after the paragraph exists. It cuts the list to the three correct
                    // words, now children of the root and lined up on the left.
                    ReinitializeWordListForParagraph();

                    _doneButtonGraphic.Location = new Point(300, 525);
                    // The done button stays gray until every blank is filled.
                    _doneButtonGraphic.Gray();

                    // The screens open fully to x -400 and 800, revealing the paragraph screen.
                    OpenScreens(-400, 800);
                    DisableUserInput();
                    break;
                case 3:
                    // play 1 
                    _wordOcurrencesDict = new Dictionary<string, int>();
                    _paragraphWords = _paragraphWithHotspots.CurrentParagraph.GetText().SplitWords();
                    _wordIndex = 0;
                    // While the audio plays, the read-along highlight is blue and the counts start
                    // fresh; when it stops, orange returns and the highlight is cleared.
                    _paragraphBlankAudio.Started += (s, e) =>
                        {
                            _paragraphWithHotspots.HighlightColor = _highlightBlue;
                            _wordOcurrencesDict.Clear();
                        };

                    _paragraphBlankAudio.Stopped += (s, e) =>
                        {
                            _paragraphWithHotspots.HighlightColor = _highlightOrange;
                            _paragraphWithHotspots.Unhighlight();
                        };
                    // Each cue point in the audio highlights the next word of _paragraphWords.
                    _paragraphBlankAudio.CuePointReached += Paragraph_CuePointReached;

                    StateManager.WaitFor(new[] {AudioManager.Play(_paragraphBlankAudio)});
                    break;
                case 4:
                    // play 2
                    for (int i = 0; i < NumberOfCorrectWords; ++i)
                    {
                        // Only the three kept words become draggable. The meaning-click handler is
                        // removed so that a press starts a drag instead of a word check.
                        _wordListTexts[i].Enable();
                        _wordListTexts[i].Dragging.IsEnabled = true;
                        _wordListTexts[i].PressBegan +=
                            (WordListText_PressBegan);
                        _wordListTexts[i].PressEnded +=
                            (WordListText_PressEnded);
                        _wordListTexts[i].Pressed -= WordMeaningWord_Pressed;
                    }
                    _paragraphWithHotspots.Enable();
                    break;
                case 5:
                    // The sequence plays without a wait; SetLastInstruction makes FIU_10 the
                    // instruction to repeat, not the whole sequence.
                    AudioManager.Play(new AudioSequence(_thisParagraphDoesntMakeSenseAudio, _useWordsYouMadeAudio));
                    // Instruction waits
                    AudioManager.SetLastInstruction(_useWordsYouMadeAudio);

                    break;
                case 6:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        [State(FillInTheBlank)]
        public void FillInTheBlank_State()
        {
            // Entered when every blank is full. Ungrays the done button, plays the done prompt and
            // enables the button, whose press handler judges the paragraph.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _doneButtonGraphic.Ungray();
                    var first = false;
                    // The sequence and its flash handlers are made only once; later entries, after
                    // a wrong paragraph, reuse them so the button is not set to flash twice per
                    // play.
                    if (_doneAudioSeq == null)
                    {
                        first = true;
                        // Plays FIU_11 and then FIU_12; the button flashes while FIU_11 plays.
                        _doneAudioSeq = new AudioSequence(_clickHereWhenYoureReadyAudio, _ifYouMadeAMistakeAudio);
                        _clickHereWhenYoureReadyAudio.Started += (s, e) =>
                        {
                            _doneButtonGraphic.StartFlashing();
                        };
                        _clickHereWhenYoureReadyAudio.Stopped += (s, e) =>
                        {
                            _doneButtonGraphic.StopFlashing();
                        };
                    }
                    var play = AudioManager.Play(_doneAudioSeq, false);

                    // The state waits for the prompt only on the first entry in a first-ever run;
                    // otherwise it moves on while the prompt plays.
                    if (IsFirstTimeEver)
                    {
                        if (first)
                        {
                            StateManager.WaitFor(new[] {play});
                        }
                    }
                    break;
                
                // Specifies where to resume instruction
                case 1:
                    AudioManager.SetLastInstruction(_clickHereWhenYoureReadyAudio);
                    break;
                case 2:
                    // The button is enabled only in the last step, after the prompt has started.
                    _doneButtonGraphic.Enable();
                    EnableUserInput(15000);
                    
                   
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }

        }

        /// <summary>
        /// Disables the button first. If the paragraph object reports it correct, it stops audio
        /// and goes to CorrectParagraph; otherwise it marks the wrong words and goes to
        /// WrongParagraph.
        /// </summary>
        private void _doneButtonGraphic_Pressed(object sender, PressEventArgs e)
        {
            _doneButtonGraphic.Disable(true);

            if (_paragraphWithHotspots.IsCorrect)
            {
                AudioManager.InterruptAudio();
                StateManager.GoToState(CorrectParagraph);
            }
            else
            {
                _paragraphWithHotspots.HighlightWrongWords();
                StateManager.GoToState(WrongParagraph);
            }
        }
        /// <summary>
        /// Highlights the button while it is pressed; the PressEnded handler below removes the
        /// highlight.
        /// </summary>
        private void _doneButtonGraphic_PressBegan(object sender, PressEventArgs e)
        {
            _doneButtonGraphic.Highlight();
        }

        private void _doneButtonGraphic_PressEnded(object sender, PressEventArgs e)
        {
            _doneButtonGraphic.Unhighlight();
        }

        [State(WrongParagraph)]
        public void WrongParagraph_State()
        {
            // Plays the wrong gong and the hints and marks the context words and correctly placed
            // words. It then locks the right answers, removes the wrong ones and re-enables input,
            // so a full paragraph returns to FillInTheBlank.
            switch (StateManager.Interaction)
            {
                case 0:
                    _doneButtonGraphic.Disable(true);
                    DisableUserInput();
                    // Reminder and ActivityCompleteState are 13 and 14, so these calls load FIU_13
                    // and FIU_14 on either side of FIU_24.
                    _thatDoesntFixContextAudio = NickAudio(Reminder, "FIU");
                    _theseWordsWillHelpAudio = NickAudio(24, "FIU");
                    _tryUsingDifferentWordAudio = NickAudio(ActivityCompleteState, "FIU");
                    break;
                case 1:
                    AudioManager.PlaySfx(_wrongGongAudio, .5f);
                    StateManager.WaitFor(new[] { AudioManager.Play(_thatDoesntFixContextAudio) });
                    break;
                case 2:
                    StateManager.WaitFor(new[] { AudioManager.Play(_theseWordsWillHelpAudio) });
                    _paragraphWithHotspots.HighlightContextWordsAndCorrectlyPlacedWords();
                    break;
                case 3:
                    // Correct answers are locked before incorrect ones are removed. Highlights are
                    // redrawn after the rectangles are cleared, and the instruction plays without
                    // a wait.
                    _paragraphWithHotspots.LockCorrectAnswers();
                    _paragraphWithHotspots.RemoveAllIncorrects();
                    _paragraphWithHotspots.ClearRectangles();
                    _paragraphWithHotspots.HighlightContextWordsAndCorrectlyPlacedWords();
                    AudioManager.PlayInstruction(_tryUsingDifferentWordAudio);
                    break;
                case 4:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(CorrectParagraph)]
        public void CorrectParagraph_State()
        {
            // Praises the player and reads the finished paragraph with word highlighting. It then
            // plays the affix summary with the affix flashing, and goes to Reminder for every
            // fourth data set or offers Let's Go directly.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _doneButtonGraphic.StopFlashing();
                    NavBar.LegacyHide(false);
                    _paragraphWithHotspots.Disable();
                    // Picks FIU_15, FIU_16 or FIU_17 at random.
                    _niceWorkAudio = NickAudio(15 + RandomFactory.Next(3), "FIU");
                    _completeParagraphAudio = InitializeAudio("CompleteParagraph", AudioType.UserAudio);
                    _letsGoAudio = InitializeAudio("WC_LetsGo", AudioType.UserAudio);
                    // Prefix data plays FIU_18 and suffix data FIU_19.
                    _nowYouKnowAudio = NickAudio(IsPrefix() ? 18 : 19, "FIU");
                    break;
                case 1:
                    StateManager.WaitFor(new[] { AudioManager.Play(_niceWorkAudio) });
                    break;
                case 2:
                    // Resets the highlight state so the cue points of the finished paragraph start
                    // from its first word. The words come from the paragraph's current text, which
                    // now holds the placed words.
                    _wordOcurrencesDict = new Dictionary<string, int>();
                    _wordIndex = 0;
                    _completeParagraphAudio.Started += (s, e) =>
                    {
                        _paragraphWithHotspots.HighlightColor = _highlightBlue;
                        _wordOcurrencesDict.Clear();
                    };

                    _completeParagraphAudio.Stopped += (s, e) =>
                    {
                        _paragraphWithHotspots.HighlightColor = _highlightOrange;
                        _paragraphWithHotspots.Unhighlight();
                    };
                    _completeParagraphAudio.CuePointReached += Paragraph_CuePointReached;

                    _paragraphWords = _paragraphWithHotspots.CurrentParagraph.GetText().SplitWords();
                    StateManager.WaitFor(new[] {AudioManager.Play(_completeParagraphAudio)});
                    break;
                case 4:
                    StateManager.WaitFor(new[] { AudioManager.Play(_nowYouKnowAudio) });
                    _affixText.StartFlashing();
                    break;
                case 5:
                    // Data set ids divisible by 4, such as 4, 8 or 12, go through the four-step
                    // reminder; all others end here.
                    if (_data.DataSetId%4 == 0)
                    {
                        StateManager.GoToState(Reminder);
                        break;
                    }

                    else
                    {
                        _affixText.StopFlashing();
                
                
                        // The end offers Let's Go while its let's-go prompt plays.
                        NavBar.EnableButton(NavBarButton.LetsGo, false);
                        EnableUserInput(15000);

                        StateManager.WaitFor(new[] { AudioManager.PlayInstruction(_letsGoAudio) });
                        break;
                    }
                // Step 3 does nothing, so the flow runs 2, 3, 4, 5 even though this case is
                // written last.
                case 3:
                     break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(Reminder)]
        public void Reminder_State()
        {
            // Clears the paragraph scene, then reveals the four step lines one at a time,
            // highlighting each while its narration plays, and ends in ActivityCompleteState.
            switch (StateManager.Interaction)
            {
                case 0:
                    _plainBackgroundGraphic = InitializeGraphic("WC_plainback", null, false, true);
                    _letsGoAudio = InitializeAudio("WC_LetsGo", AudioType.UserAudio);
                    _soNextTimeAudio = NickAudio(33, "WC");
                    _realizeDontKnowAudio = NickAudio(34, "WC");
                    _nextIsFunPartAudio = NickAudio(35, "WC");
                    // CorrectParagraph is 12, so this call loads WC_12.
                    _wordChopAudio = NickAudio(CorrectParagraph, "WC");
                    _figureOutWhatEachPartMeansAudio = NickAudio(36, "WC");
                    _doAContextCheckAudio = NickAudio(37, "WC");
                    _looksLikeYouGotItAudio = NickAudio(38, "WC");
                    break;

                case 1:
                    // screens
                    
                    foreach (IText w in _wordListTexts)
                    {
                        // By now _wordListTexts holds only the three paragraph words; the
                        // distraction item was disposed in ReinitializeWordListForParagraph.
                        w.Dispose();
                    }
                    _affixText.Dispose();

                    _doneButtonGraphic.Dispose();
                    _doneButtonGrayGraphic.Dispose();
                    _storyIllustrationGraphic.Dispose();

                    _screenLeftGraphic.Dispose();
                    _screenRightGraphic.Dispose();
                    _paragraphBackgroundGraphic.Dispose();
                    _paragraphWithHotspots.Dispose();

                    _plainBackgroundGraphic.Location = new Point(0, 0);

                    StateManager.WaitFor(new[] {AudioManager.Play(_soNextTimeAudio)});
                    break;

                case 2:
                    _stepTexts = new IText[4];
                    for (int i = 0; i < 4; ++i)
                    {

                        // Each line is made with the first step's text and then given its own.
                        // Rows sit 94 pixels apart at y 143, 237, 331 and 425, and each stays
                        // hidden until its turn.
                        _stepTexts[i] = InitializeText(_steps[0], 589, 72, new Point(155, 143 + (94 * i)), null, 24, 0, 0, 0, true);

                        _stepTexts[i].SetText(_steps[i]);
                        SetCommonTextStyle(_stepTexts[i], 30);
                        _stepTexts[i].TextAlignment = TextAlignment.Left;
                        _stepTexts[i].Visible = false;
                    }
                    _stepTexts[0].Visible = true;
                    _stepTexts[0].Highlight();

                    StateManager.WaitFor(new[] {AudioManager.Play(_realizeDontKnowAudio)});
                    break;
                case 3:
                    _stepTexts[0].Unhighlight();
                    // Each step unhighlights the previous line, then shows and highlights the next
                    // while its audio plays.
                    StateManager.WaitFor(new[] { AudioManager.Play(new AudioSequence(_nextIsFunPartAudio, _wordChopAudio)) });
                    _stepTexts[1].Highlight();
                    _stepTexts[1].Visible = true;
                    break;
                case 4:
                    _stepTexts[1].Unhighlight();
                    StateManager.WaitFor(new[] { AudioManager.Play(_figureOutWhatEachPartMeansAudio) });
                    _stepTexts[2].Highlight();
                    _stepTexts[2].Visible = true;
                    break;
                case 5:
                    _stepTexts[2].Unhighlight();
                    StateManager.WaitFor(new[] { AudioManager.Play(_doAContextCheckAudio) });
                    _stepTexts[3].Highlight();
                    _stepTexts[3].Visible = true;
                    break;
                case 6:
                    _stepTexts[3].Unhighlight();
                    StateManager.WaitFor(new[] { AudioManager.Play(_looksLikeYouGotItAudio) });
                    break;
                case 7:
                    StateManager.GoToState(ActivityCompleteState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(ActivityCompleteState)]
        public void ActivityComplete()
        {
            // Enables the Let's Go button and plays its prompt; _letsGoAudio was loaded in
            // Reminder_State or CorrectParagraph_State.
            if (StateManager.Interaction == 0)
            {
                NavBar.EnableButton(NavBarButton.LetsGo, false);
                EnableUserInput(15000);
                StateManager.WaitFor(new[] { AudioManager.PlayInstruction(_letsGoAudio) });
            }
            else
            {
                StateManager.RepeatInteraction();
            }
        }
        #endregion
        #region EVENT HANDLERS
        /// <summary>
        /// Ignores presses while a list word is held, so the end of a drag is not also taken as a
        /// click; otherwise it passes the point, relative to the paragraph, to ClickParagraph.
        /// </summary>
        private void CurrentParagraph_Pressed(object sender, PressEventArgs args)
        {
            if (!_wordHeld)
            {
                _paragraphWithHotspots.ClickParagraph(args.Point - _paragraphWithHotspots.CurrentParagraph.Location);
            }
        }

        /// <summary>
        /// Each cue moves the read-along highlight to the next word. The occurrence count picks
        /// which copy to light, so the second cue for "the" highlights its second copy. Cues past
        /// the last word only clear the highlight.
        /// </summary>
        private void Paragraph_CuePointReached(object sender, CuePointReachedEventArgs e)
        {
            _paragraphWithHotspots.Unhighlight();
            if (_wordIndex < _paragraphWords.Length)
            {
                var word = _paragraphWords[_wordIndex];
                if (_wordOcurrencesDict.ContainsKey(word))
                {
                    _wordOcurrencesDict[word]++;
                }
                else
                {
                    _wordOcurrencesDict.Add(word, 1);
                }
                _paragraphWithHotspots.HighlightText(word, _wordOcurrencesDict[word]);
                _wordIndex++;
            }
        }

        /// <summary>
        /// Stores where the drag began in the sprite's Vars, so a missed drop or a later removal
        /// can slide the word back there.
        /// </summary>
        private void WordListText_PressBegan(object sender, PressEventArgs e)
        {
            var sprite = (IText) sender;
            SetOriginalLocation(sprite);
            sprite.SetColor(_highlightOrange);
            _wordHeld = true;
        }

        /// <summary>
        /// A drop counts only when the next sprite under the point is the paragraph and DropWord
        /// accepts the word there. An accepted word is hidden, and a full paragraph leads to
        /// FillInTheBlank. Otherwise the word slides back over 333 ms and stays disabled until
        /// wordListItem_MoveCompleted re-enables it.
        /// </summary>
        private void WordListText_PressEnded(object sender, PressEventArgs args)
        {
            var sprite = (IText)sender;
            _wordHeld = false;
            if (args.SpritesUnderPoint.NextSprite == _paragraphWithHotspots.CurrentParagraph)
            {
                var wordDropped = _paragraphWithHotspots.DropWord(args.Point - _paragraphWithHotspots.CurrentParagraph.Location, sprite.GetText());
                if (wordDropped)
                {
                    
                    sprite.Visible = false;
                    if (_paragraphWithHotspots.IsFull)
                    {
                        StateManager.GoToState(FillInTheBlank);
                    }
                    return;
                }
            }
            var original = new Point((double)sprite.Vars["OriginalX"], (double)sprite.Vars["OriginalY"]);
            sprite.MoveTo(original, 333);
            sprite.Disable();
            sprite.MoveCompleted += wordListItem_MoveCompleted;
        }

        /// <summary>
        /// Finds the list item by its exact text (LINQ First throws if none matches) and moves it
        /// to where the word sat in the paragraph, in screen coordinates. It then slides the item
        /// back to its stored spot over 250 ms.
        /// </summary>
        public void MoveWordBackToSide(string word, int location)
        {
            var text = _wordListTexts.First(w => w.GetText() == word);
            Point paragraphPoint = _paragraphWithHotspots.CurrentParagraph.ConvertPositionToLocation(location);
            var original = new Point((double)text.Vars["OriginalX"], (double)text.Vars["OriginalY"]);
            text.Location = new Point(paragraphPoint.X + _paragraphWithHotspots.CurrentParagraph.X, paragraphPoint.Y + _paragraphWithHotspots.CurrentParagraph.Y);
            text.Visible = true;
            text.Disable();
            text.MoveTo(original, 250);
            text.MoveCompleted += wordListItem_MoveCompleted; 
        }

        /// <summary>
        /// Re-enables the item and unsubscribes itself, so the handler added for one slide does not
        /// fire on later moves.
        /// </summary>
        private void wordListItem_MoveCompleted(object sender, EventArgs e)
        {
            var temp = sender as IText;
            if (temp != null)
            {
                temp.Enable();
                temp.MoveCompleted -= wordListItem_MoveCompleted;
            }
        }
        #endregion
        #region ALL METHODS
        /// <summary>
        /// Loads a user audio clip named prefix, underscore, number; NickAudio(21, "FIU") loads
        /// "FIU_21".
        /// </summary>
        private IAudio NickAudio(int audio, string prefix = "FIU")
        {
            return InitializeAudio(string.Concat(prefix, @"_", audio), AudioType.UserAudio);
        }
        /// <summary>
        /// Handles clicks only while StateManager.State is below 8 (Pause). The item is disabled
        /// first. Only text that still holds an underscore blank is judged: underscores are
        /// stripped and the result compared with the distraction word, so "___happy" becomes
        /// "happy".
        /// </summary>
        private void WordMeaningWord_Pressed(object sender, PressEventArgs e)
        {
            var sprite = (IText)sender;
            sprite.Disable();
            if (StateManager.State < 8)
            {
                DisableUserInput();
                string senderText = ((IText) sender).GetText();
                if (senderText.Contains("_"))
                {
                    var s = RemoveUnderscore(senderText);
                    // Finds the clicked item's slot again by its text, so _clickedWordIndex points
                    // into the shuffled list.
                    _clickedWordIndex = Array.FindIndex(_wordListTexts, w =>
                    {
                        var t = RemoveUnderscore(w.GetText());
                        return (t == s);
                    });

                    // wrong word
                    StateManager.GoToState(s == _data.DistractionWord ? WrongWord : CorrectWord);
                }
            }
        }

        /// <summary>
        /// Sets all four items to the widest natural width and centers each in its parent. With a
        /// parent 286 wide and a widest item of 200, every item gets X = 43. It reads four items
        /// and their parent, so it fits only the meaning step.
        /// </summary>
        private void KeepWordListTextsCentered()
        {
            var max = 0;
            for (var i = 0; i <= 3; i++)
            {
                max = (max > _wordListTexts[i].NaturalWidth) ? max : _wordListTexts[i].NaturalWidth;
            }
            for (var i = 0; i <= 3; i++)
            {
                _wordListTexts[i].Width = max;
                _wordListTexts[i].X = (_wordListTexts[i].ParentSprite.Width - max) / 2;
            }
        }

        /// <summary>
        /// Swaps each '*' for the bullet without changing the string's length.
        /// </summary>
        private string ReplaceAsterisks(string word)
        {
            return word.Replace(Convert.ToChar("*"), Bullet);
        }

        /// <summary>
        /// Removes bullets; since it runs after ReplaceAsterisks, this also drops what were raw
        /// asterisks.
        /// </summary>
        private string RemoveAsterisks(string word)
        {
            return word.Replace(Bullet.ToString(), "");
        }

        private string RemoveHyphen(string word)
        {
            return word.Replace("-", "");
        }

        private string RemoveUnderscore(string word)
        {
            return word.Replace("_", "");
        }

        /// <summary>
        /// Cuts the word at its first hyphen: suffix data keeps the part before it and prefix data
        /// the part after, so "un-happy" gives "happy" and "care-less" gives "care". Text without a
        /// hyphen is returned whole.
        /// </summary>
        private string RemoveAffix(string word)
        {
            string finalWord;
                
            var hyphenIndex = Array.FindIndex(word.ToCharArray(), c => c == '-');
            if (IsSuffix())
            {
                finalWord = (hyphenIndex != -1) ? word.Substring(0, hyphenIndex) : word;
            }
            else
            {
                finalWord = (hyphenIndex != -1) ? word.Substring(hyphenIndex + 1) : word;
            }
            return finalWord;
        }

        /// <summary>
        /// Shuffles the four items in place (originalTexts is the same array), then copies the
        /// three non-distraction items into a new three-slot array in shuffled order. The
        /// distraction item still holds its blank, so stripping underscores gives the bare
        /// DistractionWord, while the fixed words now differ from it. Kept items leave the parent
        /// and become z 99, size 24 orange text at x 70 and y 190, 255 and 320; the distraction
        /// item and the parent are disposed.
        /// </summary>
        private void ReinitializeWordListForParagraph()
        {
            var originalTexts = _wordListTexts;
            _wordListTexts.Shuffle(RandomFactory);
            _wordListTexts = new IText[3];
            var temp = 0;
            for (var i = 0; i < 4; ++i)
            {
                if (RemoveUnderscore(originalTexts[i].GetText()) != _data.DistractionWord)
                {
                    _wordListTexts[temp] = originalTexts[i];
                    _wordListTexts[temp].ChangeParentTo(null);
                    _wordListTexts[temp].ZIndex = 99;
                    _wordListTexts[temp].TextAlignment = TextAlignment.Left;
                    _wordListTexts[temp].Location = new Point(70, (65 * temp) + 190);
                    _wordListTexts[temp].FontSize = 24;
                    _wordListTexts[temp].SetColor(_highlightOrange);
                    temp++;
                }
                else
                {
                    originalTexts[i].Dispose();
                }
            }
            _wordListTextsParent.Dispose();
        }

        private void BringAffixToFront()
        {
            // Sets the affix one above the paragraph background so it shows over it.
            _affixText.ZIndex = _paragraphBackgroundGraphic.ZIndex + 1;
        }

        /// <summary>
        /// Checks the raw data word at the clicked index; the shown index fits because bullets
        /// replace asterisks one for one.
        /// </summary>
        private bool IsBullet(int inputIndex)
        {
            var w = _data.WordChopWord[inputIndex];
            return (w == Astsrik);
        }

        private bool IsCorrectBullet(int inputIndex)
        {
            return (GetIndexOfCorrectBullet() == inputIndex);
        }

        /// <summary>
        /// Walks the asterisks left to right and returns the string index of the
        /// CorrectDotPosition-th one; "re*form*er" with position 2 returns 7. It returns 0 when
        /// there are fewer asterisks than that.
        /// </summary>
        private int GetIndexOfCorrectBullet()
        {
            var idx = 0;
            var idxValue = 0;
            while ((idx = _data.WordChopWord.IndexOf(Astsrik, idx)) != -1)
            {
                idxValue++;
                if (idxValue == _data.CorrectDotPosition)
                {

                    return idx;
                }
                else
                {
                    idx++;
                }
            }
            return 0;
        }

        private int GetNumberOfBullets()
        {
            return _data.WordChopWord.Count(w => (w == Convert.ToChar("*")));
        }

        /// <summary>
        /// Makes one red overlay bullet per bullet in the shown word. Each is placed at the word's
        /// location plus the character's offset, plus padding of 7, or 11 when the data set id is
        /// 22. index++ moves the search past the bullet just found.
        /// </summary>
        private void PositionDots()
        {
            int index = 0;
            int bulletCounter = 0;
            _hiBulletsTexts = new IText[GetNumberOfBullets()];
            while ((index = ReplaceAsterisks(_data.WordChopWord).IndexOf(Bullet, index)) != -1 &&
                   bulletCounter < GetNumberOfBullets())
            {
                _hiBulletsTexts[bulletCounter] = InitializeText(Convert.ToString(Bullet));
                SetHiBlockTextStyle(_hiBulletsTexts[bulletCounter]);
                _hiBulletsTexts[bulletCounter].SetColor(255, 0, 0, 255);
                _hiBulletsTexts[bulletCounter].Location = _wordText.Location + _wordText.ConvertPositionToLocation(index) +
                                                          new Point((_data.DataSetId == HawaiianDataSet) ? HawaiianBulletPadding : BulletPadding, 0);
                bulletCounter++;
                index++;
            }
        }

        // NOTE: The number of screen pairs = 3, thus there are 3 possible screen assets
        // used. The image asset used corresponds with the data set number mod 3.
        private string GetLeftScreenName()
        {
            return string.Format("screen{0}L", GetScreenNumber());
        }

        private string GetRightScreenName()
        {
            return string.Format("screen{0}R", GetScreenNumber());
        }

        /// <summary>
        /// Cycles data set ids through 1, 2 and 3: ids 1 and 4 give 1, ids 3 and 6 give 3, and id 5
        /// gives "screen2L" and "screen2R".
        /// </summary>
        private int GetScreenNumber()
        {
            return ((_data.DataSetId - 1)%3) + 1;
        }

        /// <summary>
        /// Slides both halves to meet at x 0 and 400 over 1000 ms, with the state waiting on the
        /// slides; the close sound starts at once.
        /// </summary>
        private void CloseScreens()
        {
            StateManager.WaitFor(new[] { _screenLeftGraphic.SlideTo(new Point(0, 0), 1000)});
            StateManager.WaitFor(new[] { _screenRightGraphic.SlideTo(new Point(400, 0), 1000) });
            AudioManager.PlaySfx(_screenCloseAudio, .5f);
        }

        /// <summary>
        /// Slides the halves out to the given x positions over 1000 ms with the open sound; the
        /// defaults move them fully out of view.
        /// </summary>
        private void OpenScreens(int leftX = -400, int rightX = 800)
        {
            StateManager.WaitFor(new[] {_screenLeftGraphic.SlideTo(new Point(leftX, 0), 1000)});
            StateManager.WaitFor(new[] {_screenRightGraphic.SlideTo(new Point(rightX, 0), 1000)});
            AudioManager.PlaySfx(_screenOpenAudio, .5f);
        }

        /// <summary>
        /// Opens only to -200 and 600, half the travel of a full open.
        /// </summary>
        private void OpenScreensPartial()
        {
            OpenScreens(-200, 600);
        }

        /// <summary>
        /// Stores the current X and Y in the sprite's Vars; the readers cast them back to double.
        /// </summary>
        private void SetOriginalLocation(IText input)
        {
            input.Vars["OriginalX"] = input.Location.X;
            input.Vars["OriginalY"] = input.Location.Y;
        }

        /// <summary>
        /// Orange highlight, OpenDyslexic font and centered text; used for the reminder step lines.
        /// </summary>
        private void SetCommonTextStyle(IText text, int fontSize = 30)
        {
            text.SetHighlightColor(_highlightOrange);
            text.FontFamily = FontFamily.OpenDyslexic;
            text.FontSize = fontSize;
            text.TextAlignment = TextAlignment.Center;
        }

        /// <summary>
        /// Style for the word and its two halves; SetHiBlockTextStyle gives the dots the same 50
        /// point size and 75 height, without the width.
        /// </summary>
        private void SetBlockTextStyle(IText text)
        {
            text.FontSize = 50;
            text.Height = 75;
            text.Width = 565;
        }

        private void SetWordListStyle(IText inputText)
        {
            inputText.SetHighlightColor(_highlightOrange);
            inputText.Width = 286;
            inputText.FontSize = 32;
        }

        private void SetHiBlockTextStyle(IText text)
        {
            text.FontSize = 50;
            text.Height = 75;
        }

        private string GetAffix()
        {
            return _data.TargetAffix;
        }

        private string GetChopWord()
        {
            return _data.WordChopWord;
        }

        /// <summary>
        /// Writes "___" before the word in the given slot; SetSuffixText writes it after.
        /// </summary>
        private void SetPrefixText(string word, int index)
        {
            _wordListTexts[index].SetText(AffixBlank + word);
        }

        private void SetSuffixText(string word, int index)
        {
            _wordListTexts[index].SetText(word + AffixBlank);
        }

        /// <summary>
        ///     Returns whether the dataset currently in use is a prefix activity
        /// </summary>
        /// <returns></returns>
        private bool IsPrefix()
        {
            return _data.IsPrefix;
        }

        /// <summary>
        ///     Returns whether the dataset currently in use is a suffix activity
        /// </summary>
        /// <returns></returns>
        private bool IsSuffix()
        {
            return (IsPrefix() == false);
        }
        #endregion
    }
}
