/*
 * Runs a contraction-building activity as a six-state machine. For each dataset item it shows two
 * base words as draggable letters and a row of tone pads, one per character of the target
 * contraction, and the learner drags letters onto the pads, plus the apostrophe from the third
 * item on. Each state method runs once per StateManager.Interaction step and either waits on audio
 * or a delay with WaitFor or jumps with GoToState: Intro loads assets and the first item, Play
 * wires input, Check plays one tone per pad in order, Correct and Incorrect score the item and
 * move on, and Fin submits per-skill scores. The drag listeners and the states share
 * _currentOrder, _targetOrder, _numFilled and the pad and letter arrays. DropSpot and Letter are
 * structs, so changes to them are written back through an array index, which each letter keeps in
 * Vars["Index"].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Manager;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;

namespace Imagine.Activities.ContractionCreation
{
	[ProductFeature(Product.Bolt)]
	[ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.ProductionCore)]
	public class ContractionCreation : Activity
	{
		/// <summary>
		/// State numbers used by StateAttribute and GoToState; each tags one of the state methods
		/// below.
		/// </summary>
		protected const int IntroState = 1;
		protected const int PlayState = 2;
		protected const int CheckState = 3;
		protected const int CorrectState = 4;
		protected const int IncorrectState = 5;
		protected const int FinState = 6;
	    
		/// <summary>
		/// One target slot in the row. TonePad is the drop target; the red and green pads and
		/// lights are its child graphics, shown as check feedback; TheTone is the sound chosen from
		/// the height of the pad's tone bar. Index is the slot's position in _dropSpots and
		/// _currentOrder. Occupied blocks further drops. Stay marks a slot already proven correct,
		/// or the pre-placed apostrophe, so it is kept across a retry. HaveApostrophe records that
		/// the dragged apostrophe sits there.
		/// </summary>
		public struct DropSpot
		{
            public IGraphic TonePad { get; set; }
            public IGraphic GreenPad { get; set; }
            public IGraphic RedPad { get; set; }
            public IGraphic GreenLight { get; set; }
            public IGraphic RedLight { get; set; }
            public IAudio TheTone { get; set; }
            public int Index { get; set; }
            public bool Occupied { get; set; }
            public bool Stay { get; set; }
            public bool HaveApostrophe { get; set; }
		}

        /// <summary>
        /// One draggable character of a base word. Origin is its home position, set by
        /// PlaceLetters. SpotIndex is the pad it sits on, or -1. CorrectIndex is the pad it belongs
        /// on; it is filled only for the second base word, where 0 means the letter is not part of
        /// the contraction. IsRight is set once a check confirms its pad, and after that the letter
        /// gets no drag handlers.
        /// </summary>
        public struct Letter
        {
            public IText TheLetter { get; set; }
            public Point Origin { get; set; }
            public int SpotIndex { get; set; }
            public int CorrectIndex { get; set; }
            public bool Placed { get; set; }
            public bool IsRight { get; set; }
        }

        private readonly ContractionCreationDataProvider _dynamicDataProvider;
        private readonly IProgressDotsFactory _progressDotsFactory;
        private IProgressDots _progressBar;
        /// <summary>
        /// Dataset items in play order; _timesThru indexes the current one.
        /// </summary>
        private readonly List<ContractPack> _leData;

        private IGraphic _background;
        private IGraphic _contractBox;
        private IGraphic _basewordBoxMed;
        private IGraphic _apostropheBox;
        private IGraphic _apostrophe;
        private IGraphic _checkBox;
        private IGraphic _splashScreen;

        /// <summary>
        /// Instruct1 to Instruct12 sit at indices 0 to 11. _slowAudios holds one slow reading per
        /// dataset item and is indexed by _timesThru.
        /// </summary>
        private IAudio[] _instructAudios;
        private IAudio _basewordAudio;
        private IAudio _contractWordAudio;
        private IAudio _contractionAudio;
        private IAudio _wrongTone;
        private IAudio[] _slowAudios;
        private IAudio[] _rewardAudios;
        private IAudio _letsGoAudio;

        /// <summary>
        /// Index of the current item. It is incremented when an item finishes, so it also equals
        /// the number of items done.
        /// </summary>
        private int _timesThru;
        /// <summary>
        /// Failed checks on the current item: 0 at first, 1 once a retry has been set up, and 2
        /// once the answer has been shown.
        /// </summary>
        private int _timesIncorrect;
        /// <summary>
        /// _numFilled counts the pads holding a letter or the apostrophe. It is compared with
        /// _targetFilled, the pad count, to enable the check box. _spacesCorrect is the next pad to
        /// verify during Check.
        /// </summary>
        private int _numFilled;
        private int _targetFilled;
        private int _spacesCorrect;

        /// <summary>
        /// _currentSkillQuest counts the finished items in the current skill run, and
        /// _targetSkillQuest is that run's length from _skillDict. When the two match, _choices (1
        /// for a first-try success, 0 otherwise) becomes one _answerDict entry for the skill.
        /// </summary>
        private int _targetSkillQuest;
        private int _currentSkillQuest;
        private List<int> _choices = new List<int>();
        private Dictionary<string, int> _skillDict = new Dictionary<string, int>();
        private Dictionary<string, ActivityPercentageData> _answerDict = new Dictionary<string, ActivityPercentageData>();

        /// <summary>
        /// _targetOrder holds the expected string for each pad, with "*" for the apostrophe.
        /// _currentOrder holds what is currently placed on each pad. Check compares the two index
        /// by index.
        /// </summary>
        private string[] _targetOrder;
        private string[] _currentOrder;
        private DropSpot[] _dropSpots;
        private Letter[] _basewordLetters;
        private Letter[] _contractWordLetters;

        /// <summary>
        /// Both are struct copies, so a write to them never reaches the arrays. Code that must
        /// change a letter or a pad goes through _basewordLetters, _contractWordLetters or
        /// _dropSpots by index.
        /// </summary>
        private Letter _selectedLetter;
        private DropSpot _lastTouchedSpot;

        private bool _apostropheCorrect;
        /// <summary>
        /// Tells which word the letter under the finger came from, so the drop listener updates the
        /// right array.
        /// </summary>
        private bool _selectedBase;
        private bool _selectedCont;

        /// <summary>
        /// Allowed Y positions for a pad's tone bar. SetUpTones maps each exact value to a tone
        /// file, so this list and that switch must stay in step.
        /// </summary>
        private readonly List<double> _toneList = new List<double>() { 30, 40, 48, 55, 63, 72, 80, 88 };

		/// <summary>
		/// Loads the whole dataset up front, so later states can index _leData by _timesThru.
		/// </summary>
		public ContractionCreation(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory)
			: base(dependencies)
		{
            _progressDotsFactory = progressDotsFactory;
            _dynamicDataProvider = new ContractionCreationDataProvider(DynamicDataProvider);
            _leData = _dynamicDataProvider.GetDatasetData(DataSet);
		}

        /// <summary>
        /// Read-only views of internal state, for derived classes.
        /// </summary>
        protected DropSpot[] test_dropSpots { get { return _dropSpots; } }
        protected Letter[] test_basewordLetters { get { return _basewordLetters; } }
        protected Letter[] test_contractWordLetters { get { return _contractWordLetters; } }
        protected int test_timesThru { get { return _timesThru; } }
        protected int test_timesIncorrect { get { return _timesIncorrect; } }
        protected IGraphic test_checkBox { get { return _checkBox; } }
        protected bool test_apostropheCorrect { get { return _apostropheCorrect; } }
        protected IGraphic test_apostrophe { get { return _apostrophe; } }
        protected string[] test_targetOrder { get { return _targetOrder; } }
        protected string[] test_currentOrder { get { return _currentOrder; } }

        #region States
        
        /// <summary>
        /// Introduces the activity and builds the first item over eleven interaction steps. Most
        /// steps wait on audio, a delay or the progress-bar download before the next one runs.
        /// </summary>
        [StateAttribute(IntroState)]
		public void Intro_State1()
		{
		    switch (StateManager.Interaction)
		    {
                case 0 :

                    DetermineSkills();  //Add amount of contractions for each skill to a Dictionary

                    // These arrays are sized to the first contraction. _targetOrder is replaced by
                    // the data array itself in interaction 3.
                    _currentOrder = new string[_leData[0].Contraction.Count];
                    _targetOrder = new string[_leData[0].Contraction.Count];
                    _targetFilled = _leData[0].Contraction.Count;

                    _background = InitializeGraphic("background");
                    _contractBox = InitializeGraphic("box_medium");
                    _splashScreen = InitializeGraphic("Splash_screen");
                    _basewordBoxMed = InitializeGraphic("box_medium");
                    _apostropheBox = InitializeGraphic("box_apostrophe");
                    _checkBox = InitializeGraphic("Check_norm");
                    _basewordAudio = InitializeAudio("Baseword1", AudioType.VoiceOver);
                    _contractWordAudio = InitializeAudio("Contract_" + _leData[0].Baseword2, AudioType.VoiceOver);
                    _contractionAudio = InitializeAudio("Contraction1", AudioType.VoiceOver); 
                    _rewardAudios = SetUpRewards();
                    // One progress dot per dataset item.
                    _progressBar = _progressDotsFactory.Create(_leData.Count, 3);
                    _instructAudios = SetUpInstructs();
                    _slowAudios = SetUpSlows();
                    _wrongTone = InitializeAudio("Wrong_Tone", AudioType.Sfx);

                    StateManager.WaitFor(_progressBar.Download());
                    break;

                case 1 :

                    // Length of the first item's skill run. This relies on DetermineSkills having
                    // filled _skillDict in interaction 0.
                    _targetSkillQuest = _skillDict[_leData[_timesThru].Skill]; 

                    _splashScreen.Location = Point.Origin; 
                    StateManager.WaitFor(AudioManager.Play(_instructAudios[0]));
                    break;

                case 2 :

                    StateManager.WaitFor(Delay(1000));  
                    break;

                case 3 :
                    _background.Location = Point.Origin;  
                    _splashScreen.Dispose();   
                    _progressBar.Initialize();  
                    _checkBox.HighlightSprite = InitializeGraphic("Check_hi", _checkBox); 
                    // The apostrophe's pad is pre-marked as filled for the first item, so
                    // _numFilled starts at 1 and the learner only places letters. Array.IndexOf
                    // returns -1 when the contraction has no "*", so this indexing needs every
                    // contraction to contain one.
                    _targetOrder = _leData[0].Contraction.ToArray();
                    _currentOrder[Array.IndexOf(_targetOrder, "*")] = "*";
                    _numFilled = 1;
                    // One pad per character of the contraction, the apostrophe included. Letters
                    // are built after _targetOrder is set because SetUpLetters reads it to compute
                    // CorrectIndex.
                    _dropSpots = SetUpDrops(_targetOrder.Length);
                    _basewordLetters = SetUpLetters(_leData[0].Baseword1);
                    _contractWordLetters = SetUpLetters(_leData[0].Baseword2);
                    _apostrophe = InitializeGraphic("Apostrophe");
                    var apostropheHigh = InitializeGraphic("Apostrophe_hi", _apostrophe);
                    _apostrophe.HighlightSprite = apostropheHigh;

                    break;
                case 4 : 

                    // Centres the apostrophe's registration point, so placing it by a pad's centre
                    // X lines it up over that pad.
                    _apostrophe.RegPoint = new Point(_apostrophe.Width / 2, _apostrophe.Height / 2); ;
                    PlaceDrops(_dropSpots.Length); 

                    // The two boxes are placed before the letters, because PlaceLetters computes
                    // letter positions from each box's location and width.
                    _contractBox.Location = new Point(400, 25);
                
                    _basewordBoxMed.Location = new Point(105, 25);
                
                    StateManager.WaitFor(AudioManager.Play(_instructAudios[1]));

                    break;

                case 5 :

                    PlaceLetters(_basewordLetters, false);
                    PlaceLetters(_contractWordLetters, true);

                    // Highlights each word's letters while its audio plays. Reset creates new
                    // audio objects for later items, so Correct_State4 attaches these handlers
                    // again.
                    _basewordAudio.Started += (sender, args) =>
                    {
                        foreach (Letter letter in _basewordLetters)
                        {
                            letter.TheLetter.Highlight();
                        }
                    };
                    _basewordAudio.Stopped += (sender, args) =>
                    {
                        foreach (Letter letter in _basewordLetters)
                        {
                            letter.TheLetter.Unhighlight();
                        }
                    };

                    _contractWordAudio.Started += (sender, args) =>
                    {
                        foreach (Letter letter in _contractWordLetters)
                        {
                            letter.TheLetter.Highlight();
                        }
                    };
                    _contractWordAudio.Stopped += (sender, args) =>
                    {
                        foreach (Letter letter in _contractWordLetters)
                        {
                            letter.TheLetter.Unhighlight();
                        }
                    };

                    // Plays Instruct3 to Instruct5 and then the first base word; the second base
                    // word follows after a one-second pause.
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[2], _instructAudios[3],
                        _instructAudios[4], _basewordAudio)));
                    break;

                case 6 : 

                    StateManager.WaitFor(Delay(1000));  
                    break;

                case 7 :

                    StateManager.WaitFor(AudioManager.Play(_contractWordAudio));  
                    break;

                case 8 : 
                    StateManager.WaitFor(Delay(1000));  
                    break;

                case 9 :

                    _progressBar.Location = new Point(300, 580);
                    // Stores Instruct6 plus this item's slow reading as the instruction to replay.
                    // TimedOut plays it back through GetLastInstruction once all items are done.
                    AudioManager.SetLastInstruction(new AudioSequence(_instructAudios[5], _slowAudios[_timesThru]));
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[5], _contractionAudio))); 

                    break;  

                case 10 : 

                    StateManager.GoToState(PlayState);

		            break;

                default : StateManager.RepeatInteraction(); break;
		    }
		}

        /// <summary>
        /// Arms the board for placing: it clears old handlers, re-enables pads and letters, and
        /// wires drag and check-box input.
        /// </summary>
        [StateAttribute(PlayState)]
        public void Play_State2()
        {
	        switch (StateManager.Interaction)
	        {
                case 0 :
                    // On a later item or a retry, drag handlers are removed first, so the += in
                    // interaction 2 does not stack a second copy on letters that carry over from
                    // the failed check.
                    if (_timesThru > 0 || _timesIncorrect > 0)
                    {
                        foreach (Letter letter in _basewordLetters)
                        {
                            letter.TheLetter.PressBegan -= Letter_PressBegan;
                            letter.TheLetter.PressMoved -= Letter_PressMoved;
                            letter.TheLetter.PressEnded -= Letter_PressEnded;
                        }

                        foreach (Letter letter in _contractWordLetters)
                        {
                            letter.TheLetter.PressBegan -= Letter_PressBegan;
                            letter.TheLetter.PressMoved -= Letter_PressMoved;
                            letter.TheLetter.PressEnded -= Letter_PressEnded;
                        }
                    }
                    // ResetWrongs zeroed _numFilled, so the pads kept from the last check (Stay,
                    // including a pre-placed apostrophe) are counted back in. Example: with four
                    // pads and two kept, _numFilled becomes 2 and two pads remain to fill.
                    if (_timesIncorrect > 0)
                    {
                        for (int i = 0; i < _dropSpots.Length; i++)
                        {
                            if (_dropSpots[i].Stay)
                            {
                                _numFilled++;
                            }
                        }
                    }
                    // From the third item on, the apostrophe is draggable; its handlers are
                    // removed here and added again in interaction 2.
                    if (_timesThru >= 2)
                    {
                        _apostrophe.PressBegan -= ApostropheOnPressBegan;
                        _apostrophe.PressMoved -= ApostropheOnPressMoved;
                        _apostrophe.PressEnded -= ApostropheOnPressEnded;
                    }

                    // Only pads not yet proven correct accept drops.
                    foreach (DropSpot dropSpot in _dropSpots)
                    {
                        if (!dropSpot.Stay)
                        {
                            dropSpot.TonePad.Enable();
                        }
                    }

                    // Centres the check box horizontally on x 400.
                    _checkBox.Location = new Point(400 - _checkBox.Width/2, 515);

                    break;

                case 1 :

                   foreach (Letter letter in _contractWordLetters)
                    {
                        letter.TheLetter.Enable();
                    }

                    foreach (Letter letter in _basewordLetters)
                    {
                        letter.TheLetter.Enable();
                    }

                    // Items 0 and 1 have the apostrophe pre-placed. From item 2 it stays enabled
                    // until a check confirms it.
                    if (_timesThru >= 2 && !_apostropheCorrect)
                    {
                        _apostrophe.Enable();
                    }

                    // The check box flashes while Instruct7 plays and stays highlighted
                    // afterwards. The drop listeners start Instruct7 once every pad is filled.
                    _instructAudios[6].Started += (sender, args) => _checkBox.StartFlashing();
                    _instructAudios[6].Stopped += (sender, args) =>
                    {
                        _checkBox.StopFlashing();
                        _checkBox.Highlight();
                    };

                    break;

                case 2:

                    // Letters already confirmed right get no drag handlers, so they stay on their
                    // pads.
                    foreach (Letter letter in _basewordLetters)
                    {
                        if (!letter.IsRight)
                        {
                            letter.TheLetter.PressBegan += Letter_PressBegan; 
                            letter.TheLetter.PressMoved += Letter_PressMoved;
                            letter.TheLetter.PressEnded += Letter_PressEnded;
                        }
                    }

                    foreach (Letter letter in _contractWordLetters)
                    {
                        if (!letter.IsRight)
                        {
                            letter.TheLetter.PressBegan += Letter_PressBegan; 
                            letter.TheLetter.PressMoved += Letter_PressMoved;
                            letter.TheLetter.PressEnded += Letter_PressEnded;
                        }
                    }

                    if (_timesThru >= 2 && !_apostropheCorrect && _apostrophe.IsEnabled)
                    {
                        _apostrophe.PressBegan += ApostropheOnPressBegan;
                        _apostrophe.PressMoved += ApostropheOnPressMoved;
                        _apostrophe.PressEnded += ApostropheOnPressEnded;
                    }

                    // Pressing the check box starts the pad-by-pad check.
                    _checkBox.Pressed += (sender, args) => StateManager.GoToState(CheckState);

                    EnableUserInput(15000);
	                break;

                default : StateManager.RepeatInteraction(); break;
	        }

	    }

        /// <summary>
        /// Checks the pads left to right, playing one tone per pad, and stops at the first
        /// mismatch.
        /// </summary>
        [StateAttribute(CheckState)]
        public void Check_State3()
        {
            switch (StateManager.Interaction)
	        {
                // Blocks input so nothing moves while the answers are checked.
                case 0 :

                    _checkBox.Unhighlight();
                    _checkBox.Disable();
                    DisableUserInput();
	                break;

                // Interaction 1 does nothing before the check loop starts.
                case 1 :

                    break;

                case 2 :

                    // CheckAnswers increments _spacesCorrect on a match before the tone starts, so
                    // this handler uses _spacesCorrect - 1 to light the pad just checked. Example:
                    // a correct pad 2 sets _spacesCorrect to 3, and the handler lights pad 2.
                    _dropSpots[_spacesCorrect].TheTone.Started += (sender, args) =>
                    {
                        _dropSpots[_spacesCorrect-1].GreenPad.Visible = true;
                        _dropSpots[_spacesCorrect-1].GreenLight.Visible = true;
                    };

                    // On a mismatch _spacesCorrect is not advanced, so it still names the failed
                    // pad. When the wrong tone ends, the state switches to Incorrect and the loop
                    // stops.
                    _wrongTone.Started += (sender, args) =>
                    {
                        _dropSpots[_spacesCorrect].RedPad.Visible = true;
                        _dropSpots[_spacesCorrect].RedLight.Visible = true;
                    };

                    _wrongTone.Stopped += (sender, args) =>
                    {
                        StateManager.GoToState(IncorrectState);
                    };

                    StateManager.WaitFor(AudioManager.Play(CheckAnswers(_spacesCorrect)));
                    break;

                case 3 :

                    // If every pad has matched, the item goes to Correct; otherwise control
                    // returns to interaction 2 to check the next pad.
                    if (_spacesCorrect >= _targetFilled)
                    {
                        StateManager.GoToState(CorrectState);
                    }
                    else
                    {
                        StateManager.GoToState(CheckState, 2);
                    }

                    break;

                default : StateManager.RepeatInteraction(); break;
	        }

        }    

        /// <summary>
        /// Scores a finished item, then either resets the board for the next item or goes to Fin.
        /// Incorrect_State5 enters at interaction 2 after showing the answer, which skips the
        /// scoring in interaction 0.
        /// </summary>
        [StateAttribute(CorrectState)]
        public void Correct_State4()
        {
            switch (StateManager.Interaction)
	        {
                case 0 :

                    // Only a first-try success adds a 1 to _choices and counts toward the skill. A
                    // success after one retry already had its 0 recorded by ResetWrongs, so it
                    // earns only a red booster and a partial dot.
                    if (_timesIncorrect == 0)
                    {
                        _currentSkillQuest++;
                        _choices.Add(1);
                        RewardManager.AddBoosterBit(BoosterBitColor.Blue);
                        _progressBar.SetStatus(ProgressDotStatus.Correct, _timesThru);
                    }
                    else
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Red);
                        _progressBar.SetStatus(ProgressDotStatus.PartiallyCorrect, _timesThru);
                    }
                    // Incremented before the reward audio. _contractionAudio still belongs to the
                    // finished item, because Reset only runs in interaction 2.
                    _timesThru++;

                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_rewardAudios[Random(0, 4)], _instructAudios[8], _contractionAudio)));
                    break;

                case 1 :

                    StateManager.WaitFor(Delay(1000));
                    break;

                case 2 :

                    // When the last item of a skill run is done, that skill's score is stored
                    // under the finished item's skill (_timesThru - 1), and the next run's length
                    // is loaded. Example: with skills A, A, B the target for A is 2; after the
                    // second A item the A entry is added and the target becomes 1.
                    if (_currentSkillQuest == _targetSkillQuest)
                    {
                        // _answerDict.Add throws on a key that is already present, so each skill's
                        // items must form one contiguous run.
                        _answerDict.Add(_leData[_timesThru - 1].Skill, new ActivityPercentageData
                            {
                                NumCorrect = DetermineCorrect(_choices),
                                NumPossible = (short)_targetSkillQuest,
                                Responses = SetResponses(_choices)
                            });

                        _currentSkillQuest = 0;

                        if (_timesThru < _leData.Count)
                        {
                            _targetSkillQuest = _skillDict[_leData[_timesThru].Skill];

                            _choices = new List<int>();
                        }
                    }

                    if (_timesThru < _leData.Count)
                    {
                        Reset();
                    }
                    else
                    {
                        StateManager.GoToState(FinState);
                    }

                    break;

                case 3 :

	                // Runs after Reset has built new pads and letters for the new item.
	                PlaceDrops(_dropSpots.Length);

	                PlaceLetters(_basewordLetters, false);
	                PlaceLetters(_contractWordLetters, true);
                    // From item 2 on, the apostrophe starts at its home point rather than on a
                    // pad.
                    if (_timesThru >= 2)
                    {
                        _apostrophe.Location = new Point(400, 70);
                    }

	                // Reset created new audio objects, so the highlight handlers are attached to
	                // them again.
	                _basewordAudio.Started += (sender, args) =>
	                {
	                    foreach (Letter letter in _basewordLetters)
	                    {
	                        letter.TheLetter.Highlight();
	                    }
	                };
	                _basewordAudio.Stopped += (sender, args) =>
	                {
	                    foreach (Letter letter in _basewordLetters)
	                    {
	                        letter.TheLetter.Unhighlight();
	                    }
	                };

	                _contractWordAudio.Started += (sender, args) =>
	                {
	                    foreach (Letter letter in _contractWordLetters)
	                    {
	                        letter.TheLetter.Highlight();
	                    }
	                };
	                _contractWordAudio.Stopped += (sender, args) =>
	                {
	                    foreach (Letter letter in _contractWordLetters)
	                    {
	                        letter.TheLetter.Unhighlight();
	                    }
	                };

	                // Plays Instruct5 and then the new first base word; the second base word plays
	                // two steps later.
	                StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[4], _basewordAudio)));
	                break;;

                case 4 :
	                StateManager.WaitFor(Delay(1000));
	                break;

                case 5 :

	                StateManager.WaitFor(AudioManager.Play(_contractWordAudio));  
	                break;

                case 6 : 
	                StateManager.WaitFor(Delay(1000));  
	                break;

                case 7 :

                    AudioManager.SetLastInstruction(new AudioSequence(_instructAudios[5], _slowAudios[_timesThru]));
	                StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[5], _contractionAudio)));  
	                break;  

                case 8 : 

	                StateManager.GoToState(PlayState);

	                break;
	            default : StateManager.RepeatInteraction(); break;
	        }
        }    

		/// <summary>
		/// Handles a failed check. The first failure clears the wrong placements for a retry; the
		/// second shows the full answer and finishes the item through Correct_State4.
		/// </summary>
		[StateAttribute(IncorrectState)]
		public void Incorrect_State5()
		{
		    switch (StateManager.Interaction)
		    {
                case 0 :

                    // _timesIncorrect is 0 on the first failure. Both branches increment it, so
                    // the later steps test for 1 (retry) or 2 (answer shown).
                    if (_timesIncorrect < 1)
                    {
                        ResetWrongs();
                    }
                    else
                    {
                        ShowCorrect();
                    }

                    break;

                case 1 :

                    if (_timesIncorrect == 1)
                    {
                        // ResetWrongs has already counted this item with a 0. If that completed
                        // the skill run, the score is recorded now, keyed by the current item,
                        // since _timesThru has not moved yet.
                        if (_currentSkillQuest == _targetSkillQuest)
                        {
                            _answerDict.Add(_leData[_timesThru].Skill,
                                new ActivityPercentageData
                                    {
                                        NumCorrect = DetermineCorrect(_choices),
                                        NumPossible = (short) _targetSkillQuest,
                                        Responses = SetResponses(_choices)
                                    });

                            _currentSkillQuest = 0;

                            // The next run's length is loaded only when a next item exists; on the
                            // last item, index _timesThru + 1 would be past the end of _leData.
                            if (_timesThru < _leData.Count && _timesThru != _leData.Count - 1)
                            {
                                _targetSkillQuest = _skillDict[_leData[_timesThru + 1].Skill];

                                _choices = new List<int>();
                            }

                        }
                        
                        // Plays Instruct10 and this item's slow reading before the retry.
                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[9], _slowAudios[_timesThru]))); 
                    }
                    else
                    {
                        // On the second failure, the letters that belong in the contraction
                        // (CorrectIndex not 0), every base-word letter and the apostrophe are
                        // highlighted when the contraction starts playing.
                        _contractionAudio.Started += (sender, args) =>
                        {
                            foreach (Letter letter in _contractWordLetters)
                            {
                                if (letter.CorrectIndex != 0)
                                {
                                    letter.TheLetter.Highlight();
                                }
                            }
                            foreach (Letter letter in _basewordLetters)
                            {
                                letter.TheLetter.Highlight();
                            }
                            _apostrophe.Highlight();
                        };

                        StateManager.WaitFor(AudioManager.Play(new AudioSequence(_instructAudios[10], _contractionAudio)));
                    }

                    break;

                case 2 :

                    if (_timesIncorrect == 1)
                    {
                        // Only the retry path pauses here; the answer path pauses in interaction 3
                        // instead.
                        StateManager.WaitFor(Delay(2000));
                    }

                    break;
                 
                case 3 :

                    if (_timesIncorrect == 1)
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(_instructAudios[5], _slowAudios[_timesThru])));
                    }
                    else
                    {
                        StateManager.WaitFor(Delay(2000));
                    }

                    break;

		        case 4 :
                   
                    if (_timesIncorrect == 1)
                    {
                        StateManager.GoToState(PlayState);
                    }
                    else
                    {
                        // Enters Correct at interaction 2. That skips the booster and progress
                        // updates, which ShowCorrect has already made.
                        StateManager.GoToState(CorrectState, 2);
                    }

                    break;

                default : StateManager.RepeatInteraction(); break;
		    }

		}

        /// <summary>
        /// Ends the activity: it locks input, submits the per-skill scores and prompts the LetsGo
        /// button.
        /// </summary>
        [StateAttribute(FinState)]
        public void Fin_State6()
        {
	        switch (StateManager.Interaction)
	        {
                case 0:

	                _letsGoAudio = InitializeAudio("Lets_go", AudioType.VoiceOver);
                    //Disable input feedback
                    foreach (Letter letter in _basewordLetters)
                    {
                        letter.TheLetter.Disable();
                    }

                    foreach (Letter letter in _contractWordLetters)
                    {
                        letter.TheLetter.Disable();
                    }
                    _progressBar.Hide();
                    _apostrophe.Disable();                                       //Disable input feedback
                    _checkBox.Unhighlight();
                    _checkBox.Disable();
	                break;

                case 1 :

	                NavBar.EnableButton(NavBarButton.LetsGo, false);

	                break;

                case 2:

                    // Submits one entry for each skill run that was completed.
                    SetPercentageScoresData(_answerDict);

                    // The LetsGo button flashes only while the closing audio plays.
                    _letsGoAudio.Started += (sender, args) =>
                    {
                        NavBar.StartFlashing(NavBarButton.LetsGo);
                    };
                    _letsGoAudio.Stopped += (sender, args) =>
                    {
                        NavBar.StopFlashing(NavBarButton.LetsGo);
                    };
                    
	                break;

                case 3:

	                _progressBar.Dispose();
	                NavBar.LegacyShow(false, false);		           
		            StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
		            EnableUserInput(15000);
		            break;

                default : StateManager.RepeatInteraction(); break;
	        }
        }
        #endregion

        //Reset items for the next contraction
        private void Reset()
        {
            // Rebuilds the board for item _timesThru, which the caller has already advanced. It
            // sizes the arrays to the new contraction, clears the per-item counters, disposes the
            // old pads and letters, creates new ones, and loads the item's audio by its 1-based
            // number.
            _currentOrder = new string[_leData[_timesThru].Contraction.Count];
            _targetOrder = new string[_leData[_timesThru].Contraction.Count];
            _targetFilled = _leData[_timesThru].Contraction.Count;
            _targetOrder = _leData[_timesThru].Contraction.ToArray();
            _timesIncorrect = 0;
            _spacesCorrect = 0;
            // Only the second item pre-places the apostrophe here. The first item was set up by
            // the Intro, and from the third on the learner drags it, so _numFilled starts at 0.
            if (_timesThru == 1)
            {
                _currentOrder[Array.IndexOf(_targetOrder, "*")] = "*";
                _numFilled = 1;
            }
            else
            {
                _numFilled = 0;
            }

            foreach (DropSpot drop in _dropSpots)
            {
                drop.TonePad.Dispose();
                drop.RedPad.Dispose();
                drop.GreenPad.Dispose();
                drop.GreenLight.Dispose();
                drop.RedLight.Dispose();
            }
            foreach (Letter letter in _basewordLetters)
            {
                letter.TheLetter.Dispose();
            }
            foreach (Letter letter in _contractWordLetters)
            {
                letter.TheLetter.Dispose();
            }

            // _targetOrder is already set at this point, which SetUpLetters needs in order to
            // assign CorrectIndex.
            _dropSpots = SetUpDrops(_targetOrder.Length);
            _basewordLetters = SetUpLetters(_leData[_timesThru].Baseword1);
            _contractWordLetters = SetUpLetters(_leData[_timesThru].Baseword2);

            _apostrophe.Unhighlight();
            // From the third item on, the boxes move apart to fit the apostrophe box at x 345, and
            // the apostrophe returns home unconfirmed.
            if (_timesThru >= 2)
            {
                _contractBox.Location = new Point(445, 25);

                _basewordBoxMed.Location = new Point(60, 25);

                _apostropheBox.Location = new Point(345, 25);

                _apostrophe.Location = new Point(400, 70);
                _apostropheCorrect = false;
            }
            _apostrophe.ZIndex++;

            // Audio names are 1-based: item index 2 loads Baseword3 and Contraction3.
            _basewordAudio = InitializeAudio("Baseword" + (1 + _timesThru), AudioType.VoiceOver);
            _contractWordAudio = InitializeAudio("Contract_" + _leData[_timesThru].Baseword2, AudioType.VoiceOver);
            _contractionAudio = InitializeAudio("Contraction" + (1 + _timesThru), AudioType.VoiceOver); 

            _checkBox.Unhighlight();
            _checkBox.Disable();
        }

        //Returns the spot's tone if it is a match, otherwise the wrong tone
        private IAudio CheckAnswers(int indexToCheck)
        {
            // Compares one pad. On a match it marks the pad Stay, flags the apostrophe if the pad
            // expects "*", marks the letters sitting there IsRight through their stored index (the
            // foreach copies cannot be written), and advances _spacesCorrect. It returns the pad's
            // tone on a match and the wrong tone otherwise.
            IAudio returnAudio; 
            if (_currentOrder[indexToCheck] == _targetOrder[indexToCheck])
            {
                returnAudio = _dropSpots[indexToCheck].TheTone;
                _dropSpots[indexToCheck].Stay = true;
                if (_targetOrder[indexToCheck] == "*")
                {
                    _apostropheCorrect = true;
                }
                foreach (Letter letter in _contractWordLetters)
                {
                    if (letter.SpotIndex == indexToCheck)
                    {
                        var index = (int)letter.TheLetter.Vars["Index"];
                        _contractWordLetters[index].IsRight = true;  
                    }  
                }
                foreach (Letter letter in _basewordLetters)
                {
                    if (letter.SpotIndex == indexToCheck)
                    {
                        var index = (int)letter.TheLetter.Vars["Index"];
                        _basewordLetters[index].IsRight = true;  
                    }  
                }
                _spacesCorrect++;
            }
            else
            {
                returnAudio = _wrongTone;
            }

            return returnAudio;
        }

        #region Input Listeners

        //Listener that waits for Apostrophe to move
        private void ApostropheOnPressMoved(object sender, PressEventArgs pressEventArgs)
        {
            // Only one pad is highlighted at a time: a colliding free pad is adopted only when the
            // last touched pad is not highlighted. Leaving a pad unhighlights it and refreshes the
            // copy in _lastTouchedSpot, because TonePad is a shared reference but the other struct
            // fields are a snapshot.
            _apostrophe.Dragging.IsEnabled = true;

            foreach (DropSpot drop in _dropSpots)
            {
                if (!drop.Occupied)
                {
                    if (_apostrophe.IsCollidingWith(drop.TonePad))
                    {
                        if (_lastTouchedSpot.TonePad == null || !_lastTouchedSpot.TonePad.IsHighlighted)
                        {
                            _lastTouchedSpot = drop;
                            _lastTouchedSpot.TonePad.Highlight();
                        }
                    }
                    else
                    {
                        drop.TonePad.Unhighlight();
                        if (_lastTouchedSpot.TonePad == drop.TonePad)
                        {
                            _lastTouchedSpot = drop;
                        }
                    }
                }
            }
        }


        //Listener that waits for Apostrophe to be picked up to initialize if there is one in the drop
        private void ApostropheOnPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            // Picking up the apostrophe frees whichever pad held it, clearing that pad's
            // _currentOrder entry and lowering _numFilled, so dropping it again counts it only
            // once.
            var apostropheThatMoved = (IGraphic) sender;

            foreach (DropSpot drop in _dropSpots)
            {
                if (drop.HaveApostrophe)
                {
                    int index = drop.Index;
                    _dropSpots[index].Occupied = false;
                    _dropSpots[index].HaveApostrophe = false;
                    _currentOrder[index] = "";
                    _numFilled--;
                }
            } 
        }

        //Listener that waits for Apostrophe to be released to see if it is in a drop spot
        private void ApostropheOnPressEnded(object sender, PressEventArgs pressEventArgs)
        {
            var apostropheThatIsDropping = (IGraphic) sender;

            // With no highlighted pad, the apostrophe goes back to its home point (400, 70). A
            // highlighted free pad takes it, centred on the pad at y 370.
            _apostrophe.Dragging.IsEnabled = false;

            if (_lastTouchedSpot.TonePad == null || !_lastTouchedSpot.TonePad.IsHighlighted)
            {
                _apostrophe.Location = new Point(400, 70);               
            }
            else if (_lastTouchedSpot.TonePad.IsHighlighted && !_lastTouchedSpot.Occupied)
            { 
                _apostrophe.Location = new Point(_lastTouchedSpot.TonePad.Location.X + _lastTouchedSpot.TonePad.Width/2, 370);
                _currentOrder[_lastTouchedSpot.Index] = "*";
                _numFilled++;
                _lastTouchedSpot.TonePad.Unhighlight();
                _dropSpots[_lastTouchedSpot.Index].Occupied = true;
                _dropSpots[_lastTouchedSpot.Index].HaveApostrophe = true;
            }

            // Once every pad is filled, the check box is enabled and Instruct7 plays; otherwise
            // the check box is disabled again.
            if (_numFilled >= _targetFilled)
            {
                _checkBox.Highlight();
                _checkBox.Enable();
                AudioManager.Play(_instructAudios[6]);
            }
            else
            {
                _checkBox.Disable();
                _checkBox.Unhighlight();
            }
        }

        //Listener that waits for a Letter to be taken off the drop
        private void Letter_PressBegan(object sender, PressEventArgs e)
        {
            // Finds which word the pressed text belongs to, ignoring letters already confirmed.
            // The index in Vars lets the array entry be updated rather than a copy.
            var letterThatWasPressed = (IText) sender;

            foreach (Letter letter in _basewordLetters)
            {
                if (letter.TheLetter == letterThatWasPressed && !letter.IsRight)
                {
                    _selectedLetter = letter;
                    _selectedBase = true;
                    _selectedCont = false;
                }
            }
            foreach (Letter letter in _contractWordLetters)
            {
                if (letter.TheLetter == letterThatWasPressed && !letter.IsRight)
                {
                    _selectedLetter = letter;
                    _selectedCont = true;
                    _selectedBase = false;
                }
            }

            var indexOfLetter = (int)_selectedLetter.TheLetter.Vars["Index"];

            // Lifting a placed letter frees its pad and decrements _numFilled.
            if (_selectedBase)
            {
                if (_basewordLetters[indexOfLetter].Placed)
                {
                    _currentOrder[_basewordLetters[indexOfLetter].SpotIndex] = ""; 
                    _numFilled--;
                    _dropSpots[_basewordLetters[indexOfLetter].SpotIndex].Occupied = false;
                    _basewordLetters[indexOfLetter].Placed = false;
                    _basewordLetters[indexOfLetter].SpotIndex = -1;     
                }
            }
            else if (_selectedCont)
            {
                if (_contractWordLetters[indexOfLetter].Placed)
                {
                    _currentOrder[_contractWordLetters[indexOfLetter].SpotIndex] = ""; 
                    _numFilled--;
                    _dropSpots[_contractWordLetters[indexOfLetter].SpotIndex].Occupied = false;
                    _contractWordLetters[indexOfLetter].Placed = false;
                    _contractWordLetters[indexOfLetter].SpotIndex = -1; 
                }   
            }

            _selectedLetter.Placed = false;
            _selectedLetter.SpotIndex = -1;
            if (_numFilled < 0)
            {
                _numFilled = 0;
            }
        }

        //Listener Letter to see if it was dropped on a drop spot
        private void Letter_PressEnded(object sender, PressEventArgs e)
        {
            // Does nothing until a letter has been selected, because TheLetter is null before
            // then.
            if (_selectedLetter.TheLetter != null)
            {
                var selectedIndex = (int)_selectedLetter.TheLetter.Vars["Index"];
                _selectedLetter.TheLetter.Dragging.IsEnabled = false;
                // With no highlighted pad, the letter snaps back to Origin. With a free
                // highlighted pad, it is centred on the pad at the pad's height + 150, its spot is
                // recorded in the matching array, and its text is written to _currentOrder for the
                // check.
                if (_lastTouchedSpot.TonePad == null || !_lastTouchedSpot.TonePad.IsHighlighted)
                {
                    _selectedLetter.TheLetter.Location = _selectedLetter.Origin;
                }
                else if (_lastTouchedSpot.TonePad.IsHighlighted && !_lastTouchedSpot.Occupied)
                {
                    _selectedLetter.TheLetter.Location = new Point(_lastTouchedSpot.TonePad.Location.X + _lastTouchedSpot.TonePad.Width / 2, _lastTouchedSpot.TonePad.Height + 150);
                    if (_selectedBase)
                    {
                        _basewordLetters[selectedIndex].Placed = true;
                        _basewordLetters[selectedIndex].SpotIndex = _lastTouchedSpot.Index;
                    }
                    else if (_selectedCont)
                    {
                        _contractWordLetters[selectedIndex].Placed = true;
                        _contractWordLetters[selectedIndex].SpotIndex = _lastTouchedSpot.Index;
                    }

                    _currentOrder[_lastTouchedSpot.Index] = _selectedLetter.TheLetter.GetText();
                    _numFilled++;
                    _lastTouchedSpot.TonePad.Unhighlight();
                    _dropSpots[_lastTouchedSpot.Index].Occupied = true;
                }

                // Same check-box rule as the apostrophe drop: the box is enabled only when
                // _numFilled reaches the pad count.
                if (_numFilled >= _targetFilled)
                {
                    _checkBox.Highlight();
                    _checkBox.Enable();
                    AudioManager.Play(_instructAudios[6]);
                }
                else
                {
                    _checkBox.Disable();
                    _checkBox.Unhighlight();
                }
            }
        }

        //Listener to see if a Letter collides with a drop spot
        private void Letter_PressMoved(object sender, PressEventArgs e)
        {
            if (_selectedLetter.TheLetter != null)
            {
                _selectedLetter.TheLetter.Dragging.IsEnabled = true;
                // Uses the same single-highlight rule as ApostropheOnPressMoved.
                foreach (DropSpot drop in _dropSpots)
                {
                    if (!drop.Occupied)
                    {
                        if (_selectedLetter.TheLetter.IsCollidingWith(drop.TonePad))
                        {
                            if (_lastTouchedSpot.TonePad == null || !_lastTouchedSpot.TonePad.IsHighlighted)
                            {
                                _lastTouchedSpot = drop;
                                _lastTouchedSpot.TonePad.Highlight();
                            }
                        }
                        else
                        {
                            drop.TonePad.Unhighlight();
                            if (_lastTouchedSpot.TonePad == drop.TonePad)
                            {
                                _lastTouchedSpot = drop;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        //Resets a wrong answer
        private void ResetWrongs()
        {
            // Sends every unconfirmed letter home and clears its spot, writing through the stored
            // index because foreach yields copies.
            foreach (Letter letter in _basewordLetters)
            {
                if (!letter.IsRight)
                {
                    letter.TheLetter.Location = letter.Origin;
                    var index = (int) letter.TheLetter.Vars["Index"];
                    _basewordLetters[index].SpotIndex = -1;
                    _basewordLetters[index].Placed = false;
                }
            }

            foreach (Letter letter in _contractWordLetters)
            {
                if (!letter.IsRight)
                {
                    letter.TheLetter.Location = letter.Origin;
                    var index = (int) letter.TheLetter.Vars["Index"];
                    _contractWordLetters[index].SpotIndex = -1;
                    _contractWordLetters[index].Placed = false;
                }

            }

            // Pads not kept are freed and their red feedback hidden; kept pads keep their green
            // pad but lose the green light. _currentOrder is left unchanged, so the kept pads
            // match again when the next check restarts from pad 0.
            foreach (DropSpot dropSpot in _dropSpots)
            {
                if (!dropSpot.Stay)
                {
                    _dropSpots[dropSpot.Index].Occupied = false;
                    _dropSpots[dropSpot.Index].RedLight.Visible = false;
                    _dropSpots[dropSpot.Index].RedPad.Visible = false;
                    _dropSpots[dropSpot.Index].RedLight.Visible = false;
                }
                else
                {
                    dropSpot.GreenLight.Visible = false;
                }

                // An unconfirmed apostrophe loses its pad record; for items from index 2 on, it is
                // moved home just below.
                if (!_apostropheCorrect && dropSpot.HaveApostrophe == true)
                {
                    _dropSpots[dropSpot.Index].HaveApostrophe = false;
                }
            }

            if (_timesThru >= 2 && !_apostropheCorrect)
            {
                _apostrophe.Location = new Point(400, 70); 
            }

            // Resets the counters that Play_State2 rebuilds, and records this item as a 0 for its
            // skill. Each item adds exactly one entry to _choices, either here or in
            // Correct_State4.
            _progressBar.SetStatus(ProgressDotStatus.Incorrect, _timesThru);
            _numFilled = 0;
            _spacesCorrect = 0;

            _currentSkillQuest++;
            _choices.Add(0);

            _timesIncorrect++;
        }

        //Shows the whole answer if incorrect
        private void ShowCorrect()
        {
            // Clears the feedback, then moves letters onto their answer pads for display only. It
            // does not update SpotIndex, Placed or _currentOrder.
            foreach (DropSpot drop in _dropSpots)
            {
                drop.GreenPad.Visible = false;
                drop.RedLight.Visible = false;
                drop.RedPad.Visible = false;
                drop.GreenLight.Visible = false;
            }
            foreach (Letter letter in _contractWordLetters)
            {
                if (letter.CorrectIndex != 0)
                {
                    letter.TheLetter.Location = new Point(_dropSpots[letter.CorrectIndex].TonePad.Location.X + _dropSpots[letter.CorrectIndex].TonePad.Width / 2, _dropSpots[letter.CorrectIndex].TonePad.Height + 150);
                }
                else
                {
                    letter.TheLetter.Location = letter.Origin;
                }
                
            }
            // Base-word letters go onto pads 0 upward in order, which assumes the first base word
            // starts the contraction unchanged.
            for (int a = 0; a < _basewordLetters.Length; a++)
            {
                _basewordLetters[a].TheLetter.Location = new Point(_dropSpots[a].TonePad.Location.X + _dropSpots[a].TonePad.Width / 2, _dropSpots[a].TonePad.Height + 150);
            }

            // The pad's X offset uses the first pad's width, since every pad is built from the
            // same tonepad_normal sprite.
            if (!_apostropheCorrect && _timesThru >= 2)
            {
                _apostrophe.Location = new Point(_dropSpots[Array.IndexOf(_targetOrder, "*")].TonePad.Location.X + _dropSpots[0].TonePad.Width/2, 370); 
            }

            RewardManager.AddBoosterBit(BoosterBitColor.None);
            _progressBar.SetStatus(ProgressDotStatus.Incorrect, _timesThru);
            // Advancing _timesThru here finishes the item, so Correct_State4 reads _timesThru - 1
            // for the skill.
            _timesThru++;
            _timesIncorrect++;
        }

        //Initializes all Instruction Sounds
        private IAudio[] SetUpInstructs() 
        {
            // Loads Instruct1 to Instruct12 into indices 0 to 11.
            List<IAudio> instruct = new List<IAudio>();
            for (int i = 1; i < 13; i++)
            {
                instruct.Add(InitializeAudio("Instruct" + i, AudioType.VoiceOver));
            }
            return instruct.ToArray();
        }

        //Initializes all slow audios for each section
        private IAudio[] SetUpSlows()
        {
            // One slow reading per item, Contraction1_slow upward, so _slowAudios[_timesThru]
            // matches the current item.
            List<IAudio> slows = new List<IAudio>();
            for (int i = 1; i < _leData.Count + 1; i++)
            {
                slows.Add(InitializeAudio("Contraction" + i + "_slow", AudioType.VoiceOver));
            }
            return slows.ToArray();
        }

        //Initializes individual tone
        private IAudio SetUpTones(double location)
        {
            // Maps a tone-bar Y from _toneList to a tone file, highest bar first: 30 gives
            // Right_Tone8 and 88 gives Right_Tone1. A value not in the list returns null.
            IAudio toneSound = null;
            int loc = (int) location;
            switch (loc)
            {
                case 30:
                    toneSound = InitializeAudio("Right_Tone8", AudioType.Sfx);
                    break;
                case 40:
                    toneSound = InitializeAudio("Right_Tone7", AudioType.Sfx);
                    break;
                case 48:
                    toneSound = InitializeAudio("Right_Tone6", AudioType.Sfx);
                    break;
                case 55:
                    toneSound = InitializeAudio("Right_Tone5", AudioType.Sfx);
                    break;
                case 63:
                    toneSound = InitializeAudio("Right_Tone4", AudioType.Sfx);
                    break;
                case 72:
                    toneSound = InitializeAudio("Right_Tone3", AudioType.Sfx);
                    break;
                case 80:
                    toneSound = InitializeAudio("Right_Tone2", AudioType.Sfx);
                    break;
                case 88:
                    toneSound = InitializeAudio("Right_Tone1", AudioType.Sfx);
                    break;
            }

            return toneSound;
        }

        //Initializes the reward sounds
        private IAudio[] SetUpRewards()
        {
            // Loads Reward_1 to Reward_4; Correct_State4 picks one with Random(0, 4).
            List<IAudio> rewards = new List<IAudio>();
            for (int i = 1; i < 5; i++)
            {
                rewards.Add(InitializeAudio("Reward_" + i, AudioType.Sfx));
            }

            return rewards.ToArray();
        }

        //Initializes the drop spots for a determined size
        private DropSpot[] SetUpDrops(int numOfDrops)
        {
            // Each pad gets its Index both in Vars and as a field, plus its highlight, tone bar
            // and feedback graphics as children. PlaceDrops later moves Children[1] and hides the
            // feedback graphics.
            DropSpot[] dropsToBeRetrieved = new DropSpot[numOfDrops];
            for (int a = 0; a < dropsToBeRetrieved.Length; a++)
            {
                dropsToBeRetrieved[a].TonePad = InitializeGraphic("tonepad_normal");
                dropsToBeRetrieved[a].TonePad.Vars = new Dictionary<string, object> { { "Index", a } };
                var toneHighlight = InitializeGraphic("tonepad_Hi", dropsToBeRetrieved[a].TonePad);
                InitializeGraphic("tone_bar", dropsToBeRetrieved[a].TonePad);
                dropsToBeRetrieved[a].TonePad.HighlightSprite = toneHighlight;

                dropsToBeRetrieved[a].RedPad = InitializeGraphic("tonepad_red", dropsToBeRetrieved[a].TonePad);
                dropsToBeRetrieved[a].RedLight = InitializeGraphic("light_red", dropsToBeRetrieved[a].TonePad);
                dropsToBeRetrieved[a].GreenPad = InitializeGraphic("tonepad_green", dropsToBeRetrieved[a].TonePad);
                dropsToBeRetrieved[a].GreenLight = InitializeGraphic("light_green", dropsToBeRetrieved[a].TonePad);

                dropsToBeRetrieved[a].Index = a;
            }

            return dropsToBeRetrieved;
        }
        
        //Initializes Letters
        private Letter[] SetUpLetters(string word)
        {
            // Every letter starts off any pad (SpotIndex -1) and stores its array index in Vars,
            // which the listeners use to write back into the array.
            Letter[] returnLetters = new Letter[word.Length];
            for (int i = 0; i < word.Length; i++)
            {
                returnLetters[i].TheLetter = InitializeText(word[i].ToString());
                returnLetters[i].TheLetter.SetHighlightColor(Colors.Orange);
                returnLetters[i].TheLetter.Vars = new Dictionary<string, object> { { "Index", i } };
                returnLetters[i].SpotIndex = -1;
            }

            // For the second base word only, each contraction position after the first base word
            // gets the first unassigned letter with the same text. Example: is + not with target
            // i,s,n,*,t gives n CorrectIndex 2, nothing for *, t CorrectIndex 4, and o keeps 0.
            // Zero doubles as "not used" because position 0 belongs to the first word. _timesThru
            // and _targetOrder must already describe this item.
            if (word == _leData[_timesThru].Baseword2)
            {
                for (int a = _leData[_timesThru].Baseword1.Length; a < _targetOrder.Length; a++)
                {
                    for (int i = 0; i < returnLetters.Length; i++)
                    {
                        if (returnLetters[i].CorrectIndex == 0 && returnLetters[i].TheLetter.GetText() == _targetOrder[a])
                        {
                            returnLetters[i].CorrectIndex = a;
                            break;
                        }
                    }
                }
            }
            return returnLetters;
        }

        //Places the Letters on their starting point
        private void PlaceLetters(Letter[] lettersToPlace, bool isContractWord)
        {
            // The font size is set before the widths are summed, so the total reflects the final
            // letter size.
            foreach (Letter letter in lettersToPlace)
            {
                letter.TheLetter.FontSize = 72;
                letter.TheLetter.RegPoint = new Point(letter.TheLetter.Width/2, letter.TheLetter.Height/2);
            }

            double size = 0;
            for (int i = 0; i < lettersToPlace.Length; i++)
            {
                size += lettersToPlace[i].TheLetter.Width;
            }

            // Letters start at the box centre minus half the total width and step 50 apart at y
            // 100; the a == 0 branch gives the same point as a*50 with a = 0. Origin is written
            // through the array because foreach copies cannot be assigned.
            if (!isContractWord)
            {
                for (int a = 0; a < lettersToPlace.Length; a++)
                {
                    lettersToPlace[a].TheLetter.Location = a == 0
                        ? new Point(_basewordBoxMed.Location.X + _basewordBoxMed.Width/2 - size/2, 100)
                        : new Point(_basewordBoxMed.Location.X + _basewordBoxMed.Width/2 - size/2 + a*50, 100);

                    lettersToPlace[a].Origin = lettersToPlace[a].TheLetter.Location;
                }

            }
            else
            {
                for (int a = 0; a < lettersToPlace.Length; a++)
                {
                    lettersToPlace[a].TheLetter.Location = a == 0
                        ? new Point(_contractBox.Location.X + _contractBox.Width/2 - size/2, 100)
                        : new Point(_contractBox.Location.X + _contractBox.Width/2 - size/2 + a*50, 100);
                    lettersToPlace[a].Origin = lettersToPlace[a].TheLetter.Location;

                }
            }
        }

        //Places the drops according to amount and their tone
        private void PlaceDrops(int numOfDrops)
        {
            //Turn off visibility
            foreach (DropSpot drop in _dropSpots)
            {
                drop.RedPad.Visible = false;
                drop.RedLight.Visible = false;
                drop.GreenLight.Visible = false;
                drop.GreenPad.Visible = false;
            }

            // Each count from 3 to 8 has its own left offset so the row fits. For each pad, a
            // random Y from _toneList moves Children[1], and SetUpTones picks the tone from that
            // Y. Any other count leaves the pads unplaced and TheTone unset. Example with three
            // pads of a hypothetical width 100: x = 245, 345, 445.
            switch (numOfDrops)
            {
                case 3: for (int j = 0; j < numOfDrops; j++)
                    {
                        _dropSpots[j].TonePad.Location = new Point(240 + j*_dropSpots[j].TonePad.Width + 5, 230);
                        _dropSpots[j].TonePad.Children[1].Location = new Point(34, _toneList[Random(0, _toneList.Count)]);
                        _dropSpots[j].TheTone = SetUpTones(_dropSpots[j].TonePad.Children[1].Location.Y);
                    }
                    break;

                case 4: for (int j = 0; j < numOfDrops; j++)
                    {
                        _dropSpots[j].TonePad.Location = new Point(165 + j*_dropSpots[j].TonePad.Width + 5, 230);
                        _dropSpots[j].TonePad.Children[1].Location = new Point(34, _toneList[Random(0, _toneList.Count)]);
                        _dropSpots[j].TheTone = SetUpTones(_dropSpots[j].TonePad.Children[1].Location.Y);
                    }
                    break;

                case 5: for (int j = 0; j < numOfDrops; j++)
                    {
                        _dropSpots[j].TonePad.Location = new Point(120 + j*_dropSpots[j].TonePad.Width + 5, 230);
                        _dropSpots[j].TonePad.Children[1].Location = new Point(34, _toneList[Random(0, _toneList.Count)]);
                        _dropSpots[j].TheTone = SetUpTones(_dropSpots[j].TonePad.Children[1].Location.Y);
                    }
                    break;

                case 6: for (int j = 0; j < numOfDrops; j++)
                    {
                        _dropSpots[j].TonePad.Location = new Point(75 + j*_dropSpots[j].TonePad.Width + 5, 230);
                        _dropSpots[j].TonePad.Children[1].Location = new Point(34, _toneList[Random(0, _toneList.Count)]);
                        _dropSpots[j].TheTone = SetUpTones(_dropSpots[j].TonePad.Children[1].Location.Y);
                    }
                    break;

                case 7: for (int j = 0; j < numOfDrops; j++)
                    {
                        _dropSpots[j].TonePad.Location = new Point(30 + j*_dropSpots[j].TonePad.Width + 1, 230);
                        _dropSpots[j].TonePad.Children[1].Location = new Point(34, _toneList[Random(0, _toneList.Count)]);
                        _dropSpots[j].TheTone = SetUpTones(_dropSpots[j].TonePad.Children[1].Location.Y);
                    }
                    break;

                case 8: for (int j = 0; j < numOfDrops; j++)
                    {
                        // Eight pads overlap by 11 units each, starting at x 5.
                        _dropSpots[j].TonePad.Location = new Point(j*(_dropSpots[j].TonePad.Width - 11) + 5, 230);
                        _dropSpots[j].TonePad.Children[1].Location = new Point(34, _toneList[Random(0, _toneList.Count)]);
                        _dropSpots[j].TheTone = SetUpTones(_dropSpots[j].TonePad.Children[1].Location.Y);
                    }
                    break;
            }

            // For the first two items, the apostrophe is set on its answer pad and that pad is
            // marked Occupied and Stay, so nothing can be dropped there and it passes every check.
            if (_timesThru == 0 || _timesThru == 1)
            {
                _apostrophe.Location = new Point(_dropSpots[Array.IndexOf(_targetOrder, "*")].TonePad.Location.X + _dropSpots[0].TonePad.Width / 2, 370);
                _dropSpots[Array.IndexOf(_targetOrder, "*")].Occupied = true;
                _dropSpots[Array.IndexOf(_targetOrder, "*")].Stay = true;
            }
        }

        //Searches Dataset to determine how many times each skill is used
        private void DetermineSkills()
        {
            // Counts consecutive items per skill. Example: A, A, B gives {A: 2, B: 1}. A skill
            // that reappears after another would reach Add with an existing key, which throws, so
            // each skill must be contiguous.
            for (int a = 0; a < _leData.Count; a++)
            {
                if (a != 0 && _leData[a - 1].Skill != _leData[a].Skill)
                {
                    _skillDict.Add(_leData[a].Skill, 1);
                }
                else if (a != 0 && _leData[a - 1].Skill == _leData[a].Skill)
                {
                    _skillDict[_leData[a].Skill] = _skillDict[_leData[a].Skill] + 1;
                }
                if (a == 0)
                {
                    _skillDict.Add(_leData[a].Skill, 1);
                }
            }
        }

        //Sets the response(s) for ATO
        private List<ActivityQuestionInfo> SetResponses(List<int> responseList)
        {
            // One question record per choice, numbered from 1, all as attempt 1, with response 1
            // or 0.
            var actNew = new List<ActivityQuestionInfo>();
            for (int a = 0; a < responseList.Count; a++)
            {
                actNew.Add(new ActivityQuestionInfo
                    {
                        AttemptNumber = 1,
                        QuestionNumber = (short)(a + 1),
                        Response = (short)responseList[a]
                    });
            }
            return actNew;
        }

        //Determines how many correct of possible
        private short DetermineCorrect(List<int> responseList)
        {
            // Counts the 1 entries: [1, 0, 1] gives 2.
            int numOfCorrect = 0;
            for (int a = 0; a < responseList.Count; a++)
            {
                if (responseList[a] == 1)
                {
                    numOfCorrect++;
                }
            }

            return (short)numOfCorrect;
        }
        
        public override void TimedOut(int timedOutTimes)
        {
            // After the last item, only the stored instruction is replayed.
            if (_timesThru >= _leData.Count)
            {
                AudioManager.PlayInstruction(AudioManager.GetLastInstruction());
                return;
            }

            // Timeouts past 3, or a full board, go straight to the check-box prompt.
            if (timedOutTimes > 3 || _numFilled >= _targetFilled)
            {
                timedOutTimes = 3;
            }
            switch (timedOutTimes)
            {
                // Cases 1 and 2 behave the same. With nothing placed, the instruction replays;
                // otherwise the free pads flash during Instruct12 and the instruction follows. On
                // items 0 and 1, _numFilled starts at 1 for the pre-placed apostrophe.
                case 1:

                    if (_numFilled == 0)
                    {
                        AudioManager.PlayInstruction(new AudioSequence(_instructAudios[5], _slowAudios[_timesThru]));
                    }
                    else
                    {
                        _instructAudios[11].Started += (sender, args) =>
                        {
                            foreach (DropSpot drop in _dropSpots)
                            {
                                if (!drop.Occupied)
                                {
                                    drop.TonePad.StartFlashing();
                                }
                            }
                        };
                        _instructAudios[11].Stopped += (sender, args) =>
                        {
                            foreach (DropSpot drop in _dropSpots)
                            {
                                if (!drop.Occupied)
                                {
                                    drop.TonePad.StopFlashing();
                                }
                            }
                        };
                        AudioManager.Play(new AudioSequence(_instructAudios[11], _instructAudios[5],
                            _slowAudios[_timesThru]));
                    }

                    break;

                case 2:

                    if (_numFilled == 0)
                    {
                        AudioManager.PlayInstruction(new AudioSequence(_instructAudios[5], _slowAudios[_timesThru]));
                    }
                    else
                    {
                        _instructAudios[11].Started += (sender, args) =>
                        {
                            foreach (DropSpot drop in _dropSpots)
                            {
                                if (!drop.Occupied)
                                {
                                    drop.TonePad.StartFlashing();
                                }
                            }
                        };
                        _instructAudios[11].Stopped += (sender, args) =>
                        {
                            foreach (DropSpot drop in _dropSpots)
                            {
                                if (!drop.Occupied)
                                {
                                    drop.TonePad.StopFlashing();
                                }
                            }
                        };
                        AudioManager.Play(new AudioSequence(_instructAudios[11], _instructAudios[5],
                            _slowAudios[_timesThru]));
                    }

                    break;

                // Reached with a full board or after three timeouts; the check box is enabled even
                // if some pads are still empty.
                case 3:

                    _checkBox.Highlight();
                    _checkBox.Enable();
                    AudioManager.Play(_instructAudios[6]);

                    break;
            }
        }
    }
}
