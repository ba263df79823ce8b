using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;

namespace Imagine.Activities.AlphabetQuiz
{
    [ProductFeatureAttribute(new Product[] { Product.Vanadium })]
    [ActivityVisibility(ReleaseLevel.Unbound, ReleaseVisibility.QABench)]
    public class AlphabetQuiz : Activity
    {
        #region Private fields

        protected const int STATE_INTRO = 1;
        protected const int STATE_GAMEPLAY = 2;
        protected const int STATE_CORRECT = 3;
        protected const int STATE_INCORRECT = 4;
        protected const int STATE_BLACKOUT = 5;
        protected const int STATE_MISSEDLETTERS = 6;
        protected const int STATE_FINISH = 7;

        private const int Z_BG = 1;
        private const int Z_ELEMENT = 10;
        // Videos draw above the borders, and the borders draw above the tiles.
        private const int Z_VID = 30;
        private const int Z_BORDER = 20;

        private const int MAX_ROW = 6;
        private const int MAX_COL = 12;

        private readonly Point ORIGIN = new Point(0, 0);
        // These are the six horizontal tile slots, 97 px apart and ascending. CompareByXLoc relies
        // on that order to line letter tiles up with color tiles by index.
        private readonly int[] GRID_X_LOC = new int[] { 110, 207, 304, 401, 498, 595 };
        // These are the y positions for up to twelve rounds, one every 50 px, matching MAX_COL.
        private readonly int[] GRID_Y_LOC = new int[] { 3, 53, 103, 153, 203, 253, 303, 353, 403, 453, 503, 553 };
        
        private const Double TILE_WIDTH = 95;
        private const Double TILE_HEIGHT = 47;
        private const int FLIP_TIME = 250;
        private const int ZOOM_TIME = 750;

        private readonly AlphabetQuizDataProvider _dynamicDataProvider;
        private ISpriteAssetManager<IGraphic> _graphics;
        private IAudioAssetManager _audio;
        private ISpriteAssetManager<IVideo> _videos;

        /// <summary>
        /// 2D grid of MAX_ROW x MAX_COL. At any point in the game the bottom-most row of the grid represents the current
        /// unsolved target's letter choice tiles. Any tiles in rows above the bottom-most row shows the final colors for
        /// the correct answer word and black tiles for incorrect answer words.
        /// </summary>
        private IGraphic[,] _grid = null;
        
        /// <summary>
        /// The letters chosen for the current row on the grid
        /// </summary>
        private List<IGraphic> _rowLetterTiles = null;

        /// <summary>
        /// The color tiles for the current row on the grid
        /// </summary>
        private List<IGraphic> _rowColorTiles = null;

        /// <summary>
        /// The target answer for the current row on the grid
        /// </summary>
        private string _currTarget = null;

        /// <summary>
        /// The letters associated with the tiles in the current row on the grid
        /// </summary>
        private List<string> _currRowLetters = null;
        
        /// <summary>
        /// The number of target letters
        /// </summary>
        private int _numLetters = 0;

        /// <summary>
        /// The row number of the tiles that are currently chosen on the grid
        /// </summary>
        private int _rownum = 0;
        
        /// <summary>
        /// A list tracking which rows the user got wrong
        /// </summary>
        private List<int> _incorrectAnswers = null;

        /// <summary>
        /// A list tracking which rows the user got right
        /// </summary>
        private List<int> _correctAnswers = null;

        /// <summary>
        /// List of shuffled indices (representing the rows of the grid) with which to access data from the xml file 
        /// </summary>
        private List<int> _letterOrder = null;

        /// <summary>
        /// Dictionary for tracking pass/fail scores, key is the target letter, value is pass = true, fail = false
        /// </summary>
        private Dictionary<string, Boolean> _scoring = null;

        private AlphabetQuizData _data;
        
        #endregion Private fields
        
        /// <summary>
        /// Initializes a new instance of the <see cref="Activity"/> class.
        /// </summary>
        /// <param name="dependencies">The dependencies.</param>
        public AlphabetQuiz(ActivityDependencies dependencies)
            : base(dependencies)
        {
            // Wraps the base provider so the dataset can be read as AlphabetQuizData when play
            // starts.
            _dynamicDataProvider = new AlphabetQuizDataProvider(DynamicDataProvider);
        }

        #region Test properties

        protected string test_currTarget
        {
            get { return _currTarget; }
        }

        protected List<IGraphic> test_rowLetterTiles
        {
            get { return _rowLetterTiles; }
        }

        protected List<string> test_currRowLetters
        {
            get { return _currRowLetters; }
        }

        protected List<int> test_incorrectAnswers
        {
            get { return _incorrectAnswers; }
        }

        protected int test_rownum
        {
            get { return _rownum; }
        }

        protected int test_numLetters
        {
            get { return _numLetters; }
        }

        #endregion Test properties

        #region Initialization

        /// <summary>
        /// Initialize the sprite managers and start state.
        /// </summary>
        protected override void Init()
        {
            _graphics = Factory.AssetManagerFactory.CreateSpriteManager<IGraphic>(MediaSet);
            _videos = Factory.AssetManagerFactory.CreateSpriteManager<IVideo>(MediaSet);
            _audio = Factory.AssetManagerFactory.CreateAudioManager(MediaSet);

            _grid = new IGraphic[MAX_ROW, MAX_COL];
            _rowLetterTiles = new List<IGraphic>();
            _rowColorTiles = new List<IGraphic>();
            _incorrectAnswers = new List<int>();
            _correctAnswers = new List<int>();
            _letterOrder = new List<int>();
            _scoring = new Dictionary<string, Boolean>();
        }

        #endregion Initialization

        #region Activity flow & scoring
        
        /// <summary>
        /// Adds all game objects with proper properties and positions on screen. Plays intro video
        /// and instructions, ticking along the way.
        /// </summary>
        [State(STATE_INTRO)]
        public void State1()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    // Everything below depends on this dataset: the letter count, shuffled order,
                    // targets and distractors.
                    _data = _dynamicDataProvider.GetDatasetData(DataSet);

                    _graphics.Add("blackbg");
                    _graphics.Add("borderL", "border", null, null, false);
                    _graphics.Add("borderR", "border", null, null, false);
                    _audio.Add("title", true);
                    _audio.Add("intro", AudioType.Voiceover, true);
                    _audio.Add("instr_clickLetter", AudioType.Voiceover, true);
                    _audio.Add("stem_uppercase", true);
                    _audio.Add("stem_lowercase", true);
                    _videos.Add("introVid");

                    _numLetters = _data.Targets.Count;
                    for (int i = 0; i < _numLetters; i++)
                    {
                        _letterOrder.Add(i);
                    }
                    // Shuffles the dataset indices so the letters appear in a random order each
                    // play.
                    _letterOrder.Shuffle(RandomFactory);

                    for (int row = 0; row < MAX_ROW; row++)
                    {
                        // The first grid index selects the horizontal slot and the second selects
                        // the letter's round. _numLetters must not exceed MAX_COL (12), or the
                        // grid and GRID_Y_LOC indexing will go out of range.
                        for (int col = 0; col < _numLetters; col++)
                        {
                            // Yields block1 to block3 as (col % 2) + (row % 2) + 1, so
                            // neighbouring tiles differ: row 0 col 0 gives block1, row 1 col 0
                            // gives block2, and row 1 col 1 gives block3.
                            int color = (col % 2 + row % 2) + 1;
                            _grid[row, col] = InitializeGraphic(String.Format("block{0}", color));
                        }
                    }
                    break;
                case (1):
                    _graphics["blackbg"].Visible = true;
                    _graphics["blackbg"].ZIndex = Z_BG;
                    _graphics["blackbg"].Location = ORIGIN;

                    _graphics["borderL"].Visible = true;
                    _graphics["borderL"].ZIndex = Z_BORDER;
                    _graphics["borderL"].Location = ORIGIN;

                    _graphics["borderR"].Visible = true;
                    _graphics["borderR"].ZIndex = Z_BORDER;
                    _graphics["borderR"].Location = new Point(800 - _graphics["borderR"].Width, 0);
                    _graphics["borderR"].FlipHorizontally();

                    _videos["introVid"].Visible = true;
                    _videos["introVid"].ZIndex = Z_VID;
                    _videos["introVid"].Location = ORIGIN;

                    for (int row = 0; row < MAX_ROW; row++)
                    {
                        for (int col = 0; col < _numLetters; col++)
                        {
                            IGraphic block = _grid[row, col];
                            block.Visible = true;
                            block.ZIndex = Z_ELEMENT;
                            // The first index picks the x position and the second picks the y
                            // position. Each round is therefore a horizontal band of six tiles,
                            // stacked 50 px apart downward.
                            block.Location = new Point(GRID_X_LOC[row], GRID_Y_LOC[col]);
                        }
                    }
                    break;
                case (2): // play intro video and title
                    StateManager.WaitFor(_videos["introVid"].Play());
                    StateManager.WaitFor(AudioManager.Play(_audio["title"], false));
                    break;
                case (4): // playing intro
                    // The video is disposed here after playing. Gameplay's first round also
                    // disposes the same entry.
                    _videos["introVid"].Dispose();
                    StateManager.WaitFor(AudioManager.Play(_audio["intro"], false));
                    break;
                case (5): // instruction start
                    StateManager.WaitFor(AudioManager.Play(_audio["instr_clickLetter"], false));
                    break;
                case (6):
                    // Starts at -1 so the first pre-increment in gameplay lands on round 0.
                    _rownum = -1;
                    StateManager.GoToState(STATE_GAMEPLAY);
                    break;
                // Interaction 3 is an empty pause between the title and the intro voiceover.
                case (3): // delay
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Main state loop. Gets a new target letter and a set of identical answer tiles. User must identify which of these
        /// has the correct letter.
        /// </summary>
        [State(STATE_GAMEPLAY)]
        public void State2()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    // Voiceover and intro-video cleanup happen only in the first round. Later
                    // rounds skip the interaction-1 delay and go straight to building the row.
                    if (!_audio.ContainsKey("instr_click"))
                    {
                        _audio.Add("instr_click", AudioType.Voiceover, true);
                        _videos["introVid"].Dispose();
                    }
                    else
                    {
                        // On repeat rounds this skips the asset load and the delay interaction.
                        StateManager.GoToInteraction(2);
                    }
                    break;
                case (2): // create the letter tiles bottom row
                    _rownum++;

                    // _letterOrder maps the play order to a dataset index. That index plus one
                    // names the target, distractor and audio assets, so the labels are 1-based.
                    _currTarget = _data.Targets[_letterOrder[_rownum]].TargetLetter;
                    _currRowLetters = new List<string>();

                    List<int> indices = new List<int>();
                    // Values 0 to 5 are shuffled. Value 0 becomes the target and values 1 to 5
                    // pick the five distractors, so every target needs at least five Distractors.
                    for (int i = 0; i < 6; i++) indices.Add(i);
                    indices.Shuffle(RandomFactory);


                    _rowLetterTiles.Clear();

                    // answer
                    foreach (int i in indices)
                    {
                        string spriteLabel;
                        if (i == 0)
                        {
                            spriteLabel = String.Format("target{0}", _letterOrder[_rownum] + 1);
                            // If a distractor holds the same string as the target, picking it also
                            // counts as correct, because the check compares text rather than
                            // tiles.
                            _currRowLetters.Add(_currTarget);
                            _correctAnswers.Add(i);
                        }
                        else // distractors
                        {
                            spriteLabel = String.Format("distractor{0}_{1}", _letterOrder[_rownum] + 1, i);
                            _currRowLetters.Add(_data.Targets[_letterOrder[_rownum]].Distractors[i - 1]);
                        }

                        _graphics.Add(spriteLabel);
                        _graphics[spriteLabel].PressBegan += Tile_PressBegan;
                        _graphics[spriteLabel].PressEnded += Tile_PressEnded;
                        _graphics[spriteLabel].Pressed += Tile_Pressed;
                        _graphics[spriteLabel].HighlightSprite = InitializeGraphic("block_hi",null,false,true);
                        _rowLetterTiles.Add(_graphics[spriteLabel]);
                    }
                    // This target audio is played later as part of the spoken prompt, and again
                    // for any missed-letter review.
                    _audio.Add(String.Format("target{0}", _letterOrder[_rownum] + 1), true);
                    
                    
                    _rowColorTiles.Clear();
                    for (int r = 0; r < 6; r++)
                    {
                        // Color tile r is paired with letter tile r during the flip. The flip
                        // moves each letter onto its color tile's spot, so the shuffle decides
                        // which slot the target lands in.
                        _rowColorTiles.Add(_grid[r, _rownum]);
                    }

                    break;
                case (3):
                    foreach (IGraphic l in _rowLetterTiles)
                    {
                        // The letter tiles are enabled here, before any input is enabled. That is
                        // why the press handler detaches itself on the first press.
                        l.ZIndex = Z_ELEMENT;
                        l.Enable();
                    }
                    break;
                case (4):
                    Flip1stHalf(_rowColorTiles, _rowLetterTiles);
                    break;
                case (5):
                    Flip2ndHalf(_rowColorTiles, _rowLetterTiles);
                    break;
                case (6): // instructions
                    // The case of the target's first character selects the "uppercase" or
                    // "lowercase" stem that prefixes the spoken letter.
                    String stem = Char.IsUpper(_currTarget[0]) ? "stem_uppercase" : "stem_lowercase";
                    String targetVar = String.Format("target{0}", _letterOrder[_rownum] + 1);
                    StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_audio["instr_click"], _audio[stem], _audio[targetVar]), false));
                    break;
                case (7):
                    EnableUserInput(15000, false);
                    break;
                case (1): // delay
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Handler for rightmost row tiles being pressed
        /// </summary>
        /// <param name="sender">pressed tile</param>
        /// <param name="e">press event data</param>
        private void Tile_Pressed(object sender, PressEventArgs e)
        {
            // disable input
            foreach (IGraphic t in _rowLetterTiles)
            {
                t.PressBegan -= Tile_PressBegan;
                t.PressEnded -= Tile_PressEnded;
                t.Pressed -= Tile_Pressed; // it is possible to press a tile before enabling input
                t.Disable();
            }

            // This index is valid for _currRowLetters because both lists were built in the same
            // order.
            int choice = _rowLetterTiles.IndexOf(sender as IGraphic);

            // remove highlight prefabs
            foreach (IGraphic pressedTile in _rowLetterTiles)
            {
                if (pressedTile.HighlightSprite != null)
                {
                    pressedTile.HighlightSprite.Dispose();
                    pressedTile.HighlightSprite = null;
                }
            }

            // success
            if (_currRowLetters[choice] == _currTarget) // chose correct tile
            {
                // Scores are keyed by letter, so a letter appearing in two rounds keeps only its
                // latest result.
                _scoring[_currTarget] = true;
                // State 3 is STATE_CORRECT.
                StateManager.GoToState(STATE_CORRECT);
            }
            // failure
            else // chose incorrect tile
            {
                _scoring[_currTarget] = false;
                // The chosen wrong tile is dimmed so it stays visible as the learner's pick.
                _rowLetterTiles[choice].Opacity = 0.5;
                // State 4 is STATE_INCORRECT.
                StateManager.GoToState(STATE_INCORRECT);
            }
        }

        private void Tile_PressBegan(object sender, PressEventArgs e)
        {
            IHighlightable pressedTile = sender as IHighlightable;
            if (pressedTile != null)
            {
                Imagine.Interface.Sprites.HighlightableHelperMethods.Highlight(pressedTile);
            }
        }

        private void Tile_PressEnded(object sender, PressEventArgs e)
        {
            IHighlightable releasedTile = sender as IHighlightable;
            if (releasedTile != null)
            {
                Imagine.Interface.Sprites.HighlightableHelperMethods.Unhighlight(releasedTile);
            }
        }

        /// <summary>
        /// Target matches choice: dim the distractors and zoom the row away. Remove clutter. Award boosterbit.
        /// </summary>
        [State(STATE_CORRECT)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case (0): // check sfx
                    DisableUserInput(true);
                    RewardManager.AddBoosterBit(BoosterBitColor.Green);

                    if (!_audio.ContainsKey("correctSfx"))
                    {
                        _audio.Add("correctSfx", AudioType.Sfx, true);
                        _audio.Add("zoomSfx", AudioType.Sfx, true);
                        break;
                    }
                    else
                    {
                        StateManager.GoToInteraction(2);
                        break;
                    }
                case (2):
                    // The correct row's color tiles are disposed, so this row has no tiles behind
                    // it afterward.
                    foreach (IGraphic block in _rowColorTiles) block.Dispose();

                    for (int i = 0; i < _currRowLetters.Count; i++)
                    {
                        if (_currRowLetters[i] != _currTarget) _rowLetterTiles[i].Opacity = 0.5;
                    }
                    StateManager.WaitFor(AudioManager.PlaySfx(_audio["correctSfx"], 0.5f, false));
                    break;
                case (3):
                    foreach (IGraphic l in _rowLetterTiles)
                    {
                        // Each tile slides 800 px right, the screen width used for the right
                        // border, so the row leaves the screen.
                        StateManager.WaitFor(l.MoveTo(l.Location + new Point(800, 0), ZOOM_TIME, EaseType.SlowExpo));
                    }
                    StateManager.WaitFor(AudioManager.PlaySfx(_audio["zoomSfx"], 0.5f, false));
                    break;
                case (4):
                    foreach (IGraphic l in _rowLetterTiles) l.Dispose();
                    CheckNextState();
                    break;
                case (1):
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
       
        /// <summary>
        /// Target does not match choice: gray out the row and flip the letters over to dim tiles.
        /// If this is the last question, go to missed letters state, otherwise, go to gameplay state.
        /// </summary>
        [State(STATE_INCORRECT)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case (0): // check sfx
                    DisableUserInput(true);
                    RewardManager.AddBoosterBit(BoosterBitColor.Red);

                    if (!_audio.ContainsKey("incorrectSfx"))
                    {
                        _audio.Add("incorrectSfx", AudioType.Sfx, true);
                    }

                    // The row's color tiles are replaced with dim tiles and stored back into the
                    // grid. The missed-letter review then flips these tiles, not disposed ones.
                    foreach (IGraphic block in _rowColorTiles) block.Dispose();
                    _rowColorTiles.Clear();
                    for (int i = 0; i < 6; i++)
                    {
                        _rowColorTiles.Add(InitializeGraphic("block_dim"));
                    }
                    break;
                case (1):
                    for (int i = 0; i < 6; i++)
                    {
                        var block = _rowColorTiles[i];
                        block.Visible = true;
                        block.ZIndex = Z_ELEMENT;
                        _grid[i, _rownum] = block;
                    }
                    break;
                case (2):
                    StateManager.WaitFor(AudioManager.Play(_audio["incorrectSfx"], false));
                    // The round index is recorded so the review can revisit this row.
                    _incorrectAnswers.Add(_rownum);
                    foreach (IGraphic l in _rowColorTiles) l.Gray();
                    break;
                case (3):
                    // Front and back are swapped compared with gameplay: the letters flip away and
                    // reveal the dim tiles.
                    Flip1stHalf(_rowLetterTiles, _rowColorTiles);
                    break;
                case (4):
                    Flip2ndHalf(_rowLetterTiles, _rowColorTiles);
                    break;
                case (5):
                    CheckNextState();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        
        /// <summary>
        /// Reached when there are no wrong answers: close in the sides and play the blackout animation
        /// with its instructions.
        /// </summary>
        [State(STATE_BLACKOUT)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    _videos.Add("blackoutVid");
                    _audio.Add("instr_nicework", true);
                    _audio.Add("instr_blackout", true);
                    break;
                case (1):
                    _videos["blackoutVid"].Location = ORIGIN;
                    _videos["blackoutVid"].ZIndex = Z_VID;
                    // The video stays hidden until the borders finish moving.
                    _videos["blackoutVid"].Visible = false;
                    break;
                case (2): // close in sides
                    // Each border moves 110 px away from the center over 1000 ms. 110 equals the
                    // first grid x position.
                    StateManager.WaitFor(_graphics["borderL"].MoveTo(_graphics["borderL"].Location + new Point(-110, 0), 1000, EaseType.CubicIn));
                    StateManager.WaitFor(_graphics["borderR"].MoveTo(_graphics["borderR"].Location + new Point(110, 0), 1000, EaseType.CubicIn));
                    break;

                case (3): // play vid
                    _videos["blackoutVid"].Visible = true;
                    StateManager.WaitFor(_videos["blackoutVid"].Play());
                    StateManager.WaitFor(AudioManager.Play(_audio["instr_blackout"], false));
                    break;

                case (4):
                    StateManager.WaitFor(AudioManager.Play(_audio["instr_nicework"], false));
                    break;
                case (5):
                    StateManager.GoToState(STATE_FINISH);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// For each of the target letters that the user chose incorrectly, go back to the corresponding row
        /// and reveal the target letter.
        /// </summary>
        [State(STATE_MISSEDLETTERS)]
        public void State6()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    _audio.Add("instr_review", AudioType.Voiceover, true);
                    _audio.Add("instr_checkmissed", AudioType.Voiceover, true);
                    break;
                case (2):
                    StateManager.WaitFor(AudioManager.Play(_audio["instr_checkmissed"], false));
                    DisableUserInput(true);
                    // _rownum is reused here as a position in _incorrectAnswers, not as a grid
                    // round.
                    _rownum = 0;
                    break;
                case (3):
                    // _incorrectAnswers holds round indices, so this index goes through
                    // _letterOrder again to reach the dataset entry.
                    int missedRow = _incorrectAnswers[_rownum];
                    _currTarget = _data.Targets[_letterOrder[missedRow]].TargetLetter;

                    _rowLetterTiles.Clear();
                    // The tiles are re-collected with the target first, which no longer matches
                    // the slot order used in play.
                    _rowLetterTiles.Add(_graphics[String.Format("target{0}", _letterOrder[missedRow] + 1)]);
                    for (int i = 1; i < 6; i++)
                    {
                        string distractorLabel = String.Format("distractor{0}_{1}", _letterOrder[missedRow] + 1, i);
                        // The distractors are dimmed again so the target stands out when revealed.
                        _graphics[distractorLabel].Opacity = 0.5;;
                        _rowLetterTiles.Add(_graphics[distractorLabel]);
                    }
                    // Sorting by X restores the left-to-right order. Letter tile r then pairs with
                    // color tile r, which lies at GRID_X_LOC[r], so each letter flips back onto
                    // its own slot.
                    _rowLetterTiles.Sort(CompareByXLoc);

                    _rowColorTiles.Clear();
                    for (int r = 0; r < 6; r++)
                    {
                        // These are the dim tiles that State4 stored into the grid for this row.
                        _rowColorTiles.Add(_grid[r, missedRow]);
                    }
                    break;
                case (4): // flip letter set
                    Flip1stHalf(_rowColorTiles, _rowLetterTiles);
                    break;
                case (5): // flip color set
                    Flip2ndHalf(_rowColorTiles, _rowLetterTiles);
                    break;
                case (6):
                    foreach (var block in _rowColorTiles)
                    {
                        // The gray overlay from State4's Gray() is disposed along with its tile.
                        if (block.GraySprite != null)
                        {
                            block.GraySprite.Dispose();
                            block.GraySprite = null;
                        }
                        block.Dispose();
                    }
                    String stem = Char.IsUpper(_currTarget[0]) ? "stem_uppercase" : "stem_lowercase";
                    String targetVar = String.Format("target{0}", _letterOrder[_incorrectAnswers[_rownum]] + 1);
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_audio[stem], _audio[targetVar]), false));
                    break;
                case (7): // target's audio finished playing, cue next missed letter or continue to review
                    _rownum++;
                    
                    // Jumps back to rebuild the next missed row. After the last one, play falls
                    // through the delay interaction to the review voiceover.
                    if (_rownum < _incorrectAnswers.Count)
                    {
                        StateManager.GoToInteraction(3);
                    }
                    break;
                case (9):
                    StateManager.WaitFor(AudioManager.Play(_audio["instr_review"], false));
                    break;
                case (10):
                    StateManager.GoToState(STATE_FINISH);
                    break;
                case (1): break;
                case (8): break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(STATE_FINISH)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                case (0):
                    _audio.Add("instr_letsgo", true);
                    break;
                case (1):
                    // set mastery data
                    SetMasteryScoresData(_scoring);

                    // set the summary percentage score: Number of successfully identified letters / number of letters scored
                    Dictionary<String, Int16[]> percData = new Dictionary<string, short[]>();
                    // Counts passed letters against all scored letters; for example, 7 passes out
                    // of 10 letters records {7, 10}. Each count must fit in a short.
                    short num = Convert.ToInt16(_scoring.Count(p => p.Value));
                    short den = Convert.ToInt16(_scoring.Count);
                    percData.Add("Summary_RecognizeLetters", new short[] { num, den });
                    SetPercentageScoresData(percData);
                    break;
                case (2):
                    // Turns off the next button before the closing prompt; the audio handlers
                    // below flash it while instr_letsgo plays.
                    NavBar.EnableButton(NavBarButton.LetsGo, false);
                    break;
                case (3):
                    EnableUserInput(15000, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_audio["instr_letsgo"], false));
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion Activity flow & scoring

        #region Helper methods

        /// <summary>
        /// Flips the 1st half of 6-tile rows
        /// </summary>
        /// <param name="front">The initially viewable tiles</param>
        /// <param name="back">The tiles revealed upon the flip</param>
        private void Flip1stHalf(IEnumerable<IGraphic> front, IEnumerable<IGraphic> back)
        {
            // Both sequences are enumerated again below, so they must be finite and pair up index
            // by index.
            if (front.Count() != back.Count())
            {
                throw new ArgumentException("front and back must have same number of elements.");
            }
            
            List<IGraphic> frontList = front.ToList();
            List<IGraphic> backList = back.ToList();

            for (int i = 0; i < frontList.Count; i++)
            {
                IGraphic f = frontList[i];
                IGraphic b = backList[i];
                // The tile shrinks to zero height while moving down 23.5 px, half of TILE_HEIGHT
                // 47, so it collapses around its own center.
                StateManager.WaitFor(f.ResizeTo(TILE_WIDTH, 0, FLIP_TIME, EaseType.Linear, 0, true));

                Point newYLoc = f.Location + new Point(0, 23.5);
                StateManager.WaitFor(f.MoveTo(newYLoc, FLIP_TIME, EaseType.Linear, 0));

                // immediately position and resize the back half
                b.Location = newYLoc;
                // Resizing immediately means the back tile is invisible until the second half of
                // the flip begins.
                b.Resize(TILE_WIDTH, 0);
            }
        }

        /// <summary>
        /// Flips the 2nd half of 6-tile rows
        /// </summary>
        /// <param name="front">The initially viewable tiles</param>
        /// <param name="back">The tiles revealed upon the flip</param>
        private void Flip2ndHalf(IEnumerable<IGraphic> front, IEnumerable<IGraphic> back)
        {
            if (front.Count() != back.Count())
            {
                throw new ArgumentException("front and back must have same number of elements.");
            }

            List<IGraphic> backList = back.ToList();

            for (int i = 0; i < backList.Count; i++)
            {
                IGraphic b = backList[i];
                // Growing back to 47 px while moving up 23.5 px keeps the tile centered, undoing
                // Flip1stHalf's offset. This only holds if Flip1stHalf ran first.
                StateManager.WaitFor(b.ResizeTo(TILE_WIDTH, TILE_HEIGHT, FLIP_TIME, EaseType.Linear, 0, true));
                
                // move in sync to the original point
                Point originalLocation = b.Location - new Point(0, 23.5);
                StateManager.WaitFor(b.MoveTo(originalLocation, FLIP_TIME, EaseType.Linear, 0));
            }
        }

        /// <summary>
        /// Determines next state based on progress through rounds
        /// </summary>
        private void CheckNextState()
        {
            // More rounds remain while the current index is below the last one; with 5 letters,
            // rounds 0 to 3 continue and round 4 ends play. After the last round, any miss leads
            // to the review and a perfect run leads to the blackout.
            if (_rownum < _numLetters - 1)
            {
                StateManager.GoToState(STATE_GAMEPLAY);
            }
            else if (_incorrectAnswers.Any())
            {
                StateManager.GoToState(STATE_MISSEDLETTERS);
            }
            else
            {
                StateManager.GoToState(STATE_BLACKOUT);
            }
        }

        /// <summary>
        /// Compares two IGraphic objects by their X location. Used to sort letters by x location.
        /// </summary>
        /// <param name="a">graphic to compare</param>
        /// <param name="b">graphic to compare</param>
        /// <returns>-1 if a's X &lt; b's X, 0 if X's are equal, 1 if a's X &gt; b's X</returns>
        private int CompareByXLoc(IGraphic a, IGraphic b)
        {
            // Ties return 0, and List.Sort is unstable, so tiles sharing an X may come out in
            // either order.
            if (a.X > b.X) return 1;
            else if (a.X < b.X) return -1;
            else return 0;
        }

        #endregion

        #region External events

        /// <summary>
        /// Delegated <c>AudioEventHandler</c> responding to the specified audio start.
        /// Flash the next button when the launch instruction plays
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Imagine.Interface.Sprites.AudioEventArgs"/> instance containing the event data.</param>
        public override void AudioManager_AudioStarted(object sender, Imagine.Interface.Sprites.AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "instr_letsgo")
            {
                NavBar.StartFlashing(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// Delegated <c>AudioEventHandler</c> responding to the specified audio ending.
        /// Stop flashing the next button when the launch instruction stops
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Imagine.Interface.Sprites.AudioEventArgs"/> instance containing the event data.</param>
        public override void AudioManager_AudioStopped(object sender, Imagine.Interface.Sprites.AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "instr_letsgo")
            {
                NavBar.StopFlashing(NavBarButton.LetsGo);
            }
        }

        #endregion External events
    }
}
