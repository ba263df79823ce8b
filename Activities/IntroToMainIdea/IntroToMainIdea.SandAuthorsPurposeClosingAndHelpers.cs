/*
 * Runs the closing steps of the sand passage's author's-purpose question, then hands off to state
 * 20, which plays a closing video for some data sets before starting an instruction and
 * re-enabling input. Each State method is called with StateManager.Interaction stepping through
 * its cases; most cases load, show or dispose assets that neighbouring cases created, so their
 * order matters. Alongside them sit helpers that pick audio, highlight targets and answer boxes by
 * DataSet, shuffle the three answers while tracking the correct one in _correctAnswer, and sync
 * word highlighting to audio cue points through shared fields _cuePointText, _cuePointAudio and
 * _wordInstances.
 */
using Imagine.Activities.Book;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using System.Linq;
using QuaviTix;
#pragma warning disable 0612

namespace Imagine.Activities.IntroToMainIdea
{
	public partial class IntroToMainIdea : Activity
	{
		[State(606)]
		public void State606()
		{
			switch (StateManager.Interaction)
			{
				// Loads the voice-over, sound effect and animation that cases 1 and 3 use, so this
				// case must run before them.
				case 0:
					{
						DisableUserInput();
						_imiqAnim14 = InitializeAudio("IMIQ_anim14", AudioType.VO);
						_bloopbloopbloopbloop = InitializeAudio("Bloopbloopbloopbloop", AudioType.Sfx);
						_imiqAnim15 = InitializeAnimation("IMIQ_anim15");
						break;
					}
				case 1:
					{
						_animTextBox.Visible = true;
						_questionText.SetText("What is the author's purpose in writing this article?");
						_questionText.Location = new Point(111, 240);
						_questionText.Width = 600;
						_questionText.Visible = true;
						_answerText1.SetText("A. To help the reader understand where sand comes from and how it is made.");
						_answerText1.Location = new Point(164, 334);
						_answerText1.Width = 540;
						_answerText1.Visible = true;
						_answerText2.SetText("B. To encourage the reader to help clean up dirty beaches where they live.");
						_answerText2.Location = new Point(164, 418);
						_answerText2.Width = 540;
						_answerText2.Visible = true;
						StateManager.WaitFor(_authorsPurposeText.MoveTo(new Point(279, 247), easeType: EaseType.Linear));
						StateManager.WaitFor(_authorsPurposeText.ResizeTo(238, 30, easeType: EaseType.Linear));
						// The handler compares the lowercased cue text, so a cue of "Author's"
						// also matches; on it the phrase is highlighted in the question and the
						// floating label fades away.
						_imiqAnim14.CuePointReached += (s, e) =>
							{
								if (e.Text.ToLower().Equals("author's"))
								{
									_questionText.HighlightText("author's purpose", 1, false, true, true);
									_authorsPurposeText.FadeOut();
								}
							};
						AudioManager.PlaySfx(_wordsFallIntoQuestion);
						StateManager.WaitFor(AudioManager.Play(_imiqAnim14));
						break;
					}
				case 2:
					{
						// Both label objects are disposed here, after the voice-over in case 1
						// that fades the label has been waited on.
						_authorsPurpose.Dispose();
						_authorsPurposeText.Dispose();
						// The extra _imiq67 clip plays only when Student.L1 and Student.L2 differ;
						// otherwise a Delay(60) takes its place so this case still has something
						// to wait on.
						if (Student.L1 != Student.L2)
							StateManager.WaitFor(AudioManager.Play(_imiq67));
						else
							StateManager.WaitFor(Delay(60));
						break;
					}
				case 3:
					{
						_questionText.Dispose();
						_answerText1.Dispose();
						_answerText2.Dispose();
						_animTextBox.Dispose();
						_imiqAnim15.Location = new Point(0, 0);
						StateManager.WaitFor(_imiqAnim15.Play(true));
						AudioManager.PlaySfx(_bloopbloopbloopbloop);
						break;
					}
				case 4:
					{
						StateManager.WaitFor(AudioManager.Play(_imiq68));
						// The video is created here, one case early, so case 5 can position and
						// play it right after _imiqAnim15 is disposed.
						_imiqAnim3 = InitializeVideo("IMIQ_anim3_mov");
						break;
					}
				case 5:
					{
						_imiqAnim15.Dispose();
						_imiqAnim3.Location = new Point(0, 0);
						StateManager.WaitFor(_imiqAnim3.Play());
						break;
					}
				case 6:
					{
						_imiqAnim3.Dispose();
						StateManager.GoToState(20);
						break;
					}
				default:
					{
						StateManager.RepeatInteraction();
						break;
					}
			}
		}
		
		[State(20)]
		public void State20()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					{
						DisableUserInput();
						_imiq89 = InitializeAudio("IMIQ_89", AudioType.VO);
						// The video is created only for data sets other than 2, 4, 5 and 6, the
						// same sets that case 1 sends past the video.
						if (DataSet != 2 && DataSet != 4 && DataSet != 5 && DataSet != 6)
							_imiqAnim16 = InitializeVideo("IMIQ_anim16");
						break;
					}
				case 1:
					// Jumping to interaction 4 skips cases 2 and 3, which use _imiqAnim16; for
					// these data sets it was never created in case 0.
					if (DataSet == 2 || DataSet == 4 || DataSet == 5 || DataSet == 6)
					{
						StateManager.GoToInteraction(4);
					}
					break;
				case 2:
					_imiqAnim16.Location = new Point(0, 0);
					StateManager.WaitFor(_imiqAnim16.Play());
					break;
				case 3:
					_imiqAnim16.Dispose();
					break;
				case 4:
					{
						// The Listen button is highlighted only while _imiq89 plays, via its
						// Started and Stopped events.
						_imiq89.Started += (s, e) => NavBar.Highlight(NavBarButton.Listen);
						_imiq89.Stopped += (s, e) => NavBar.Unhighlight(NavBarButton.Listen);
						AudioManager.PlayInstruction(_imiq89);
						NavBar.EnableButton(NavBarButton.Listen, false);
						EnableUserInput(15000);
						
						break;
					}
				default:
					{
						StateManager.RepeatInteraction();
						break;
					}
			}
		}

		/// <summary>
		/// Maps a 1-based detail index to its voice-over for the current DataSet; an index outside
		/// the listed ones falls back to a default clip, e.g. PPE with index 3 gives _imiq157 and
		/// with index 7 gives _imiq150.
		/// </summary>
		private IAudio GetDetailAudio(int index)
		{
			switch (DataSet)
			{
				case PPE:
					switch (index)
					{
						case 1:
							return _imiq150;
						case 2:
							return _imiq156;
						case 3:
							return _imiq157;
						default:
							return _imiq150;
					}
				case GM:
					switch (index)
					{
						case 1:
							return _imiq156;
						case 2:
							return _imiq157;
						default:
							return _imiq156;
					}
				default:
					switch (index)
					{
						case 1:
							return _imiq72;
						case 2:
							return _imiq73;
						default:
							return _imiq73;
					}
			}
		}
		
		/// <summary>
		/// Turns the 0-based _correctAnswer set by SetupAnswers into the matching box, 0 to
		/// _answerBox1 through 2 to _answerBox3.
		/// </summary>
		private IGraphic GetCorrectAnswerBox()
		{
			switch (_correctAnswer)
			{
				case 0:
					return _answerBox1;
				case 1:
					return _answerBox2;
				case 2:
					return _answerBox3;
				default:
					return _answerBox1;
			}
		}

		/// <summary>
		/// Returns one of the two boxes that are not the correct one: index 1 gives the
		/// lower-numbered and any other index the higher-numbered, e.g. with _correctAnswer 1,
		/// index 1 gives _answerBox1 and index 2 gives _answerBox3.
		/// </summary>
		private IGraphic GetIncorrectAnswerBox(int index)
		{
			switch (_correctAnswer)
			{
				case 0:
					return (index == 1) ? _answerBox2 : _answerBox3;
				case 1:
					return (index == 1) ? _answerBox1 : _answerBox3;
				case 2:
					return (index == 1) ? _answerBox1 : _answerBox2;
				default:
					return _answerBox1;
			}
		}
		
		/// <summary>
		/// Expects the correct answer to start in slot 0 of _answerText and _answerAudio; text and
		/// audio are always swapped together so each answer keeps its own voice-over.
		/// </summary>
		private void SetupAnswers()
		{
			// A result of 0 leaves the order as it is; 1 or 2 swaps slot 0 into that slot, so
			// _correctAnswer ends up indexing the correct answer.
			_correctAnswer = Random(3);
			string tmp;
			IAudio tmpAudio;
			switch (_correctAnswer)
			{
				case 1:
					tmp = _answerText[0];
					_answerText[0] = _answerText[1];
					_answerText[1] = tmp;

					tmpAudio = _answerAudio[0];
					_answerAudio[0] = _answerAudio[1];
					_answerAudio[1] = tmpAudio;
					break;
				case 2:
					tmp = _answerText[0];
					_answerText[0] = _answerText[2];
					_answerText[2] = tmp;

					tmpAudio = _answerAudio[0];
					_answerAudio[0] = _answerAudio[2];
					_answerAudio[2] = tmpAudio;
					break;
			}

			// Half the time the two wrong answers also trade places. Example: _correctAnswer 2
			// first swaps slots 0 and 2, then a second result of 1 swaps slots 0 and 1, leaving
			// the correct answer in slot 2.
			int random = Random(2);
			if (1 == random)
			{
				switch (_correctAnswer)
				{
					case 0:
						tmp = _answerText[1];
						_answerText[1] = _answerText[2];
						_answerText[2] = tmp;

						tmpAudio = _answerAudio[1];
						_answerAudio[1] = _answerAudio[2];
						_answerAudio[2] = tmpAudio;
						break;
					case 1:
						tmp = _answerText[2];
						_answerText[2] = _answerText[0];
						_answerText[0] = tmp;

						tmpAudio = _answerAudio[2];
						_answerAudio[2] = _answerAudio[0];
						_answerAudio[0] = tmpAudio;
						break;
					case 2:
						tmp = _answerText[0];
						_answerText[0] = _answerText[1];
						_answerText[1] = tmp;

						tmpAudio = _answerAudio[0];
						_answerAudio[0] = _answerAudio[1];
						_answerAudio[1] = tmpAudio;
						break;
				}
			}
		}
		
		private IAudio GetQuestionAudio()
		{
			switch (DataSet)
			{
				case GM:
					return _imiq149;
				case PPE:
					return _imiq158;
				case MAYA:
					return _imiq166;
				default:
					return _imiq53;
			}
		}
		
		private string GetQuestionText()
		{
			switch (DataSet)
			{
				case PPE:
					return "How does the detail \"Some people put bat houses in their gardens\" support the main idea?";
				case MAYA:
					return "What are two main ideas in this passage?";
				default:
					// GM has its own question audio in GetQuestionAudio but falls through to this
					// default text.
					return "What goes in the empty box?";
			}
		}
		
		/// <summary>
		/// The index is 1-based, so index 1 reads slot 0; an index of 0 or above 3 is outside the
		/// three-slot arrays.
		/// </summary>
		private IAudio GetAnswerAudio(int index)
		{
			return _answerAudio[index - 1];
		}
		
		private string GetAnswerText(int index)
		{
			return _answerText[index - 1];
		}

		/// <summary>
		/// Uses the same index-to-detail mapping as GetDetailAudio, so a detail's highlight matches
		/// the clip that reads it; for PPE and GM an unlisted index highlights nothing.
		/// </summary>
		private void HighlightDetail(int index)
		{
			switch (DataSet)
			{
				case PPE:
					switch (index)
					{
						case 1:
							_batsMapDetails5Full.Highlight();
							break;
						case 2:
							_batsMapDetails3Full.Highlight();
							break;
						case 3:
							_batsMapDetails4Full.Highlight();
							break;
					}
					break;
				case GM:
					switch (index)
					{
						case 1:
							_batsMapDetails3Full.Highlight();
							break;
						case 2:
							_batsMapDetails4Full.Highlight();
							break;
					}
					break;
				default:
					switch (index)
					{
						case 1:
							_batsMapDetails1Full.Highlight();
							break;
						case 2:
							_batsMapDetails2Full.Highlight();
							break;
						default:
							_batsMapDetails1Full.Highlight();
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Each sprite is checked for null first, so this can run whether or not a given map sprite
		/// has been created.
		/// </summary>
		private void UnhighlightAll()
		{
			if (_batsMapMainEmpty != null)
				_batsMapMainEmpty.Unhighlight();
			if (_batsMapDetailsEmpty != null)
				_batsMapDetailsEmpty.Unhighlight();
			if (_batsMapDetails1Full != null)
				_batsMapDetails1Full.Unhighlight();
			if (_batsMapDetails2Full != null)
				_batsMapDetails2Full.Unhighlight();
			if (_batsMapDetails3Full != null)
				_batsMapDetails3Full.Unhighlight();
			if (_batsMapDetails4Full != null)
				_batsMapDetails4Full.Unhighlight();
			if (_batsMapDetails5Full != null)
				_batsMapDetails5Full.Unhighlight();
		}

		/// <summary>
		/// Switches cue-point highlighting to a new text and audio, clearing the old text's
		/// highlights and moving the handler off the previous audio so only one clip drives
		/// highlighting; returns the playback wait event.
		/// </summary>
		private AudioWaitEvent SyncHighlight(IText cuePointText, IAudio cuePointAudio, bool resetWordInstances = true)
		{
			if (_cuePointText != null)
			{
				_cuePointText.UnHighlightAllText();
			}

			_cuePointText = cuePointText;

			_cuePointText.SetHighlightColor(255, 132, 0);

			// Passing false keeps the per-word counts, so a word repeated across two clips read
			// over the same text goes on to its next occurrence instead of starting again at the
			// first.
			if (resetWordInstances)
			{
				_wordInstances.Clear();
			}

			if (_cuePointAudio != null)
			{
				_cuePointAudio.CuePointReached -= OnCuePointReached;
			}

			_cuePointAudio = cuePointAudio;
			_cuePointAudio.CuePointReached += OnCuePointReached;
			return AudioManager.Play(_cuePointAudio);
		}

		/// <summary>
		/// Relies on SyncHighlight having set _cuePointText and _cuePointAudio before it is called.
		/// </summary>
		private void SyncHighlightCleanUp()
		{
			_cuePointText.UnHighlightAllText();
			_cuePointAudio.CuePointReached -= OnCuePointReached;
			_wordInstances.Clear();
		}

		/// <summary>
		/// Counts how often each cue word has been heard so the nth cue for a word highlights its
		/// nth occurrence in the text, e.g. the second "sand" cue highlights the second "sand".
		/// </summary>
		private void OnCuePointReached(object sender, CuePointReachedEventArgs args)
		{
			_cuePointText.UnHighlightAllText();
			CuePoint cuePoint = CuePoint.ResolveCuePoint(args.Text);

			if (_wordInstances.ContainsKey(cuePoint.Text))
			{
				++_wordInstances[cuePoint.Text];
			}
			else
			{
				_wordInstances.Add(cuePoint.Text, 1);
			}

			cuePoint.Instance = _wordInstances[cuePoint.Text];

			bool highlightText = _cuePointText.HighlightText(cuePoint.Text, cuePoint.Instance, true);

			// A failed highlight is only logged, and the audio goes on playing.
			if (!highlightText)
			{
				LoggingManager.WarnFormat("Failed call to _cuePointText.HighlightText({0}, {1}, {2})", cuePoint.Text, cuePoint.Instance, true);
			}
		}
	}
}
