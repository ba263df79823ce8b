/*
 * Runs a letter-learning activity as a state machine: each [State] method is a switch on
 * StateManager.Interaction, each case does one step, and cases past the last repeat until an event
 * handler calls GoToState or GoToInteraction. The flow is an intro of the letter shapes and an
 * intro word (State1), then rounds in which the child clicks the target letter inside a word
 * (States 5, 2 and 3). The arrow state (4) moves between rounds, and tracing rounds follow, where
 * the child writes the letter and it is dropped into the word's blank (States 6 and 7), before the
 * closing screen (State8). The fields wordnum, currword and currletter are shared by every state
 * and handler and pick the current TargetWords entry and its assets. Audio start and stop
 * callbacks drive the flashing and graying of buttons and letters that go with each instruction
 * clip.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
using AudioType = Imagine.Interface.Enum.AudioType;

namespace Imagine.Activities.AlphabetAction
{
    [ActivityVisibility(ReleaseLevel.BCKtrackR)]
    [ProductFeature(Product.AmberWorldOfStory)]
    public partial class AlphabetAction : Activity
    {
        /// <summary>
        /// Layer order from back to front: background 1, word items 10, items drawn on the boxes
        /// 20, fading overlays 100, frame 200. Overlays are placed at Z_TRANS so they fade in above
        /// everything except the frame, then dropped to Z_BCKG once the old background is gone.
        /// </summary>
        private const int Z_BCKG = 1;
        private const int Z_ITEM = 10;
        private const int Z_ONBOX = 20;
        private const int Z_TRANS = 100;
        private const int Z_FRAME = 200;
        
        /// <summary>
        /// Ids passed to the [State] attributes and to StateManager.GoToState; the handlers below
        /// switch between them by these numbers.
        /// </summary>
        protected const int STATE_INTRO = 1;
        protected const int STATE_CORRECT = 2;
        protected const int STATE_INCORRECT = 3;
        protected const int STATE_CLICKARROW = 4;
        protected const int STATE_FINDLETTERS = 5;
        protected const int STATE_TRACELETTER = 6;
        protected const int STATE_VIEWLETTER = 7;
        protected const int STATE_FINISH = 8;

        private readonly Point ORIGIN = new Point(0, 0);
        private readonly Point LOC_WORDGRAPHIC = new Point(279, 248);
        /// <summary>
        /// One slot per progress dot. State4 creates TargetWords.Count - 2 dots and indexes this
        /// list by position, so the data may hold at most seven target words.
        /// </summary>
        private readonly List<Point> LOC_DOTS = new List<Point> {new Point(358, 573), new Point(376, 573), new Point(393, 573), new Point(411, 573), new Point(428, 573)};

        /// <summary>
        /// Interaction in State6 where each tracing round starts; State7 re-enters State6 here to
        /// skip the one-time setup in interactions 0 to 3.
        /// </summary>
        private const int START_TRACE = 10;

        /// <summary>
        /// Delays in milliseconds handed to Delay and to the activity timer.
        /// </summary>
        private const int PAUSE_SHORT = 250;
        private const int PAUSE_LONG = 1000;
        private const int PAUSE_SOUND = 750; //duration of short audio sfx clips

#region Globals
        /// <summary>
        /// Built in the constructor from the base DynamicDataProvider; State1 reads the dataset
        /// through it once into _data.
        /// </summary>
        private readonly AlphabetActionDataProvider _dynamicDataProvider;
        private ISpriteAssetManager<IGraphic> _graphics;
        private IButtonSprite _arrowBtn, _checkBtn, _cancelBtn;
        private IAudioAssetManager _audio;
        /// <summary>
        /// Prompt sequence "click" + stem + letter. It is rebuilt for each find round with
        /// different Started and Stopped handlers and replayed after a wrong pick.
        /// </summary>
        private AudioSequence _clickLtrSeq;
        /// <summary>
        /// Progress dots, one per find round; State5 highlights the dot at index wordnum before
        /// incrementing it, so dots light up in order.
        /// </summary>
        private List<IGraphic> _dotSprites;
        /// <summary>
        /// Zero during the intro, then incremented once per round, so TargetWords[wordnum - 1] is
        /// the current entry and "target{wordnum}" is its asset name.
        /// </summary>
        private int wordnum; //number for the target word
        private string currword; //base name of the target word graphic, audio
        /// <summary>
        /// Compared with letter text using ordinary string equality, so case matters: the intro
        /// lowercases it, while later rounds keep the data's case and choose upper or lower stems
        /// from it.
        /// </summary>
        private string currletter; //target letter
        /// <summary>
        /// Position of the '_' in the traced word, used to put the shrunken drawing where the blank
        /// letter was.
        /// </summary>
        private int blankIndex; //index in wordLetters of the blank '_'
        /// <summary>
        /// False after a wrong pick in the current round, which keeps State2 from playing the
        /// "correct" praise clip.
        /// </summary>
        private bool correct; //did we click the correct letter
        /// <summary>
        /// Whichever of letterCap or letterLow matches the case of the current letter; shown in the
        /// example box and flashed during instr_writecheck.
        /// </summary>
        private IGraphic _traceLetter;
        /// <summary>
        /// Armed at State6 interaction 16 and cleared when the timer plays instr_writecheck, so
        /// that clip plays at most once per arming.
        /// </summary>
        private bool firstTrace; //player has traced once
        /// <summary>
        /// True once the child touches the drawing area, false after Cancel; it decides whether the
        /// buttons stay grayed when the demo prompts end.
        /// </summary>
        private bool traceStart; //player has started tracing anything
        /// <summary>
        /// Set while State7 shows the finished word; the audio-stopped handler then keeps check and
        /// cancel hidden even if a late prompt ends.
        /// </summary>
        private bool buttonOff; //check button is off-stage
        /// <summary>
        /// Count of wrong picks in the current find round, reset to 0 when the round enables input.
        /// </summary>
        private int attempt; //number of failed attempts to find target letter
        private IVideo _introVid;
        private ISeparableText _wordLetters;
        private IDrawableRectangle _drawShape;
        /// <summary>
        /// Created each time interaction 100 runs in State6 and stopped and disposed by the check
        /// button.
        /// </summary>
        private IActivityTimer _cancelButtonTimer;
        private AlphabetActionData _data;

        /// <summary>
        /// Wraps the base class's DynamicDataProvider in the activity-specific provider before any
        /// state runs.
        /// </summary>
        public AlphabetAction(ActivityDependencies dependencies) : 
            base(dependencies) { _dynamicDataProvider = new AlphabetActionDataProvider(DynamicDataProvider); }
#endregion

        /// <summary>
        /// Creates the asset managers before State1 runs; State1 interaction 0 adds its assets to
        /// them, so this has to run first.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            _graphics = Factory.AssetManagerFactory.CreateSpriteManager<IGraphic>(MediaSet);
            _audio = Factory.AssetManagerFactory.CreateAudioManager(MediaSet);
            _dotSprites = new List<IGraphic>();
            wordnum = 0;
        }

        //these first few are for unit testing
        protected IButtonSprite test_arrowBtn { get { return _arrowBtn; }}
        protected IButtonSprite test_checkBtn { get { return _checkBtn; } }
        protected IButtonSprite test_cancelBtn { get { return _cancelBtn; } }
        protected ISeparableText test_wordLetters { get { return _wordLetters; } }
        protected string test_currletter { get { return currletter; } }
        protected IDrawableRectangle test_drawShape { get { return _drawShape; } }
        protected ISpriteAssetManager<IGraphic> test_graphics { get { return _graphics; } }
        protected string test_currword { get { return currword; } }

        #region States

        /// <summary>
        /// Intro: intro video and title, the letter shapes with their stems, then the intro word,
        /// ending with the child invited to click the target letter.
        /// </summary>
        [State(STATE_INTRO)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The whole dataset is read once here; every later state reads TargetWords,
                    // IntroWord and the letter positions from _data.
                    _data = _dynamicDataProvider.GetDatasetData(DataSet);
                    
                    //Initializing sprites
                    _graphics.Add("background");
                    _graphics.Add("bg_frame");

                    _graphics.Add("backgroundLines");
                    _graphics.Add("letterCap");
                    _graphics.Add("letterCap_hi");
                    _graphics.Add("letterLow");
                    _graphics.Add("letterLow_hi");
                    _graphics.Add("introWord");

                    //Initializing audio
                    _audio.Add("title", true);
                    _audio.Add("intro", AudioType.Instruction, true);
                    _audio.Add("instr_makesound", AudioType.Instruction, true);
                    _audio.Add("instr_click", AudioType.Instruction, true);
                    _audio.Add("instr_say", AudioType.Instruction, true);
                    _audio.Add("instr_asin", true);
                    _audio.Add("letterSound", true);
                    _audio.Add("introWord", true);
                    _audio.Add("instr_introletter", AudioType.Instruction, true);
                    _audio.Add("letterDwn", true);
                    _audio.Add("letterUp", true);
                    _audio.Add("stemLetterDwn", true);
                    _audio.Add("stemLetterUp", true);
                    _audio.Add("stemLowerDwn", true);
                    _audio.Add("stemLowerUp", true);
                    _audio.Add("stemUpperDwn", true);
                    _audio.Add("stemUpperUp", true);
                    
                    
                    _introVid = InitializeVideo("intro");
                    break;

                case 1:
                    //arrange the graphics
                    InitSprite(_graphics["background"], ORIGIN, Z_BCKG);
                    InitSprite(_graphics["bg_frame"], ORIGIN, Z_FRAME);

                    InitSprite(_introVid, ORIGIN, Z_ITEM);
                    break;

                case 2:
                    StateManager.WaitFor(_introVid.Play());
                    break;

                case 3:
                    WaitForAudio(_audio["title"]);
                    break;

                case 4:
                    StateManager.WaitFor(Delay(PAUSE_SHORT));
                    break;

                case 5:
                    // backgroundLines starts fully transparent on the overlay layer and fades in
                    // during interaction 6, covering the first background before that background
                    // is disposed.
                    InitSprite(_graphics["backgroundLines"], ORIGIN, Z_TRANS);
                    _graphics["backgroundLines"].Opacity = 0;
                    WaitForAudio(_audio["intro"]);
                    break;

                case 6:
                    StateManager.WaitFor(_graphics["backgroundLines"].FadeIn(1000));
                    break;

                // The fade has finished, so the original background and the video are disposed and
                // the lined background drops to the back layer.
                case 7:
                    _graphics["background"].Dispose();
                    _introVid.Dispose();
                    _graphics["backgroundLines"].ZIndex = Z_BCKG;

                    // Letter positions come from the dataset; the _hi sprites serve as their
                    // highlight images.
                    InitSprite(_graphics["letterCap"], new Point(_data.UpperX, _data.UpperY), Z_ONBOX);
                    InitSprite(_graphics["letterLow"], new Point(_data.LowerX, _data.LowerY), Z_ONBOX);

                    _graphics["letterCap"].HighlightSprite = _graphics["letterCap_hi"];
                    _graphics["letterLow"].HighlightSprite = _graphics["letterLow_hi"];
                    break;

                case 8:
                    WaitForAudio(_audio["instr_introletter"], _audio["letterDwn"]);
                    break;

                case 9:
                    StateManager.WaitFor(Delay(PAUSE_SHORT));
                    break;

                // Upper then lower letter are highlighted one at a time while the matching stem
                // clip plays.
                case 10:
                    _graphics["letterCap"].Highlight();
                    WaitForAudio(_audio, "stemUpperUp", "letterDwn");
                    break;

                case 11:
                    StateManager.WaitFor(Delay(PAUSE_SHORT));
                    break;

                case 12:
                    _graphics["letterCap"].Unhighlight();
                    _graphics["letterLow"].Highlight();
                    WaitForAudio(_audio, "stemLowerUp", "letterDwn");
                    break;

                case 13:
                    _graphics["letterLow"].Unhighlight();
                    StateManager.WaitFor(Delay(PAUSE_SHORT));
                    break;

                case 14:
                    // The letters become children of backgroundLines, so the upward slide of 153
                    // px over 2000 ms in interaction 16 carries them with it.
                    _graphics["letterCap"].ChangeParentTo(_graphics["backgroundLines"]);
                    _graphics["letterLow"].ChangeParentTo(_graphics["backgroundLines"]);
                    _graphics["letterCap"].Visible = true;
                    _graphics["letterLow"].Visible = true;
                    break;

                case 15:
                    WaitForAudio(_audio, "letterUp", "instr_makesound", "letterSound");
                    break;

                case 16:
                    StateManager.WaitFor(_graphics["backgroundLines"].SlideTo(new Point(0,-153), 2000));
                    break;

                case 17:
                    //remove the big letters, show the word #1 (intro word) and play the instruction to click on the letter assoc. with the word
                    currword = "introWord";
                    // The intro word uses the first entry's letter lowercased; find round 1 later
                    // uses the same entry again with its own word.
                    currletter = _data.TargetWords[0].TargetLetter.ToLower();

                    InitSprite(_graphics["introWord"], ORIGIN, Z_ITEM);
                    _graphics["introWord"].Location = LOC_WORDGRAPHIC;
                    _graphics["introWord"].HighlightSprite = InitializeGraphic("icon_hi");

                    _wordLetters = Factory.TextFactory.CreateSeparableText(_data.IntroWord, 120);
                    break;

                case 18:
                    _wordLetters.ZIndex = Z_ITEM;
                    _wordLetters.SetColor(new Color(163, 240, 255));
                    _wordLetters.SetHighlightColor(new Color(255, 148, 83));
                    _wordLetters.SetGrayColor(new Color(66, 149, 179));
                    _wordLetters.TextFontFamily = FontFamily.Andika;
                    // Centers the word horizontally on x = 410; for example, a word 200 wide is
                    // placed at x = 310.
                    _wordLetters.Location = new Point(410 - _wordLetters.Width / 2, 455);

                    _wordLetters.LetterPressed += _wordLetters_LetterPressed;
                    _wordLetters.LetterPressBegan += _wordLetters_LetterPressBegan;
                    _wordLetters.LetterPressEnded += _wordLetters_LetterPressEnded;

                    WaitForAudio(_audio["letterSound"]);

                    StateManager.WaitFor(Delay(PAUSE_SOUND));
                    break;

                case 19:
                    WaitForAudio(_audio, "instr_asin", "introWord");
                    _graphics["introWord"].StartFlashing();
                    break;

                case 20:
                    _graphics["introWord"].StopFlashing();
                    WaitForAudio(_audio["instr_say"]);
                    break;

                case 21:

                    WaitForAudio(_audio["letterSound"]);
                    StateManager.WaitFor(Delay(PAUSE_SOUND));
                    break;

                case 22:
                    WaitForAudio(_audio["introWord"]); 
                    break;

                case 23:

                    StateManager.WaitFor(Delay(2500)); 
                    break;

                case 24:
                    // The sequence's Started and Stopped events flash every letter whose text
                    // equals currletter while it plays.
                    correct = true;
                    _clickLtrSeq = new AudioSequence(_audio["instr_click"], _audio["stemLowerUp"], _audio["letterDwn"]);
                    _clickLtrSeq.Started += _incorrectLtrSeq_Started;
                    _clickLtrSeq.Stopped += _incorrectLtrSeq_Stopped;

                    _graphics[currword].Pressed += WordPicture_Pressed;
                    _graphics[currword].PressBegan += HighlightSprite_PressBegan;
                    _graphics[currword].PressEnded += HighlightSprite_PressEnded;
                    _graphics[currword].Enable();
                    
                    AudioManager.PlayInstruction(_clickLtrSeq);

                    // The whole word is enabled and then every letter from index 1 on is disabled,
                    // so in the intro only the first letter can be picked.
                    _wordLetters.Enable();
                    for(int i = 1; i < _wordLetters.Count; i++)
                    { _wordLetters[i].Disable(); }
                    break;

                case 25:
                    // attempt must be zero here, before a wrong pick can reach State3, which
                    // increments it.
                    attempt = 0;
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shared by the word pictures: any sender that can be highlighted lights up while pressed,
        /// and other senders are ignored.
        /// </summary>
        private void HighlightSprite_PressBegan(object sender, PressEventArgs e)
        {
            var s = sender as IHighlightable;
            if (s == null) return;
            s.Highlight();
        }

        private void HighlightSprite_PressEnded(object sender, PressEventArgs e)
        {
            var s = sender as IHighlightable;
            if (s == null) return;
            s.Unhighlight();
        }

        /// <summary>
        /// Replays the current word's audio; currword names both the graphic and its clip.
        /// </summary>
        private void WordPicture_Pressed(object sender, PressEventArgs e)
        {
            AudioManager.Play(_audio[currword]);
        }

        /// <summary>
        /// Attached only to the sequences built in State5, which highlight the whole word while the
        /// prompt plays.
        /// </summary>
        void _clickLtrSeq_Stopped(object sender, AudioSequenceEventArgs e)
        {
            _wordLetters.Unhighlight();
        }

        void _clickLtrSeq_Started(object sender, AudioSequenceEventArgs e)
        {
            _wordLetters.Highlight();
        }

        void _wordLetters_LetterPressEnded(object sender, LetterPressEventArgs e)
        {
            _wordLetters[e.Index].Unhighlight();
        }

        void _wordLetters_LetterPressBegan(object sender, LetterPressEventArgs e)
        {
            _wordLetters[e.Index].Highlight();
        }

        /// <summary>
        /// A match moves to STATE_CORRECT with that letter highlighted. A miss grays and disables
        /// the pressed letter, so the same wrong letter cannot be picked twice, and moves to
        /// STATE_INCORRECT.
        /// </summary>
        private void _wordLetters_LetterPressed(object sender, LetterPressEventArgs e)
        {
            if (e.Letter == currletter)
            {
                foreach (var letter in _wordLetters.Letters)
                { letter.Ungray(); }
                _wordLetters[e.Index].Highlight();
                StateManager.GoToState(STATE_CORRECT); 
            } 
            else 
            {
                foreach (var letter in _wordLetters.Letters)
                { letter.Unhighlight(); } //unhighlights are done individually because of the individual FlashingOff s

                _wordLetters[e.Index].Gray();
                _wordLetters[e.Index].Disable();
                StateManager.GoToState(STATE_INCORRECT);
            }
        }

        /// <summary>
        /// Feedback for a right pick: sound effect, praise if the round had no miss, then letter
        /// sound and word, then on to the arrow.
        /// </summary>
        [State(STATE_CORRECT)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _wordLetters.Disable();
                    DisableUserInput();
                    
                    // Clips are added on the first visit only; ContainsKey keeps later rounds from
                    // adding the same key again.
                    if (!_audio.ContainsKey("correctSfx"))
                    {
                        _audio.Add("correctSfx", AudioType.Sfx, true);
                        _audio.Add("correct", true);
                    }
                    break;

                case 1:
                    WaitForAudio(_audio["correctSfx"]);
                    break;

                case 2:
                    // Praise is skipped when correct was cleared by a wrong pick in this round.
                    if (correct) WaitForAudio(_audio["correct"]);
                    break;

                case 3:
                    // For a find word that does not begin with its target letter, the isolated
                    // letter sound is skipped and the word plays at once. The intro word always
                    // gets the letter sound.
                    if (currword != "introWord" && !_data.TargetWords[wordnum-1].TargetWord.StartsWith(_data.TargetWords[wordnum-1].TargetLetter))
                    { StateManager.GoToInteraction(5); break; }
                    break;

                case 4:
                    WaitForAudio(_audio["letterSound"]);
                    StateManager.WaitFor(Delay(PAUSE_SOUND));
                    break;

                case 5:
                    WaitForAudio(_audio[currword]);
                    break;

                case 6:
                    StateManager.WaitFor(Delay(PAUSE_SHORT));
                    break;

                case 7:
                    StateManager.GoToState(STATE_CLICKARROW);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Feedback for a wrong pick, then the prompt replays and input returns for another try.
        /// </summary>
        [State(STATE_INCORRECT)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    correct = false;
                    DisableUserInput();
                    if (!_audio.ContainsKey("incorrectSfx"))
                    {
                        _audio.Add("incorrectSfx", AudioType.Sfx, true);
                        _audio.Add("incorrect", AudioType.Instruction, true);
                    }
                    break;

                case 1:
                    WaitForAudio(_audio["incorrectSfx"]);
                    break;

                case 2:
                    // Detaches the whole-word highlight from the prompt, so the replay below only
                    // flashes the target letter.
                    _clickLtrSeq.Started -= _clickLtrSeq_Started;
                    _clickLtrSeq.Stopped -= _clickLtrSeq_Stopped;
                    WaitForAudio(_audio["incorrect"]);
                    break;

                case 3:
                    // attempt is incremented before the comparison: misses 1 and 2 replay the full
                    // prompt, and the third and later play instr_clickhere, which flashes the
                    // target letter and disables all the others.
                    if((attempt += 1) < 3)
                        WaitForInstruction(_clickLtrSeq);
                    else
                        WaitForInstruction(_audio["instr_clickhere"]);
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
        /// Flashes every copy of the target letter in the word while the prompt plays; attached to
        /// the first prompt sequence, built in State1.
        /// </summary>
        private void _incorrectLtrSeq_Started(object sender, AudioSequenceEventArgs e)
        {
            for (int i = 0; i < _wordLetters.Count; i++)
            {
                if (_wordLetters[i].GetText() == currletter)
                    _wordLetters[i].StartFlashing();
            }
        }

        private void _incorrectLtrSeq_Stopped(object sender, AudioSequenceEventArgs e)
        {
            for (int i = 0; i < _wordLetters.Count; i++)
            {
                _wordLetters[i].StopFlashing();
            }
        }

        /// <summary>
        /// Shows the arrow between rounds; the first visit also loads its clips and builds the
        /// arrow and progress dots.
        /// </summary>
        [State(STATE_CLICKARROW)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The arrow's clips are loaded only on the first visit, so their presence
                    // marks it; later visits jump straight to interaction 2.
                    if (!_audio.ContainsKey("instr_clickarrow"))
                    {
                        _audio.Add("instr_clickarrow", AudioType.Instruction, true);
                        _audio.Add("instr_clickhere", AudioType.Instruction, true);
                        _arrowBtn = InitializeButtonSprite("arrow", mediaNameHighlight: "arrow_hi");
                    }
                    else
                    { StateManager.GoToInteraction(2); break; }
                    break;

                case 1:
                    InitSprite(_arrowBtn, new Point(677, 334), Z_ITEM);
                    _arrowBtn.Enable(); _arrowBtn.Pressed += arrow_Pressed;
                    // One dot per find round: with 5 target words there are 3 dots, at LOC_DOTS[0]
                    // to LOC_DOTS[2].
                    for (int i = 0; i < _data.TargetWords.Count-2; i++)
                    {
                        var dot = InitializeGraphic("dot_blue"); 
                        dot.HighlightSprite = InitializeGraphic("dot_white");
                        dot.Visible = true; dot.ZIndex = Z_ITEM; dot.Location = LOC_DOTS[i];
                        _dotSprites.Add(dot);

                    }
                    break;

                case 2:
                    foreach (IText letter in _wordLetters.Letters)
                        letter.Unhighlight();
                    _arrowBtn.Visible = true; _arrowBtn.Enable();
                    // The spoken arrow prompt plays only before the first round; afterwards
                    // instr_clickhere is only registered as the last instruction.
                    if (wordnum < 1)
                        AudioManager.PlayInstruction(_audio["instr_clickarrow"]);
                    AudioManager.SetLastInstruction(_audio["instr_clickhere"]);
                    break;

                case 3:
                    if (wordnum < 1)
                    { StateManager.GoToInteraction(5); break; }
                    break;

                case 4:
                    break;

                case 5:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Chooses the next phase. With 5 target words, wordnum 0, 1 and 2 lead to find rounds 1 to
        /// 3, and wordnum 3 moves on to the tracing rounds for words 4 and 5.
        /// </summary>
        private void arrow_Pressed(object sender, PressEventArgs e)
        {
            _arrowBtn.StopFlashing();
            _arrowBtn.Visible = false;

            if (wordnum < (_data.TargetWords.Count-2))
                StateManager.GoToState(STATE_FINDLETTERS); 
            else 
                StateManager.GoToState(STATE_TRACELETTER);
        }

        /// <summary>
        /// One find round: replace the word and picture with the next target, play the word, prompt
        /// for its letter and wait for a pick.
        /// </summary>
        [State(STATE_FINDLETTERS)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    correct = true;

                    if (!_audio.ContainsKey("instr_clickword"))
                        _audio.Add("instr_clickword", AudioType.Instruction, true);

                    // Lights the dot for this round; wordnum still has its old value here, so the
                    // first round lights dot 0.
                    _dotSprites[wordnum].Highlight();

                    //add the word frame
                    #region Adding Word

                    _graphics[currword].Visible = false; 
                    // The previous word's handlers and sprites are released before currword is
                    // replaced; after the increment the old name is no longer reachable.
                    _graphics[currword].Pressed -= WordPicture_Pressed;
                    _graphics[currword].PressBegan -= HighlightSprite_PressBegan;
                    _graphics[currword].PressEnded -= HighlightSprite_PressEnded;

                    _graphics[currword].HighlightSprite.Dispose();
                    _graphics[currword].Dispose();
                    // Advances to the next entry; for round 1 this gives currword "target1" and
                    // the letter of TargetWords[0].
                    wordnum++;
                    currletter = _data.TargetWords[wordnum - 1].TargetLetter;
                    currword = string.Format("target{0}", wordnum);

                    _audio.Add(currword, true);
                    _graphics.Add(currword);
                    #endregion
                    break;

                case 1:
                    #region Changing Word
                    InitSprite(_graphics[currword], ORIGIN, Z_ITEM);
                    _graphics[currword].Location = LOC_WORDGRAPHIC;
                    _graphics[currword].Pressed += WordPicture_Pressed;
                    _graphics[currword].PressBegan += HighlightSprite_PressBegan;
                    _graphics[currword].PressEnded += HighlightSprite_PressEnded;
                    _graphics[currword].Enable();

                    //graphic
                    _graphics[currword].HighlightSprite = InitializeGraphic("icon_hi");

                    //text changes
                    _wordLetters.SetText(_data.TargetWords[wordnum-1].TargetWord);
                    // The word is re-centered on x = 410 because the new text changes its width.
                    _wordLetters.Location = new Point(410 - _wordLetters.Width / 2, 455);

                    AdjustCapitals();
                    #endregion
                    break;

                case 2:
                    //after the first word, timing does not allow instructional clip to be finished. skip it.
                    if (wordnum == 1) WaitForAudio(_audio["instr_clickword"]);
                    break;

                case 3:
                    StateManager.WaitFor(Delay(PAUSE_SHORT));
                    break;

                case 4:
                    //play the target word
                    _wordLetters.Highlight();
                    WaitForAudio(_audio[currword]);
                    break;

                case 5:
                    StateManager.WaitFor(Delay(PAUSE_SHORT));
                    break;
                case 6:
                    _wordLetters.Unhighlight();

                    //prompt the child that the target letter can be found in the highlighted word
                    var s = char.IsUpper(currletter[0]) ? "stemUpperUp" : "stemLowerUp";
                    _clickLtrSeq.Started -= _incorrectLtrSeq_Started;
                    _clickLtrSeq.Stopped -= _incorrectLtrSeq_Stopped;
                    _clickLtrSeq = new AudioSequence(_audio["instr_click"], _audio[s], _audio["letterDwn"]);

                    _clickLtrSeq.Started += _clickLtrSeq_Started;
                    _clickLtrSeq.Stopped += _clickLtrSeq_Stopped;
                    AudioManager.PlayInstruction(_clickLtrSeq);
                    break;

                case 7:
                    attempt = 0;
                    _wordLetters.Enable();
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Nudges one letter 7 px left, only in dataset 11 on its third word, and only at letter
        /// index 6, so that word must have at least seven letters.
        /// </summary>
        private void AdjustCapitals()
        {
            switch (DataSet)
            {
                case 11:
                    if (wordnum == 3)
                        _wordLetters[6].X -= 7; 
                    break;
            }
        }

        /// <summary>
        /// Tracing: one-time setup in interactions 0 to 3, then from START_TRACE one round per
        /// remaining word. The child writes the target letter while the example letter and the word
        /// with its blank are shown.
        /// </summary>
        [State(STATE_TRACELETTER)]
        public void State6()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _wordLetters.Disable();
                    _graphics.Add("drawBackground");
                    _audio.Add("instr_write", AudioType.Instruction, true);
                    _audio.Add("instr_finish", AudioType.Instruction, true);
                    _audio.Add("instr_startover", AudioType.Instruction, true);
                    _audio.Add("instr_done", AudioType.Instruction, true);
                    _audio.Add("instr_writecheck", AudioType.Instruction, true);

                    // drawBackground is faded in on the overlay layer, as backgroundLines was in
                    // State1, and lowered to Z_BCKG once opaque.
                    InitSprite(_graphics["drawBackground"], ORIGIN, Z_TRANS);
                    _graphics["drawBackground"].Opacity = 0;
                    break;

                case 1:
                    StateManager.WaitFor(_graphics["drawBackground"].FadeIn(1000));
                    break;

                case 2:
                    foreach (var dot in _dotSprites)
                    {dot.Dispose();}
                    _arrowBtn.Pressed -= arrow_Pressed;
                    _arrowBtn.Dispose();

                    _graphics["drawBackground"].ZIndex = Z_BCKG;

                    _wordLetters.SetColor(new Color(0, 105, 143));
                    _wordLetters.Visible = false;
                    _graphics[currword].Visible = false;

                    // The letters are detached from backgroundLines before it is disposed in
                    // interaction 3, then shrunk to 73% with their highlight sprites so they fit
                    // the example box.
                    _graphics["letterCap"].ChangeParentTo(null);
                    _graphics["letterLow"].ChangeParentTo(null);
                    _graphics["letterCap"].Visible = false;
                    _graphics["letterLow"].Visible = false;
                    _graphics["letterCap"].Resize(0.73);
                    _graphics["letterLow"].Resize(0.73);

                    _graphics["letterCap_hi"].Resize(0.73);
                    _graphics["letterLow_hi"].Resize(0.73);
                    _graphics["letterCap"].HighlightSprite = _graphics["letterCap_hi"];
                    _graphics["letterLow"].HighlightSprite = _graphics["letterLow_hi"];
                    _graphics["letterCap"].Location = ORIGIN;
                    _graphics["letterLow"].Location = ORIGIN;

                    _graphics.Add("drawbox");
                    _graphics.Add("examplebox");
                    _graphics.Add("btn_check_dim");
                    _graphics.Add("btn_cancel_dim");

                    // The _dim graphics are attached as gray sprites, so Gray and Ungray on the
                    // buttons switch to and from them; they start hidden.
                    _checkBtn = InitializeButtonSprite("btn_check", null, "btn_check_hi");
                    _cancelBtn = InitializeButtonSprite("btn_cancel", null, "btn_cancel_hi");

                    InitSprite(_graphics["btn_check_dim"], ORIGIN, Z_ITEM); 
                    InitSprite(_graphics["btn_cancel_dim"], ORIGIN, Z_ITEM);
                  
                    _graphics["btn_check_dim"].Visible = false; _graphics["btn_cancel_dim"].Visible = false;
                    _checkBtn.GraySprite = _graphics["btn_check_dim"]; _cancelBtn.GraySprite = _graphics["btn_cancel_dim"];

                    InitSprite(_graphics["drawbox"], new Point(130, 198), Z_ITEM);
                    InitSprite(_graphics["examplebox"], new Point(518, 289), Z_ITEM);
                    InitSprite(_checkBtn, new Point(443, 516), Z_ITEM);
                    InitSprite(_cancelBtn, new Point(120, 516), Z_ITEM);

                    _checkBtn.Pressed += CheckBtn_Pressed;
                    _cancelBtn.Pressed += CancelBtn_Pressed;
                    break;

                case 3:
                    _graphics["backgroundLines"].Dispose();
                    _graphics["letterCap"].Location = ORIGIN;

                    // Jumps over the unused interaction numbers to the first round at START_TRACE.
                    StateManager.GoToInteraction(START_TRACE);
                    break;

                case 10:
                    _graphics["letterCap"].Location = ORIGIN;
                    DisableUserInput();

                    //initialize tracing elements
                    _graphics[currword].Visible = false;
                    // A fresh 280 × 320 drawing area is made each round; State7 disposes the
                    // previous one before coming back here.
                    _drawShape = InitializeDrawableRectangle(280, 320, null);

                    InitSprite(_drawShape, new Point(179, 200), Z_ONBOX);
                    _drawShape.BrushRadius = 15;
                    _drawShape.BrushColor = new Color(255, 148, 83);
                    _drawShape.PressBegan += _drawShape_PressBegan;

                    _graphics["drawbox"].Visible = true;
                    _graphics["examplebox"].Visible = true;
                    buttonOff = false; _checkBtn.Visible = true; _cancelBtn.Visible = true;

                    // Same advance as in State5. The ContainsKey checks cover the case where the
                    // name is already loaded.
                    wordnum++;
                    currletter = _data.TargetWords[wordnum - 1].TargetLetter;
                    currword = string.Format("target{0}", wordnum);
                    if (!_audio.ContainsKey(currword))
                        _audio.Add(currword, true);
                    if (!_graphics.ContainsKey(currword))
                        _graphics.Add(currword);
                    break;

                case 11:
                    _graphics["letterCap"].Location = ORIGIN;

                    //set the word underscore, show it
                    _graphics[currword].Resize(175, 175);

                    var w = _data.TargetWords[wordnum - 1].TargetWord;
                    var ind = w.IndexOf(currletter[0]);
                    w = w.Substring(0, ind) + '_' + w.Substring(ind + 1);
                    _wordLetters.SetText(w);
                    _wordLetters.Location = new Point(530 - _wordLetters.Width / 2, 50);
                    _wordLetters.Visible = true;
                    _wordLetters.Disable();

                    //show the word graphic
                    InitSprite(_graphics[currword], _wordLetters.Location - new Point(200, 30), Z_ITEM);

                    //show the big target letter in the example box center
                    var traceLetter = (char.IsUpper(currletter[0])) ? "letterCap" : "letterLow";
                    _traceLetter = _graphics[traceLetter];
                    _traceLetter.Visible = true;

                    // Centers the letter in the example box: a box at x = 518 and 200 wide with a
                    // letter 100 wide gives x = 518 + 100 − 50 = 568. letterCap is moved there as
                    // well, even when the lowercase letter is traced.
                    double exLetX = _graphics["examplebox"].X + _graphics["examplebox"].Width / 2 - _traceLetter.Width / 2;
                    double exLetY = _graphics["examplebox"].Y + _graphics["examplebox"].Height / 2 - _traceLetter.Height / 2;
                    Point exPt = new Point(exLetX, exLetY);
                    _graphics["letterCap"].Location = exPt;
                    _traceLetter.Location = exPt;

                    _checkBtn.Disable(); _cancelBtn.Enable();
                    _drawShape.Enable();
                    traceStart = false; 
                    // In datasets other than 1, input is enabled at once and interaction 12 skips
                    // the startover and done demos.
                    if (DataSet > 1)
                        EnableUserInput(15000);

                    var u = char.IsUpper(currletter[0]) ? "stemUpperUp" : "stemLowerUp";
                    // The last word gets the short prompt; earlier words also hear the "write"
                    // instruction first. With 5 words, word 4 gets the long prompt and word 5 the
                    // short one.
                    if (wordnum > _data.TargetWords.Count-1)
                        WaitForAudio(_audio["instr_finish"], _audio[u], _audio["letterDwn"]);
                    else
                        WaitForAudio(_audio["instr_write"], _audio["letterDwn"], _audio["instr_finish"], _audio[u], _audio["letterDwn"]);
                    break;

                case 12:
                    if (DataSet > 1)
                        StateManager.GoToInteraction(15);
                    break;

                case 13:
                    // Dataset 1 only: the startover and done clips play here, and the audio
                    // callbacks flash the cancel and check buttons while they play.
                    firstTrace = false;
                    if (wordnum > _data.TargetWords.Count-1)
                        EnableUserInput(15000);
                    if (DataSet == 1)
                        WaitForAudio(_audio["instr_startover"]);
                    break;

                case 14:
                    if (DataSet == 1)
                        WaitForAudio(_audio["instr_done"]);
                    break;

                case 15:
                    // Registers the two demo clips together as the last instruction. Both buttons
                    // stay grayed until the child starts drawing.
                    AudioManager.SetLastInstruction(new AudioSequence(_audio["instr_startover"], _audio["instr_done"]));
                    if (!traceStart)
                    { _checkBtn.Gray(); _cancelBtn.Gray(); }
                    EnableUserInput(15000);
                    break;

                case 16:
                    // Arms the one-time write-check prompt. If drawing has already started, the
                    // timer is set up at once; otherwise the press handler on the drawing area
                    // jumps to interaction 100.
                    firstTrace = true;
                    if (traceStart)
                        StateManager.GoToInteraction(100);
                    break;

                case 100:
                    // One second after drawing starts, the check button is enabled, and the first
                    // time this happens after arming, instr_writecheck plays as well.
                    _cancelButtonTimer = InitializeActivityTimer(PAUSE_LONG, (sender, args) =>
                    {
                        if (firstTrace)
                        {
                            AudioManager.Play(_audio["instr_writecheck"]);
                            firstTrace = false;
                        }
                        _checkBtn.Enable();
                    });
                    _cancelButtonTimer.Start();
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The first touch on the drawing area ungrays both buttons and starts the check-button
        /// timer through interaction 100; every later touch jumps there again.
        /// </summary>
        void _drawShape_PressBegan(object sender, PressEventArgs e)
        {
            traceStart = true;
            _checkBtn.Ungray();
            _cancelBtn.Enable();
            _cancelBtn.Ungray();
            StateManager.GoToInteraction(100);
        }

        /// <summary>
        /// Clears the drawing and puts both buttons back in their disabled gray state; the next
        /// touch on the drawing area enables them again.
        /// </summary>
        private void CancelBtn_Pressed(object sender, PressEventArgs e)
        {
            traceStart = false;
            _drawShape.Erase();

            _checkBtn.Disable();
            _checkBtn.Gray();
            _cancelBtn.Disable();
            _cancelBtn.Gray();
        }

        private void CheckBtn_Pressed(object sender, PressEventArgs e)
        {
            if (_cancelButtonTimer != null)
            {
                // The timer may still be running; it is stopped and disposed before the state
                // changes.
                _cancelButtonTimer.Stop();
                _cancelButtonTimer.Dispose();
            }
            StateManager.GoToState(STATE_VIEWLETTER);
        }

        /// <summary>
        /// Shows the child's letter in place of the blank, replays the word, then starts the next
        /// tracing round or finishes.
        /// </summary>
        [State(STATE_VIEWLETTER)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _traceLetter.Visible = false;
                    _graphics["drawbox"].Visible = false;
                    _graphics["examplebox"].Visible = false;
                    _checkBtn.Visible = false; _cancelBtn.Visible = false;

                    // The word and picture move down 200 px into the space the hidden boxes used.
                    _wordLetters.Location += new Point(0, 200);
                    _graphics[currword].Location += new Point(0, 200);

                    _drawShape.Resize(0.4);
                    _drawShape.Disable();
                    blankIndex = _wordLetters.GetText().IndexOf('_');
                    // The drawing, shrunk to 40%, is offset (−6, 30) from the hidden underscore; a
                    // blank at (500, 250) puts it at (494, 280).
                    _drawShape.Location = _wordLetters[blankIndex].Location + new Point(-6, 30);
                    _wordLetters[blankIndex].Visible = false;
                    break;

                case 1:
                    // As in State2, the letter sound is skipped for a word that does not start
                    // with its target letter.
                    if (!_data.TargetWords[wordnum-1].TargetWord.StartsWith(_data.TargetWords[wordnum-1].TargetLetter))
                    { StateManager.GoToInteraction(3); break; }
                    break;

                case 2:
                    // Sets buttonOff so that a demo prompt ending now cannot show the buttons
                    // again.
                    buttonOff = true;
                    _checkBtn.Visible = false; _cancelBtn.Visible = false;
                    WaitForAudio(_audio["letterSound"]);
                    StateManager.WaitFor(Delay(PAUSE_SOUND));
                    break;

                case 3:
                    _wordLetters.Highlight();
                    WaitForAudio(_audio[currword]);
                    break;

                case 4:
                    _wordLetters.Unhighlight();
                    StateManager.WaitFor(Delay(2000));
                    break;

                case 5:

                    _drawShape.Dispose();
                    _wordLetters.Visible = false;

                    // With 5 words, wordnum 4 goes back to tracing and wordnum 5 finishes.
                    if (wordnum < _data.TargetWords.Count)
                        StateManager.GoToState(STATE_TRACELETTER, START_TRACE);
                    else
                        StateManager.GoToState(STATE_FINISH);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Closing: detaches the tracing handlers, disposes the word and drawing, shows the title
        /// screen and prompts the LetsGo button.
        /// </summary>
        [State(STATE_FINISH)]
        public void State8()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _graphics.Add("titlescreen");

                    // Handlers are detached before the sprites are disposed.
                    _checkBtn.Pressed -= CheckBtn_Pressed;
                    _cancelBtn.Pressed -= CancelBtn_Pressed;
                    _drawShape.PressBegan -= _drawShape_PressBegan;

                    _graphics[currword].Visible = false;
                    _drawShape.Dispose();
                    _wordLetters.Dispose();

                    DisableUserInput();

                    _audio.Add("instr_letsgo", true);
                    break;

                case 1:
                    InitSprite(_graphics["titlescreen"], ORIGIN, Z_ITEM);
                    break;

                case 2:
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    break;

                case 3:
                    // Input is enabled before the prompt so the button can be pressed while
                    // instr_letsgo plays; the audio callback flashes it.
                    EnableUserInput(15000);
                    WaitForInstruction(_audio["instr_letsgo"]);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

#endregion // States
#region Helper Methods
        /// <summary>
        /// Makes the sprite visible, so sprites that must start hidden or transparent are changed
        /// right after this call.
        /// </summary>
        private void InitSprite(ISprite s, Point loc, int z)
        {
            s.Visible = true;
            s.Location = loc;
            s.ZIndex = z;
        }
        #endregion // Helper Methods
#region Audio Event Handlers
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            var name = e.Audio.AudioName;
            // instr_clickhere means "click the arrow" only in the arrow state. Elsewhere it
            // flashes the copies of the target letter and disables the rest of the word.
            if (name == "instr_clickarrow" || (name == "instr_clickhere" && StateManager.State == STATE_CLICKARROW))
                _arrowBtn.StartFlashing();
            else if (name == "instr_clickhere")
                for (int i = 0; i < _wordLetters.Count; i++)
                {
                    if (_wordLetters[i].GetText() == currletter)
                        _wordLetters[i].StartFlashing();
                    else
                        _wordLetters[i].Disable();
                }
            else if (name == "instr_startover")
            {
                _cancelBtn.Ungray();
                _cancelBtn.StartFlashing();
            }
            else if (name == "instr_done")
            {
                _checkBtn.Ungray();
                _checkBtn.StartFlashing();
            }
            else if (name == "instr_writecheck")
            {
                _traceLetter.StartFlashing();
            }
            else if (name == "instr_letsgo")
            {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
            // The base handler runs after the activity's own reaction to every clip.
            base.AudioManager_AudioStarted(sender, e);
        }

        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            var name = e.Audio.AudioName;
            if (name == "instr_clickarrow" || (name == "instr_clickhere" && StateManager.State == STATE_CLICKARROW))
                _arrowBtn.StopFlashing();
            else if (name == "instr_clickhere")
                for (int i = 0; i < _wordLetters.Count; i++)
                    _wordLetters[i].StopFlashing();
            else if (name == "instr_startover")
            {
                // Each demo button goes back to gray when its clip ends if nothing has been drawn
                // yet, and both are hidden again while a finished word is shown.
                if (!traceStart) _cancelBtn.Gray();
                _cancelBtn.StopFlashing();
                if (buttonOff) { _checkBtn.Visible = false; _cancelBtn.Visible = false; }
            }
            else if (name == "instr_done")
            {
                if (!traceStart) _checkBtn.Gray();
                _checkBtn.StopFlashing();
                if (buttonOff) { _checkBtn.Visible = false; _cancelBtn.Visible = false; }
            }
            else if (name == "instr_writecheck")
            {
                _traceLetter.StopFlashing();
            }
            else if (name == "instr_letsgo")
            {
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }
            base.AudioManager_AudioStopped(sender, e);
        }
#endregion

        /// <summary>
        /// Detaches the letter handlers before the base moves on.
        /// </summary>
        public override void LetsGo()
        {
            CleanUp();
            base.LetsGo();
        }

        /// <summary>
        /// Removes the three press handlers attached in State1 interaction 18.
        /// </summary>
        private void CleanUp()
        {
            _wordLetters.LetterPressBegan -= _wordLetters_LetterPressBegan;
            _wordLetters.LetterPressEnded -= _wordLetters_LetterPressEnded;
            _wordLetters.LetterPressed -= _wordLetters_LetterPressed;
        }
    }
}
