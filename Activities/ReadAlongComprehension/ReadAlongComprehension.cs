/*
 * Runs a drag-and-drop reading activity as a state machine. Each question shows a sentence with an
 * underscore blank and three answer words, and reads the question aloud; one question type also
 * reads a story excerpt with word-by-word highlighting. The learner then drags a word onto a light
 * spot. Each [State] method switches on StateManager.Interaction to step through its cases and
 * hands WaitFor the audio or delay a step waits on. Press handlers on the answer texts judge the
 * drop and jump to the correct or incorrect state. Sprites are built once in SetupAndIntro and
 * refilled per question by PrepareActivityForNextQuestion, and the first-try count and question
 * total are reported at the end.
 */
using System;
using System.Collections.Generic;
using System.Text;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs.English;
using Imagine.Activities.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;
using Imagine.Interface.Primitives;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;

namespace Imagine.Activities.ReadAlongComprehension
{

	[ProductFeature(Imagine.Interface.Enum.Product.ImagineMath)]
    [ActivityVisibility(Imagine.Interface.Enum.ReleaseLevel.Beta, Imagine.Interface.Enum.ReleaseVisibility.Visible)]
    public class ReadAlongComprehension : Activity
    {
        #region Private Properties
        /// <summary>
        /// State ids used by the [State] attributes and StateManager.GoToState. The flow is intro,
        /// read question, wait for drop, then correct or incorrect drop, question end, and end.
        /// </summary>
        protected const int INTRO_STATE               = 1;
        protected const int READ_QUESTION_STATE       = 2;
        protected const int WAIT_FOR_DROP_STATE       = 3;
        protected const int CORRECT_DROP_STATE        = 4;
        protected const int INCORRECT_DROP_STATE      = 5;
        protected const int QUESTION_END_STATE        = 6;
        protected const int END_STATE                 = 7;
        
        /// <summary>
        /// Two congratulation clips; CorrectDrop picks one with RandomFactory.Next(2), so index 0
        /// or 1.
        /// </summary>
        private Imagine.Interface.Sprites.IAudio[]  _congrats = new Imagine.Interface.Sprites.IAudio[2];
        
        /// <summary>
        /// Width of each answer text, which sits inside its selection box at _answerTextLocation.
        /// </summary>
        private const int  _answerTextWidth        = 185;
        private const int  _typeAQuestionTextWidth = 265; // Determined by question text length, different spacing for Answer Text
        private const int  _typeBQuestionTextWidth = 580; // Can be longer because of excerpt box
        private const int  _typeBExcerptTextWidth  = 640; // Determined by excerpt box, could be tricky to determine if longer than one line
        /// <summary>
        /// Rough pixel width of one underscore. ResetQuestionText uses it to turn an overflow in
        /// pixels into a count of underscores.
        /// </summary>
        private const int  _approxUnderscoreWidth  = 14;
                
        // Data
        private ReadAlongComprehensionDataSetData _data = null;

        // Location properties
        private readonly Point                _answerTextLocation        = new Point( 111, 48);

        /// <summary>
        /// Three answer slots from left to right at the same height. Slot i gets the i-th shuffled
        /// answer choice, so WaitForDrop reads the choices in left-to-right screen order.
        /// </summary>
        private readonly List<Point>    _answerHolderLocations = new List<Point>()
                                                                    {
                                                                        new Point( 60, 420),
                                                                        new Point(300, 420),
                                                                        new Point(540, 420)
                                                                    };
        
        /// <summary>
        /// Type A layout: question text beside a picture, with the graphic light spot as the drop
        /// target.
        /// </summary>
        private readonly Point                _typeAQuestionLocation          = new Point(105, 70);
        private readonly Point                _typeAQuestionLightSpotLocation = new Point( 37, 21);
        private readonly Point                _typeAGraphicLocation           = new Point(417, 63);
        private readonly Point                _typeAGraphicBorderLocation     = new Point(409, 58);
        
        /// <summary>
        /// Type B layout: question text below the story excerpt box, with the text light spot as
        /// the drop target.
        /// </summary>
        private readonly Point                _typeBQuestionLocation          = new Point(105, 250);
        private readonly Point                _typeBQuestionLightSpotLocation = new Point( 37, 205);
        private readonly Point                _typeBExceprtLocation           = new Point( 45,  45);
        private readonly Point                _typeBExcerptBoxLocation        = new Point( 43,  44);
                
        // Audio
        private Imagine.Interface.Sprites.IAudio    _instruct1       = null;
        private Imagine.Interface.Sprites.IAudio    _instruct2       = null;
        private Imagine.Interface.Sprites.IAudio    _instruct3       = null;
        private Imagine.Interface.Sprites.IAudio    _instruct4       = null;
        private Imagine.Interface.Sprites.IAudio    _instruct5       = null;
        private Imagine.Interface.Sprites.IAudio    _instruct7       = null;
        private Imagine.Interface.Sprites.IAudio    _letsGo          = null;
        private Imagine.Interface.Sprites.IAudio    _correctSfx      = null;
        private Imagine.Interface.Sprites.IAudio    _incorrectSfx    = null;
        private Imagine.Interface.Sprites.IAudio    _bgMusic         = null;
        /// <summary>
        /// Reloaded per question. The excerpt clip stays null for type A questions, and
        /// ReadQuestion and the excerpt press handler skip it then.
        /// </summary>
        private Imagine.Interface.Sprites.IAudio    _currentQuestionAudio        = null;
        private Imagine.Interface.Sprites.IAudio    _currentQuestionExcerptAudio = null;
        /// <summary>
        /// Answer clips in fixed order: index 0 reads the correct answer, and 1 and 2 read the
        /// distractors. They match _answerTexts by index, not by on-screen slot.
        /// </summary>
        private List<Imagine.Interface.Sprites.IAudio>    _answerAudios;
        private Imagine.Interface.Sprites.IAudio   _completeAudio    = null;
        
        // Data to keep track of highlighted words
        private readonly Dictionary<string, int>  _wordInstances   = new Dictionary<string, int>();
               
        // Graphics, Texts, Rectangles, Ellipses
        private Imagine.Interface.Sprites.IGraphic             _background = null;
        /// <summary>
        /// Built once with three entries. _answerTexts[i] keeps the answer/distractor order while
        /// its on-screen holder changes each question.
        /// </summary>
        private List<Imagine.Interface.Sprites.IGraphic>       _answerHolders = null;
        private Imagine.Interface.Sprites.IGraphic             _questionGraphicBorder = null;
        private Imagine.Interface.Sprites.IGraphic             _questionGraphicLightSpot = null;
        private Imagine.Interface.Sprites.IGraphic             _questionTextLightSpot = null;
        private Imagine.Interface.Sprites.IGraphic             _textExcerptBox = null;
        private Imagine.Interface.Sprites.IGraphic             _currentQuestionGraphic = null;
        private List<Imagine.Interface.Sprites.IText>          _answerTexts = null;
        private Imagine.Interface.Sprites.IText                _currentQuestionExcerptText = null;
        private Imagine.Interface.Sprites.IText                _currentQuestionText = null;
        
        // Question Control
        private int                                 _currentQuestion        = 0;
        /// <summary>
        /// Wrong drops on the current question, reset per question. It picks the reward colour and
        /// decides whether the answer choices are read again.
        /// </summary>
        private int                                 _numberOfIncorrects     = 0;
        /// <summary>
        /// Answer texts in shuffled order, each paired with its clip and assigned holder.
        /// </summary>
        private List<TextWithAudio>                 _currentAnswerChoices = null;
        /// <summary>
        /// Run of underscores as long as the longest answer, shown in place of each underscore in
        /// the question. ResetQuestionText may insert spaces into it.
        /// </summary>
        private String                              _currentQuestionUnderline;

		// Scoring
        private short								_numCorrectOnFirstTry		= 0;

		// Progress Dots
		private Imagine.Interface.Sprites.IProgressDots 	_progressDots = null;
		private readonly IProgressDotsFactory 				_progressDotsFactory;
		#endregion

		#region Protected Properties
		// Note: None of these properties are required for the Template State Machine to function, they
		// are here to show how custom states might access the Activity's content.
		protected int GnumberOfIncorrects { get { return _numberOfIncorrects; } }

		protected List<Imagine.Interface.Sprites.IGraphic> GanswerHolders { get { return _answerHolders; } }
		
		protected List<QuaviTix.Point> GanswerHolderLocations { get { return _answerHolderLocations; } }

		protected List<Imagine.Interface.Sprites.IText> GanswerTexts { get { return _answerTexts; } }

		protected int GcurrentQuestion { get { return _currentQuestion; } }

		protected ReadAlongComprehensionDataSetData Gdata { get { return _data; } }
		
		protected QuaviTix.Point GanswerTextLocation { get { return _answerTextLocation; } }

		protected Imagine.Interface.Sprites.IGraphic GquestionGraphicLightSpot { get { return _questionGraphicLightSpot; } }
		
		protected Imagine.Interface.Sprites.IGraphic GquestionTextLightSpot { get { return _questionTextLightSpot; } }
		
		protected Imagine.Interface.Sprites.IText GcurrentQuestionExcerptText{ get { return _currentQuestionExcerptText; } }
		
		protected Imagine.Interface.Sprites.IText GcurrentQuestionText { get { return _currentQuestionText; } }
		#endregion
		
		#region Constructor
        /// <summary>
        /// Loads the questions for the current DataSet up front so every state can read
        /// _data.Questions. The progress dots are created later in SetupAndIntro, from the question
        /// count.
        /// </summary>
        public ReadAlongComprehension(ActivityDependencies dependencies, IProgressDotsFactory progressDotsFactory) : base(dependencies)
        {
            _data = new ReadAlongComprehensionDataProvider(DynamicDataProvider).GetQuestionsForDataSet(DataSet);
			
			// Factory Progress Dots
			_progressDotsFactory = progressDotsFactory;
        }
		#endregion

		#region Activity States

		/// <summary>
		/// Step 0 builds all shared sprites and audio. Step 1 shows the progress dots and loads the
		/// first question. Steps 2 and 3 start the looping music and play two instructions, and
		/// step 4 moves on to reading the question.
		/// </summary>
		[State(INTRO_STATE)]
		public void SetupAndIntro()
		{
			switch (StateManager.Interaction)
			{
				//Initialize sprites and audio
				case 0:
					// Sets the question index to -1 so the PrepareActivityForNextQuestion call in
					// step 1 lands on question 0.
					SetUpQuestions();
					
					//Instantiate Progress Dots
					_progressDots = _progressDotsFactory.Create(_data.Questions.Count, 5);
					
					//Download Progress Dots
					StateManager.WaitFor(_progressDots.Download());
					
					//Instantiate Audio
					_instruct1          = InitializeAudio("Instruct1", AudioType.Sfx, AudioRequirement.Required, true);
					_instruct2          = InitializeAudio("Instruct2", AudioType.Sfx, AudioRequirement.Required, true);
					_instruct3          = InitializeAudio("Instruct3", AudioType.Sfx, AudioRequirement.Required, true);
					_instruct4          = InitializeAudio("Instruct4", AudioType.Sfx, AudioRequirement.Required, true);
					_instruct5          = InitializeAudio("Instruct5", AudioType.Sfx, AudioRequirement.Required, true);
		            _instruct7          = InitializeAudio("Instruct7", AudioType.Sfx, AudioRequirement.Required, true);
					_congrats[0]		= InitializeAudio("Congrats1", AudioType.Sfx, AudioRequirement.Required, true);
					_congrats[1]		= InitializeAudio("Congrats2", AudioType.Sfx, AudioRequirement.Required, true);
		            _letsGo             = InitializeAudio("LetsGo",    AudioType.Sfx, AudioRequirement.Required, true);
					// The LetsGo nav button flashes only while this clip plays.
					_letsGo.Started += (s,e) => NavBar.StartFlashing(NavBarButton.LetsGo);
					_letsGo.Stopped += (s,e) => NavBar.StopFlashing(NavBarButton.LetsGo);
					_correctSfx         = InitializeAudio("CorrectSFX", AudioType.Music, AudioRequirement.Required, true);
		            _incorrectSfx       = InitializeAudio("IncorrectSFX", AudioType.Music, AudioRequirement.Required, true);
		            _bgMusic		= InitializeAudio("BGMusic", AudioType.Music, AudioRequirement.Required, true);
		            
		            //Instantiate Graphics
		            _background         = InitializeGraphic("Background", null, false, true);
		            _background.Location = new Point(0, 0);
		            
		            _questionGraphicLightSpot = InitializeGraphic("QuestionGraphicLightSpot", null,false,true);
		            
		            _questionGraphicBorder = InitializeGraphic("QuestionGraphicBorder", null, false, true);
		            
		            _questionTextLightSpot = InitializeGraphic("QuestionTextLightSpot", null, false, true);

					_textExcerptBox = InitializeGraphic("TextExcerptBox", null, false, true);
					
					_textExcerptBox.Pressed += _textExcerptBox_Pressed;
		            
		            //Instantiate Texts
		            _currentAnswerChoices = new List<TextWithAudio>();
		            _answerAudios = new List<IAudio>();
		            
				    //Instantiate Text Holders
				    _answerHolders = new List<IGraphic>();
				    
	                _answerTexts = new List<IText>();
		            
		            // The three answer texts are created once and reused for every question.
		            // Vars["Index"] records each text's fixed position in _answerTexts and
		            // _answerAudios for answer_PressBegan.
		            for (int i = 0; i < 3; i++)
		            {
					    IGraphic textHolder = InitializeGraphic("SelectionBox", null, false, true);
						textHolder.Location = _answerHolderLocations[i] ;
					    
					    
					    IText text = InitializeText("", null);
					    text.FontSize = 24;
					    text.SetHighlightColor(255,255,255);
					    text.Width = _answerTextWidth;
					    text.TextAlignment = TextAlignment.Left;
					    text.CenterRegPoint(false, true);
					    // The text is offset from its holder by _answerTextLocation; the same
					    // offset is reapplied whenever it snaps back to a holder.
					    text.Location = textHolder.Location + _answerTextLocation;
					    
					    // Dragging lets a text be carried onto a light spot; answer_PressEnded
					    // decides what happens on release.
					    text.Dragging.IsEnabled = true;
					    text.Vars["Index"]=i;
					    text.PressBegan += answer_PressBegan;
					    text.PressEnded += answer_PressEnded;
					    
					    _answerHolders.Add(textHolder);
					    _answerTexts.Add(text);
		            }
		            
		            _currentQuestionExcerptText = InitializeText("", _textExcerptBox);
		            _currentQuestionExcerptText.Width = _typeBExcerptTextWidth;
		            _currentQuestionExcerptText.SetHighlightColor(255,255,255);
		            
		            _currentQuestionText = InitializeText("", null);
		            _currentQuestionText.FontFamily = FontFamily.SourceSansPro;
		            _currentQuestionText.FontSize = 28;
		            
		            _currentQuestionText.Pressed += _currentQuestionText_Pressed;
					
		            break;
				case 1:
					_progressDots.Initialize();
					_progressDots.CenterOnScreenAtY(555);
					NavBar.LegacyShow(false, false);
		            _progressDots.Show();
					// Raises the index from -1 to 0 and fills the sprites before any audio refers
					// to the question.
					PrepareActivityForNextQuestion();
					break;
                case 2:
					AudioManager.PlaySfx(_bgMusic, 1, true);
					StateManager.WaitFor(AudioManager.Play(_instruct1));
					break;
				case 3:
					StateManager.WaitFor(AudioManager.Play(_instruct2));
					break;
				case 4:
					StateManager.GoToState(READ_QUESTION_STATE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

        /// <summary>
        /// Disables input and plays the excerpt first when the question has one, then the question
        /// audio, then moves to waiting for a drop. When the excerpt clip is null, step 0 waits on
        /// nothing and step 1 follows.
        /// </summary>
        [State(READ_QUESTION_STATE)]
		public void ReadQuestion()
		{			
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput();
					if (_currentQuestionExcerptAudio != null)
					{
						StateManager.WaitFor(AudioManager.Play(_currentQuestionExcerptAudio));
					}
					break;
				case 1:
					StateManager.WaitFor(AudioManager.Play(_currentQuestionAudio));
					break;
				case 2:
					StateManager.GoToState(WAIT_FOR_DROP_STATE);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		
		/// <summary>
		/// On the first try each answer choice is read aloud in shuffled order, which is left to
		/// right on screen, with a 1000 ms pause after each. After a wrong drop the readings and
		/// the instruction are skipped, but the three pauses still run. Step 7 reopens input for
		/// the next drag.
		/// </summary>
		[State(WAIT_FOR_DROP_STATE)]
		public void WaitForDrop()
		{
			switch(StateManager.Interaction)
			{
				case 0:
					if (_numberOfIncorrects == 0)
					{
		            	// Set as the last instruction before the choices are read; step 7 plays it
		            	// once input is enabled.
		            	AudioManager.SetLastInstruction(_instruct3);
		            	StateManager.WaitFor(Delay(1000));
					}
					break;
				case 1:
					if (_numberOfIncorrects == 0)
					{
						StateManager.WaitFor(this.AudioManager.Play(_currentAnswerChoices[0].IAudio));
					}
					break;
				case 2:
					StateManager.WaitFor(Delay(1000));
					break;
				case 3:
					if (_numberOfIncorrects == 0)
					{
						StateManager.WaitFor(AudioManager.Play(_currentAnswerChoices[1].IAudio));
					}
					break;
				case 4:
					StateManager.WaitFor(Delay(1000));
					break;
				case 5:
					if (_numberOfIncorrects == 0)
					{
						StateManager.WaitFor(AudioManager.Play(_currentAnswerChoices[2].IAudio));
					}
					break;
				case 6:
					StateManager.WaitFor(Delay(1000));
					break;
                case 7:
                    EnableUserInput(15000, false);
                    if (_numberOfIncorrects == 0)
                    {
						AudioManager.PlayInstruction(_instruct3);
                    }
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		
		/// <summary>
		/// Scores the question by _numberOfIncorrects. Zero gives a green bit, a correct dot and a
		/// first-try point; one gives amber and a recovered dot; two or more give red and an
		/// incorrect dot. It then locks the sprites, plays the correct sound with a random congrats
		/// clip, reads the full sentence and picks the next state.
		/// </summary>
		[State(CORRECT_DROP_STATE)]
		public void CorrectDrop()
		{
			switch(StateManager.Interaction)
			{
				//Update Scoring and give prize
				case 0:
					if (_numberOfIncorrects == 0)
					{
						_numCorrectOnFirstTry++;
						RewardManager.AddBoosterBit(BoosterBitColor.Green);
						_progressDots.SetStatus(Imagine.Interface.Sprites.ProgressDotStatus.AsCorrect, _currentQuestion);
					}
					else if (_numberOfIncorrects == 1)
					{
						RewardManager.AddBoosterBit(BoosterBitColor.Amber);
						_progressDots.SetStatus(Imagine.Interface.Sprites.ProgressDotStatus.Recovered, _currentQuestion);
					}
					else
					{
						RewardManager.AddBoosterBit(BoosterBitColor.Red);
						_progressDots.SetStatus(Imagine.Interface.Sprites.ProgressDotStatus.AsIncorrect, _currentQuestion);
					}
					
					DisableUserInput();
					
					StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_correctSfx, _congrats[RandomFactory.Next(2)])));
					
					foreach (IText text in _answerTexts)
					{
						text.Disable();
						// Ungray undoes the gray set on wrongly dropped texts during retries, so
						// all three look normal again while disabled.
						text.Ungray();
					}
					
					_currentQuestionText.Disable();
					_textExcerptBox.Disable();
					
					break;
				
				//Read full sentence
				case 1:
					StateManager.WaitFor(AudioManager.Play(_completeAudio));
					break;

				//Determine next state
				case 2:
					// With 5 questions, indexes 0 to 3 go to QUESTION_END_STATE to load the next
					// question, and index 4 ends the activity.
					if (_currentQuestion < _data.Questions.Count - 1)
					{
						//Go to the next question
						StateManager.GoToState(QUESTION_END_STATE);
					}
					else
					{
						//End the activity
						StateManager.GoToState(END_STATE);
					}
					break;
					
				case 3:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		
		/// <summary>
		/// Counts the miss, plays the incorrect sound then an instruction, and marks the dot
		/// incorrect for now; CorrectDrop later overwrites the dot. The wrongly dropped text stays
		/// grayed and disabled, so only the remaining choices can be tried.
		/// </summary>
		[State(INCORRECT_DROP_STATE)]
		public void IncorrectDrop()
		{
			switch(StateManager.Interaction)
			{
				//Increment numberOfIncorrects
				case 0:
					_numberOfIncorrects++;
					
					StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_incorrectSfx, _instruct4)));
					
					_progressDots.SetStatus(Imagine.Interface.Sprites.ProgressDotStatus.AsIncorrect, _currentQuestion);
					
					break;
				
				//Give user another chance
				case 1:
					EnableUserInput(15000, false);
					AudioManager.PlayInstruction(_instruct5);
					
					// Restores the underscore blank, since answer_PressEnded wrote the wrong word
					// into the question text.
					ResetQuestionText();
					break;
				
				//Go back to the click and drag state
				case 2:
					StateManager.GoToState(WAIT_FOR_DROP_STATE);
					break;
				
				
				default:
					StateManager.RepeatInteraction();
					break;

			}
		}
		
		/// <summary>
		/// Stops any audio, loads the next question and goes to read it.
		/// PrepareActivityForNextQuestion has already raised _currentQuestion, so the check in step
		/// 2 uses the new index.
		/// </summary>
		[State(QUESTION_END_STATE)]
		public void QuestionEnd()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					NavBar.StopFlashing(NavBarButton.Continue);
					NavBar.DisableButton(NavBarButton.Continue, true);
					
					AudioManager.InterruptAudio();
					break;
				case 1:
					PrepareActivityForNextQuestion();
					break;
				case 2:
					// On the path from CorrectDrop the raised index is still below the count, so
					// this goes to READ_QUESTION_STATE.
					if(_currentQuestion < _data.Questions.Count)
					{
						StateManager.GoToState(READ_QUESTION_STATE);
						break;
					}
					else
					{
    					StateManager.GoToState(END_STATE);
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		
		/// <summary>
		/// Step 0 does nothing. Step 1 shows the nav bar with LetsGo enabled, plays the closing
		/// instruction and submits the score. Step 2 plays the LetsGo prompt, which flashes the
		/// button, and reopens input.
		/// </summary>
		[State(END_STATE)]
		public void EndState()
		{
			switch(StateManager.Interaction)
			{
				case 1:
					NavBar.EnableButton(NavBarButton.LetsGo);
					NavBar.LegacyShow(false,false);
                    StateManager.WaitFor(AudioManager.Play(_instruct7));
					
					ScoreDataset();
					break;
				case 2:
					AudioManager.PlayInstruction(_letsGo);
					EnableUserInput(15000, false);
					break;
                case 0:
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion

		#region Object Events
		/// <summary>
		/// Runs when a dragged answer is released. A release over whichever light spot is visible
		/// (the graphic spot for type A, the text spot for type B) counts as an answer. The word is
		/// written into the blank, the text is grayed, disabled and returned to its holder, and the
		/// state is chosen by comparing the word with AnswerText. Any other release snaps the text
		/// back to its own slot via Vars["LocationIndex"].
		/// </summary>
		private void answer_PressEnded(object sender, PressEventArgs e)
		{
			Imagine.Interface.Sprites.IText text  = sender as Imagine.Interface.Sprites.IText;
			if(text != null)
			{
				if((_questionGraphicLightSpot.Visible && _questionGraphicLightSpot.HitTest(e.Point)) || (_questionTextLightSpot.Visible && _questionTextLightSpot.HitTest(e.Point)))
				{
					DisableUserInput();
					
					String word = text.GetText();
					
					ReplaceBlankWithWord(word);
					
					text.Visible = true;
					text.Gray();
					text.Disable();
					
					// Finds this text's pair by comparing displayed text, then moves it back to
					// that pair's holder.
					for(int i = 0; i < _currentAnswerChoices.Count; i++)
					{
						if (_currentAnswerChoices[i].IText.GetText() == text.GetText())
						{
							text.Location = _currentAnswerChoices[i].Holder.Location + _answerTextLocation;
						}
					}
					
					// Plain string equality, so the dropped text must match AnswerText exactly,
					// case included.
					if (word == _data.Questions[_currentQuestion].AnswerText)
					{
						StateManager.GoToState(CORRECT_DROP_STATE);
					}
					else
					{
						StateManager.GoToState(INCORRECT_DROP_STATE);
					}
				}
				else
				{
					int locationIndex = (int)text.Vars["LocationIndex"];
					Imagine.Interface.Sprites.IGraphic holder = _currentAnswerChoices[locationIndex].Holder;
					text.Location = holder.Location + _answerTextLocation;
				}
			}
		}
		
		/// <summary>
		/// Plays the clip at the text's fixed Index, which is the clip loaded for that same text.
		/// Pressing an answer therefore reads it aloud whatever slot it sits in.
		/// </summary>
		private void answer_PressBegan(object sender, PressEventArgs e)
		{			
			Imagine.Interface.Sprites.IText text  = sender as Imagine.Interface.Sprites.IText;
			
			int locationIndex = (int)text.Vars["Index"];
			AudioManager.Play(_answerAudios[locationIndex]);
		}
		
		private void _textExcerptBox_Pressed(object sender, PressEventArgs e)
		{
			if (_currentQuestionExcerptAudio != null)
			AudioManager.Play(_currentQuestionExcerptAudio);
		}
		
		private void _currentQuestionText_Pressed(object sender, PressEventArgs e)
		{
			if (_currentQuestionAudio != null)
			AudioManager.Play(_currentQuestionAudio);
		}
		#endregion

		#region Audio Events
		/// <summary>
		/// Clearing the counts on each start lets a replay highlight from the first occurrence
		/// again.
		/// </summary>
		private void _currentQuestionExcerptAudio_Started(object sender, AudioEventArgs e)
		{
			_wordInstances.Clear();
		}
		
		private void _currentQuestionExcerptAudio_Stopped(object sender, AudioEventArgs e)
		{
			_currentQuestionExcerptText.UnHighlightAllText();
		}
		
		/// <summary>
		/// Each cue point carries one word, and the count makes the nth cue of a word highlight its
		/// nth appearance. Example: cues the, dog, the highlight occurrence 1 of the, occurrence 1
		/// of dog, then occurrence 2 of the. Earlier highlights are cleared first so only one word
		/// is lit.
		/// </summary>
		private void _currentQuestionExcerptAudio_CuePointReached(object sender, CuePointReachedEventArgs e)
		{
			_currentQuestionExcerptText.UnHighlightAllText();
			
			String word = e.Text.ToLower();
			
			if (_wordInstances.ContainsKey(word))
			{
				_wordInstances[word] = _wordInstances[word]+1;
			}
			else
			{
				_wordInstances.Add(word, 1);
			}
			
			_currentQuestionExcerptText.HighlightText(word, _wordInstances[word], true, true, true);
		}
		#endregion
		
		#region Helper Functions
		private void ReplaceBlankWithWord(String word)
		{
			String question = _data.Questions[_currentQuestion].QuestionText;
			
			int index = question.IndexOf('_');
			
			question = question.Replace("_","");
			
			question = question.Insert(index, word);
	        
	        _currentQuestionText.SetText(question);
			
	        _currentQuestionText.UnderlineText(word, 1, QuaviTix.Colors.White);
		}
		
		/// <summary>
		/// Shows the question with the underscore run in place of each underscore. While the last
		/// underscore lies less than 30 units from the right edge or past it, a space is inserted
		/// into the run and the text is re-measured. Example: freeSpace -45 gives ceil(-45/14) =
		/// -3, so 3 spaces' worth; freeSpace -10 gives 0, which is raised to 3. With an
		/// 8-underscore run and 3, the space goes at index 4, giving "____ ____". The finished run
		/// is highlighted as the blank.
		/// </summary>
		private void ResetQuestionText()
		{
			String question = _data.Questions[_currentQuestion].QuestionText.Replace("_",_currentQuestionUnderline);
	        _currentQuestionText.SetText(question);
	        
	        Point lastSpotInLine = _currentQuestionText.ConvertPositionToLocation(question.LastIndexOf('_'));
	        
	        double writableX = 30; 
	        
	        double freeSpace = _currentQuestionText.Width - lastSpotInLine.X - writableX;
			
			while (freeSpace < 0)
			{
				int numberOfSpacesToBeRemoved = -1 * (int)Math.Ceiling(freeSpace / _approxUnderscoreWidth);
				
				if (numberOfSpacesToBeRemoved < 3)
				{
					numberOfSpacesToBeRemoved = 3;
				}
				
				// The space goes in just before the last numberOfSpacesToBeRemoved+1 characters.
				// If that index is zero or negative, position 4 (or the last character of a
				// shorter underline) is used instead, so a short underline still gets split.
				int index = _currentQuestionUnderline.Length - (numberOfSpacesToBeRemoved + 1);
				
				index = 0 >= index ? Math.Max(0, Math.Min(4, _currentQuestionUnderline.Length - 1)) : index;
				
				_currentQuestionUnderline = _currentQuestionUnderline.Insert(index, " ");
				
				question = _data.Questions[_currentQuestion].QuestionText.Replace("_", _currentQuestionUnderline);
				
		        _currentQuestionText.SetText(question);
	        	
	       	    lastSpotInLine = _currentQuestionText.ConvertPositionToLocation(question.LastIndexOf('_'));
				
				freeSpace = _currentQuestionText.Width - lastSpotInLine.X - writableX;
			}
			
			_currentQuestionText.SetHighlightColor(255,255,255);
			_currentQuestionText.HighlightText(_currentQuestionUnderline, 1, false, true, true);
		}
		
		/// <summary>
		/// Advances the index. If a question remains, it clears the old sprites, loads new audio
		/// and texts, shuffles the choices and assigns holders, lays out the type-specific sprites
		/// and draws the blank. Order matters: ResetQuestionText needs the underline built in
		/// SetUpQuestionAudiosAndTexts and the text width set in SetUpQuestionTypeSpecificSprites.
		/// Past the last question only the index changes.
		/// </summary>
		private void PrepareActivityForNextQuestion()
		{
			_numberOfIncorrects = 0;
			
			_currentQuestion++;
			
			if (_currentQuestion < _data.Questions.Count)
			{
				ResetQuestionSprites();
				
				ReadAlongComprehensionQuestion question = _data.Questions[_currentQuestion];
				
				SetUpQuestionAudiosAndTexts(question);
				
		        _currentAnswerChoices.Clear();
				
				for (int i = 0; i < _answerTexts.Count; i++)
				{
					_currentAnswerChoices.Add(new TextWithAudio(_answerTexts[i], _answerAudios[i]));
				}
				
				// Only the pairing order is shuffled. _answerTexts and _answerAudios keep the
				// answer, distractor 1, distractor 2 order that Vars["Index"] relies on.
				_currentAnswerChoices.Shuffle(RandomFactory);
				
				for (int i = 0; i < _currentAnswerChoices.Count; i++)
				{
					_currentAnswerChoices[i].Holder = _answerHolders[i];
				
					// LocationIndex is the slot the text now occupies; it is used to snap the text
					// back after a drop outside the light spot.
					_currentAnswerChoices[i].IText.Vars["LocationIndex"] = i;
					_currentAnswerChoices[i].IText.Location = _currentAnswerChoices[i].Holder.Location + _answerTextLocation;
				}
				
				SetUpQuestionTypeSpecificSprites(question);
				
				ResetQuestionText();
			
				_currentQuestionText.Enable();
				_textExcerptBox.Enable();
			}
		}
		
		/// <summary>
		/// Shows the graphic layout for type A and the excerpt layout for type B; a question of
		/// neither type leaves these sprites as they were. Type B loads the "Question{n}Excerpt"
		/// clip with a one-based n and hooks up the cue-point highlighting.
		/// </summary>
		private void SetUpQuestionTypeSpecificSprites(ReadAlongComprehensionQuestion question)
		{	
			
			if (question is ReadAlongComprehensionQuestionTypeA)
			{
				_questionGraphicLightSpot.Visible = true;
				_questionTextLightSpot.Visible = false;
				
				_questionGraphicBorder.Visible = true;
				_textExcerptBox.Visible = false;
				
				_questionGraphicLightSpot.Location = _typeAQuestionLightSpotLocation;
				
				_currentQuestionText.Location = _typeAQuestionLocation;
				_currentQuestionText.Width = _typeAQuestionTextWidth;
				
				// The graphic name uses the one-based number, so index 2 loads Question3Graphic.
				// ResetQuestionSprites disposes it before the next question.
				_currentQuestionGraphic = InitializeDrawableGraphic("Question"+(_currentQuestion+1)+"Graphic", false, default(Point), null, true);
                _currentQuestionGraphic.Location = _typeAGraphicLocation;
                
                _questionGraphicBorder.Location = _typeAGraphicBorderLocation;
                _questionGraphicBorder.ZIndex = 10;
                
                _currentQuestionExcerptAudio = null;
			}
			else if (question is ReadAlongComprehensionQuestionTypeB)
			{
				
				_questionGraphicLightSpot.Visible = false;
				_questionGraphicBorder.Visible = false;
				
				_questionTextLightSpot.Visible = true;
				_textExcerptBox.Visible = true;
				
				_questionTextLightSpot.Location = _typeBQuestionLightSpotLocation;
				ReadAlongComprehensionQuestionTypeB questionData = question as ReadAlongComprehensionQuestionTypeB;
				
				_currentQuestionText.Location = _typeBQuestionLocation;
				_currentQuestionText.Width = _typeBQuestionTextWidth;
				
				_textExcerptBox.Location = _typeBExcerptBoxLocation;
				
				_currentQuestionExcerptText.SetText(questionData.StoryText);
				
				_currentQuestionExcerptText.Location = _typeBExceprtLocation;
				
				_currentQuestionExcerptText.Visible = true;
				
				_currentQuestionExcerptAudio = InitializeAudio("Question"+(_currentQuestion+1)+"Excerpt", AudioType.Sfx, AudioRequirement.Required, true);
				_currentQuestionExcerptAudio.Started += _currentQuestionExcerptAudio_Started;
				_currentQuestionExcerptAudio.CuePointReached += _currentQuestionExcerptAudio_CuePointReached;
				_currentQuestionExcerptAudio.Stopped += _currentQuestionExcerptAudio_Stopped;
				
			}
		}
		
		/// <summary>
		/// Loads the question, full-answer and three answer clips for the one-based question
		/// number, and fills slot 0 with AnswerText and slots 1 and 2 with the distractors. Each
		/// clip highlights its text while playing. Finally it builds an underscore run as long as
		/// the longest answer: "cat", "horse", "dog" give five underscores.
		/// </summary>
		private void SetUpQuestionAudiosAndTexts(ReadAlongComprehensionQuestion question)
		{
			String localPath;
			localPath = "Question" + (_currentQuestion+1);
            _currentQuestionAudio = InitializeAudio(localPath, AudioType.Sfx, AudioRequirement.Required, true);
            _currentQuestionAudio.Started += (s,e) => _currentQuestionText.Highlight();
            _currentQuestionAudio.Stopped += (s,e) => _currentQuestionText.Unhighlight();
			
			localPath = "Question" + (_currentQuestion+1) + "FullAnswer"; 
			_completeAudio = InitializeAudio(localPath, AudioType.Sfx, AudioRequirement.Required, true);
            _completeAudio.Started += (s,e) => _currentQuestionText.Highlight();
            _completeAudio.Stopped += (s,e) => _currentQuestionText.Unhighlight();
			
			_answerAudios.Clear();
			
			
			char[] answerAudioLetters = new char[] {'A', 'B', 'C'};
			int longestTextLength = 0;
			
			for (int i = 0; i < 3; i++)
			{
				localPath = "Question" + (_currentQuestion+1) + "Answer" + answerAudioLetters[i];
				IAudio answerAudio = InitializeAudio(localPath, AudioType.Sfx, AudioRequirement.Required, true);
				// Declared inside the loop, so each handler captures its own text instead of one
				// shared variable.
				var correspondingText = _answerTexts[i];
				answerAudio.Started += (s,e) => correspondingText.Highlight();
				answerAudio.Stopped += (s,e) => correspondingText.Unhighlight();
				
				_answerAudios.Add(answerAudio);
				
				String text = "";
				
				switch (i)
				{
					case 0:
						text = question.AnswerText;
						break;
					case 1:
						text = question.Distractor1Text;
						break;
					case 2:
						text = question.Distractor2Text;
						break;
				}

				_answerTexts[i].SetText(text);
				longestTextLength = text.Length > longestTextLength ? text.Length : longestTextLength;
				
				_answerTexts[i].CenterRegPoint(false, true);
				
				_answerTexts[i].ZIndex = 100;	
				_answerTexts[i].Visible = true;
				
				_answerTexts[i].Unhighlight();
				_answerTexts[i].Enable();
			}
			
			StringBuilder sb = new StringBuilder(longestTextLength);
			// Appends one underscore per unit of capacity, which is the longest answer length
			// passed to the constructor.
			for (int i = 0; i < sb.Capacity; i++)
			{
				sb.Append("_");
			}
			_currentQuestionUnderline = sb.ToString();
		}
		
		/// <summary>
		/// Clears the texts, drops the excerpt clip reference and disposes the previous question's
		/// graphic, so each question starts from an empty layout.
		/// </summary>
		private void ResetQuestionSprites()
		{
			_currentQuestionText.SetText("");
			_currentQuestionExcerptText.SetText("");
			_currentQuestionExcerptAudio = null;
			_currentQuestionExcerptText.Visible = false;
			
			if (_currentQuestionGraphic != null)
			{
				_currentQuestionGraphic.Dispose();
				_currentQuestionGraphic = null;
			}
		}
		
		private void SetUpQuestions()
		{
			_currentQuestion = -1;
		}

		/// <summary>
		/// Reports one entry keyed "Book_" plus the data set, holding the first-try count and then
		/// the question count; 4 of 5 correct on the first try gives {4, 5}.
		/// </summary>
		private void ScoreDataset ()
		{
			string level = "Book_" + DataSet;
			
			Dictionary<string, short[]> dictionary = new Dictionary<string, short[]>();
			dictionary.Add(level, new short[]{_numCorrectOnFirstTry, (short)_data.Questions.Count});
			
			SetPercentageScoresData(dictionary);
		}
		#endregion
		
		#region Helper Classes
		
		/// <summary>
		/// Pairs an answer text with its clip. Holder is assigned after shuffling and is the slot
		/// the text returns to.
		/// </summary>
		private class TextWithAudio
		{
			public IText IText { get; private set; }
			public IAudio IAudio { get; private set; }
			public IGraphic Holder { get; set; }
			
			public TextWithAudio(IText text, IAudio audio, IGraphic holder = null)
			{
				IText = text;
				IAudio = audio;
				Holder = holder;
			}
		}
		#endregion
    }
}
