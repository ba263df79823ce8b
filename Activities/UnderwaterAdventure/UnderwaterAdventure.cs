/*
 * Runs a timed letter-recognition round in which five creatures take turns blowing bubbles that
 * rise carrying random letters. Pressing a bubble whose letter matches the target fills a
 * treasure, and a wrong press grays the bubble. Init loads the dataset and picks the first letter
 * set. State1Initialize builds and lays out the media, plays the prompts and starts three timers;
 * after that, GameLoop idles while BlowBubble, BlowBubbleCompleted and BubblePressBegan run the
 * game through shared fields. A full treasure leads to the outro state and the 90-second timer
 * leads to the timed-out state; both pass through CleanUp and end in the closing state, where Play
 * Again re-enters initialization at interaction 4.
 */
namespace Imagine.Activities.UnderwaterAdventure
{
    using System.Collections.Generic;
    using System.Linq;
    using Imagine.Activities.Extensions;
    using QuaviTix;
    using QuaviTix.DynamicDataPOCOs;
    using Imagine.Interface.Attributes;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Static;

    /// <summary>
    /// All round state lives in fields shared by the state methods and by the timer and press
    /// callbacks; the state methods only sequence prompts, while play itself runs in those
    /// callbacks.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Test, ReleaseVisibility.None)]
    [ProductFeature(Product.Imagine)]
    public class UnderwaterAdventure : Activity
    {
        /// <summary>
        /// The activity's state numbers, in the order of its State methods.
        /// </summary>
        protected static class States
        {
            /// <summary>
            /// FinalFail is entered from BubblePressBegan when the treasure fills, FinalTimeOut
            /// from TimeRanOut, and both move on to Final.
            /// </summary>
            public const int Initialization = 1;
            public const int GameLoop = 2;
            public const int FinalFail = 3;
            public const int FinalTimeOut = 4;
            public const int Final = 5;
        }

        /// <summary>
        /// Width and height given to every bubble-pop animation in interaction 1 of
        /// State1Initialize.
        /// </summary>
        private const int BubbleDiameter = 102;
        private const int InitialTreasureYOffset = 555;
        /// <summary>
        /// _gameStartTimer is created with this interval and TimeRanOut as its callback, ending
        /// play after 90 seconds.
        /// </summary>
        private const int TotalGamePlayTimeInMillis = 90000;
        /// <summary>
        /// Interval of the repeating prompt timer; each bubble press restarts it, so the prompt
        /// repeats only after 8 seconds without a press.
        /// </summary>
        private const int RepeatLetterAudioTimeInMillis = 8000;
        /// <summary>
        /// CurrentBubble wraps modulo this value, so it stays between 0 and 31.
        /// </summary>
        private const int MaxBubbles = 32;

        private IGraphic _background;
        private IGraphic _goldchestfront;
        protected Treasure _sTreasure;
        private IParticleSystem _sSparkles;
        private List<Creature> _sCreatures;
        protected IVideo _outroVid;
        protected DownloadWaitEvent _vidWait;

        private IAudio _bubble;
        private IAudio _ambience;
        private IAudio _correctSfx;

        private IAudio _lg310B;
        private IAudio _lg3_9B;
        private IAudio _lg3_7B;

        protected readonly Dictionary<string, IAudio> _letterAudios = new Dictionary<string, IAudio>();

        protected IAudio _incorrectSfx;
        protected IAudio _lg31;
        protected IAudio _lg32;
        protected IAudio _lg310;
        protected IAudio _lg33;
        protected IAudio _lg39;
        protected AudioSequence IncorrectAudioSequence;
        protected AudioSequence ClickAudioSequence;
        protected AudioSequence ClickBubbleAudioSequence;
        protected AudioSequence LetsGoAudioSequence;
        protected IAudio _lg311;
        protected IAudio _lg312;
        protected IAudio _lg37;
        protected IAudio _letsgo;
        protected IAudio _lg313;
        protected IAudio[] _lg3_9;

        /// <summary>
        /// _creatureLocs, _bubbleOffsets and _creatureNames are parallel lists indexed by creature
        /// index. TotalCreatures is taken from _creatureNames, so the other two lists need at least
        /// as many entries as there are names.
        /// </summary>
        private readonly List<Point> _creatureLocs = new List<Point>
                                                         {
                                                             new Point(337, 275),
                                                             new Point(0, 329),
                                                             new Point(197, 423),
                                                             new Point(441, 275),
                                                             new Point(9, 264)
                                                         };

        /// <summary>
        /// Start points for each creature's bubble, relative to the creature animation, because the
        /// Creature constructor parents the bubble to that animation.
        /// </summary>
        private readonly List<Point> _bubbleOffsets = new List<Point>
                                                          {
                                                              new Point(19, 11),
                                                              new Point(145, 32),
                                                              new Point(69, 1),
                                                              new Point(43, 6),
                                                              new Point(32, 9)
                                                          };

        private readonly List<string> _creatureNames = new List<string>
                                                           {
                                                               "lionfish_anim",
                                                               "lobster_anim",
                                                               "clam_anim",
                                                               "octopus_anim",
                                                               "starfish_anim"
                                                           };

        /// <summary>
        /// Order in which BlowBubble tries creatures. _creatureTurn indexes this list and wraps at
        /// TotalCreatures, so the list needs at least that many entries, each a valid creature
        /// index.
        /// </summary>
        private readonly List<int> _creatureTurnOrder = new List<int>
                                                            {
                                                                0, 4, 2, 3, 1
                                                            };

        private UnderwaterAdventureDatasetData _datasetData;
        protected UnderwaterAdventureLetterSetData _currLetterSet;
        /// <summary>
        /// Target letter of the set replaced by the latest GetLetterSet call; presses on it still
        /// score until correctSeq_Stopped sets it to empty.
        /// </summary>
        private string _prevLetter;
        /// <summary>
        /// Pool that GetRandomLetter draws bubble letters from; every GetLetterSet call rebuilds it
        /// for the new set.
        /// </summary>
        private List<string> _lettersInSet;

        /// <summary>
        /// Init zeroes this, but OnPlayAgainButton does not, so the count runs across rounds;
        /// BubblePressBegan uses it to choose between the full prompt and the bare letter audio.
        /// </summary>
        private int _correctClicks;
        /// <summary>
        /// Incremented on each Play Again; the value 0 selects the first-round closing audio in
        /// State5Final.
        /// </summary>
        protected int _timesThrough;

        private IActivityTimer _gameStartTimer;
        private IActivityTimer _bubbleBlowTimer;
        private IActivityTimer _lastLetterAudioTimer;

        private IParticleSystem _littleBubbles;

        /// <summary>
        /// Backing fields for _creatureTurn and CurrentBubble; writes should go through those
        /// properties so the wrap is applied.
        /// </summary>
        private int creatureTurn;
        private int curBubble;

        public UnderwaterAdventure(ActivityDependencies dependencies)
            : base(dependencies)
        {
        }

        private int TotalCreatures
        {
            get
            {
                return _creatureNames.Count;
            }
        }

        /// <summary>
        /// Wraps on write. With five creatures, _creatureTurn++ at 4 stores 5 % 5 = 0, while the
        /// expression itself still yields 4.
        /// </summary>
        private int _creatureTurn
        {
            get
            {
                return this.creatureTurn;
            }

            set
            {
                this.creatureTurn = value % this.TotalCreatures;
            }
        }

        private int CurrentBubble
        {
            get
            {
                return this.curBubble;
            }

            set
            {
                this.curBubble = value % MaxBubbles;
            }
        }

        /// <summary>
        /// False once CleanUp has disposed and nulled the blow timer, or while that timer is
        /// stopped; BlowBubbleCompleted uses this to tell whether play has ended.
        /// </summary>
        private bool gameRunning
        {
            get
            {
                return _bubbleBlowTimer == null ? false : _bubbleBlowTimer.IsPlaying;
            }
        }

        protected UnderwaterAdventureDatasetData CurrDataset
        {
            get
            {
                return _datasetData;
            }
        }

        protected UnderwaterAdventureLetterSetData CurrLetterSet
        {
            get
            {
                return _currLetterSet;
            }
        }

        protected List<Creature> SCreatures
        {
            get
            {
                return _sCreatures;
            }
        }

        protected Treasure STreasure
        {
            get
            {
                return _sTreasure;
            }
        }

        protected int CorrectClicks
        {
            get
            {
                return _correctClicks;
            }
        }

        protected bool IsAudioFinishedPlaying
        {
            get
            {
                return AudioManager.IsFinished;
            }
        }

        /// <summary>
        /// _outroVid is nulled so that interaction 0 of State1Initialize creates and downloads the
        /// video. The dataset must be loaded before GetLetterSet runs, because that method shuffles
        /// and reads its letter sets.
        /// </summary>
        protected override void Init()
        {
            _vidWait = null;
            _outroVid = null;

            _datasetData = new UnderwaterAdventureDataProvider(this.DynamicDataProvider).GetDatasetData(this.DataSet);
            _currLetterSet = GetLetterSet();
            _correctClicks = 0;
            _timesThrough = 0;
            CurrentBubble = 0;
        }

        /// <summary>
        /// Cases run in interaction order. Interaction 0 creates the media, 1 positions it and
        /// subscribes events, 2 and 3 play the chest prompts, 4 plays the letter prompt and 5
        /// starts the timers. OnPlayAgainButton re-enters at interaction 4, so cases 0 to 3 do not
        /// run again on later rounds.
        /// </summary>
        [State(States.Initialization)]
        public void State1Initialize()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Background
                    _background = InitializeGraphic("background");
                    _sTreasure = new Treasure(InitializeGraphic("gold"));
                    _goldchestfront = InitializeGraphic("goldchestfront");
                    _background.ZIndex = 0;
                    _sTreasure.Gold.ZIndex = 20;
                    _goldchestfront.ZIndex = 25;

                    _littleBubbles = InitializeParticleSystem("Bubbles");
                    _littleBubbles.ZIndex = 999;

                    // Sparkles
                    _sSparkles = InitializeParticleSystem("GoldPileSparkles", _sTreasure.Gold);

                    _sCreatures = new List<Creature>();
                    for (int i = 0; i < TotalCreatures; i++)
                    {
                        var creature = InitializeAnimation(_creatureNames[i]);
                        var creatureBubble = InitializeGraphic("letterbubble");
                        var creatureBubblePop = InitializeAnimation("bubble_pop", null, true);
                        var creatureBubbleText = InitializeText();
                        _sCreatures.Add(new Creature(creature, creatureBubble, creatureBubblePop, creatureBubbleText, i));
                    }

                    _bubble = InitializeAudio("Bubble", AudioType.Effect, AudioRequirement.Mandatory);
                    _ambience = InitializeAudio("Ambience", AudioType.Effect, AudioRequirement.Mandatory);

                    _correctSfx = InitializeAudio("CorrectSfx", AudioType.Effect, AudioRequirement.Mandatory);
                    _incorrectSfx = InitializeAudio("IncorrectSfx", AudioType.Effect, AudioRequirement.Mandatory);

                    // Several letter sets may share a TargetAudio, so each audio is loaded once
                    // and shared by its key.
                    foreach (var set in _datasetData.LetterSets)
                    {
                        if (!_letterAudios.ContainsKey(set.TargetAudio))
                        {
                            _letterAudios.Add(set.TargetAudio, InitializeAudio(set.TargetAudio, AudioType.Content, AudioRequirement.Mandatory, true));
                        }
                    }

                    // Init has nulled _outroVid, so this starts the download on first entry;
                    // State3PlayerWon waits on _vidWait before playing the video.
                    if (_outroVid == null)
                    {
                        _outroVid = InitializeVideo("outro_anim");
                        _vidWait = _outroVid.Download();
                    }

                    // Called after _letterAudios is filled, because the prompt sequences it builds
                    // look up the current target's audio there.
                    State1InitializeAudio();
                    break;

                case 1:
                    _littleBubbles.Location = new Point(400, 600);
                    _littleBubbles.Play();

                    _sTreasure.Initialize(InitialTreasureYOffset, 643);
                    _background.Location = new Point(0, 0);
                    _goldchestfront.Location = new Point(620, 527);
                    // The sparkles sit at half the gold graphic's width and height; the gold was
                    // passed as the second argument when the particle system was created.
                    _sSparkles.Location = new Point(
                        _sTreasure.Gold.Width / 2,
                        _sTreasure.Gold.Height / 2);
                    _sSparkles.Play();

                    for (int i = 0; i < TotalCreatures; ++i)
                    {
                        Creature creature = _sCreatures[i];

                        creature.Location = _creatureLocs[i];
                        // Loop is off so each blow plays once; the animation's Completed event
                        // then drives BlowBubbleCompleted.
                        creature.Loop = false;

                        // Handlers are attached only in this interaction. Play Again skips it, so
                        // none of them is subscribed a second time.
                        creature.CreatureAnim.Completed += BlowBubbleCompleted;

                        var creatureBubble = creature.BubbleGraphic;
                        creatureBubble.PressBegan += BubblePressBegan;
                        creatureBubble.Enable();
                        creatureBubble.MoveCompleted += BubbleMoveCompleted;

                        // Bubble popping anim
                        var creatureBubblePop = creature.BubblePopAnim;
                        creatureBubblePop.Resize(BubbleDiameter, BubbleDiameter);
                        creatureBubblePop.Loop = false;
                        creatureBubblePop.Completed += BubblePopCompleted;

                        IText creatureBubbleText = creature.BubbleText;
                        creatureBubbleText.FontSize = 48;
                    }

                    AudioManager.PlaySfx(_ambience, 1f, true, false);
                    PlayInstructionAudio();

                    break;

                case 2:
                    _goldchestfront.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_lg32, false));
                    break;

                case 3:
                    _goldchestfront.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_lg33, false));
                    break;

                case 4:
                    // A replay keeps the last round's letter set, so the start-up prompts are made
                    // to name the current target letter.
                    foreach (var clickAudios in new[] { ClickBubbleAudioSequence.Audios, ClickAudioSequence.Audios })
                        for (int i = 0; i < clickAudios.Count; i++)
                            if (_letterAudios.ContainsValue(clickAudios[i]))
                                clickAudios[i] = _letterAudios[_currLetterSet.TargetAudio];
                    // ClickBubbleAudioSequence contains the LG3_10 audios, which
                    // State1InitializeAudio loads only under this same IsFirstTimeEver condition.
                    if (IsFirstTimeEver)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(ClickBubbleAudioSequence, false));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(ClickAudioSequence, false));
                    }
                    break;

                case 5:
                    // The round timer is created without the repeat argument, while the blow timer
                    // and the prompt timer pass true. The blow timer's first interval is 300 plus
                    // RandomFactory.Next(300), and BlowBubble rerolls it after each blow.
                    _gameStartTimer = InitializeActivityTimer(TotalGamePlayTimeInMillis, TimeRanOut);
                    _gameStartTimer.Start();
                    _bubbleBlowTimer = InitializeActivityTimer(300 + RandomFactory.Next(300), BlowBubble, true);
                    _bubbleBlowTimer.Start();

                    _lastLetterAudioTimer = InitializeActivityTimer(RepeatLetterAudioTimeInMillis, LastLetterTimedOut, true);
                    _lastLetterAudioTimer.Start();
                    UserInput.Enable();
                    // From here, play is driven by the timers and by BubblePressBegan until
                    // CleanUp runs.
                    StateManager.GoToState(States.GameLoop);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Builds the two start prompts as an opening line, then the target letter's audio, then a
        /// closing line. Interaction 4 later repoints the letter slot to the current target. When
        /// IsFirstTimeEver is false, _lg310 and _lg310B are not loaded here, and only
        /// ClickAudioSequence is played.
        /// </summary>
        protected virtual void State1InitializeAudio()
        {
            _lg31 = InitializeAudio("LG3_1", AudioType.Mandatory, AudioRequirement.Mandatory);
            if (IsFirstTimeEver)
            {
                _lg310 = InitializeAudio("LG3_10", AudioType.Instruction, AudioRequirement.AudioSuperSet);
                _lg310B = InitializeAudio("LG3_10b", AudioType.Instruction, AudioRequirement.AudioSuperSet);
            }

            _lg39 = InitializeAudio("LG3_9", AudioType.Instruction, AudioRequirement.AudioSuperSet);
            _lg3_9B = InitializeAudio("LG3_9b", AudioType.Instruction, AudioRequirement.AudioSuperSet);
            _lg32 = InitializeAudio("LG3_2", AudioType.Instruction, AudioRequirement.Mandatory);
            _lg33 = InitializeAudio("LG3_3");
            ClickBubbleAudioSequence = new AudioSequence(new[] { _lg310, _letterAudios[_currLetterSet.TargetAudio], _lg310B });
            ClickAudioSequence = new AudioSequence(new[] { _lg39, _letterAudios[_currLetterSet.TargetAudio], _lg3_9B });
        }

        /// <summary>
        /// On a first-ever run, the state waits for LG3_1 before interaction 2 highlights the chest
        /// front.
        /// </summary>
        protected virtual void PlayInstructionAudio()
        {
            if (IsFirstTimeEver)
            {
                StateManager.WaitFor(AudioManager.Play(_lg31, false));
            }
        }

        /// <summary>
        /// Does no work itself; timer and press callbacks advance the game and call GoToState when
        /// it ends.
        /// </summary>
        [State(States.GameLoop)]
        public void State2GameLoop()
        {
            StateManager.RepeatInteraction();
        }

        /// <summary>
        /// Entered when the treasure is full. It waits for the outro download plus a 1000 ms delay
        /// and keeps the gold highlighted while the video plays. It then disposes and nulls the
        /// video, which makes OnPlayAgainButton download a fresh copy.
        /// </summary>
        [State(States.FinalFail)]
        public virtual void State3PlayerWon()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(_vidWait);
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 1:
                    // highlight gold
                    _sTreasure.Gold.Highlight();
                    break;

                case 2:
                    // Play outro vid
                    _outroVid.Location = new Point(0, 0);
                    _outroVid.ZIndex = 10;
                    StateManager.WaitFor(_outroVid.Play());
                    break;

                case 3:
                    // unhighlight gold
                    _sTreasure.Gold.Unhighlight();
                    // Where the outro vid gets disposed.
                    _outroVid.Dispose();
                    _outroVid = null;
                    StateManager.GoToState(States.Final);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Entered from TimeRanOut. LG3_11 and LG3_12 are loaded only in interaction 0 here, then
        /// played one after the other while the gold stays highlighted.
        /// </summary>
        [State(States.FinalTimeOut)]
        public virtual void State4_PlayerLost()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _lg311 = InitializeAudio("LG3_11");
                    _lg312 = InitializeAudio("LG3_12");
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 1:
                    _sTreasure.Gold.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_lg311, false));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_lg312, false));
                    break;

                case 3:
                    _sTreasure.Gold.Unhighlight();
                    StateManager.GoToState(States.Final);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Closing state for both outcomes. Interaction 0 loads audio for this round; interaction 1
        /// plays it, shows the nav bar, enables input and starts a 15000 ms timeout. After that,
        /// the state repeats until a nav-bar handler such as OnPlayAgainButton leaves it.
        /// </summary>
        [State(States.Final)]
        public void State5Final()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    State5InitializeAudio();
                    break;

                case 1:
                    // _timesThrough stays 0 until the first Play Again. The first ending therefore
                    // plays the LetsGo sequence and enables Play Again, and every later ending
                    // plays LG3_13.
                    if (_timesThrough == 0)
                    {
                        this.NavBar.EnableButton(NavBarButton.PlayAgain, false);
                        StateManager.WaitFor(AudioManager.PlayInstruction(LetsGoAudioSequence, false));
                    }
                    else
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_lg313, false));
                    }

                    this.NavBar.EnableButton(NavBarButton.LetsGo, false);
                    this.NavBar.LegacyShow(false);
                    UserInput.Enable();

                    TimeOutManager.Start(15000);

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Runs in interaction 0 of State5Final, before interaction 1 plays whichever of
        /// LetsGoAudioSequence or _lg313 this branch loaded. The Started and Stopped handlers
        /// highlight the nav button each line refers to for as long as that line plays.
        /// </summary>
        protected virtual void State5InitializeAudio()
        {
            if (_timesThrough == 0)
            {
                _lg37 = InitializeAudio("LG3_7", AudioType.Instruction, AudioRequirement.AudioSuperSet);
                _lg37.Started += (s, e) => this.NavBar.Highlight(NavBarButton.PlayAgain);
                _lg37.Stopped += (s, e) => this.NavBar.Unhighlight(NavBarButton.PlayAgain);

                _letsgo = InitializeAudio("letsgo", AudioType.Instruction);
                _letsgo.Started += (s, e) => this.NavBar.Highlight(NavBarButton.LetsGo);
                _letsgo.Stopped += (s, e) => this.NavBar.Unhighlight(NavBarButton.LetsGo);

                _lg3_7B = InitializeAudio("LG3_7b", AudioType.Instruction, AudioRequirement.AudioSuperSet);
                LetsGoAudioSequence = new AudioSequence(new[] { _lg37, _letsgo, _lg3_7B });
            }
            else
            {
                _lg313 = InitializeAudio("LG3_13", AudioType.Instruction, AudioRequirement.Mandatory);
                _lg313.Started += (s, e) => this.NavBar.Highlight(NavBarButton.LetsGo);
                _lg313.Stopped += (s, e) => this.NavBar.Unhighlight(NavBarButton.LetsGo);
            }
        }

        /// <summary>
        /// Shuffles the dataset's letter sets in place and returns the first, so the result may be
        /// the current set again. Before the set is replaced, the current target is saved as
        /// _prevLetter. The pool gets 6 copies of the target and 2 of each of the four distractors,
        /// 14 entries in all, so each draw yields the target 6 times in 14 when the distractors
        /// differ from it.
        /// </summary>
        private UnderwaterAdventureLetterSetData GetLetterSet()
        {
            _datasetData.LetterSets.Shuffle(RandomFactory);
            _lettersInSet = new List<string>();
            if (_currLetterSet != null)
            {
                _prevLetter = _currLetterSet.TargetLetter;
            }

            for (int i = 0; i < 6; i++)
            {
                _lettersInSet.Add(_datasetData.LetterSets[0].TargetLetter);
            }

            for (int i = 0; i < 2; i++)
            {
                _lettersInSet.Add(_datasetData.LetterSets[0].Distractor1);
                _lettersInSet.Add(_datasetData.LetterSets[0].Distractor2);
                _lettersInSet.Add(_datasetData.LetterSets[0].Distractor3);
                _lettersInSet.Add(_datasetData.LetterSets[0].Distractor4);
            }

            return _datasetData.LetterSets[0];
        }

        /// <summary>
        /// Reshuffles the pool and takes its first entry, which picks one letter at random without
        /// removing it; letters can therefore repeat from bubble to bubble.
        /// </summary>
        private string GetRandomLetter()
        {
            _lettersInSet.Shuffle(RandomFactory);
            return _lettersInSet[0];
        }

        /// <summary>
        /// Prepares a creature's bubble for a new rise. It shows the bubble at the creature's
        /// offset, hides the pop animation at the bubble's origin, sets a new ungrayed letter
        /// centered on the bubble, and starts a linear move. BubbleMoveCompleted hides the bubble
        /// when the move ends.
        /// </summary>
        private void CreateBubble(Creature creature)
        {
            var creatureBubble = creature.BubbleGraphic;
            creatureBubble.ElementVisible = true;
            creatureBubble.Location = _bubbleOffsets[creature.CreatureIndex];

            var creatureBubblePop = creature.BubblePopAnim;
            creatureBubblePop.Location = new Point(0, 0);
            creatureBubblePop.Visible = false;

            IText creatureBubbleText = creature.BubbleText;
            creatureBubbleText.Visible = true;
            // Clears any gray that a wrong press left on this text in an earlier rise.
            creatureBubbleText.Ungray();
            creatureBubbleText.SetText(GetRandomLetter());
            creatureBubbleText.CenterRegPoint(false);
            creatureBubbleText.Location = new Point(
                creatureBubble.Width / 2,
                creatureBubble.Height / 2);

            // Keeps X and targets a Y of minus (OffsetFromParentsY plus the bubble's height),
            // moving over 3500 with linear easing.
            Point newLoc = new Point(creatureBubble.X, -(creatureBubble.OffsetFromParentsY + creatureBubble.Height));
            creatureBubble.MoveTo(newLoc, 3500f, EaseType.Linear, 0);
        }

        /// <summary>
        /// Ends play. It disposes and nulls all three timers, which makes gameRunning false and
        /// stops further blows, pops every bubble still shown, and plays the correct sound once.
        /// Both callers disable input first and change state afterwards.
        /// </summary>
        private void CleanUp()
        {
            if (_gameStartTimer != null)
            {
                _gameStartTimer.Dispose();
                _gameStartTimer = null;
            }

            if (_bubbleBlowTimer != null)
            {
                _bubbleBlowTimer.Dispose();
                _bubbleBlowTimer = null;
            }

            if (_lastLetterAudioTimer != null)
            {
                _lastLetterAudioTimer.Dispose();
                _lastLetterAudioTimer = null;
            }

            foreach (var creature in _sCreatures)
            {
                var creatureBubble = creature.BubbleGraphic;

                if (creatureBubble.ElementVisible)
                {
                    IText creatureBubbleText = creature.BubbleText;
                    IAnimation creatureBubblePop = creature.BubblePopAnim;

                    creatureBubble.ElementVisible = false;
                    creatureBubbleText.Visible = false;
                    creatureBubblePop.Visible = true;
                    creatureBubblePop.Play(true, -1, -1);
                    creatureBubblePop.Resume();
                }
            }

            AudioManager.PlaySfx(_correctSfx, 0.5f, false, false);
        }

        /// <summary>
        /// Stops the blow timer before CleanUp disposes it, then ends the round in FinalTimeOut.
        /// </summary>
        private void TimeRanOut(object sender, ActivityTimerEventArgs e)
        {
            LoggingManager.Debug("Time ran out");
            _bubbleBlowTimer.Stop();

            UserInput.Disable();
            CleanUp();
            StateManager.GoToState(States.FinalTimeOut);
        }

        /// <summary>
        /// Builds a fresh sequence from the current set on every call, so the repeated prompt names
        /// the letter being sought after any letter change.
        /// </summary>
        protected virtual void LastLetterTimedOut(object sender, ActivityTimerEventArgs e)
        {
            AudioManager.Play(new AudioSequence(new[] { _lg39, _letterAudios[_currLetterSet.TargetAudio], _lg3_9B }));
        }

        /// <summary>
        /// Makes at most one pass over _creatureTurnOrder, starting at _creatureTurn. The first
        /// Waiting creature plays its blow animation, the interval is rerolled and the pass stops.
        /// For example, with _creatureTurn at 3 the creatures are tried in the order 3, 1, 0, 4, 2.
        /// If none is waiting, nothing plays, the interval stays the same, and the turn advances
        /// five steps back to 3.
        /// </summary>
        private void BlowBubble(object sender, ActivityTimerEventArgs e)
        {
            for (int i = 0; i < _sCreatures.Count; i++)
            {
                var creature = _sCreatures[_creatureTurnOrder[_creatureTurn++]];
                if (creature.Waiting)
                {
                    _bubbleBlowTimer.Interval = 300 + RandomFactory.Next(300);
                    creature.CreatureAnim.Play(true, 0, creature.CreatureAnim.TotalFrames - 2);
                    creature.CreatureAnim.Resume();
                    AudioManager.PlaySfx(_bubble, 0.5f, false, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Runs when a creature's blow animation completes. While the blow timer still plays, a
        /// bubble is sent up. After CleanUp, the bubble is instead popped at its start offset with
        /// the correct sound, so it never rises.
        /// </summary>
        private void BlowBubbleCompleted(object sender, System.EventArgs e)
        {
            var creatureAnim = sender as IAnimation;
            var creature = _sCreatures.First(c => c.CreatureAnim == creatureAnim);
            creatureAnim.Stop();
            if (gameRunning)
            {
                CreateBubble(creature);
                return;
            }

            var creatureBubble = creature.BubbleGraphic;
            creatureBubble.Location = _bubbleOffsets[creature.CreatureIndex];

            var creatureBubblePop = creature.BubblePopAnim;
            creatureBubble.ElementVisible = false;
            creatureBubblePop.Visible = true;
            creatureBubblePop.Play(true, -1, -1);
            creatureBubblePop.Resume();
            AudioManager.PlaySfx(_correctSfx, 0.5f, false, false);
        }

        /// <summary>
        /// Hides a bubble whose upward move completed before it was pressed.
        /// </summary>
        private void BubbleMoveCompleted(object sender, System.EventArgs e)
        {
            var bubble = sender as IGraphic;
            bubble.Visible = false;
        }

        /// <summary>
        /// Scores a press on a bubble. A letter counts when it equals the current target or
        /// _prevLetter, the target just replaced, so bubbles that rose showing the old letter still
        /// score until the confirming audio stops. Each correct press on the current target draws a
        /// new letter set.
        /// </summary>
        protected void BubblePressBegan(object sender, Interface.Manager.PressEventArgs e)
        {
            var bubble = sender as IGraphic;
            Creature creature = _sCreatures.First(c => c.BubbleGraphic == bubble);
            IText creatureBubbleText = creature.BubbleText;
            string text = creatureBubbleText.GetText();

            // Any press restarts the repeat timer, so LastLetterTimedOut fires only after 8
            // seconds without a press.
            _lastLetterAudioTimer.Restart();

            // Both prompts are rebuilt from the current set before the press is judged, so the
            // incorrect sequence names the letter that was being sought at the moment of the
            // press.
            InitializeBubblePressAudio();
            InitializeIncorrectPressAudio();

            if (text == _currLetterSet.TargetLetter || text == _prevLetter)
            {
                this._correctClicks++;
                var creatureBubblePop = creature.BubblePopAnim;
                bubble.ElementVisible = false;
                creatureBubbleText.Visible = false;
                creatureBubblePop.Visible = true;
                creatureBubblePop.Play(true, -1, -1);
                creatureBubblePop.Resume();

                // Iterate through all creature bubbles and ungray out
                foreach (var sCreature in _sCreatures)
                {
                    sCreature.BubbleText.Ungray();
                }

                _sTreasure.Correct();
                // A full treasure ends the round at once: CleanUp pops the remaining bubbles, and
                // FinalFail plays the outro.
                if (_sTreasure.IsFull())
                {
                    UserInput.Disable();
                    CleanUp();
                    StateManager.GoToState(States.FinalFail);
                }
                else
                {
                    AudioManager.PlaySfx(_correctSfx, 0.5f, false, false);
                    var letterSequence = new AudioSequence();
                    // Every correct sequence sets _prevLetter to empty when it stops, which ends
                    // scoring on the replaced letter.
                    letterSequence.Stopped += correctSeq_Stopped;

                    // An empty _prevLetter means no letter change is still pending.
                    if (string.IsNullOrEmpty(_prevLetter))
                    {
                        if (text == _currLetterSet.TargetLetter)
                        {
                            _currLetterSet = GetLetterSet();
                            InitializeBubblePressAudio();

                            // The first correct press makes _correctClicks 1 and queues the full
                            // LG3_9 prompt for the new letter; from the second press on, only the
                            // new letter's audio plays. Either way the full prompt is stored as
                            // the last instruction.
                            if (_correctClicks > 1)
                            {
                                letterSequence.Audios.Add(_letterAudios[_currLetterSet.TargetAudio]);
                            }
                            else
                            {
                                letterSequence.Audios.AddRange(_lg3_9);
                            }

                            AudioManager.Play(letterSequence, false);
                            AudioManager.SetLastInstruction(new AudioSequence(_lg3_9));
                        }
                        else
                        {
                            AudioManager.Play(letterSequence, false);
                        }
                    }
                    else if (text == _currLetterSet.TargetLetter)
                    {
                        _currLetterSet = GetLetterSet();
                        var lg3_9 = new[] { _lg39, _letterAudios[_currLetterSet.TargetAudio], _lg3_9B };
                        if (_correctClicks > 1)
                        {
                            letterSequence.Audios.Add(_letterAudios[_currLetterSet.TargetAudio]);
                        }
                        else
                        {
                            letterSequence.Audios.AddRange(lg3_9);
                        }

                        AudioManager.Play(letterSequence, false);
                        AudioManager.SetLastInstruction(new AudioSequence(lg3_9));
                    }
                }
            }
            else
            {
                // The wrong bubble keeps rising, grayed, until it leaves or a later correct press
                // ungrays every bubble.
                creatureBubbleText.Gray();
                _sTreasure.Incorrect();

                AudioManager.Play(IncorrectAudioSequence, false);
            }
        }

        /// <summary>
        /// Rebuilds _lg3_9 from the current set. It is called on each press and again after a set
        /// change, so the stored prompt names the new letter.
        /// </summary>
        protected virtual void InitializeBubblePressAudio()
        {
            _lg3_9 = new[] { _lg39, _letterAudios[_currLetterSet.TargetAudio], _lg3_9B };
        }

        /// <summary>
        /// Incorrect sound first, then the full prompt for the current target.
        /// </summary>
        protected virtual void InitializeIncorrectPressAudio()
        {
            IncorrectAudioSequence = new AudioSequence(new[] { _incorrectSfx, _lg39, _letterAudios[_currLetterSet.TargetAudio], _lg3_9B });
        }

        /// <summary>
        /// Empty behaves like the initial null, because the press handler checks _prevLetter with
        /// string.IsNullOrEmpty.
        /// </summary>
        private void correctSeq_Stopped(object sender, AudioSequenceEventArgs e)
        {
            _prevLetter = "";
        }

        /// <summary>
        /// Hides the pop, stops the bubble's movement and stops the animation. The bubble was
        /// hidden when the pop began, so the creature counts as Waiting again once its own
        /// animation is not playing.
        /// </summary>
        private void BubblePopCompleted(object sender, System.EventArgs e)
        {
            var bubblePop = sender as IAnimation;
            var creature = _sCreatures.First(c => c.BubblePopAnim == bubblePop);
            var bubble = creature.BubbleGraphic;
            bubblePop.Visible = false;
            bubble.StopMovement();
            bubblePop.Stop();
        }

        /// <summary>
        /// Starts a new round from the closing state. The treasure is reset, and the outro is
        /// reloaded if State3PlayerWon disposed it. The letter set, _correctClicks, and the objects
        /// and subscriptions made in interactions 0 and 1 carry over into the new round.
        /// </summary>
        public override void OnPlayAgainButton()
        {
            base.OnPlayAgainButton();

            UserInput.Disable();
            TimeOutManager.Stop();
            this.NavBar.DisableButton(NavBarButton.PlayAgain, true);
            this.NavBar.DisableButton(NavBarButton.LetsGo, true);
            this.NavBar.LegacyHide(false);
            this.AudioManager.InterruptAudioSequence();
            _sTreasure.Reset();
            _timesThrough++;
            if (_outroVid == null)
            {
                _outroVid = InitializeVideo("outro_anim");
                _vidWait = _outroVid.Download();
            }

            StateManager.GoToState(States.Initialization);
            StateManager.GoToInteraction(4); // skips the initial whole group highlighting
        }

        /// <summary>
        /// Bundles one creature's blow animation with its bubble, pop animation and letter text.
        /// The constructor parents the bubble to the creature, and the pop and text to the bubble,
        /// so locations set on them are relative to their parent.
        /// </summary>
        public class Creature
        {
            public IAnimation CreatureAnim;
            public string CreatureName;
            public IGraphic BubbleGraphic;
            public IAnimation BubblePopAnim;
            public IText BubbleText;
            public int CreatureIndex;

            /// <summary>
            /// True only when no bubble is shown, no pop is playing and the creature is not
            /// blowing. BlowBubble chooses only waiting creatures, so a creature is not asked to
            /// blow while its bubble or pop is still showing.
            /// </summary>
            public bool Waiting { get { return !BubbleGraphic.ElementVisible && !BubblePopAnim.IsPlaying && !CreatureAnim.IsPlaying; } }

            public Point Location
            {
                get { return CreatureAnim.Location; }
                set { CreatureAnim.Location = value; }
            }

            public bool Loop
            {
                get
                {
                    return CreatureAnim.Loop;
                }

                set
                {
                    CreatureAnim.Loop = value;
                }
            }

            public Creature(IAnimation creature, IGraphic bubble, IAnimation bubblePop, IText bubbleText, int index)
            {
                CreatureAnim = creature;
                CreatureName = CreatureAnim.MediaName;
                BubbleGraphic = bubble;
                BubblePopAnim = bubblePop;
                BubbleText = bubbleText;
                BubbleGraphic.ChangeParentTo(CreatureAnim, false);
                BubblePopAnim.ChangeParentTo(BubbleGraphic, false);
                BubbleText.ChangeParentTo(BubbleGraphic, false);
                BubbleGraphic.Visible = false;
                CreatureIndex = index;
                // Bubbles at 40 + index draw above every creature at 30 + index, and creatures
                // draw above the chest front at 25.
                BubbleGraphic.ZIndex = 40 + index;
                CreatureAnim.ZIndex = 30 + index;
            }
        }
    }
}
