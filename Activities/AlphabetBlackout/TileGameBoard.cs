/*
 * Keeps a grid of tiles, each with a plain back graphic and a face graphic for an element, and
 * returns the wait events that animate flipping between them. InitializeGameBoard builds the tiles
 * and loads one face graphic per element key, and SetTileLocs then places them. Each round,
 * FlipTilesShowTargets draws random free indexes into _currentlyUsingIndexes and hooks the press
 * handlers; a press or the expiry of the cover timer then sends the activity's state manager to
 * the correct or incorrect state. The blackout, mark, lock and recycle methods then either retire
 * tiles or return them to AvailableTileIndexes for later rounds.
 */
namespace Imagine.Activities.AlphabetBlackout
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Imagine.Activities.AlphabetBlackout;
    using Imagine.Activities.Extensions;
    using QuaviTix;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Factory;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;

    /// <summary>
    /// Initialize/Store a board of tiles
    /// </summary>
    public class TileGameBoard
    {
        /// <summary>
        /// Duration of each half of a flip; the literal 200 passed to MoveTo elsewhere uses the
        /// same value, so the move and the resize stay in step.
        /// </summary>
        private const int TileFlipTime = 200;
        /// <summary>
        /// Face graphics keyed by element, loaded once per board; FlipTilesShowTargets reuses these
        /// instances instead of loading new ones each round.
        /// </summary>
        private Dictionary<string, IGraphic> _targetsAndDistractorsUsed;
        /// <summary>
        /// Tile indexes shown in the current round, in the order their elements were dealt.
        /// </summary>
        private List<int> _currentlyUsingIndexes;

        private Activity Activity { get; set; }

        private IRandomFactory RandomFactory { get; set; }

        public List<Tile> Tiles { get; set; }

        /// <summary>
        /// Set by TilePressBegan and reset to null at the start of each round; many methods fall
        /// back to CurrentTargetIndex when it is null.
        /// </summary>
        public int? ClickedTileIndex { get; private set; }

        public string CurrentTarget { get; set; }

        /// <summary>
        /// Tile holding the current target this round, or -1 if the target was not among the dealt
        /// elements.
        /// </summary>
        public int CurrentTargetIndex { get; private set; }

        public List<string> CurrentTargetAndDistractors { get; set; }

        public IActivityTimer CoverTargetTimer { get; set; }

        /// <summary>
        /// Indexes not yet dealt; SetCurrentlyUsingIndexes removes from it, and RecycleUsedIndexes
        /// gives back unlocked tiles.
        /// </summary>
        public List<int> AvailableTileIndexes { get; set; }

        private int NumTiles { get; set; }

        private int NumRows { get; set; }

        private int NumColumns { get; set; }

        private int CorrectState { get; set; }

        private int IncorrectState { get; set; }

        /// <summary>
        /// Indexes retired by the latest blackout or mark, which RemoveLockedIndexes then drops
        /// from the current round.
        /// </summary>
        private List<int> LockedIndexes { get; set; }

        private Dictionary<string, string> ElementsUsed { get; set; }

        /// <summary>
        /// Color number per tile index, 36 entries laid out as six rows of six.
        /// </summary>
        private List<int> ColorPattern { get; set; }

        private Color OrigColorTileWithTarget
        {
            // Gray tint restored on face graphics by ResetTargetsAndDistractors; a new Color is
            // built on every read.
            get { return new Color(120, 120, 120); }
        }

        /// <summary>
        /// Next tile to flip in single-tile review mode; it starts at 6 and increments per call,
        /// matching the review slots 6 to 11 used by InitCorrectReview.
        /// </summary>
        private int _reviewIndex = 6;

        /**********************
         *  TEST HELPER CODE
         * ********************/
        public List<int> test_currentlyUsingIndexes
        {
            get
            {
                return _currentlyUsingIndexes;
            }
        }

        public int test_CurrentTargetIndex
        {
            get
            {
                return CurrentTargetIndex;
            }
        }

        /// <summary>
        /// numTiles fixes the board size; correctState and incorrectState are the state numbers
        /// passed to the state manager after a press or a timeout.
        /// </summary>
        public TileGameBoard(Activity activity, IRandomFactory randomFactory, int numTiles, int correctState, int incorrectState)
        {
            this.Activity = activity;
            this.RandomFactory = randomFactory;
            this.NumTiles = numTiles;
            this.CorrectState = correctState;
            this.IncorrectState = incorrectState;
            this.CurrentTarget = string.Empty;
        }

        /// <summary>
        /// Must run before any other board method, because it creates every list they use. The
        /// color pattern is set before the loop because each tile's back graphic name comes from
        /// it.
        /// </summary>
        public void InitializeGameBoard(int numRows, int numColumns, Dictionary<string, string> elementsUsed, int colorPattern)
        {
            this.NumRows = numRows;
            this.NumColumns = numColumns;
            this.Tiles = new List<Tile>(this.NumTiles);
            this._currentlyUsingIndexes = new List<int>();
            this.AvailableTileIndexes = new List<int>();
            this.CurrentTargetAndDistractors = new List<string>();
            this.LockedIndexes = new List<int>();
            this.SetTileColorPattern(colorPattern);
            this.ElementsUsed = elementsUsed;

            // Initialize Normal Tiles
            for (int i = 0; i < this.NumTiles; i++)
            {
                // The graphic name is "tile2." followed by the color number; under pattern 1, tile
                // 0 gets "tile2.6".
                var tile = new Tile
                {
                    TileNormal = this.Activity.InitializeGraphic("tile2." + this.GetTileColorForIndex(i)),
                    Index = i,
                    Locked = false,
                    TileText = string.Empty
                };
                this.Tiles.Add(tile);
                // Every tile starts out both unlocked and available to be dealt.
                this.AvailableTileIndexes.Add(i);
            }

            // Initialize targetsAndDistractorsUsed dictionary
            this._targetsAndDistractorsUsed = new Dictionary<string, IGraphic>();
            foreach (var element in elementsUsed)
            {
                // One face graphic per element key; the element's value is the graphic name passed
                // to InitializeGraphic.
                var elementSprite = this.Activity.InitializeGraphic(element.Value);
                this._targetsAndDistractorsUsed.Add(element.Key, elementSprite);
            }
        }

        public void SetTileColorPattern(int colorPatternNumber)
        {
            // Patterns 1 to 4 are chosen explicitly, and any other number falls to the default
            // pattern. Each pattern has 36 entries, so a board of more than 36 tiles cannot be
            // colored.
            switch (colorPatternNumber)
            {
                case 1:
                    this.ColorPattern = new List<int>
                    {
                        6, 2, 7, 1, 7, 7,
                        3, 6, 2, 7, 1, 7,
                        5, 3, 6, 2, 7, 1,
                        4, 5, 3, 6, 2, 7,
                        5, 4, 5, 3, 6, 2,
                        5, 5, 4, 5, 3, 6
                    };
                    break;
                case 2:
                    this.ColorPattern = new List<int>
                    {
                        1, 1, 1, 1, 1, 1,
                        2, 1, 2, 1, 2, 1,
                        3, 2, 3, 2, 3, 2,
                        5, 3, 5, 3, 5, 3,
                        7, 6, 7, 6, 7, 6,
                        7, 7, 7, 7, 7, 7
                    };
                    break;
                case 3:
                    this.ColorPattern = new List<int>
                    {
                        6, 1, 6, 1, 6, 1,
                        1, 6, 1, 6, 1, 6,
                        6, 2, 6, 2, 6, 2,
                        2, 6, 2, 6, 2, 6,
                        6, 3, 6, 3, 6, 3,
                        3, 6, 3, 6, 3, 6
                    };
                    break;
                case 4:
                    this.ColorPattern = new List<int>
                    {
                        1, 7, 1, 7, 2, 7,
                        7, 1, 7, 2, 7, 2,
                        1, 7, 2, 7, 2, 7,
                        7, 2, 7, 2, 7, 3,
                        2, 7, 2, 7, 3, 7,
                        7, 2, 7, 3, 7, 3
                    };
                    break;
                default:
                    this.ColorPattern = new List<int>
                    {
                        1, 6, 5, 5, 6, 1,
                        6, 1, 2, 2, 1, 6,
                        5, 2, 6, 6, 2, 5,
                        5, 2, 6, 6, 2, 5,
                        6, 1, 2, 2, 1, 6,
                        1, 6, 5, 5, 6, 1
                    };
                    break;
            }
        }

        public int GetTileColorForIndex(int index)
        {
            // Throws ArgumentOutOfRangeException for an index outside 0 to 35.
            return this.ColorPattern[index];
        }

        /// <summary>
        /// Returns every face graphic to a hidden resting state before a new round: off screen,
        /// collapsed to zero height, tinted gray and with both press handlers removed. Removing
        /// handlers that are not attached does nothing, and this removal keeps the handlers from
        /// stacking, since FlipTilesShowTargets adds them again each round.
        /// </summary>
        public WaitEvent[] ResetTargetsAndDistractors()
        {
            var ret = new List<WaitEvent>();
            foreach (var item in this._targetsAndDistractorsUsed)
            {
                var graphic = item.Value;
                graphic.Location = new Point(-200, -200);
                // A duration of 1 makes the collapse effectively instant, so each face graphic can
                // later grow back from zero height during a flip.
                ret.Add(graphic.ResizeTo(graphic.NaturalWidth, 0, 1, EaseType.Linear, 0, true));
                graphic.SetColor(this.OrigColorTileWithTarget);
                graphic.PressBegan -= TilePressBegan;
                graphic.Pressed -= TilePressed;
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Lays tiles out on a 130 by 88 pitch with a 2.85 gap. x goes back to the left edge and
        /// y moves down every NumColumns tiles. On a 6 by 6 board, tile 7 lands
        /// at (135.7, 93.7).
        /// </summary>
        public void SetTileLocs()
        {
            double xLoc = 0;
            double yLoc = 2.85;
            for (int i = 0; i < this.Tiles.Count; i++)
            {
                var tile = this.Tiles[i];

                // x resets at the start of each row and otherwise advances one pitch, so the row
                // position depends on i modulo NumColumns.
                xLoc = (i % this.NumColumns == 0) ? 2.85 : xLoc + 130 + 2.85;
                // y stays fixed for tile 0 and then steps down once at each row start.
                yLoc = (i != 0 && i % this.NumColumns == 0) ? yLoc + 88 + 2.85 : yLoc;
                // Back graphics sit at ZIndex 6, above face graphics, which SetTargets places at
                // 5.
                tile.TileNormal.ZIndex = 6;
                var loc = new Point(xLoc, yLoc);
                tile.TileNormal.Location = loc;
                // OrigLocation keeps the home position, because the flip animations move
                // TileNormal away from it.
                tile.OrigLocation = loc;
                tile.TileNormal.Visible = true;
            }
        }

        /// <summary>
        /// Records which tile was touched and stops the cover timer at once, so CoverTargetHandler
        /// cannot also report a timeout for this press.
        /// </summary>
        public void TilePressBegan(object sender, PressEventArgs eventArgs)
        {
            var graphic = sender as IGraphic;
            if (graphic != null)
            {
                // Vars["index"] is written by FlipTilesShowTargets; a graphic that was never dealt
                // would not have this key.
                this.ClickedTileIndex = (int)graphic.Vars["index"];
            }

            this.StopTimer();
        }

        /// <summary>
        /// Decides right or wrong by comparing the pressed tile's element text with CurrentTarget,
        /// then hands control to the activity's state machine.
        /// </summary>
        public void TilePressed(object sender, PressEventArgs eventArgs)
        {
            var activity = this.Activity;

            var graphic = sender as IGraphic;
            if (graphic != null)
            {
                var sendingTile = this.Tiles[(int)graphic.Vars["index"]];
                string sendingTileText = sendingTile.TileText;
                int nextState = (sendingTileText == this.CurrentTarget) ? this.CorrectState : this.IncorrectState;
                activity.StateManager.GoToState(nextState);
            }
        }

        /// <summary>
        /// The timer expired before any press, so the round counts as incorrect. Stopping the timer
        /// first releases it and unhooks this handler before the state changes.
        /// </summary>
        public void CoverTargetHandler(object sender, ActivityTimerEventArgs eventArgs)
        {
            this.StopTimer();

            this.Activity.StateManager.GoToState(this.IncorrectState);
        }

        /// <summary>
        /// Each call creates a new timer, so StopTimer should run first if one is still active.
        /// </summary>
        public void StartTimer(int showTargetTime)
        {
            var activity = this.Activity;
            this.CoverTargetTimer = activity.InitializeActivityTimer(showTargetTime);
            System.Diagnostics.Debug.Assert(this.CoverTargetTimer != null);
            this.CoverTargetTimer.ActivityTimerEventHandler += this.CoverTargetHandler;
            this.CoverTargetTimer.Start();
        }

        /// <summary>
        /// Safe to call repeatedly: after the first call the timer is null and later calls do
        /// nothing.
        /// </summary>
        public void StopTimer()
        {
            if (this.CoverTargetTimer != null)
            {
                this.CoverTargetTimer.Stop();
                this.CoverTargetTimer.ActivityTimerEventHandler -= this.CoverTargetHandler;
                this.CoverTargetTimer.Dispose();
                this.CoverTargetTimer = null;
            }
        }

        /// <summary>
        /// Loads a face graphic for each skill into tiles 6, 7, 8 and so on, in list order. More
        /// than six skills would run past reviewIndexes. Run this before SetupCorrectReview and
        /// before the single-tile FlipTilesShowTarget calls.
        /// </summary>
        public void InitCorrectReview(List<string> skillsToReview)
        {
            var reviewIndexes = new List<int>
                                {
                                    6, 7, 8, 9, 10, 11
                                };
            // may not use all 6, so still need the reviewIndexes to not crash
            // if it's below 6
            for (int i = 0; i < skillsToReview.Count; i++)
            {
                Tile tile = this.Tiles[reviewIndexes[i]];
                // Loads a fresh graphic by the element's name instead of reusing the preloaded
                // ones in _targetsAndDistractorsUsed.
                tile.TileWithTarget = this.Activity.InitializeGraphic(this.ElementsUsed[skillsToReview[i]]);
                tile.TileText = skillsToReview[i];
            }
        }

        /// <summary>
        /// Gives each tile that is locked but not blacked out, such as one locked by
        /// RemoveLockedIndexes after MarkTilesIncorrect, a new face graphic for the element it
        /// already holds.
        /// </summary>
        public void InitIncorrectReview()
        {
            foreach (var tile in this.Tiles)
            {
                if (tile.Locked && !tile.IsBlackedOut)
                {
                    tile.TileWithTarget = this.Activity.InitializeGraphic(this.ElementsUsed[tile.TileText]);
                }
            }
        }

        /// <summary>
        /// Hides the review faces created by InitCorrectReview, places each at its tile's vertical
        /// midpoint and collapses it, ready to grow back during a flip.
        /// </summary>
        public WaitEvent[] SetupCorrectReview(List<string> skillsToReview)
        {
            var reviewIndexes = new List<int>
                                {
                                    6, 7, 8, 9, 10, 11
                                };
            
            // may not use all 6, so still need the reviewIndexes to not crash
            // if it's below 6
            var ret = new List<WaitEvent>();
            for (int i = 0; i < skillsToReview.Count; i++)
            {
                var tile = this.Tiles[reviewIndexes[i]];
                tile.TileWithTarget.Visible = false;
                tile.TileWithTarget.Location = tile.TileNormal.Location + new Point(0, tile.TileNormal.NaturalHeight / 2d);
                ret.Add(tile.TileWithTarget.ResizeTo(tile.TileWithTarget.NaturalWidth, 0, 1, EaseType.Linear, 0, true));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Does the same hiding and collapsing as SetupCorrectReview, but for the tiles loaded by
        /// InitIncorrectReview.
        /// </summary>
        public WaitEvent[] SetupIncorrectReview()
        {
            var ret = new List<WaitEvent>();
            foreach (var tile in this.Tiles)
            {
                if (tile.Locked && !tile.IsBlackedOut)
                {
                    tile.TileWithTarget.Visible = false;
                    tile.TileWithTarget.Location = tile.TileNormal.Location + new Point(0, tile.TileNormal.NaturalHeight / 2d);
                    ret.Add(tile.TileWithTarget.ResizeTo(tile.TileWithTarget.NaturalWidth, 0, 1, EaseType.Linear, 0, true));
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Flips tiles to show their face graphics. Without showAll it flips only the next review
        /// slot and advances _reviewIndex. With showAll it flips every locked tile that is not
        /// blacked out and holds target, and records those tiles as the current round.
        /// </summary>
        public WaitEvent[] FlipTilesShowTarget(string target, bool showAll = false)
        {
            var ret = new List<WaitEvent>();
            var indexes = new List<int>();
            if (!showAll)
            {
                indexes.Add(this._reviewIndex++);
            }
            else
            {
                indexes.AddRange(this.Tiles.Where(tile => tile.Locked && !tile.IsBlackedOut).Where(tile => tile.TileText == target).Select(tile => tile.Index));
                this._currentlyUsingIndexes = indexes;
            }

            foreach (var index in indexes)
            {
                var tile = this.Tiles[index];
                tile.IsBlackedOut = false;
                var origTileLocation = tile.TileNormal.Location;
                tile.TileText = target;
                tile.TileWithTarget.Location = tile.OrigLocation;
                var normal = tile.TileNormal;
                var graphic = tile.TileWithTarget;
                graphic.Visible = true;
                // Midpoint of the back tile; the back shrinks toward it while the face starts
                // there.
                var normalDestLoc = tile.OrigLocation + new Point(0, normal.NaturalHeight / 2d);
                if (!tile.IsBlackedOut)
                {
                    ret.Add(normal.ResizeTo(normal.Width, 0, TileFlipTime, EaseType.Linear, 0, true));
                    ret.Add(normal.MoveTo(normalDestLoc, 200, EaseType.Linear, 0));
                }
                else
                {
                    normalDestLoc = tile.OrigLocation - new Point(0, normal.NaturalHeight / 2d);
                }

                graphic.Location = normalDestLoc;
                // Delayed by TileFlipTime, the face grows and rises back to the home position only
                // after the back has collapsed, which makes the two halves of the flip.
                ret.Add(graphic.ResizeTo(graphic.Width, graphic.NaturalHeight, TileFlipTime, EaseType.Linear, TileFlipTime, true));
                ret.Add(graphic.MoveTo(origTileLocation, 200, EaseType.Linear, TileFlipTime));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Starts a round. It deals shuffled elements onto random free tiles, records which tile
        /// holds the target, and returns the flip animations. Call ResetTargetsAndDistractors
        /// first, because the face graphics are reused and this method adds the handlers again.
        /// </summary>
        public WaitEvent[] FlipTilesShowTargets(string target, Dictionary<string, List<string>> targetsAndDistractors)
        {
            this.CurrentTarget = target;
            // This list belongs to the caller's dictionary, so shuffling it changes the order
            // there as well.
            this.CurrentTargetAndDistractors = targetsAndDistractors[this.CurrentTarget];
            this.ClickedTileIndex = null;
            this.CurrentTargetIndex = -1;
            var ret = new List<WaitEvent>();
            // The shuffle puts the target at a random position among its distractors. Example:
            // with three elements, the target may land in slot 2, which maps to
            // _currentlyUsingIndexes[2].
            this.CurrentTargetAndDistractors.Shuffle(this.RandomFactory);
            // Throws if fewer free tiles are left than elements to deal.
            this.SetCurrentlyUsingIndexes(this.CurrentTargetAndDistractors.Count);

            // Show target and distractors
            for (int i = 0; i < this.CurrentTargetAndDistractors.Count; i++)
            {
                int index = this._currentlyUsingIndexes[i];
                var tile = this.Tiles[index];
                var origTileLocation = tile.TileNormal.Location;
                if (this.CurrentTargetAndDistractors[i] == this.CurrentTarget)
                {
                    this.CurrentTargetIndex = index;
                }

                tile.TileText = this.CurrentTargetAndDistractors[i];
                tile.TileWithTarget = this._targetsAndDistractorsUsed[this.CurrentTargetAndDistractors[i]];
                tile.TileWithTarget.Location = tile.TileNormal.Location;
                tile.TileWithTarget.PressBegan += this.TilePressBegan;
                tile.TileWithTarget.Pressed += this.TilePressed;
                // Lets the press handlers find the tile from the graphic that raised the event.
                tile.TileWithTarget.Vars["index"] = index;

                var normal = tile.TileNormal;
                var graphic = tile.TileWithTarget;
                graphic.Visible = true;
                ret.Add(normal.ResizeTo(normal.Width, 0, TileFlipTime, EaseType.Linear, 0, true));
                var normalDestLoc = origTileLocation + new Point(0, normal.NaturalHeight / 2d);
                ret.Add(normal.MoveTo(normalDestLoc, 200, EaseType.Linear, 0));
                graphic.Location = normalDestLoc;
                ret.Add(graphic.ResizeTo(graphic.Width, graphic.NaturalHeight, TileFlipTime, EaseType.Linear, TileFlipTime, true));
                ret.Add(graphic.MoveTo(origTileLocation, 200, EaseType.Linear, TileFlipTime));
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Flips the current round's faces back. Every face is disabled and collapsed, while only
        /// unlocked tiles get their back graphic grown back in place; locked tiles keep their back
        /// hidden.
        /// </summary>
        public WaitEvent[] FlipTilesCoverTargets()
        {
            var ret = new List<WaitEvent>();
            foreach (int i in this._currentlyUsingIndexes)
            {
                this.Tiles[i].TileWithTarget.Disable();

                ret.Add(this.Tiles[i].TileWithTarget.ResizeTo(this.Tiles[i].TileWithTarget.NaturalWidth, 0, TileFlipTime, EaseType.Linear, 0, true));
                if (!this.Tiles[i].Locked)
                {
                    var tileTargetLoc = this.Tiles[i].TileWithTarget.Location;
                    var normalDestLoc = tileTargetLoc + new Point(0, this.Tiles[i].TileWithTarget.NaturalHeight / 2d);
                    ret.Add(this.Tiles[i].TileWithTarget.MoveTo(normalDestLoc, 200, EaseType.Linear, 0));
                    // The back starts at the face's midpoint and grows after a delay of
                    // TileFlipTime, mirroring the show flip.
                    this.Tiles[i].TileNormal.Location = normalDestLoc;
                    ret.Add(this.Tiles[i].TileNormal.ResizeTo(this.Tiles[i].TileNormal.NaturalWidth, this.Tiles[i].TileNormal.NaturalHeight, TileFlipTime, EaseType.Linear, TileFlipTime, true));
                    ret.Add(this.Tiles[i].TileNormal.MoveTo(tileTargetLoc, 200, EaseType.Linear, TileFlipTime));
                }
            }

            return ret.ToArray();
        }

        /// <summary>
        /// Removes the first numIndexes of the shuffled list, so the indexes taken and the indexes
        /// removed are the same. List.RemoveRange throws ArgumentException when fewer remain.
        /// </summary>
        private void SetCurrentlyUsingIndexes(int numIndexes)
        {
            this.AvailableTileIndexes.Shuffle(this.RandomFactory);
            this._currentlyUsingIndexes = this.AvailableTileIndexes.Take(numIndexes).ToList();
            this.AvailableTileIndexes.RemoveRange(0, numIndexes);
        }

        /// <summary>
        /// Turns on press input for the current round's faces, for example once the flip animations
        /// have finished.
        /// </summary>
        public void EnableTargetsAndDistractors()
        {
            foreach (int t in this._currentlyUsingIndexes)
            {
                this.Tiles[t].TileWithTarget.Enable();
            }
        }

        public void DisableTargetsAndDistractors()
        {
            foreach (int t in this._currentlyUsingIndexes)
            {
                this.Tiles[t].TileWithTarget.Disable();
            }
        }

        /// <summary>
        /// Picks the tiles to retire. A single tile means the clicked tile, or the target tile if
        /// nothing was clicked. A larger count takes the clicked tile first and fills the rest from
        /// the round. blackoutAll takes every dealt and undealt tile. Example: with clicked 14,
        /// round [3, 14, 20] and a count of 2, tiles 14 and 3 are blacked out.
        /// </summary>
        public void BlackoutTiles(int numTilesToBlackout = 1, bool blackoutAll = false)
        {
            var tilesToBlackout = new List<int>(3);

            if (numTilesToBlackout == 1 && !blackoutAll)
            {
                tilesToBlackout.Add(this.ClickedTileIndex ?? this.CurrentTargetIndex);
            }
            else if (!blackoutAll)
            {
                if (this.ClickedTileIndex != null)
                {
                    tilesToBlackout.Add((int)this.ClickedTileIndex);
                    numTilesToBlackout -= 1;
                }

                if (numTilesToBlackout > 0)
                {
                    tilesToBlackout.AddRange(
                        this._currentlyUsingIndexes.Where(index => index != this.ClickedTileIndex)
                            .Take(numTilesToBlackout)
                            .ToList());
                }
            }
            else
            {
                tilesToBlackout.AddRange(this._currentlyUsingIndexes.Select(index => index));
                tilesToBlackout.AddRange(this.AvailableTileIndexes.Select(index => index));
                // Tiles taken from the undealt pool are cleared from it, so they can never be
                // dealt again.
                this.AvailableTileIndexes.Clear();
            }

            this.LockedIndexes.Clear();

            foreach (var t in tilesToBlackout)
            {
                Tile tile = this.Tiles[t];
                if (tile.TileWithTarget != null)
                {
                    tile.TileWithTarget.Visible = false;
                }

                if (blackoutAll)
                {
                    this.Tiles[t].TileNormal.Visible = false;
                }

                // Each blacked-out tile takes the current target's text, whatever it showed
                // before.
                this.Tiles[t].TileText = this.CurrentTarget;
                this.Tiles[t].Locked = true;
                this.Tiles[t].IsBlackedOut = true;
                // LockedIndexes ends up holding only this blackout's tiles, because the list was
                // cleared above.
                this.LockedIndexes.Add(t);
            }
        }

        /// <summary>
        /// Returns the round's unlocked tiles to the pool without duplicates and empties the round,
        /// so the next FlipTilesShowTargets can deal them again.
        /// </summary>
        public void RecycleUsedIndexes()
        {
            foreach (int i in
                this._currentlyUsingIndexes.Where(
                    i =>
                        !this.AvailableTileIndexes.Contains(i) && !this.Tiles[i].Locked))
            {
                this.AvailableTileIndexes.Add(i);
            }

            this._currentlyUsingIndexes.Clear();
        }

        /// <summary>
        /// Swaps the clicked or target tile's back graphic for the incorrect marker, kept hidden.
        /// Run this before SetupMarkIncorrect and MarkTilesIncorrect, which animate the new
        /// graphic. The new graphic is not placed by SetTileLocs.
        /// </summary>
        public void InitMarkIncorrect()
        {
            var index = this.ClickedTileIndex ?? this.CurrentTargetIndex;
            var tile = this.Tiles[index];
            tile.TileNormal = this.Activity.InitializeGraphic("tile_incorrect");
            tile.TileNormal.Visible = false;
        }

        /// <summary>
        /// Collapses the marker to zero height so it can grow in later.
        /// </summary>
        public WaitEvent[] SetupMarkIncorrect()
        {
            var index = this.ClickedTileIndex ?? this.CurrentTargetIndex;
            var tile = this.Tiles[index];
            return new List<WaitEvent>
                       {
                           tile.TileNormal.ResizeTo(tile.TileNormal.NaturalWidth, 0, 1, EaseType.Linear, 0, true)
                       }.ToArray();
        }

        /// <summary>
        /// Shows the marker half a face-height above the home position and darkens the face. It
        /// then makes this tile the only entry in LockedIndexes for RemoveLockedIndexes.
        /// </summary>
        public void MarkTilesIncorrect()
        {
            var index = this.ClickedTileIndex ?? this.CurrentTargetIndex;
            var tile = this.Tiles[index];
            tile.TileNormal.Location = tile.OrigLocation - new Point(0, this.Tiles[index].TileWithTarget.NaturalHeight / 2d);
            tile.TileNormal.Visible = true;
            tile.TileWithTarget.SetColor(new Color("504A4B"));
            tile.TileText = this.CurrentTarget;
            this.LockedIndexes.Clear();
            this.LockedIndexes.Add(index);
        }

        /// <summary>
        /// Locks the latest blackout or mark tiles and drops them from the round, so
        /// RecycleUsedIndexes and the enable and disable methods skip them.
        /// </summary>
        public void RemoveLockedIndexes()
        {
            foreach (int i in this.LockedIndexes)
            {
                this.Tiles[i].Locked = true;
                this._currentlyUsingIndexes.Remove(i);
            }
        }

        /// <summary>
        /// Locks the chosen tile and then hides both graphics of every tile still unlocked, leaving
        /// only locked tiles visible.
        /// </summary>
        public void RemoveUnusedTiles()
        {
            var index = this.ClickedTileIndex ?? this.CurrentTargetIndex;
            this.Tiles[index].Locked = true;
            foreach (var tile in this.Tiles)
            {
                if (!tile.Locked)
                {
                    if (tile.TileWithTarget != null)
                    {
                        tile.TileWithTarget.Visible = false;
                    }

                    tile.TileNormal.Visible = false;
                }
            }
        }

        /// <summary>
        /// Hides the round's tiles without locking them, so RecycleUsedIndexes still returns them
        /// to the pool.
        /// </summary>
        public void BlackoutCurrentlyUsedTiles()
        {
            foreach (var index in this._currentlyUsingIndexes)
            {
                var tile = this.Tiles[index];
                if (tile.TileWithTarget != null)
                {
                    tile.TileWithTarget.Visible = false;
                }
                tile.TileNormal.Visible = false;
            }
        }

        /// <summary>
        /// Restores each dealt face to full height at its home position, beneath the back tiles.
        /// This assumes _currentlyUsingIndexes holds at least as many entries as the dealt
        /// elements.
        /// </summary>
        public void SetTargets()
        {
            for (int i = 0; i < this.CurrentTargetAndDistractors.Count; i++)
            {
                var tile = this.Tiles[this._currentlyUsingIndexes[i]];
                var tileTargetWithTarget = tile.TileWithTarget;
                tileTargetWithTarget.Height = tileTargetWithTarget.NaturalHeight;
                tileTargetWithTarget.Location = tile.OrigLocation;

                tileTargetWithTarget.Visible = true;
                tileTargetWithTarget.ZIndex = 5;
            }
        }
    }
}
