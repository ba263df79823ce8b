/*
 * Runs a phoneme-blending activity as a state machine: each [State] method is called with
 * StateManager.Interaction as a step counter, each case does one step, and StateManager.WaitFor
 * holds the next step until the given wait events finish. Play goes from an optional commercial to
 * setup. The child then taps the monster and drags the matching icon onto the plate. A correct
 * drop lets the child jump the monster across rocks that reveal phonemes, then eat the item; two
 * wrong drops make it cross on its own. Sprite event handlers move between states with GoToState.
 * _currentStage, _nextStage, _incorrectTries and the monster's CurrentJumpPoint are the state
 * shared across these steps.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;

namespace Imagine.Activities.MonsterBlend
{
	[ProductFeature(Product.Literacy)]
	[ActivityVisibility(ReleaseLevel.Production)]
	public class MonsterBlend : Activity
	{
		#region Private Fields

		#region Constants
		// List of states
		private const int COMMERCIAL_STATE 						          = 1;
		private const int SETUP_STATE							          = 2;
		private const int TAP_MONSTER_STATE 					          = 3;
		private const int DRAG_ITEM_STATE						          = 4;
		private const int MOVE_MONSTER_STATE 					         = 5;
		private const int JUMP_STATE 							          = 6;
		private const int ROCK_STATE							         = 7;
		private const int PLATE_STATE							          = 9;
		private const int CORRECT_DRAG_STATE					     = 10;
		private const int FIRST_INCORRECT_DRAG_STATE			 = 11;
		private const int SECOND_INCORRECT_DRAG_STATE 			 = 12;
		private const int FORCE_MOVE_MONSTER_STATE				 = 13;
		private const int MOVE_STAGE_STATE						 = 14;
		private const int END_STATE 							 = 15;

		// List of sprite zindexes
		private enum ZIndex
		{
			/// <summary>
			/// Layer order for the sprites; HeldIcon is highest so an icon being dragged draws
			/// above the plate and the other icons, and MoveIconBack drops it back to Icon.
			/// </summary>
			Stage 				= 0,
			Rocks				= 1,
			Cloud 				= 2,
			HighlightGraphic 	= 3,
			Monster 			= 4,
			Texts				= 5,
			Plate				= 6,
			RightSideClickZone	= 7,
			Icon				= 8,
			HeldIcon			= 9
		}
		#endregion

		/// <summary>
		/// The stage in play; the monster, phoneme texts, rocks and icons used by every state are
		/// read from it.
		/// </summary>
		private Stage _currentStage;
		/// <summary>
		/// Stage for the following question, built one step ahead and kept off screen; it stays
		/// null when the current question is the last one.
		/// </summary>
		private Stage _nextStage;
		private Monster _monster;

		private List<IText> _phonemeTexts;
		/// <summary>
		/// One-based question number; it matches the StageNumber that InitializeNextBackgound gives
		/// the current stage.
		/// </summary>
		private int _currentQuestionNumber;
		/// <summary>
		/// Wrong drops on the current stage: 0 earns gold, 1 earns silver, and reaching 2 leads to
		/// the second incorrect state. MoveStageState resets it to 0.
		/// </summary>
		private int _incorrectTries;
		/// <summary>
		/// Numerator of the score written by ScoreActivity; it is only raised when a stage is
		/// solved with no wrong drop.
		/// </summary>
		private short _numberCorrectOnFirstTry;

		#region Audio Fields
		private IVideo _commercialIntro;
		private IAudio _monsterIsHungry;
		private IAudio _clickMonster;
		private IAudio _helpMonsterCrossWaterToEatThe;
		private IAudio _moveMonsterHere;
		private IAudio _dragThe;
		private IAudio _toMonstersPlate;
		private IAudio _noThatsA;
		private IAudio _monsterWantsA;
		private IAudio _monsterWantedA;

		private IAudio _letsGo;
		/// <summary>
		/// Three praise clips; CorrectDragState plays one picked at random.
		/// </summary>
		private IAudio[] _rewardAudios;

		private IAudio _bgMusic;
		private IAudio _monsterEatSfx;
		private IAudio _monsterIncorrectSfx;
		private IAudio _transformationSfx;
		/// <summary>
		/// Indexed by the monster's CurrentPhaseNum, so five entries cover phases 0 to 4.
		/// </summary>
		private IAudio[] _jumpAudios;
		#endregion

		/// <summary>
		/// Icon last dropped on the plate; FirstIncorrectState grays it, names it and slides it
		/// home. It is cleared when the stage changes.
		/// </summary>
		private IGraphic _lastChosenIcon;

		private IRectangleSprite _progressIndicatorParent;
		private IGraphic[] _progressIndicatorSprites;
		private IGraphic _iconHi; // Used to highlight correct icon in the second incorrect state.
		/// <summary>
		/// Fires every 500 units and toggles the monster's highlight, which makes it flash while
		/// the click-monster instruction plays on stage 1.
		/// </summary>
		private IActivityTimer _flashHighlightTimer;

		private readonly MonsterBlendDatasetData _data;
		private IProgressDots _progressDots;
		private readonly IProgressDotsFactory _progressDotsFactory;
		#endregion
		#region Private Properties

		/// <summary>
		/// Expose the monster and current stage to subclasses, such as tests, without making the
		/// fields public.
		/// </summary>
		protected Monster test_Monster { get { return _monster; } }
		protected Stage test_CurrentStage { get { return _currentStage; } }
		#endregion
		#region Public Constructors

		/// <summary>
		/// Loads the question list for the DataSet; its Count sets the number of stages and
		/// progress dots.
		/// </summary>
		public MonsterBlend(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory) : base(dependencies)
		{
			_currentQuestionNumber = 1;

			MonsterBlendDataProvider dataProvider = new MonsterBlendDataProvider(dependencies.DynamicDataProvider);
			_data = dataProvider.GetDatasetData(DataSet);

			_progressDotsFactory = progressDotsFactory;
		}
		#endregion
		#region States

		/// <summary>
		/// Plays the commercial video only the first time the activity is ever run; otherwise
		/// interaction 0 goes straight to setup.
		/// </summary>
		[State(COMMERCIAL_STATE)]
		public void CommercialState()
		{
			switch(StateManager.Interaction)
			{
				case 0:
				{
					if(IsFirstTimeEver){
						_commercialIntro = InitializeVideo("commercial");
					}
					else {
						StateManager.GoToState(SETUP_STATE);
					}
				}
				break;

				case 1:
				{
					// 999 is far above every ZIndex value, so the video covers the whole activity.
					_commercialIntro.Location = new Point(0.0, 0.0);
					_commercialIntro.ZIndex = 999;
					StateManager.WaitFor(_commercialIntro.Play());
				}
				break;

				case 2:
				{
					_commercialIntro.Dispose();
				}
				break;

				case 3:
				{
					StateManager.GoToState(SETUP_STATE);
				}
				break;

				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		[State(SETUP_STATE)]
		public void SetupState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
                    // One progress dot per question; the dot for a stage is later addressed as
                    // StageNumber - 1.
                    _progressDots = _progressDotsFactory.Create(_data.Questions.Count, 5);
                    StateManager.WaitFor(_progressDots.Download());
                    
                    // _currentStage is still null here, so this builds the first stage and, if
                    // there is a second question, the next stage too; all their downloads are
                    // waited on.
                    StateManager.WaitFor(InitializeNextBackgound());

                    _monster = new Monster(Factory.AnimationFactory, Factory.RectangleFactory, Factory.GraphicFactory, MediaSet);
					StateManager.WaitFor(_monster.InitializeMonsterPhase(0));

					_monsterIsHungry = InitializeAudio("Instruct1", AudioType.Dialog);
					_clickMonster = InitializeAudio("Instruct11", AudioType.Dialog);
					_helpMonsterCrossWaterToEatThe = InitializeAudio("Instruct2", AudioType.Dialog);
					_moveMonsterHere = InitializeAudio("Instruct4", AudioType.Dialog);
					_dragThe = InitializeAudio("Instruct5", AudioType.Dialog);
					_toMonstersPlate = InitializeAudio("Instruct6", AudioType.Dialog);
					_noThatsA = InitializeAudio("Instruct8", AudioType.Dialog);
					_monsterWantsA = InitializeAudio("Instruct9", AudioType.Dialog);
					_monsterWantedA = InitializeAudio("Instruct10", AudioType.Dialog);
					_letsGo = InitializeAudio("LetsGo", AudioType.Feedback);
					_rewardAudios = new IAudio[3];
					for (int i = 0; i < _rewardAudios.Length; i++)
					{
						_rewardAudios[i] = InitializeAudio("reward" + (i + 1), AudioType.Feedback);
					}

                    _bgMusic = InitializeAudio("bgsounds", AudioType.Sfx);

                    // Set up jumping sounds to return the same IAudio object for the first two jumps.
                    IAudio jumpSfx12 = InitializeAudio("jumpSfx12", AudioType.Sfx);
                    IAudio jumpSfx34 = InitializeAudio("jumpSfx34", AudioType.Sfx);
                    IAudio jumpSfx5 = InitializeAudio("jumpSfx5", AudioType.Sfx);

                    // Jumps from phases 0 and 1 share one clip, 2 and 3 share another, and 4 has
                    // its own.
                    _jumpAudios = new IAudio[5];
                    _jumpAudios[0] = jumpSfx12;
                    _jumpAudios[1] = jumpSfx12;
                    _jumpAudios[2] = jumpSfx34;
                    _jumpAudios[3] = jumpSfx34;
                    _jumpAudios[4] = jumpSfx5;

                    _monsterEatSfx = InitializeAudio("monsterEatSfx", AudioType.Sfx);
                    _monsterIncorrectSfx = InitializeAudio("monsterIncorrectSfx", AudioType.Sfx);
                    _transformationSfx = InitializeAudio("transformationSfx", AudioType.Sfx);

                    _flashHighlightTimer = InitializeActivityTimer(500, FlashHighlightTimerFired);

					// Parented to the current background; MoveStageState re-parents it to the next
					// background so it survives the old stage's disposal.
					_iconHi = InitializeGraphic("monster_icon_hi", _currentStage.Background, false);
					_iconHi.Visible = false;
				}
				break;

				case 1:
				{
					_progressDots.Initialize();
					_progressDots.CenterOnScreenAtY(555);
					NavBar.LegacyShow(false, false);

					_currentStage.PlaceOnScreen();
					// Four text slots are reused on every stage; ShowPhonemeTextAndPlayAudio fills
					// slot CurrentJumpPoint - 1.
					_phonemeTexts = new List<IText>();
					for (int i = 0; i < 4; i++)
					{
						_phonemeTexts.Add(InitializeText("", null));
						_phonemeTexts[i].Visible = false;
						_phonemeTexts[i].FontSize = 45;
						_phonemeTexts[i].ZIndex = (int)ZIndex.Texts;
						_phonemeTexts[i].TextAlignment = TextAlignment.Center;
						_phonemeTexts[i].Pressed += TextPressed;
						_phonemeTexts[i].Enable();
					}

					WireUpCurrentStagePressEvents();

					// The next stage waits off screen until MoveStageState slides it on.
					_nextStage.PlaceOffScreen();

					// Jump point 0 is the start bank; rocks are points 1 to Rocks.Length, and the
					// plate is the point after the last rock.
					_monster.Location = _currentStage.GetMonsterJumpPoint(0);
					_monster.ZIndex = (int)ZIndex.Monster;
					_monster.ChangeParentStage(_currentStage);
				}
				break;

				case 2:
				{
                    _progressDots.Show();
					StateManager.GoToState(TAP_MONSTER_STATE);
				}
				break;
				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		/// <summary>
		/// On stage 1, plays the full introduction and flashes the monster during the click prompt;
		/// on later stages, gives the prompt without waiting for it.
		/// </summary>
		[State(TAP_MONSTER_STATE)]
		public void TapMonsterState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
					DisableUserInput();
					AudioManager.InterruptSfxChannel();

					if (_currentStage.StageNumber == 1)
					{
						_clickMonster.Started += ClickMonsterStarted;
						_clickMonster.Stopped += ClickMonsterStopped;
					}

					if (_currentStage.StageNumber == 1)
					{
						StateManager.WaitFor(AudioManager.Play(_monsterIsHungry));
					}
                        
					// This state runs once per stage, so removing before adding keeps exactly one
					// MonsterPressed subscription.
					_monster.Pressed -= MonsterPressed;
					_monster.Pressed += MonsterPressed;
					_monster.Enable();
				}
				break;

				case 1:
				{
					// The instruction is started on every stage but only waited on for stage 1, so
					// later stages open input while it still plays.
					AudioWaitEvent clickMonsterWaitEvent = AudioManager.PlayInstruction(_clickMonster);
					if (_currentStage.StageNumber == 1)
					{
						StateManager.WaitFor(clickMonsterWaitEvent);
					}
				}
				break;

				case 2:
				{
					EnableUserInput(15000);
				}
				break;

				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		/// <summary>
		/// Plays the stretched word, then the drag prompt. On the first question the cloud and then
		/// the plate are highlighted as the prompt names them. Icons are enabled only after the
		/// prompt starts.
		/// </summary>
		[State(DRAG_ITEM_STATE)]
		public void DragItemState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
					DisableUserInput();
				}
				break;

				case 1:
				{
					StateManager.WaitFor(PlayCurrentWordPhonemes());
				}
				break;

				case 2:
				{
					AudioSequence seq = new AudioSequence(new[] { _dragThe, _currentStage.TargetStretchAudio, _toMonstersPlate });
					seq.Started += (s, e) => { if (_currentQuestionNumber < 2) { _currentStage.Cloud.Highlight(); } };
					seq.Stopped += (s, e) => { if (_currentQuestionNumber < 2) { _currentStage.Cloud.Unhighlight(); } };

					_toMonstersPlate.Started += (s, e) => { if (_currentQuestionNumber < 2) { _currentStage.Cloud.Unhighlight(); _currentStage.Plate.Highlight(); } };
					_toMonstersPlate.Stopped += (s, e) => { if (_currentQuestionNumber < 2) { _currentStage.Plate.Unhighlight(); } };
					AudioManager.PlayInstruction(seq);
				}
				break;

				case 3:
				{
					_currentStage.EnableIcons();
				}
				break;

				case 4:
				{
					EnableUserInput(15000);
				}
				break;

				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		/// <summary>
		/// Entered only from IconPressEnded with the target icon on the plate, which happens with 0
		/// or 1 wrong tries; a second miss forces the crossing instead.
		/// </summary>
		[State(CORRECT_DRAG_STATE)]
		public void CorrectDragState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
					DisableUserInput();

					StateManager.WaitFor(AudioManager.Play(_rewardAudios[RandomFactory.Next(3)]));
					_currentStage.DisableIcons();
					_currentStage.FadeOutDistractorIcons();
					AudioManager.PlaySfx(_bgMusic, 1.0f, false, false);

					if (_incorrectTries == 0)
					{
						_numberCorrectOnFirstTry++;
						RewardManager.AddBoosterBit(BoosterBitColor.Gold);
						// Marks this stage's dot; StageNumber is one-based and dots are
						// zero-based, so stage 3 sets dot 2.
						_progressDots.SetStatus(ProgressDotStatus.Correct, _currentStage.StageNumber - 1);
					}
					else if (_incorrectTries == 1)
					{
						RewardManager.AddBoosterBit(BoosterBitColor.Silver);
						_progressDots.SetStatus(ProgressDotStatus.CorrectWithErrors, _currentStage.StageNumber - 1);
					}
				}
				break;

				case 1:
				{
					StateManager.GoToState(MOVE_MONSTER_STATE);
				}
				break;
				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		/// <summary>
		/// Handles each wrong drop. The dropped icon is grayed and named, the dot is marked
		/// incorrect, and the icon slides home. After the first miss the child is prompted again
		/// and may retry; after the second, control passes to SecondIncorrectState.
		/// </summary>
		[State(FIRST_INCORRECT_DRAG_STATE)]
		public void FirstIncorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
					DisableUserInput();
					_lastChosenIcon.Gray();
				}
				break;

				case 1:
				{
					// GetAudioForIcon returns the distractor's word here, because _lastChosenIcon
					// was set to the dropped icon before this state began.
					StateManager.WaitFor(AudioManager.Play(new AudioSequence(new[] { _noThatsA, GetAudioForIcon(_lastChosenIcon) })));
					StateManager.WaitFor(_monster.ShakeHead());
					AudioManager.PlaySfx(_monsterIncorrectSfx, 0.5f, false, false);
					_progressDots.SetStatus(ProgressDotStatus.Incorrect, _currentStage.StageNumber - 1);
				}
				break;

				case 2:
				{
					MoveIconBack(_lastChosenIcon);

					if (_incorrectTries == 1)
					{
						StateManager.WaitFor(AudioManager.Play(new AudioSequence(new[] { _monsterWantsA, _currentStage.TargetStretchAudio })));
					}
				}
				break;

				case 3:
				{
					if (_incorrectTries == 1)
					{
						EnableUserInput(15000);
					}
					else
					{
						StateManager.GoToState(SECOND_INCORRECT_DRAG_STATE);
					}
				}
				break;
				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		/// <summary>
		/// Says which item was wanted, frames the target icon with _iconHi, marks the dot and gives
		/// bronze. It then makes the monster cross by itself.
		/// </summary>
		[State(SECOND_INCORRECT_DRAG_STATE)]
		public void SecondIncorrectState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
					StateManager.WaitFor(AudioManager.Play(new AudioSequence(new[] { _monsterWantedA, _currentStage.TargetStretchAudio, _currentStage.TargetAudio })));

					_iconHi.ZIndex = (int)ZIndex.HighlightGraphic;
					if (_iconHi.Width != 120)
					{
						_iconHi.Resize(160, 160);
					}
					// Moves the frame 20 up and 20 left of the target icon, so that the frame
					// overlaps the icon on all sides.
					_iconHi.Location = _currentStage.TargetIcon.Location - new Point(20, 20);
					_iconHi.Visible = true;

                    _progressDots.SetStatus(ProgressDotStatus.Incorrect, _currentStage.StageNumber - 1);
					RewardManager.AddBoosterBit(BoosterBitColor.Bronze);
				}
				break;

				case 1:
				{
					StateManager.GoToState(FORCE_MOVE_MONSTER_STATE);
				}
				break;
				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		/// <summary>
		/// After a correct drop, prompts the child and enables only the first rock. The monster is
		/// disabled so that only rocks respond.
		/// </summary>
		[State(MOVE_MONSTER_STATE)]
		public void MoveMonsterState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
                    AudioManager.PlayInstruction(new AudioSequence(_helpMonsterCrossWaterToEatThe, _currentStage.TargetAudio));
					_monster.Disable();
					_currentStage.Rocks[0].StartFlashing();
					_currentStage.Rocks[0].Enable();
				}
				break;

				case 1:
				{
					EnableUserInput(15000);
				}
				break;

				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		/// <summary>
		/// Jumps one point and plays the clip for the current phase. The monster then lands on a
		/// rock or on the plate: with 3 rocks, points 1 to 3 go to RockState and point 4 goes to
		/// PlateState.
		/// </summary>
		[State(JUMP_STATE)]
		public void JumpState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
					DisableUserInput();
					StateManager.WaitFor(_monster.JumpToNextStop());
                    AudioManager.PlaySfx(_jumpAudios[_monster.CurrentPhaseNum], 0.5f, false, false);
				}
				break;

				case 1:
				{
					if (_monster.CurrentJumpPoint <= _currentStage.Rocks.Length)
					{
						StateManager.GoToState(ROCK_STATE);
					}
					else
					{
						StateManager.GoToState(PLATE_STATE);
					}
				}
				break;

				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		[State(ROCK_STATE)]
		public void RockState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
					// Points with no phoneme audio show no text; the text slot index is the jump
					// point minus one.
					if (_monster.CurrentJumpPoint <= _currentStage.PhonemeAudios.Count){
						ShowPhonemeTextAndPlayAudio();
					}
				}
				break;

				case 1:
				{
					// While rocks remain, the rock at index CurrentJumpPoint is the next target,
					// so at point 2 the third rock flashes. After the last rock, the plate zone is
					// enabled instead, and the repeat instruction changes to match.
					if (_monster.CurrentJumpPoint < _currentStage.Rocks.Length)
					{
						_currentStage.Rocks[_monster.CurrentJumpPoint].Enable();
						_currentStage.Rocks[_monster.CurrentJumpPoint].StartFlashing();
						AudioManager.SetLastInstruction(new AudioSequence(_helpMonsterCrossWaterToEatThe, _currentStage.TargetAudio));
					}
					else 
					{
						_currentStage.RightSideClickZone.Enable();
						_currentStage.Plate.StartFlashing();
						AudioManager.SetLastInstruction(_moveMonsterHere);
					}
				}
				break;

				case 2:
				{
					EnableUserInput(15000);
				}
				break;

				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		/// <summary>
		/// Slides the revealed letters together and says the whole word. The monster eats the
		/// target, then grows into its next phase. The next phase is loaded only while the phase is
		/// below 4.
		/// </summary>
		[State(PLATE_STATE)]
		public void PlateState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
					DisableUserInput();
				}
				break;

				case 1:
				{
					StateManager.WaitFor(MoveLettersTogether());
					StateManager.WaitFor(AudioManager.Play(_currentStage.TargetAudio));
				}
				break;

				case 2:
				{
					StateManager.WaitFor(_monster.EatItem());
					StateManager.WaitFor(_currentStage.TargetIcon.FadeOut());
					AudioManager.PlaySfx(_monsterEatSfx, 0.5f, false, false);
				}
				break;

				case 3:
                {
					_currentStage.TargetIcon.Dispose();
					if (_monster.CurrentPhaseNum < 4)
					{
						StateManager.WaitFor(_monster.InitializeNextPhase());
					}
				}
				break;

				case 4:
				{
					StateManager.WaitFor(_monster.ChangeToNextMonsterPhase());
					AudioManager.PlaySfx(_transformationSfx, 0.5f, false, false);
				}
				break;

				case 5:
				{
					_monster.DisposePreviousPhase();
				}
				break;

				case 6:
				{
					MoveOnToNextStage();
				}
				break;
				default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		/// <summary>
		/// Used after two wrong drops: the monster jumps by itself and a phoneme is revealed at
		/// each rock. With 3 rocks the steps are jump to 1, show 1, jump to 2, back to step 1 and
		/// show 2, jump to 3, show 3, then jump to 4. At 4 the rock check fails and the letters
		/// blend. This path has no eating or transformation.
		/// </summary>
		[State(FORCE_MOVE_MONSTER_STATE)]
		public void ForceMoveMonsterState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
					DisableUserInput();
					StateManager.WaitFor(_monster.JumpToNextStop());
				}
				break;

				case 1:
				{
					ShowPhonemeTextAndPlayAudio();
				}
				break;

				case 2:
				{
                    StateManager.WaitFor(_monster.JumpToNextStop());
				}
				break;

				case 3:
				{
					if (_monster.CurrentJumpPoint <= _currentStage.Rocks.Length)
					{
						// The break inside the if leaves the switch, so the step counter resumes
						// at interaction 1 and shows the phoneme for the rock just reached.
						StateManager.GoToInteraction(1);
						break;
					}
				}
				break;

				case 4:
				{
                    StateManager.WaitFor(MoveLettersTogether());
					StateManager.WaitFor(AudioManager.Play(_currentStage.TargetAudio));
				}
				break;

				case 5:
				{
					MoveOnToNextStage();
				}
				break;
                default:
                {
                    StateManager.RepeatInteraction();
                }
                break;
			}
		}

		/// <summary>
		/// Slides the monster and both stages, then disposes the old stage and makes the next stage
		/// current. It then builds the stage after it and resets the per-stage counters before
		/// tapping resumes.
		/// </summary>
		[State(MOVE_STAGE_STATE)]
		public void MoveStageState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				{
                    DisableUserInput();
				}
				break;

				case 1:
				{
					StateManager.WaitFor(_monster.MoveToNextStage(_nextStage));
                    StateManager.WaitFor(_currentStage.MoveOffScreen());
					StateManager.WaitFor(_nextStage.MoveOnScreen());

					_iconHi.ChangeParentTo(_nextStage.Background);
					_iconHi.Visible = false;
				}
				break;

				case 2:
				{
					for (int i = 0; i < _phonemeTexts.Count; i++)
					{
						// Detaches the shared text slots so they are not children of the
						// background disposed on the next line.
						_phonemeTexts[i].ChangeParentTo(null);
					}
					
					_currentStage.Dispose();
					_currentStage = _nextStage;
					_nextStage = null;
					_lastChosenIcon = null;

					// Raised before InitializeNextBackgound, so the stage built there is for the
					// question after the new current one; _currentStage is set, so only a next
					// stage is made.
					_currentQuestionNumber++;

					StateManager.WaitFor(InitializeNextBackgound());
				}
				break;

				case 3:
				{
					// Rocks and the right-side zone of each stage are wired only when that stage
					// becomes current, while its icons were wired when it was built.
					WireUpCurrentStagePressEvents();
                        
					if (_nextStage != null)
					{
						_nextStage.PlaceOffScreen();
					}

					_incorrectTries = 0;
				}
				break;

				case 4:
				{
					StateManager.GoToState(TAP_MONSTER_STATE);
				}
				break;

                default:
                {
                    StateManager.RepeatInteraction();
                }
                break;
			}
		}

		/// <summary>
		/// Turns off every interactive sprite and flashes the Let's Go button while its prompt
		/// plays. It records the score when the prompt starts.
		/// </summary>
		[State(END_STATE)]
		public void EndState()
		{
			switch (StateManager.Interaction)
			{
				case 0:
				break;

				case 1:
				{
					for (int i = 0; i < _phonemeTexts.Count; i++)
					{
						_phonemeTexts[i].Disable();
					}

					_currentStage.TargetIcon.Disable();
					_currentStage.DistractorIcon1.Disable();
					_currentStage.DistractorIcon2.Disable();

					for (int i = 0; i < _currentStage.Rocks.Length; i++)
					{
						_currentStage.Rocks[i].Disable();
					}

					_monster.Disable();

					_letsGo.Started += (s, e) => { NavBar.StartFlashing(NavBarButton.LetsGo); };
					_letsGo.Stopped += (s, e) => { NavBar.StopFlashing(NavBarButton.LetsGo); };
					NavBar.EnableButton(NavBarButton.LetsGo, false);
					AudioManager.PlayInstruction(_letsGo);
					ScoreActivity();
				}
				break;
                case 2:
                {
                    EnableUserInput(15000);
                }
                break;
			default:
				{
					StateManager.RepeatInteraction();
				}
				break;
			}
		}

		#endregion
		#region Event Handling Methods

		private void FlashHighlightTimerFired(object sender, EventArgs args)
		{
			if (_monster.IsHighlighted)
			{
				_monster.Unhighlight();
			}
			else
			{
				_monster.Highlight();
			}
		}

		private void ClickMonsterStarted(object sender, EventArgs args)
		{
			StartFlashingMonster();
		}

		/// <summary>
		/// Unsubscribes and disposes the timer, so the monster flash runs through a single playback
		/// of the prompt.
		/// </summary>
		private void ClickMonsterStopped(object sender, EventArgs args)
		{
			_clickMonster.Started -= ClickMonsterStarted;
			_clickMonster.Stopped -= ClickMonsterStopped;
			StopFlashingMonster();
		}

        /// <summary>
        /// Pressing the monster advances only from the tap state; in any other state it replays the
        /// stretched word.
        /// </summary>
        private void MonsterPressed(object sender, PressEventArgs e)
		{
			if (StateManager.State == TAP_MONSTER_STATE)
			{
				StateManager.GoToState(DRAG_ITEM_STATE);
			}
			else 
			{
				PlayCurrentWordPhonemes();
			}
		}

		/// <summary>
		/// The slot index of the pressed text equals its phoneme index, because
		/// ShowPhonemeTextAndPlayAudio fills slot n with phoneme n.
		/// </summary>
		private void TextPressed(object sender, PressEventArgs e)
		{
			var text = sender as IText;
			if (text != null)
			{
				int phonemeNumber = -1;
				for (int i = 0; i < _phonemeTexts.Count; i++)
				{
					if (text == _phonemeTexts[i])
					{
						phonemeNumber = i;
						break;
					}
				}

				PlayPhonemeAudio(phonemeNumber);
			}
		}

		/// <summary>
		/// Rock index i is jump point i + 1, so only the rock whose index equals CurrentJumpPoint,
		/// the next one ahead, starts a jump; pressing any other rock replays its phoneme.
		/// </summary>
		private void RockPressed(object sender, PressEventArgs e)
		{
			AudioManager.InterruptAudioSequence();
			var rock = sender as IGraphic;
			rock.StopFlashing();

			int rockNumber = -1;
			for (int i = 0; i < _currentStage.Rocks.Length; i++)
			{
				if (rock == _currentStage.Rocks[i])
				{
					rockNumber = i;
					break;
				}
			}

			if (_monster.CurrentJumpPoint == rockNumber)
			{
				StateManager.GoToState(JUMP_STATE);
			}
			else
			{
				PlayPhonemeAudio(rockNumber);
			}
		}

		/// <summary>
		/// Jumps to the plate only when the monster stands on the last rock; otherwise replays the
		/// stretched word.
		/// </summary>
		private void RightSideClickZonePressed(object sender, PressEventArgs e)
		{
			_currentStage.Plate.StopFlashing();
			if (_monster.CurrentJumpPoint == _currentStage.Rocks.Length)
			{
				StateManager.GoToState(JUMP_STATE);
			}
			else
			{
				PlayCurrentWordPhonemes();
			}
		}

		/// <summary>
		/// Raises the held icon above everything. After a mistake, picking up an icon also says its
		/// word.
		/// </summary>
		private void IconPressBegan(object sender, PressEventArgs e)
		{
			var icon = sender as IGraphic;
			icon.ZIndex = (int)ZIndex.HeldIcon;

			if (_incorrectTries > 0)
			{
				IAudio audio = GetAudioForIcon(icon);
				AudioManager.Play(audio);
			}
		}

		private void IconPressEnded(object sender, PressEventArgs e)
		{
			var icon = sender as IGraphic;
			if (icon != null)
			{
				// A drop onto the plate slides the icon into place over the plate: it is centered
				// across the plate's width and raised 0.6 of its own height. The icon is then
				// disabled and the drop is judged. A drop anywhere else slides the icon home.
				if (icon.IsCollidingWith(_currentStage.Plate))
				{
					_lastChosenIcon = icon;
					icon.SlideTo(_currentStage.Plate.Location + new Point((_currentStage.Plate.Width - icon.Width) / 2.0, icon.Height * -0.6), 750, 0);
					icon.Disable();

					if (icon == _currentStage.TargetIcon)
					{
						StateManager.GoToState(CORRECT_DRAG_STATE);
					}
					else
					{
						// Counted before the state change, so FirstIncorrectState sees 1 on the
						// first miss and 2 on the second.
						_incorrectTries++;
						StateManager.GoToState(FIRST_INCORRECT_DRAG_STATE);
					}
				}
				else
				{
					MoveIconBack(icon);
				}
			}
		}
		#endregion
		#region Private Methods

		/// <summary>
		/// Centers the revealed phoneme texts on the current background into one row around x = 400
		/// at the first text's height. Example: widths 60, 80 and 100 total 240, so the row starts
		/// at 280 and the texts start at 280, 340 and 420. RegPoint is added because each text's
		/// location is its centered reg point, not its left edge.
		/// </summary>
		private WaitEvent[] MoveLettersTogether(int duration = 1200)
		{
			List<WaitEvent> waitEvents = new List<WaitEvent>();

			double textsWidth = 0;
			int i = 0;

			for (i = 0; i < _phonemeTexts.Count; i++)
			{
				if (_phonemeTexts[i] != null && _phonemeTexts[i].Visible && _phonemeTexts[i].ParentSprite == _currentStage.Background)
				{
					textsWidth += _phonemeTexts[i].Width;
				}
			}

			double x = (400 - textsWidth / 2);
			double y = _phonemeTexts[0].Location.Y;
			for (i = 0; i < _phonemeTexts.Count; i++)
			{
				if (_phonemeTexts[i] != null && _phonemeTexts[i].Visible && _phonemeTexts[i].ParentSprite == _currentStage.Background)
				{
					waitEvents.Add(_phonemeTexts[i].SlideTo(new Point(x, y) + _phonemeTexts[i].RegPoint, duration));
					x += _phonemeTexts[i].Width;
				}
			}

			return waitEvents.ToArray();
		}

		/// <summary>
		/// Continues only if a next stage exists; with 5 questions, question 5 fails 5 &lt; 5 and
		/// the activity ends.
		/// </summary>
		private void MoveOnToNextStage()
		{
			if (_currentQuestionNumber < _data.Questions.Count && _nextStage != null)
			{
				StateManager.GoToState(MOVE_STAGE_STATE);
			}
			else
			{
				StateManager.GoToState(END_STATE);
			}
		}

		/// <summary>
		/// Reveals the phoneme for the rock just reached, using slot and data index
		/// CurrentJumpPoint - 1. Subtracting (-width/2, 150) from the rock's location puts the text
		/// centre half a rock width right of the rock's location and 150 above it. The phoneme
		/// audio is waited on.
		/// </summary>
		private void ShowPhonemeTextAndPlayAudio()
		{
			StateManager.WaitFor(AudioManager.Play(_currentStage.PhonemeAudios[_monster.CurrentJumpPoint - 1]));

			_phonemeTexts[_monster.CurrentJumpPoint - 1].ChangeParentTo(_currentStage.Background);
			_phonemeTexts[_monster.CurrentJumpPoint - 1].SetText(_data.Questions[_currentStage.StageNumber - 1].PhonemeTexts[_monster.CurrentJumpPoint - 1]);
			_phonemeTexts[_monster.CurrentJumpPoint - 1].CenterRegPoint();
			_phonemeTexts[_monster.CurrentJumpPoint - 1].Location = _currentStage.Rocks[_monster.CurrentJumpPoint - 1].Location - new Point(_currentStage.Rocks[_monster.CurrentJumpPoint - 1].Width / -2.0, 150);
			_phonemeTexts[_monster.CurrentJumpPoint - 1].Visible = true;
		}

		/// <summary>
		/// Returns null, and plays nothing, when the number is past the stage's phoneme list, such
		/// as for a rock with no phoneme.
		/// </summary>
		private WaitEvent PlayPhonemeAudio(int phonemeNumber)
		{
			if (phonemeNumber < _currentStage.PhonemeAudios.Count)
			{
				return AudioManager.Play(_currentStage.PhonemeAudios[phonemeNumber]);
			}

			return null;
		}

		private WaitEvent PlayCurrentWordPhonemes()
		{
			return AudioManager.Play(_currentStage.TargetStretchAudio);
		}

		private void WireUpCurrentStagePressEvents()
		{
			for (int i = 0; i < _currentStage.Rocks.Length; i++)
			{
				_currentStage.Rocks[i].Pressed += RockPressed;
			}
			_currentStage.RightSideClickZone.Pressed += RightSideClickZonePressed;
		}

		/// <summary>
		/// Builds the current stage on the first call only. It then builds the next stage if a
		/// later question exists. Because the question number is one-based,
		/// Questions[_currentQuestionNumber] is the next question: with 3 questions at question 3,
		/// 3 &lt; 3 fails and no next stage is made. Returns the download waits of any stage it
		/// built.
		/// </summary>
		private WaitEvent[] InitializeNextBackgound()
		{
			List<WaitEvent> waitEvents = new List<WaitEvent>();

			if (_currentStage == null)
			{
				_currentStage = new Stage(Factory.GraphicFactory, Factory.AudioFactory, Factory.RectangleFactory, RandomFactory, MediaSet, _data.Questions[_currentQuestionNumber - 1].PhonemeTexts.Count, _currentQuestionNumber);
				var waitEvent = SetUpStage(_currentStage);
				waitEvents.AddRange(waitEvent);
			}

			if (_nextStage == null && _currentQuestionNumber < _data.Questions.Count)
			{
				_nextStage = new Stage(Factory.GraphicFactory, Factory.AudioFactory, Factory.RectangleFactory, RandomFactory, MediaSet, _data.Questions[_currentQuestionNumber].PhonemeTexts.Count, _currentQuestionNumber + 1);
				var waitEvent = SetUpStage(_nextStage);
				waitEvents.AddRange(waitEvent);
			}

			return waitEvents.ToArray();
		}

		/// <summary>
		/// Starts the stage download, wires its icons and assigns every layer; only the download
		/// wait is returned for the caller to wait on.
		/// </summary>
		private WaitEvent[] SetUpStage(Stage stage)
		{
			List<WaitEvent> waitEvents = new List<WaitEvent>();

			waitEvents.Add(stage.Download());

			WireUpIconPressEvents(stage);

			stage.Background.ZIndex = (int)ZIndex.Stage;
			stage.Cloud.ZIndex = (int)ZIndex.Cloud;
			for (int i = 0; i < stage.Rocks.Length; i++)
			{
				stage.Rocks[i].ZIndex = (int)ZIndex.Rocks;
			}
			stage.Plate.ZIndex = (int)ZIndex.Plate;
			stage.RightSideClickZone.ZIndex = (int)ZIndex.RightSideClickZone;
			stage.TargetIcon.ZIndex = (int)ZIndex.Icon;
			stage.DistractorIcon1.ZIndex = (int)ZIndex.Icon;
			stage.DistractorIcon2.ZIndex = (int)ZIndex.Icon;

			return waitEvents.ToArray();
		}

		private void WireUpIconPressEvents(Stage stage)
		{
			if (stage != null)
			{
				stage.TargetIcon.PressEnded += IconPressEnded;
				stage.TargetIcon.PressBegan += IconPressBegan;
				stage.DistractorIcon1.PressEnded += IconPressEnded;
				stage.DistractorIcon1.PressBegan += IconPressBegan;
				stage.DistractorIcon2.PressEnded += IconPressEnded;
				stage.DistractorIcon2.PressBegan += IconPressBegan;
			}
		}

		/// <summary>
		/// Returns null for an icon that is not one of the current stage's three.
		/// </summary>
		private IAudio GetAudioForIcon(IGraphic icon)
		{
			IAudio audio = null;

			if (icon == _currentStage.TargetIcon)
			{
				audio = _currentStage.TargetAudio;
			}
			else if (icon == _currentStage.DistractorIcon1)
			{
				audio = _currentStage.DistractorAudio1;
			}
			else if (icon == _currentStage.DistractorIcon2)
			{
				audio = _currentStage.DistractorAudio2;
			}

			return audio;
		}

		/// <summary>
		/// Returns the icon to its layer and slides it to the home location of whichever of the
		/// three icons it is.
		/// </summary>
		private void MoveIconBack(IGraphic icon)
		{
			icon.ZIndex = (int)ZIndex.Icon;
			if (icon == _currentStage.TargetIcon)
			{
				icon.SlideTo(_currentStage.TargetIconLocation, 750, 0);
			}
			else if (icon == _currentStage.DistractorIcon1)
			{
				icon.SlideTo(_currentStage.Distractor1IconLocation, 750, 0);
			}
			else if (icon == _currentStage.DistractorIcon2)
			{
				icon.SlideTo(_currentStage.Distractor2IconLocation, 750, 0);
			}
		}

        private void StartFlashingMonster()
        {
            _monster.Highlight();
            _flashHighlightTimer.Start();
        }

        private void StopFlashingMonster()
        {
            _flashHighlightTimer.Stop();
            _flashHighlightTimer.Dispose();
            _monster.Unhighlight();
        }

        private void ScoreActivity()
        {
            // Chooses the score key by comparing DataSet with MOVE_STAGE_STATE, whose value is 14:
            // data sets below 14 use the first key.
            string key = DataSet < MOVE_STAGE_STATE ? "Phonemic_Blending" : "Blend_Phonemes";

            // The score is the number of stages solved on the first try out of the number of
            // questions.
            var activityScoreData = new Dictionary<string, short[]>
            {
                {key, new[] {_numberCorrectOnFirstTry, (short)_data.Questions.Count}}
            };

            SetPercentageScoresData(activityScoreData);
        }
		#endregion
	}
}
