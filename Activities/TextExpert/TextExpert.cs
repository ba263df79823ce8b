/*
 * Runs a guided book-skills lesson as a numbered state machine: each [State(n)] method is entered
 * again for every sub-step, reads StateManager.Interaction to choose its step, and calls
 * RepeatInteraction once its steps run out. State 1 loads media and builds a TextBook, then the
 * questions come in a fixed order: table of contents (2), a glossary word (6), a heading (10), and
 * then, depending on DataSet, either the index tabs (13) or the sidebar (16), before the finish in
 * state 19. Press handlers on the ToC, pages and tabs judge each answer and jump to state 3 when
 * it is right, or to a retry state worked out from _currentQuestion and _incorrectCount. Fields
 * shared across states hold the loaded audio, the current question, the wrong-answer count and the
 * wrongly chosen glossary words, and the audio start/stop overrides switch highlighting and
 * flashing on and off by audio name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.InformationalText;
using Imagine.Activities.TextExpert;
using Imagine.Interface.Attributes;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Imagine.Interface.Enum;
using QuaviTix;
using Imagine.Interface.Event;
using Imagine.Interface.Static;

namespace Imagine.Activities.TextExpert
{
    using TextBook = Imagine.Activities.InformationalText.TextBook;
	/// <summary>
	/// Activity that walks a student through a textbook's table of contents, glossary, headings,
	/// index and sidebar. The state methods are not called directly; StateManager dispatches them
	/// by their [State(n)] number, and handlers jump between them with GoToState.
	/// </summary>
	[ActivitySequenceName("TextExpert")]
    [ActivityVisibility( ReleaseLevel.Beta, ReleaseVisibility.Library )]
	[ProductFeature(Product.CorePhonics)]
    public class TextExpert : Activity
    {
		/// <summary>
		/// State numbers, named after the [State(n)] they match.
		/// </summary>
		enum Sequence
		{
			State2 = 2,
			State3 = 3,
			State6 = 6,
			State7 = 7,
			State19 = 19
		}

		/// <summary>
		/// The question the student is answering now. GetStateForCurrentQuestion maps each value to
		/// its first state: ToC 2, GlossaryWord 6, GlossaryHeadings 10, Index 13, Sidebar 16.
		/// </summary>
		enum BookQuestion
		{
			ToC,
			GlossaryWord,
			GlossaryHeadings,
			Index,
            Sidebar
		}

		/// <summary>
		/// Registration point for the sidebar's highlight sprite, so the highlight lines up with
		/// the sidebar background it is parented to.
		/// </summary>
		private static readonly QuaviTix.Point HIGHLIGHT_REGPOINT = new QuaviTix.Point(10,10);
		private static readonly QuaviTix.Point ORIGIN = new QuaviTix.Point(0,0);

        /// <summary>
        /// Static, so every instance shares one provider; each constructor call replaces it with
        /// one built from that instance's DynamicDataProvider.
        /// </summary>
        private static TextExpertDataProvider _dataProvider;

		public TextExpert(ActivityDependencies dependencies) : base(dependencies)
		{
			_dataProvider = new TextExpertDataProvider( DynamicDataProvider );
		}

		/// <summary>
		/// These protected accessors expose private fields to subclasses without making the fields
		/// themselves visible.
		/// </summary>
		protected TextBook Test_Book{ get { return _book; } }
		protected List<IGraphic> Test_LeftPageVisAids{ get { return _leftPageVisAids; } }
		protected List<IGraphic> Test_RightPageVisAids{ get { return _rightPageVisAids; } }
		protected IGraphic Test_Sidebar{ get { return _sidebar; } }
		protected IGraphic Test_BackArrow{ get { return _backArrow; } }
		protected IGraphic Test_GlossTab{ get { return _glossTab; } }
		protected IGraphic Test_TocTab{ get { return _tocTab; } }
        protected IGraphic Test_IndexTab { get { return _indexTab; } }
        protected TextExpertData Test_Data { get { return _data; } }

		/// <summary>
		/// Init builds the data for the current DataSet; _reverseLookupDictionary must exist before
		/// State1 sub-step 4 calls BuildReverseLookupDictionary.
		/// </summary>
		protected override void Init()
		{
			_data = new TextExpertData( DataSet, _dataProvider );
			_reverseLookupDictionary = new Dictionary<string, string>();
		}

		/// <summary>
		/// Returns the first state of the current question's block. The states that follow each
		/// base are its wrong-answer states, and GetStateForIncorrectAnswer builds on this layout.
		/// </summary>
		private int GetStateForCurrentQuestion()
		{
			int questionState = 0;
			switch( _currentQuestion )
			{
			case BookQuestion.ToC:
				questionState = 2;
				break;
			case BookQuestion.GlossaryWord:
				questionState = 6;
				break;
			case BookQuestion.GlossaryHeadings:
				questionState = 10;
				break;
			case BookQuestion.Index:
				questionState = 13;
				break;
			case BookQuestion.Sidebar:
				questionState = 16;
				break;
			}

			// If _currentQuestion somehow held a value outside the switch, the result would be 0.
			return questionState;
		}

		/// <summary>
		/// Sets _currentQuestion as a side effect, so every later call to
		/// GetStateForIncorrectAnswer and every handler check uses the new question.
		/// </summary>
		private int GetStateForNewQuestion(BookQuestion question)
		{
			_currentQuestion = question;
			return GetStateForCurrentQuestion();
		}

		/// <summary>
		/// Works out the retry state from the question's base state plus the wrong-answer count.
		/// ToC and GlossaryWord blocks have an extra state after the base (3 after 2 is the shared
		/// correct state, 7 after 6 is the glossary page), so they add one more. Worked examples:
		/// ToC with count 1 gives 2+1+1=4 and count 2 gives 5; GlossaryWord gives 8 then 9;
		/// GlossaryHeadings gives 11 then 12; Index gives 14 then 15; Sidebar gives 17 then 18.
		/// </summary>
		private int GetStateForIncorrectAnswer()
		{
			int incorrectAnswerState = GetStateForCurrentQuestion();
			if( _currentQuestion == BookQuestion.ToC ||
				_currentQuestion == BookQuestion.GlossaryWord )
			{
				incorrectAnswerState++;
			}

			incorrectAnswerState += _incorrectCount;

			return incorrectAnswerState;
		}

		/// <summary>
		/// Introduction: loads media, sizes and plays the intro video, builds the book, tabs, pages
		/// and glossary lookup, opens the table of contents, plays the first instruction, then
		/// moves to state 2. Each case runs on a separate sub-step, so each step can rely on the
		/// ones before it.
		/// </summary>
		[State(1)]
		public void State1_Introduction()
		{
			int introSubState = StateManager.Interaction;

			switch( introSubState )
			{
				case 0:
					_instruct1 = InitializeAudio( "Instruct1", AudioType.Instruction, AudioRequirement.Required );
					_intro = InitializeVideo( "Intro", null );
					InitializeBookMedia();
					break;
				case 1:
					// The intro video is stretched to 800x600 at the origin with ZIndex 100, so it
					// covers the book while it plays.
					_intro.Resize(800, 600);
					_intro.ZIndex = 100;
					_intro.Location = ORIGIN;
					// The book needs the media from InitializeBookMedia in sub-step 0; _chart and
					// _sidebar may still be null here when the data set has no chart or sidebar.
					_book = new TextBook(this, _data, _background, _leftPageVisAids, _rightPageVisAids, _chart, _sidebar);
					_book.Background.Location = ORIGIN;
					break;
				case 2:
					StateManager.WaitFor(_intro.Play());
					break;
				case 3:
					// The video is disposed only after WaitFor in sub-step 2 has let it finish.
					_intro.Dispose();
					_book.BuildTabs(_tocTab, _glossTab, _indexTab,
									_tocTabFlipped, _glossTabFlipped, _indexTabFlipped);
					break;
				case 4:
					_book.BuildAllPages();
                    // Glossary tab presses stay off until State6 enables the tab for the glossary
                    // question.
                    _book.GlossaryTab.DisablePressEvents();
					BuildReverseLookupDictionary();
					break;
				case 5:
					_book.TurnTo(ContentType.TableOfContents);
					break;
				case 6:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct1, false));
					break;
				case 7:
					StateManager.GoToState((int)Sequence.State2);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
				
		/// <summary>
		/// Loads all book graphics. Optional pieces depend on the data: index tabs only when
		/// DataSet is above 1, one visual aid per caption, a sidebar only when SidebarText is set,
		/// and a chart only when ChartLoc differs from the default point.
		/// </summary>
		private void InitializeBookMedia()
		{
			_background = InitializeGraphic("Background", null, false, true );
			_backArrow = InitializeGraphic("BackArrow", null, false, true );
			_backArrowHi = InitializeGraphic("BackArrowHi", _backArrow, false, true );

			_tocTab = InitializeGraphic("ToC", null, false, true );
			// Each tab has a highlight sprite and a flipped version for when the book is turned
			// past it; the flipped ToC tab starts hidden.
			_tocTab.HighlightSprite = InitializeGraphic("ToCHI", null, false, true );
			_tocTabFlipped = InitializeGraphic("ToCFlipped", null, false, true );
			_tocTabFlipped.Visible = false;
			_tocTabFlipped.HighlightSprite = InitializeGraphic("ToCFlippedHi", null, false, true );

			_glossTab = InitializeGraphic("Glossary", null, false, true );
			_glossTab.HighlightSprite = InitializeGraphic("GlossaryHi", null, false, true );
			_glossTabFlipped = InitializeGraphic("GlossaryFlipped", null, false, true );
			_glossTabFlipped.HighlightSprite = InitializeGraphic("GlossaryFlippedHi", null, false, true );
			
			// DataSet 1 gets no index tab graphics, so _indexTab and _indexTabFlipped stay null
			// and BuildTabs receives nulls for them.
			if( DataSet > 1 )
			{
				_indexTab = InitializeGraphic("Index", null, false, true );
				_indexTab.HighlightSprite = InitializeGraphic("IndexHi", null, false, true );
				_indexTabFlipped = InitializeGraphic("IndexFlipped", null, false, true );
				_indexTabFlipped.HighlightSprite = InitializeGraphic("IndexFlippedHi", null, false, true );
			}

			_leftPageVisAids = new List<IGraphic>();
			
			if(_data.LeftPageCaptions != null)
			{
				// Asset names are 1-based to match caption order: two left captions load
				// "LeftVisAid1" and "LeftVisAid2". With null captions the list stays empty rather
				// than null.
				for(int i=1; i <= _data.LeftPageCaptions.Count; i++)
				{
					_leftPageVisAids.Add( InitializeGraphic("LeftVisAid" + i, null, false, true ) );
				}
			}

			_rightPageVisAids = new List<IGraphic>();

			if(_data.RightPageCaptions != null)
			{
				for(int i=1; i <= _data.RightPageCaptions.Count; i++)
				{
					_rightPageVisAids.Add( InitializeGraphic("RightVisAid" + i, null, false, true ) );
				}
			}
			// The sidebar background is created hidden; State6 makes it visible when the book
			// turns to the section pages.
			if( _data.SidebarText != null )
			{
				_sidebar = InitializeGraphic( "SidebarBG", null, false, true );
				_sidebar.HighlightSprite = InitializeGraphic( "SidebarBGHi", _sidebar, false, true );
				_sidebar.HighlightSprite.RegPoint = HIGHLIGHT_REGPOINT;
				_sidebar.Visible = false;
			}

			// default(Point) is (0,0), so a chart placed exactly at the origin would also be
			// treated as having no chart.
			if( _data.ChartLoc != default(Point) )
			{
				_chart = InitializeGraphic( "Chart", null, false, true );
			}
		}

		/// <summary>
		/// Maps a single word of a multi-word glossary term to the full term, so a press on one
		/// word of a phrase can be matched to its glossary entry.
		/// </summary>
		private Dictionary<string, string> _reverseLookupDictionary;
		private bool _builtReverseLookupDictionary;

		/// <summary>
		/// Only keys containing a space are split. Each token is added once; when two phrases share
		/// a token, the phrase met first keeps it. Worked example: "concrete wall" adds "concrete"
		/// and "wall", both mapped to "concrete wall". Single-word keys are never added, since
		/// presses on them already match the glossary directly. The flag makes any later call do
		/// nothing.
		/// </summary>
		private void BuildReverseLookupDictionary()
		{
			if( !_builtReverseLookupDictionary )
			{
				foreach( KeyValuePair<string, string> kvp in _data.GlossaryWords )
				{
					if( kvp.Key.Contains( " " ) )
					{
						var keyTokens = kvp.Key.Split(new[] { " " }, StringSplitOptions.RemoveEmptyEntries);
						foreach( string wordPart in keyTokens.Where( wordPart => !_reverseLookupDictionary.ContainsKey( wordPart ) ) )
						{
							_reverseLookupDictionary.Add( wordPart, kvp.Key );
						}
					}
				}
			}
			_builtReverseLookupDictionary = true;
		}

		/// <summary>
		/// Table of contents question. The sub-steps play the question, the navigation hint and
		/// Instruct28 (which flashes the Replay button while it plays), then wire the ToC press
		/// handlers and hand control to the student with a 15000 timeout.
		/// </summary>
		[State(2)]
		public void State2_TableOfContents()
		{
			int tableOfContentsSubState = StateManager.Interaction;

			switch( tableOfContentsSubState )
			{
				case 0:
					_instruct2 = InitializeAudio( "Instruct2", AudioType.Instruction, AudioRequirement.Required );
					_tocQuestion = InitializeAudio( "TOCQuestion", AudioType.Instruction, AudioRequirement.Required );
					_instruct3 = InitializeAudio( "Instruct3", AudioType.Instruction, AudioRequirement.Required );
					_instruct28 = InitializeAudio("Instruct28", AudioType.Instruction, AudioRequirement.Required);
					_reward = new IAudio[3];
					_reward[0] = InitializeAudio( "reward1", AudioType.Instruction, AudioRequirement.Required );
					_reward[1] = InitializeAudio( "reward2", AudioType.Instruction, AudioRequirement.Required );
					_reward[2] = InitializeAudio( "reward3", AudioType.Instruction, AudioRequirement.Required );
					break;
				case 1:
					_fullQuestion = InitializeAudioSequence(_instruct2, _tocQuestion);
					StateManager.WaitFor(AudioManager.PlayInstruction(_fullQuestion, false));
                    // The listen button replays the whole question here; this only takes effect in
                    // the states listed in OVERRIDE_AUDIO_STATES.
                    _listenButtonAudio = _fullQuestion;
					break;
				case 2:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct3, false));
					NavBar.LegacyShow(false, false);
					break;
				case 3:
					StateManager.WaitFor(AudioManager.Play(_instruct28, false));
					break;
				case 4:
					// Pressing either a section heading or its page number highlights both, and
					// releasing unhighlights both, so the pair acts as one target.
					_book.ToC.SectionHeadingPressBegan += SectionHeadingPressBegan;
					_book.ToC.SectionHeadingPressEnded += ( s, e ) =>
					{
						IText heading = s as IText;
						heading.Unhighlight();
						_book.ToC.GetPageNumberBySectionHeadingText( heading ).Unhighlight();
					};
					_book.ToC.SectionHeadingPressed += ( s, e ) =>
					{
						IText heading = s as IText;

						// A heading counts as right when the page-number text stored in its
						// "PageNumber" var is the same text the ToC returns for the correct page.
						if( heading != null && heading.Vars[ "PageNumber" ] == _book.ToC.GetTextByPageNumber( _data.ToCCorrect ) )
						{
							ProcessCorrectState2();
							heading.StartFlashing();
						}
						else
						{
							// The count goes up before HandleToCIncorrect runs, so the retry state
							// is 4 on the first miss and 5 on the second. Both the pressed text
							// and its partner are grayed and disabled, so the same entry cannot be
							// picked twice.
							_incorrectCount++;
							HandleToCIncorrect( heading );
							HandleToCIncorrect( (IText)heading.Vars[ "PageNumber" ] );
						}
					};
					_book.ToC.PageNumberPressBegan += PageNumberPressBegan;
					_book.ToC.PageNumberPressEnded += ( s, e ) =>
					{
						IText pageNumber = s as IText;
						pageNumber.Unhighlight();
						_book.ToC.GetSectionHeadingByPageNumberText( pageNumber ).Unhighlight();
					};
					// Page numbers are checked by the number carried in the event args rather than
					// by matching text; on a correct press both the number and its heading flash.
					_book.ToC.PageNumberPressed += ( s, e ) =>
					{
						IText pageNumber = s as IText;
						
						if( e.PageNumber == _data.ToCCorrect )
						{
							IText heading = (IText) pageNumber.Vars[ "SectionHeading" ];

							ProcessCorrectState2();
							heading.StartFlashing();
						}
						else
						{
							_incorrectCount++;
							HandleToCIncorrect( pageNumber );
							HandleToCIncorrect( (IText)pageNumber.Vars[ "SectionHeading" ] );
						}
					};

					// Sets the audio the base class treats as the last instruction for replay.
					AudioManager.SetLastInstruction( _fullQuestion );
					
					_book.ToC.Enable();
					UserInput.Enable();
					TimeOutManager.Start( 15000 );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Starts the correct page number flashing and moves to the correct-answer state; the
		/// caller flashes the heading itself.
		/// </summary>
		private void ProcessCorrectState2()
		{
			CorrectPageText.StartFlashing();
			StateManager.GoToState( (int)Sequence.State3 );
		}

		/// <summary>
		/// Grays and disables one ToC text, then jumps to the retry state for the current count.
		/// </summary>
		private void HandleToCIncorrect( IText incorrectText )
		{
			incorrectText.Disable();
			incorrectText.Gray();
			StateManager.GoToState( GetStateForIncorrectAnswer() );
		}

		private void SectionHeadingPressBegan( object s, SectionHeadingEventArgs e )
		{
			IText heading = s as IText;
			heading.Highlight();
			_book.ToC.GetPageNumberBySectionHeadingText( heading ).Highlight();
		}
		private void PageNumberPressBegan( object s, PageNumberEventArgs e )
		{
			IText pageNumber = s as IText;
			pageNumber.Highlight();
			_book.ToC.GetSectionHeadingByPageNumberText( pageNumber ).Highlight();
		}

		/// <summary>
		/// Looked up again on every access from _data.ToCCorrect, so it always reflects the current
		/// ToC.
		/// </summary>
		private IText CorrectPageText { get { return _book.ToC.GetTextByPageNumber( _data.ToCCorrect ); } }

		/// <summary>
		/// Shared correct-answer state for every question: plays the correct sound, offers a
		/// reward, then moves on according to _currentQuestion. Resetting _incorrectCount before
		/// each new question keeps GetStateForIncorrectAnswer counting from zero for that question.
		/// </summary>
		[State(3)]
		public void State3_CorrectAnswer()
		{
			int correctAnswerSubState = StateManager.Interaction;

			switch( correctAnswerSubState )
			{
				case 0:
					DisableUserInput(true);
					_correctSfx = InitializeAudio( "correct_sfx", AudioType.SoundEffect, AudioRequirement.Required );
					break;
				case 1:
					StateManager.WaitFor( AudioManager.Play( _correctSfx, false ) );
					break;
				case 2:
					StopAllFlashing();

					// A reward clip plays only when the student made fewer than two mistakes;
					// after two misses the flow goes straight to the next step without waiting.
					if( _incorrectCount < 2 )
					{
						// The three cases pick reward clip 0, 1 or 2.
						switch( RandomFactory.Next( 3 ) )
						{
							case 0:
								StateManager.WaitFor( AudioManager.Play( _reward[ 0 ], false ) );
								break;
							case 1:
								StateManager.WaitFor( AudioManager.Play( _reward[ 1 ], false ) );
								break;
							case 2:
								StateManager.WaitFor( AudioManager.Play( _reward[ 2 ], false ) );
								break;
						}
					}
					break;
				case 3:
					switch( _currentQuestion )
					{
						case BookQuestion.ToC:
							_incorrectCount = 0;
							StateManager.GoToState( GetStateForNewQuestion( BookQuestion.GlossaryWord ) );
							break;
						case BookQuestion.GlossaryWord:
							// Stops the glossary word flashing started in
							// HandleCorrectGlossaryWord or in state 9, and clears the wrongly
							// chosen words so the next question starts with every glossary word
							// available again.
							StopFlashingCorrectGlossaryWord();
							_incorrectCount = 0;
							_incorrectChosenGlossaryWords.Clear();
							StateManager.GoToState( GetStateForNewQuestion( BookQuestion.GlossaryHeadings ) );
							break;
						case BookQuestion.GlossaryHeadings:
                            // DataSet picks the last question: 1 ends after headings, 2 goes to
                            // the index tabs, and any other value goes to the sidebar question.
                            if( DataSet == 1 )
							{
							    StateManager.GoToState( (int)Sequence.State19 );
                            }
                            else if (DataSet == 2)
                            {
                                _incorrectCount = 0;
                                _incorrectChosenGlossaryWords.Clear();
                                StateManager.GoToState(GetStateForNewQuestion(BookQuestion.Index));
                            }
                            else
                            {
                                _incorrectCount = 0;
                                _incorrectChosenGlossaryWords.Clear();
								StateManager.GoToState(GetStateForNewQuestion(BookQuestion.Sidebar));
                            }
                            break;
                        case BookQuestion.Index:
                            StateManager.GoToState( (int)Sequence.State19 );
                            break;
                        case BookQuestion.Sidebar:
                            StateManager.GoToState( (int)Sequence.State19 );
                            break;
					}
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Clears every flash that a correct answer or a hint may have started: tab highlights,
		/// page and section headings, and sidebars on each readable page, plus the sidebar graphic
		/// when present.
		/// </summary>
		private void StopAllFlashing()
		{
			_book.UnhighlightAllTabs();
			_book.ReadablePages.ToList().ForEach((page) =>
			{
				page.StopFlashingPageHeading();
				page.StopFlashingSectionHeadings();
				page.StopFlashingSidebar(false);
			});
			if( _sidebar != null )
				_sidebar.StopFlashing();
		}

		/// <summary>
		/// Clears highlights on all tabs and on every highlightable part of each readable page; the
		/// index tab is skipped when it was never built.
		/// </summary>
		private void UnhighlightAllText()
		{
			_book.ToCTab.Unhighlight();
			_book.GlossaryTab.Unhighlight();
            if( _book.IndexTab != null )
                _book.IndexTab.Unhighlight();

            _book.ReadablePages.ToList().ForEach((page) =>
            {
				page.UnhighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
				page.UnhighlightCaptions();
				page.UnhighlightPageHeading();
                page.UnhighlightSectionHeadings();
				page.UnhighlightSidebar(false);
            });
		}

		/// <summary>
		/// First wrong ToC answer: plays the wrong sound, then the hint without waiting, and
		/// reopens input. The last instruction is set back to the full ToC question so replay
		/// repeats the question rather than the hint.
		/// </summary>
		[State(4)]
		public void State4_ToC1stIncorrect()
		{
			int toc1stIncorrectSubState = StateManager.Interaction;

			switch( toc1stIncorrectSubState )
			{
				case 0:
					DisableUserInput(true);
					_instruct5 = InitializeAudio( "Instruct5", AudioType.Instruction, AudioRequirement.Required );
					InitializeIncorrectSfx();
					break;
				case 1:
					StateManager.WaitFor( AudioManager.Play( _incorrectSfx, false ) );
					break;
				case 2:
					AudioManager.PlayInstruction( _instruct5, false );
					AudioManager.SetLastInstruction( _fullQuestion );
					break;
				case 3:
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Loads the shared wrong-answer sound once, however many wrong-answer states call it.
		/// </summary>
		private void InitializeIncorrectSfx()
		{
			if( _incorrectSfx == null )
			{
				_incorrectSfx = InitializeAudio( "incorrect_sfx", AudioType.SoundEffect, AudioRequirement.Required );
			}
		}

		/// <summary>
		/// Second wrong ToC answer: says the correct page number, then disables the whole ToC and
		/// enables and flashes only the correct page number and its heading, so the student can
		/// only answer correctly.
		/// </summary>
		[State(5)]
		public void State5_ToCSecondIncorrect()
		{
			int toc2ndIncorrectSubState = StateManager.Interaction;

			switch( toc2ndIncorrectSubState )
			{
				case 0:
					DisableUserInput(true);
					_instruct6 = InitializeAudio( "Instruct6", AudioType.Instruction, AudioRequirement.Required );
					_instruct7 = InitializeAudio( "Instruct7", AudioType.Instruction, AudioRequirement.Required );
					InitializeClickHereAudio();
					InitializeIncorrectSfx();
					break;
				case 1:
					StateManager.WaitFor( AudioManager.Play( _incorrectSfx, false ) );
					break;
				case 2:
					// The page audio name is built from the correct page number, for example page
					// 12 loads "page12".
					IAudio pageNumber = InitializeAudio( "page" + _data.ToCCorrect, AudioType.Instruction, AudioRequirement.Required );
					StateManager.WaitFor( AudioManager.Play( InitializeAudioSequence(_instruct6, _tocQuestion, _instruct7, pageNumber), false ) );
					break;
				case 3:
					StateManager.WaitFor( AudioManager.PlayInstruction( _clickHere, false ) );
					_book.ToC.Disable();
				    IText heading = _book.ToC.GetSectionHeadingByPageNumberText( CorrectPageText );
					CorrectPageText.StartFlashing();
					heading.StartFlashing();
					CorrectPageText.Enable();
				    heading.Enable();
					break;
				case 4:
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Loads the shared "clickhere" prompt once. The audio start/stop handlers react to it by
		/// name and state, so the same clip drives different flashing in states 7, 9, 15 and 18.
		/// </summary>
		private void InitializeClickHereAudio()
		{
			if( _clickHere == null )
			{
				_clickHere = InitializeAudio( "clickhere", AudioType.Instruction, AudioRequirement.Required );
			}
		}

		/// <summary>
		/// Glossary word question. Returning from the glossary page enters at sub-step 1 (see
		/// SetupBackArrow), so the ToC dispose and audio loading in sub-step 0 run only on first
		/// entry.
		/// </summary>
		[State(6)]
		public void State6_GlossaryWord()
		{
			int glosswordSubState = StateManager.Interaction;

			switch( glosswordSubState )
			{
				case 0:
					_book.ToC.Dispose();
					DisableUserInput(true);
					if(!_initialInstructionHeard)
					{
						_instruct8 = InitializeAudio( "Instruct8", AudioType.Instruction, AudioRequirement.Required );
						_instruct9 = InitializeAudio( "Instruct9", AudioType.Instruction, AudioRequirement.Required );
						_instruct10 = InitializeAudio( "Instruct10", AudioType.Instruction, AudioRequirement.Required );
					}

					InitializeGlossaryWordDefinition();
					InitializeGlossaryWordAudios();
					break;
				case 1:
					_backArrow.Visible = false;
					_book.GlossaryTab.Enable();
					_book.GlossaryTab.Pressed += State6_GlossaryTabClicked;
					// Turns the book to its section pages; the sidebar graphic exists only when
					// the data has sidebar text.
					_book.TurnTo(ContentType.Section);

					if(_sidebar != null)
						_sidebar.Visible = true;
					break;
				case 2:
					_fullQuestion = InitializeAudioSequence(_instruct8, _glossaryDefinition, _instruct9);
					// The first time the question plays fully before the next step; on later
					// visits it starts playing while the flow goes on.
					if(!_initialInstructionHeard)
					{
						StateManager.WaitFor( AudioManager.PlayInstruction( _fullQuestion, false ) );
						_initialInstructionHeard = true;
					}
					else
					{
						AudioManager.PlayInstruction( _fullQuestion, false );
					}
					break;
				case 3:
					// Paragraph handlers are attached only once, because this step runs again
					// every time the student comes back from the glossary page. They stay attached
					// for the rest of the activity, so paragraph presses in later questions also
					// pass through them.
					if(!_pageEventsSetUp)
					{
						_book.ReadablePages.ToList().ForEach( (page) =>
						{
							page.ParagraphPressBegan += ( s, e ) =>
							{
								// Handle Bolded Glossary Words
								IText paragraph = s as IText;
								string word = e.Word;
								// A press reports one word, so a word from a multi-word glossary
								// phrase is first turned into the whole phrase before any check.
								if( _reverseLookupDictionary.ContainsKey( word ) )
									word = _reverseLookupDictionary[ word ]; // eg 'concrete' will become 'concrete wall'
								if( paragraph != null && paragraph.IsBolded( word, 1 ) &&
									paragraph.IsTextHighlighted( word, 1 ) )
								{
									paragraph.UnHighlightText( word, 1);
								}
							};
							page.ParagraphPressEnded += (s, e) =>
							{
                                _book.ReadablePages.ToList().ForEach( (readablePage) =>
                                {
                                    // On release every page highlights all glossary words again
                                    // except the ones already chosen wrongly, so those stay
                                    // unhighlighted.
                                    readablePage.HighlightGlossaryWords( _data.GlossaryWords.Keys.Except(_incorrectChosenGlossaryWords).ToList() );
                                } );
							};
							page.ParagraphPressed += (s, e) =>
							{
								IText paragraph = s as IText;
								string word = e.Word;
								if( _reverseLookupDictionary.ContainsKey( word ) )
									word = _reverseLookupDictionary[ word ]; // eg 'concrete' will become 'concrete wall'
								// If it is a glossary word, and it is bolded.
								if( _data.GlossaryWords.Keys.Contains( word ) &&
									paragraph != null && paragraph.IsBolded( word, 1 ) )
								{
									// Right only during the glossary word question, for the
									// correct word, and only if that word has not been marked
									// wrong. In any other case a bold glossary word not yet chosen
									// counts as wrong while fewer than two misses have been made,
									// so during the sidebar question a glossary word press also
									// leads to a sidebar retry state.
									if( _currentQuestion == BookQuestion.GlossaryWord && word == _data.CorrectGlossWord &&
									!_incorrectChosenGlossaryWords.Contains(word))
									{
										HandleCorrectGlossaryWord();
									}
									else if( _data.IsGlossaryWord(word) &&
									 !_incorrectChosenGlossaryWords.Contains(word) &&
									 _incorrectCount <2)
									{
										HandleIncorrectGlossaryWord(paragraph, word);
									}
								}
							};
						});
						_pageEventsSetUp = true;
					}
					// Paragraphs are enabled on every entry to this step, including returns from
					// the glossary page.
					for(int i = 0; i < _book.ReadablePages.Length; i++)
					{
						_book.ReadablePages[i].EnableParagraphs();
					}
					break;
				case 4:
					// Instruct10 plays only once; while it plays, the audio start handler
					// highlights the glossary tab.
					if(!_glossaryHeard)
					{
						StateManager.WaitFor( AudioManager.PlayInstruction( _instruct10, false ) );
						_glossaryHeard = true;
					}
					AudioManager.SetLastInstruction( _fullQuestion );
					// Timeout replays the full question, while the listen button leaves out
					// Instruct9.
					_timedOutAudio = InitializeAudioSequence( _instruct8, _glossaryDefinition, _instruct9 );
					_listenButtonAudio = InitializeAudioSequence( _instruct8, _glossaryDefinition );

					break;
				case 5:
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Flashes the correct word, restores its paragraph press events (state 9 disables them),
		/// and goes to state 3.
		/// </summary>
		private void HandleCorrectGlossaryWord()
		{
			StartFlashingCorrectGlossaryWord();
			
			_book.ReadablePages.ToList().ForEach( ( page ) =>
			{
				page.EnableParagraphPressEvents(_data.CorrectGlossWord);
            } );
			
			StateManager.GoToState(3);
		}

		/// <summary>
		/// Unhighlights the word and records it, so the release handler leaves it unhighlighted and
		/// the press handler no longer treats it as a choice. With the count at 1 the retry state
		/// is 8; at 2 it is 9.
		/// </summary>
		private void HandleIncorrectGlossaryWord(IText paragraph, string word)
		{
			paragraph.UnHighlightText( word, 1);
			_incorrectChosenGlossaryWords.Add(word);
			_incorrectCount++;
			StateManager.GoToState(GetStateForIncorrectAnswer());
		}

		/// <summary>
		/// Loads one pronunciation clip per glossary word, numbered from 1 in the order Keys gives
		/// the words. When Student.L1 equals Student.L2 it loads "GlossaryWordN" as an instruction;
		/// otherwise it loads "GlossaryWordNL1" with the default audio type.
		/// </summary>
		private void InitializeGlossaryWordAudios()
		{
			_glossaryWordTuples = new Dictionary<string, IAudio>();
		    List<string> glossaryWords = _data.GlossaryWords.Keys.ToList();
		    for (int i = 1; i <= glossaryWords.Count; i++)
		    {
		        _glossaryWordTuples.Add( glossaryWords[ i - 1 ],
		            Student.L1 == Student.L2
		                ? InitializeAudio( string.Format( "GlossaryWord{0}", i ),
		                    AudioType.Instruction,
		                    AudioRequirement.Required )
		                : InitializeAudio( string.Format( "GlossaryWord{0}L1", i ),
		                    AudioType.Default,
		                    AudioRequirement.Required ) );
		    }
		}
        
		/// <summary>
		/// Unsubscribes itself before leaving, so a second tab press cannot trigger the transition
		/// again; State6 subscribes it again whenever it runs sub-step 1.
		/// </summary>
		void State6_GlossaryTabClicked( object sender, PressEventArgs e )
		{
			_book.GlossaryTab.Pressed -= State6_GlossaryTabClicked;
			StateManager.GoToState( (int)Sequence.State7 );
		}

		/// <summary>
		/// Loads the definition clip once. Its number is the 1-based position of the correct word
		/// among the keys, so the third key loads "GlossaryDef3"; a correct word missing from the
		/// keys would give IndexOf -1 and load "GlossaryDef0".
		/// </summary>
		private void InitializeGlossaryWordDefinition()
		{
			if( _glossaryDefinition == null )
			{
				_glossaryDefinition =
					InitializeAudio(
					string.Format( "GlossaryDef{0}", _data.GlossaryWords.Keys.ToList().IndexOf( _data.CorrectGlossWord ) + 1 ),
					AudioType.Instruction, AudioRequirement.Required );
			}
		}

		/// <summary>
		/// Glossary page: turns to the glossary, shows the back arrow and lets the student press
		/// entries to hear the word with its definition. The only way out is the back arrow, which
		/// returns to state 6 sub-step 1.
		/// </summary>
		[State(7)]
		public void State7_GlossaryPage()
		{
			int glossaryPageSubState = StateManager.Interaction;

			switch( glossaryPageSubState )
			{
				case 0:
					DisableUserInput(true);
					_book.GlossaryTab.Unhighlight();
					_book.GlossaryTab.Disable();
					_instruct11a = InitializeAudio( "Instruct11a", AudioType.Instruction, AudioRequirement.Required );
					_instruct11b = InitializeAudio( "Instruct11b", AudioType.Instruction, AudioRequirement.Required );
					InitializeClickHereAudio();
					_instruct11 = InitializeAudioSequence(_instruct11a, _instruct11b);
					break;
				case 1:
					_book.TurnTo(ContentType.Glossary);
					SetupBackArrow();
					// Glossary entry handlers are attached once, since this state is entered on
					// each visit to the glossary.
					if(!_glossaryEventsSetUp)
					{
						_book.Glossary.GlossaryDefinitionPressBegan += ( s, e ) =>
						{
							IText glossaryWord = s as IText;
							glossaryWord.Highlight();
							_book.Glossary.PlayGlossaryAndDefinition(glossaryWord);
						};
						_book.Glossary.GlossaryDefinitionPressEnded += (sender, args) =>
						{
							IText glossaryWord = sender as IText;
							glossaryWord.Unhighlight();
						};
						_glossaryEventsSetUp = true;
					}
					_book.Glossary.Enable();
					StateManager.WaitFor( AudioManager.PlayInstruction( _instruct11, false ) );
					// Replay after this point plays the "clickhere" prompt, which in state 7
					// flashes the back arrow while it plays.
					AudioManager.SetLastInstruction( _clickHere );

					break;
				case 2:
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Handlers are added to the back arrow only on the first call; later calls only reset
		/// its position, visibility and enabled state.
		/// </summary>
		private void SetupBackArrow()
		{
			// The highlight sprite is given a registration point of (10,10) and the arrow is
			// placed at (50,35) on every call.
			_backArrow.Visible = true;
			_backArrow.HighlightSprite = _backArrowHi;
			_backArrowHi.RegPoint = new Point(10,10);
			_backArrow.Location = new Point(50, 35);
			if(!_backArrowEventsSetUp)
			{
				// Highlighting is reversed on press: the arrow loses its highlight while held and
				// gets it back on release, matching the highlighted resting state set when
				// Instruct11b or the prompt stops.
				_backArrow.PressBegan += ( s, e ) =>
				{
					_backArrow.Unhighlight();
				};
				_backArrow.PressEnded += ( s, e ) =>
				{
					_backArrow.Highlight();
				};
				_backArrow.Pressed += ( s, e ) =>
				{
					// Goes to state 6 at sub-step 1, skipping the ToC dispose and audio loading in
					// sub-step 0.
					StateManager.GoToState( (int)Sequence.State6, 1 );
				};
				_backArrowEventsSetUp = true;
			}
			_backArrow.Enable();
		}

		/// <summary>
		/// First wrong glossary word: plays the wrong sound and Instruct12 (the glossary tab is
		/// highlighted while it plays) and reopens input. State 8 is in OVERRIDE_AUDIO_STATES; the
		/// listen button keeps the audio set in state 6 because this state does not change it.
		/// </summary>
		[State(8)]
		public void State8_Glossary1stIncorrect()
		{
			int glossary1stIncorrectSubState = StateManager.Interaction;

			switch( glossary1stIncorrectSubState )
			{
				case 0:
					DisableUserInput(true);
					_instruct12 = InitializeAudio( "Instruct12", AudioType.Instruction, AudioRequirement.Required );
					InitializeClickHereAudio();
					InitializeIncorrectSfx();
					break;
				case 1:
					StateManager.WaitFor( AudioManager.Play( _incorrectSfx, false ) );
					break;
				case 2:
					AudioManager.PlayInstruction( _instruct12, false );
					_timedOutAudio = InitializeAudioSequence( _instruct12 );
					break;
				case 3:
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Second wrong glossary word: disables the correct word's paragraph press events and the
		/// glossary tab, then names the correct word and reads its definition. The "clickhere"
		/// prompt in state 9 starts the correct word flashing, and HandleCorrectGlossaryWord turns
		/// its press events back on.
		/// </summary>
		[State(9)]
		public void State9_Glossary2ndIncorrect()
		{
			int glossary2ndIncorrectSubState = StateManager.Interaction;

			switch( glossary2ndIncorrectSubState )
			{
				case 0:
					DisableUserInput(true);
					InitializeIncorrectSfx();
					InitializeGlossaryWordDefinition();
					InitializeClickHereAudio();
					_book.ReadablePages.ToList().ForEach( (page) =>
					{
						page.DisableParagraphPressEvents(_data.CorrectGlossWord);
					} );
					_instruct13 = InitializeAudio("Instruct13", AudioType.Instruction, AudioRequirement.Required);

					_glossTab.Disable();
					break;
				case 1:
					StateManager.WaitFor( AudioManager.Play( _incorrectSfx, false ) );
					break;
				case 2:
					// The word clip is looked up by the correct word in the table built by
					// InitializeGlossaryWordAudios in state 6.
					StateManager.WaitFor( AudioManager.PlayInstruction( InitializeAudioSequence( _instruct13, _glossaryWordTuples[ _data.CorrectGlossWord ], _glossaryDefinition ), false ) );
					break;
				case 3:
					StateManager.WaitFor( AudioManager.PlayInstruction( _clickHere, false ) );
					break;
				case 4:
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// The break stops after the first page that holds the correct word's text, so only one
		/// copy flashes even if more than one page could match.
		/// </summary>
		private void StartFlashingCorrectGlossaryWord()
		{
			foreach(var page in _book.ReadablePages.ToList().Where(page => page.CorrectGlossaryText != null))
			{
				page.StartFlashingGlossaryWord(page.CorrectGlossaryText, _data.CorrectGlossWord);
				break;
			}
		}

		/// <summary>
		/// Mirrors StartFlashingCorrectGlossaryWord and stops the flash on the same first matching
		/// page.
		/// </summary>
		private void StopFlashingCorrectGlossaryWord()
		{
			foreach(var page in _book.ReadablePages.ToList().Where(page => page.CorrectGlossaryText != null))
			{
				page.StopFlashingGlossaryWord(page.CorrectGlossaryText, _data.CorrectGlossWord);
				break;
			}
		}

		/// <summary>
		/// Heading question: clears the glossary word state, disables paragraphs, then highlights
		/// and enables page headings, section headings, captions and sidebars on every page with
		/// press handlers attached. Only the correct section heading is right; the other targets
		/// are distractors.
		/// </summary>
		[State(10)]
		public void State10_Headings()
		{
			int headingsSubState = StateManager.Interaction;

			switch( headingsSubState )
			{
				case 0:
					DisableUserInput(true);
					StopFlashingCorrectGlossaryWord();
					_book.ReadablePages.ToList().ForEach( (page) =>
					{
						page.UnhighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
					} );
					_book.ReadablePages.ToList().ForEach( (page) =>
					{
						page.DisableParagraphs();
					} );
					_book.GlossaryTab.Unhighlight();
					_book.GlossaryTab.Disable();
					
					_headingQuestion = InitializeAudio( "HeadingQuestion", AudioType.Instruction, AudioRequirement.Required );
					_instruct16 = InitializeAudio( "Instruct16", AudioType.Instruction, AudioRequirement.Required );
					break;
				case 1:
					_book.ReadablePages.ToList().ForEach( (page) =>
					{
						page.HighlightPageHeading();
						page.HighlightSectionHeadings();
						page.HighlightCaptions();
						page.HighlightSidebar(true);
						// These handlers are attached on each run of this sub-step. State 10 is
						// reached only from state 3 after the glossary word, so they are attached
						// once and stay active for the index and sidebar questions.
						SetupPageHeadingEvents(page);
						SetupSectionHeadingEvents(page);
						SetupCaptionEvents(page);

						// Sidebar handlers are attached only when the sidebar graphic was created
						// from SidebarText.
						if(_sidebar != null)
						{
							SetupSidebarEvents(page);
						}
						
						page.EnablePageHeading();
						page.EnableSectionHeadings();
						page.EnableSidebar();
				        page.EnableCaptions();
					} );
					_fullQuestion = InitializeAudioSequence(_instruct16, _headingQuestion);
					// Only Instruct16 is waited on; the question itself plays in the next step as
					// input opens.
					StateManager.WaitFor( AudioManager.PlayInstruction( _instruct16, false ) );
					break;
				case 2:
					EnableUserInput( 15000, false );
					AudioManager.PlayInstruction( _headingQuestion, false );
					AudioManager.SetLastInstruction( _fullQuestion );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Captions are never right. Press and release toggle the highlight, and a press is counted
		/// wrong only while fewer than two misses have been made, so after the second miss caption
		/// presses do nothing.
		/// </summary>
		private void SetupCaptionEvents(ReadablePage page)
		{
			page.CaptionPressBegan += ( s, e ) =>
			{
				IText caption = s as IText;
				caption.Unhighlight();
			};
			page.CaptionPressEnded += ( s, e ) =>
			{
				( s as IText ).Highlight();
			};
			page.CaptionPressed += ( s, e ) =>
			{
				if(_incorrectCount < 2)
				{
					GrayAndDisableText(s as IText);
					HandleIncorrectHeading();
				}
			};
		}

		/// <summary>
		/// The sidebar is right only during the sidebar question, where it flashes and goes to
		/// state 3. During any other question it counts as wrong while fewer than two misses have
		/// been made.
		/// </summary>
		private void SetupSidebarEvents(ReadablePage page)
		{
			page.SidebarPressBegan += ( s, e ) =>
			{
				page.UnhighlightSidebar(true);
			};
			page.SidebarPressEnded += ( s, e ) =>
			{
				page.HighlightSidebar(true);
			};
			page.SidebarPressed += ( s, e ) =>
			{
				if(_currentQuestion == BookQuestion.Sidebar)
				{
					page.StartFlashingSidebar(false);
					StateManager.GoToState((int) Sequence.State3);
				}
				else if(_incorrectCount < 2)
				{
					page.UnhighlightSidebar(true);
					GrayAndDisableText(s as IText);
					HandleIncorrectHeading();
				}
			};
		}

		/// <summary>
		/// A section heading is right only during the heading question, when its text is among the
		/// data's section headings and equals CorrectHeading. Any other heading press, including
		/// during the sidebar question, counts as wrong while fewer than two misses have been made.
		/// </summary>
		private void SetupSectionHeadingEvents(ReadablePage page)
		{
			page.SectionHeadingPressBegan += ( s, e ) =>
			{
				(s as IText).Unhighlight();
			};
			page.SectionHeadingPressEnded += ( s, e ) =>
			{
				HighlightHeading(s as IText);
			};
            page.SectionHeadingPressed += ( s, e ) =>
            {
                IText heading = s as IText;
                if(_currentQuestion == BookQuestion.GlossaryHeadings &&
                   _data.GetSectionHeadings().Contains(e.SectionHeading) && e.SectionHeading == _data.CorrectHeading)
				{
					HandleCorrectHeading(heading);
				}
				else if(_incorrectCount < 2)
				{
					GrayAndDisableText(heading);
					HandleIncorrectHeading();
				}
			};
		}

		/// <summary>
		/// Page headings are never right; each press while fewer than two misses have been made
		/// grays the heading and counts a miss.
		/// </summary>
		private void SetupPageHeadingEvents(ReadablePage page)
		{
			page.PageHeadingPressBegan += ( s, e ) =>
			{
				page.UnhighlightPageHeading();
			};
			page.PageHeadingPressEnded += ( s, e ) =>
			{
				page.HighlightPageHeading();
			};
			page.PageHeadingPressed += ( s, e ) =>
			{
				if(_incorrectCount < 2)
				{
					page.GrayAndDisablePageHeading();
					HandleIncorrectHeading();
				}
			};
		}

		private void HandleCorrectHeading(IText headingText)
		{
			headingText.StartFlashing();
			StateManager.GoToState((int) Sequence.State3);
		}
		
		/// <summary>
		/// Counts the miss first, so the first wrong heading goes to 11 and the second to 12 (or 17
		/// and 18 during the sidebar question).
		/// </summary>
		private void HandleIncorrectHeading()
		{
			_incorrectCount++;
			StateManager.GoToState(GetStateForIncorrectAnswer());
		}

		private void HighlightHeading(IText heading)
		{
			heading.Highlight();
		}

		/// <summary>
		/// Stops any flashing before unhighlighting and disabling, so a heading flashed as a hint
		/// in state 11 ends grayed and still.
		/// </summary>
		private void GrayAndDisableText(IText text)
		{
			if(text.IsFlashing)
			{
				text.StopFlashing();
			}

			text.Unhighlight();
			text.Disable();
		}

		/// <summary>
		/// First wrong heading: plays the wrong sound and the shared Instruct23, then replays the
		/// heading question without waiting and flashes every section heading as a hint.
		/// </summary>
		[State(11)]
		public void State11_Headings1stIncorrect()
		{
			int headings1stIncorrectSubState = StateManager.Interaction;

			switch( headings1stIncorrectSubState )
			{
				case 0:
					DisableUserInput(true);
					InitializeIncorrectSfx();
					InitializeInstruct23();
					_instruct18 = InitializeAudio( "Instruct18", AudioType.Instruction, AudioRequirement.Required );
					break;
				case 1:
					StateManager.WaitFor( AudioManager.PlayInstruction( _incorrectSfx, false ) );
					break;
				case 2:
					StateManager.WaitFor( AudioManager.PlayInstruction( _instruct23, false ) );
					break;
				case 3:
					AudioManager.PlayInstruction( InitializeAudioSequence( _instruct18, _headingQuestion), false );
					break;
				case 4:
					StartFlashingSectionHeadings();
					EnableUserInput( 15000, false );
				
                    break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Instruct23 is loaded again on each call, unlike the null-checked loaders; the index and
		/// sidebar retry states use it too.
		/// </summary>
		private void InitializeInstruct23()
		{
			_instruct23 = InitializeAudio("Instruct23", AudioType.Instruction, AudioRequirement.Required);
		}

		/// <summary>
		/// Second wrong heading: stops the hint flashing from state 11, names the correct heading,
		/// repeats the question, then flashes the correct heading and disables the current pages
		/// except that heading, so it is the only thing left to press.
		/// </summary>
		[State(12)]
		public void State12_Headings2ndIncorrect()
		{
			int headings2ndIncorrectSubState = StateManager.Interaction;

			switch( headings2ndIncorrectSubState )
			{
				case 0:
				    StopFlashingSectionHeadings();
					DisableUserInput(true);
					InitializeIncorrectSfx();
					InitializeClickHereAudio();
					_instruct19 = InitializeAudio( "Instruct19", AudioType.Instruction, AudioRequirement.Required );
					_instruct20 = InitializeAudio( "Instruct20", AudioType.Instruction, AudioRequirement.Required );
					// The heading clip number is the 1-based position of CorrectHeading in
					// GetSectionHeadings: the second heading loads "Heading2".
					int headingIndex = _data.GetSectionHeadings().IndexOf(_data.CorrectHeading) + 1;
					_heading = InitializeAudio( string.Format( "Heading{0}", headingIndex ),
								AudioType.Instruction, AudioRequirement.Required );
					break;
				case 1:
					StateManager.WaitFor( AudioManager.PlayInstruction( _incorrectSfx, false ) );
					break;
				case 2:
					StateManager.WaitFor( AudioManager.PlayInstruction( InitializeAudioSequence( _instruct19, _heading ), false ) );
					break;
				case 3:
					StateManager.WaitFor( AudioManager.PlayInstruction( InitializeAudioSequence( _instruct20, _headingQuestion ), false ) );
					break;
				case 4:
					StateManager.WaitFor(AudioManager.PlayInstruction( _clickHere, false));
					StartFlashingCorrectSectionHeading();
					break;
				case 5:
					_book.DisableCurrentPages();
					EnableCorrectSectionHeading();
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Enables only the correct section heading on each page; it runs after DisableCurrentPages
		/// so nothing else stays pressable.
		/// </summary>
		private void EnableCorrectSectionHeading()
		{
			_book.ReadablePages.ToList().ForEach( (page) =>
			{
				page.EnableCorrectSectionHeading( _data.CorrectHeading );
			});
		}

		private void StartFlashingCorrectSectionHeading()
		{
			_book.ReadablePages.ToList().ForEach( (page) =>
			{
				page.StartFlashingSectionHeading( _data.CorrectHeading );
			} );
		}

		private void StopFlashingCorrectSectionHeading()
		{
		    _book.ReadablePages.ToList().ForEach((page) =>
		    {
		        page.StopFlashingSectionHeading(_data.CorrectHeading);
		    });
		}

		private void StartFlashingSectionHeadings()
		{
			_book.ReadablePages.ToList().ForEach( (page) =>
			{
				page.StartFlashingSectionHeadings();
			} );
		}

		private void StopFlashingSectionHeadings()
		{
			_book.ReadablePages.ToList().ForEach( (page) =>
			{
				page.StopFlashingSectionHeadings();
			} );
		}

		/// <summary>
		/// Index question, reached only for DataSet 2 after the headings: the student must pick the
		/// index tab among the three tabs. It clears heading hints, disables page content, then
		/// highlights all tabs while Instruct22 plays and subscribes one handler per tab.
		/// </summary>
		[State(13)]
		public void State13_Index()
		{
			int indexSubState = StateManager.Interaction;

			switch( indexSubState )
			{
				case 0:
                    StopFlashingSectionHeadings();
					_book.DisableCurrentPages();
					_book.ReadablePages.ToList().ForEach((page) =>
					{
						page.UnhighlightCaptions();
					} );

					DisableUserInput(true);
					_instruct21 = InitializeAudio( "Instruct21", AudioType.Instruction, AudioRequirement.Required );
					InitializeInstruct22();
					break;
				case 1:
					_fullQuestion = InitializeAudioSequence(_instruct21, _instruct22);
					StateManager.WaitFor( AudioManager.PlayInstruction( _instruct21, false ) );
                    // The listen button repeats only Instruct21, and a timeout repeats only
                    // Instruct22.
                    _listenButtonAudio = InitializeAudioSequence(_instruct21);
					break;
				case 2:
					_book.ToCTab.Highlight();
					_book.GlossaryTab.Highlight();
					// IndexTab exists only when DataSet is above 1, which holds here because
					// State3 sends only DataSet 2 to this question.
					_book.IndexTab.Highlight();
					StateManager.WaitFor( AudioManager.PlayInstruction( _instruct22, false ) );
					_timedOutAudio = InitializeAudioSequence(_instruct22);
					break;
				case 3:
					_book.ToCTab.Pressed += State13_ToCTabClicked;
					_book.GlossaryTab.Pressed += State13_GlossaryTabClicked;
					_book.IndexTab.Pressed += State13_IndexTabClicked;
					_book.EnableAllTabs();
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		private void InitializeInstruct22()
		{
			_instruct22 = InitializeAudio( "Instruct22", AudioType.Instruction, AudioRequirement.Required );
		}

		/// <summary>
		/// Right answer. Each tab handler unsubscribes itself, so each tab gives at most one
		/// answer.
		/// </summary>
		void State13_IndexTabClicked( object sender, PressEventArgs e )
		{
			if(_book.IndexTab.IsFlashing)
				_book.IndexTab.StopFlashing();
			// _clickedTab records the pressed tab so the retry states can gray and disable it.
			_clickedTab = _book.IndexTab;
			_book.IndexTab.Pressed -= State13_IndexTabClicked;
			StateManager.GoToState( (int)Sequence.State3 );
		}

		/// <summary>
		/// Wrong answer: the first miss goes to 14 and the second to 15.
		/// </summary>
		void State13_GlossaryTabClicked( object sender, PressEventArgs e )
		{
			_incorrectCount++;
			_clickedTab = _book.GlossaryTab;
			_book.GlossaryTab.Pressed -= State13_GlossaryTabClicked;
			StateManager.GoToState( GetStateForIncorrectAnswer() );
		}

		void State13_ToCTabClicked( object sender, PressEventArgs e )
		{
			_incorrectCount++;
			_clickedTab = _book.ToCTab;
			_book.ToCTab.Pressed -= State13_ToCTabClicked;
			StateManager.GoToState( GetStateForIncorrectAnswer() );
		}

		/// <summary>
		/// First wrong tab: disables the tab that was pressed, plays the wrong sound and
		/// Instruct23, then repeats Instruct21 without waiting.
		/// </summary>
		[State(14)]
		public void State14_Index()
		{
			int indexSubState = StateManager.Interaction;

			switch( indexSubState )
			{
				case 0:
					DisableUserInput(true);
					_clickedTab.Unhighlight();
					_clickedTab.Disable();
					InitializeIncorrectSfx();
					InitializeInstruct23();
					break;
				case 1:
					StateManager.WaitFor( AudioManager.PlayInstruction( _incorrectSfx, false ) );
					break;
				case 2:
					StateManager.WaitFor( AudioManager.PlayInstruction( _instruct23, false ) );
					break;
				case 3:
					AudioManager.PlayInstruction( _instruct21, false );
					break;
				case 4:
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Second wrong tab: disables the pressed tab, explains with Instruct24, and plays
		/// "clickhere", which in state 15 starts the index tab flashing.
		/// </summary>
		[State(15)]
		public void State15_Index2ndIncorrect()
		{
			int index2ndIncorrectSubState = StateManager.Interaction;

			switch( index2ndIncorrectSubState )
			{
				case 0:
					DisableUserInput(true);
					_clickedTab.Unhighlight();
					_clickedTab.Disable();
					InitializeClickHereAudio();
					InitializeIncorrectSfx();
					_instruct24 = InitializeAudio( "Instruct24", AudioType.Instruction, AudioRequirement.Required );
					break;
				case 1:
					StateManager.WaitFor( AudioManager.Play( _incorrectSfx, false ) );
					break;
				case 2:
					StateManager.WaitFor( AudioManager.Play( _instruct24, false ) );
					break;
				case 3:
					StateManager.WaitFor( AudioManager.PlayInstruction( _clickHere, false ) );
					break;
				case 4:
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		/// <summary>
		/// Sidebar question, reached for DataSet values other than 1 and 2: stops the heading hint,
		/// highlights every target including glossary words, plays the question and Instruct22,
		/// then disables each page and enables only its headings, paragraphs, sidebar and captions.
		/// Sidebar presses are checked by SetupSidebarEvents; heading, caption and glossary word
		/// presses fall into the handlers from states 6 and 10, where they count as wrong.
		/// </summary>
		[State(16)]
		public void State16_Sidebar()
		{
			int sidebarSubState = StateManager.Interaction;

			switch (sidebarSubState)
			{
				case 0:
					StopFlashingCorrectSectionHeading();
					DisableUserInput(true);
					_book.ReadablePages.ToList().ForEach((page) =>
					{
						page.HighlightGlossaryWords(_data.GlossaryWords.Keys.ToList());
						page.HighlightPageHeading();
						page.HighlightSectionHeadings();
						page.HighlightCaptions();
						page.HighlightSidebar(true);
					});
					InitializeInstruct22();
					_instruct25 = InitializeAudio("Instruct25", AudioType.Instruction, AudioRequirement.Required);
					_sidebarAudio = InitializeAudio("SidebarAudio", AudioType.Instruction, AudioRequirement.Required);
					break;
				case 1:
					_fullQuestion = InitializeAudioSequence(_instruct25, _sidebarAudio);
					StateManager.WaitFor(AudioManager.PlayInstruction(_fullQuestion, false));
					_listenButtonAudio = _fullQuestion;
					break;
				case 2:
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct22, false));
					_timedOutAudio = InitializeAudioSequence(_instruct25, _sidebarAudio, _instruct22);
					break;
				case 3:
					 _book.ReadablePages.ToList().ForEach( (page) =>
					 {
						 page.Disable();
						 page.EnableSectionHeadings();
						 page.EnablePageHeading();
						 page.EnableParagraphs();
						 page.EnableSidebar();
						 page.EnableCaptions();
					 } );

					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		
		/// <summary>
		/// First wrong sidebar answer: plays the wrong sound and Instruct23, then repeats the
		/// sidebar question without waiting.
		/// </summary>
		[State(17)]
		public void State17_Sidebar1stIncorrect()
		{
			int sidebar1stIncorrectSubState = StateManager.Interaction;

			switch( sidebar1stIncorrectSubState )
			{
				case 0:
					DisableUserInput(true);
					InitializeIncorrectSfx();
					InitializeInstruct23();
					break;
				case 1:
					StateManager.WaitFor( AudioManager.PlayInstruction( _incorrectSfx, false ) );
					break;
				case 2:
					StateManager.WaitFor( AudioManager.PlayInstruction( _instruct23, false ) );
					break;
				case 3:
					AudioManager.PlayInstruction( InitializeAudioSequence( _instruct25, _sidebarAudio), false );
					break;
				case 4:
					EnableUserInput( 15000, false );
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

        /// <summary>
        /// Second wrong sidebar answer: plays Instruct27 and "clickhere", which in state 18 raises
        /// the sidebar to ZIndex 100 and flashes it, then disables the current pages except each
        /// page's sidebar.
        /// </summary>
        [State(18)]
        public void State18_Sidebar2ndIncorrect()
        {
            int Sidebar2ndIncorrectSubState = StateManager.Interaction;

            switch( Sidebar2ndIncorrectSubState )
            {
                case 0:
                    DisableUserInput(true);
                    InitializeIncorrectSfx();
                    InitializeClickHereAudio();
                    break;
                case 1:
					_instruct27 = InitializeAudio("Instruct27", AudioType.Instruction, AudioRequirement.Required);
                    break;
                case 2:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_incorrectSfx, false));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_instruct27, false));
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_clickHere, false));
                    break;
                case 5:
                    _book.DisableCurrentPages();
                    EnableSidebar();
                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void EnableSidebar()
        {
            _book.ReadablePages.ToList().ForEach((page) =>
            {
                page.EnableSidebar();
            });
        }

        /// <summary>
        /// Finish: clears all flashing, highlights and enabled pages and tabs, plays the ending,
        /// then enables the Done button; "letsgo" flashes it while playing.
        /// </summary>
        [State(19)]
        public void State19_Finish()
        {
            int lastSubState = StateManager.Interaction;

            switch( lastSubState )
            {
                case 0:
                	StopAllFlashing();
					UnhighlightAllText();
					_book.DisableAllPages();
					_book.DisableAllTabs();
					_ending = InitializeAudio( "ending", AudioType.Instruction, AudioRequirement.Required );
					_letsgo = InitializeAudio( "letsgo", AudioType.Instruction, AudioRequirement.Required );
                    break;
                case 1:
                    StateManager.WaitFor( AudioManager.PlayInstruction( _ending, false ) );
                    break;
				case 2:
					NavBar.EnableButton( NavBarButton.Done, false );
                    EnableUserInput( 15000, false );
					StateManager.WaitFor( AudioManager.PlayInstruction( _letsgo, false ) );
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

	    /// <summary>
	    /// States whose timeout and listen button use the audio set by the activity instead of the
	    /// base behavior: the glossary word question, its first retry, the index question and the
	    /// sidebar question.
	    /// </summary>
	    private readonly int[] OVERRIDE_AUDIO_STATES = new[] {6, 8, 13, 16};

	    /// <summary>
	    /// Glossary words already chosen wrongly for the current question; State3 clears it between
	    /// questions.
	    /// </summary>
	    private readonly List<string> _incorrectChosenGlossaryWords = new List<string>();

		/// <summary>
		/// In the override states, while timedOutTimes is below 3 the stored timeout audio plays
		/// again and the flow waits for it; at 3 and above, and in any other state, the base
		/// handling runs.
		/// </summary>
		public override void TimedOut(int timedOutTimes)
		{
			if( timedOutTimes < 3 && OVERRIDE_AUDIO_STATES.Contains( StateManager.State ) )
				StateManager.WaitFor( AudioManager.PlayInstruction( _timedOutAudio, false ) );
			else
				base.TimedOut( timedOutTimes );
		}

		/// <summary>
		/// In the override states the listen button plays the stored audio, which each question
		/// sets to a shorter or full version of its prompt.
		/// </summary>
		public override void OnListenButton()
		{
            if (OVERRIDE_AUDIO_STATES.Contains(StateManager.State))
                StateManager.WaitFor(AudioManager.PlayInstruction(_listenButtonAudio, false) );
	        else
				base.OnListenButton();
		}
    
    	public override void AudioManager_AudioStarted( object sender, AudioEventArgs e )
    	{
    		// Effects are chosen by audio name, and for "clickhere" and Instruct22 also by state,
    		// because one clip can be shared by several states.
    		if( e.Audio.AudioName == "Instruct28" )
    			NavBar.StartFlashing( NavBarButton.Replay );
    		else if( e.Audio.AudioName == "Instruct10" || e.Audio.AudioName == "Instruct12")
				_book.GlossaryTab.Highlight();
    		else if( e.Audio.AudioName == "Instruct8" )
    		{
				// The inner call highlights glossary words on page 0 and returns the words it
				// highlighted; page 1 then gets only the remaining words, so a word found on both
				// pages is highlighted once. Words already chosen wrongly are left out on both
				// pages. This needs at least two readable pages.
				_book.ReadablePages[1].HighlightGlossaryWords(
					_data.GlossaryWords.Keys.
								Except(_incorrectChosenGlossaryWords).ToList().Except(
					_book.ReadablePages[0].HighlightGlossaryWords(_data.GlossaryWords.Keys.Except(_incorrectChosenGlossaryWords).ToList())
					).ToList());
    			 
    		}
    		else if( e.Audio.AudioName == "Instruct11b" ) // go back to glossary page explanation
    			_backArrow.StartFlashing();
    		else if ( StateManager.State == 7 && e.Audio.AudioName == "clickhere" )
			{
				_backArrow.StartFlashing();
			}
    		else if( StateManager.State == 9 && e.Audio.AudioName == "clickhere" )
    		{
				StartFlashingCorrectGlossaryWord();
    		}
    		else if( StateManager.State == 15 && e.Audio.AudioName == "clickhere" )
			{
				_book.IndexTab.VisibleTab.StartFlashing();
			}
    		else if( StateManager.State == 18 && e.Audio.AudioName == "clickhere" )
    		{
                // The sidebar is raised to ZIndex 100 so its flash shows above the other page
                // content.
                _sidebar.ZIndex = 100;
    			_sidebar.StartFlashing();
    		}
    		else if( StateManager.State == 13 && e.Audio.AudioName == "Instruct22" )
			{
				_book.HighlightAllTabs();
			}
			else if( e.Audio.AudioName == "letsgo" )
				NavBar.StartFlashing( NavBarButton.Done );
    	}

		/// <summary>
		/// Undoes the start effects by the same names; the back arrow is left highlighted so it
		/// matches its resting look set by the press handlers.
		/// </summary>
		public override void AudioManager_AudioStopped( object sender, AudioEventArgs e )
		{
			if( e.Audio.AudioName == "Instruct28" )
				NavBar.StopFlashing( NavBarButton.Replay );
			else if( e.Audio.AudioName == "Instruct10" || e.Audio.AudioName == "Instruct12")
				_book.GlossaryTab.Unhighlight();
			else if( e.Audio.AudioName == "Instruct11b" )
			{
				_backArrow.StopFlashing();
				_backArrow.Highlight();
			}
			else if ( StateManager.State == 7 && e.Audio.AudioName == "clickhere" )
			{
				_backArrow.StopFlashing();
				_backArrow.Highlight();
			}
			else if( e.Audio.AudioName == "letsgo" )
				NavBar.StopFlashing( NavBarButton.Done );
		}
		
    	private TextExpertData _data;
    	private TextBook _book;
	    private BookQuestion _currentQuestion;
    	private IGraphic _background, _backArrow, _backArrowHi;
    	private IGraphic _tocTab, _tocTabFlipped, _glossTab, _glossTabFlipped, _indexTab, _indexTabFlipped;
    	private IGraphic _sidebar;
    	private List<IGraphic> _leftPageVisAids;
    	private List<IGraphic> _rightPageVisAids;
    	private IGraphic _chart;
	    private IVideo _intro;
	    private IAudio _instruct1, _instruct2, _instruct3, _instruct5, _instruct6, _instruct7, _instruct8, _instruct9, _instruct10, _instruct12, _instruct28;
        private IAudio _instruct11a, _instruct11b, _instruct13, _instruct16, _instruct18, _instruct19, _instruct20, _instruct21, _instruct22, _instruct23, _instruct24, _instruct25, _instruct27;
		private IAudio _tocQuestion, _headingQuestion, _sidebarAudio, _glossaryDefinition;
        private Dictionary<string, IAudio> _glossaryWordTuples;
	    /// <summary>
	    /// _fullQuestion is the question replayed as the last instruction, _timedOutAudio and
	    /// _listenButtonAudio are used only in the override states, and _instruct11 is the two-part
	    /// glossary page instruction.
	    /// </summary>
	    private AudioSequence _fullQuestion, _timedOutAudio, _listenButtonAudio, _instruct11;
	    /// <summary>
	    /// Once-only flags: first-time glossary question audio, the Instruct10 explanation, and the
	    /// paragraph, glossary entry and back arrow handler wiring, each kept so events are not
	    /// attached twice on re-entry.
	    /// </summary>
	    private bool _initialInstructionHeard, _glossaryHeard, _pageEventsSetUp, _glossaryEventsSetUp, _backArrowEventsSetUp;
	    /// <summary>
	    /// Misses on the current question, reset in State3 before a new question; together with the
	    /// question's base state it picks the retry state.
	    /// </summary>
	    private int _incorrectCount;
	    private IAudio _heading;
	    /// <summary>
	    /// The tab last pressed wrongly in the index question, grayed and disabled in states 14 and
	    /// 15.
	    /// </summary>
	    private TextBookTab _clickedTab;
	    private IAudio[] _reward;
	    private IAudio _correctSfx, _incorrectSfx, _clickHere, _ending, _letsgo;
	}
}
