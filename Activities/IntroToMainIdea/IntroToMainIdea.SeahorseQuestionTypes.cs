/*
 * Runs states 12, 13 and 14 of the Main Idea activity. Each state steps StateManager.Interaction
 * through 0 to 6, and any later value calls RepeatInteraction. In each state, the word graphic
 * created at the end of the previous state glides into a question on a shared text box, and a cue
 * point in the instructor audio highlights the matching words. The quiz is then hidden, an
 * animation plays, and a new word button is placed and enabled; pressing that button calls
 * GoToState for the next state. The text box, question and answer texts created in State12 are
 * reused by the later states through SetText, and each of the _anotherTitle and _summary buttons
 * is disposed one state after it is made.
 */
namespace Imagine.Activities.IntroToMainIdea
{
	using Imagine.Interface.Attributes;

	using QuaviTix;
	using Imagine.Interface.Enum;
	using Imagine.Interface.Event;
	using Imagine.Interface.Manager;
	using Imagine.Interface.Primitives;
	using Imagine.Interface.Sprites;
	using Imagine.Interface.Static;

	using System;

	/// <summary>
	/// Main Idea
	/// </summary>
	public partial class IntroToMainIdea : Activity
	{
		//IntroToMainIdea
		#region States
		/// <summary>
		/// first thing the IMIQ animation does.
		/// </summary>
		[State(12)]
		public void State12()
		{
			// Each value of StateManager.Interaction runs one step, and the WaitFor calls in a
			// step name what that step waits on.
			switch (StateManager.Interaction)
			{
				case 0:
					// Step 0 only loads assets with input off; input comes back only in step 6
					// through EnableUserInput.
					DisableUserInput(true);

					_animTextBox = InitializeGraphic("mostlyabout_textbox");
					_imiqAnim8 = InitializeAudio("IMIQ_anim8", AudioType.Instructor, AudioRequirement.Optional);
					_wordsFallIntoQuestion = InitializeAudio("WordsFallIntoQuestion", AudioType.Sfx, AudioRequirement.Optional); //"Get Rid Of Fluff Words" - glowing words fall into question option.
					_anotherTitle = InitializeGraphic("blankWhiteButton");
					_anotherTitleText = InitializeGraphic("anothertitle");
					// The highlight sprite is created with _anotherTitle passed in and set to
					// (0,0) before becoming its HighlightSprite, which the Highlight and
					// Unhighlight calls in step 6 act on.
					IGraphic anotherTitleHi = InitializeGraphic("anothertitle_hi", _anotherTitle);
					anotherTitleHi.Location = new Point(0, 0);
					_anotherTitle.HighlightSprite = anotherTitleHi;

					break;

				case 1:
					_animTextBox.Location = new Point(53, 138);
					_questionText = InitializeText("What is this article mostly about?", 30);
					_questionText.Location = new Point(167, 240);
					_questionText.SetColor(255, 132, 0);
					_questionText.SetHighlightColor(255, 0, 255);
					_answerText1 = InitializeText("A. Seahorses are becoming extinct", 24);
					_answerText1.Location = new Point(190, 315);

					_answerText2 = InitializeText("B. Seahorses can't live very long in an aquarium.", 24);
					_answerText2.Location = new Point(190, 372);
					_answerText2.Width = 440;

					// Lifts the falling graphic one layer above _answerText2 so it draws over the
					// quiz text while it moves; _mostlyAbout and _mostlyAboutText must already
					// exist when this step runs.
					_mostlyAbout.ZIndex = _answerText2.ZIndex + 1;
					_mostlyAboutText.ZIndex = _mostlyAbout.ZIndex;

					// Move and resize both take 1300 ms with the same easing, so the word shrinks
					// to 189 by 28 as it lands at (434,249) on the question line.
					StateManager.WaitFor(_mostlyAboutText.MoveTo(new Point(434, 249), 1300, EaseType.SineInOut));
					StateManager.WaitFor(_mostlyAboutText.ResizeTo(189, 28, 1300, EaseType.SineInOut));

					// The cue text is lowercased before the compare, so "Mostly" also matches; on
					// a match the question words are highlighted and the flying copy fades over
					// 1000 ms.
					_imiqAnim8.CuePointReached += (s, e) =>
					{
						if (e.Text.ToLower().Equals(@"mostly"))
						{
							_questionText.HighlightText("mostly about", 1);
							_mostlyAboutText.FadeOut(1000);
						}
					};
					// The sound effect is not waited on; the step ends when the instructor clip
					// finishes.
					AudioManager.PlaySfx(_wordsFallIntoQuestion);
					StateManager.WaitFor(AudioManager.Play(_imiqAnim8));
					break;

				case 2:

					// Disposed only now, after the cue handler has faded the text during step 1.
					_mostlyAbout.Dispose();
					_mostlyAboutText.Dispose();

					// When Student.L1 and Student.L2 differ an extra clip plays; otherwise the
					// step just waits 1000 ms.
					if (Student.L1 != Student.L2)
					{
						StateManager.WaitFor(AudioManager.Play(_imiq58));
					}
					else
					{
						StateManager.WaitFor(Delay(1000));
					}

					break;

				case 3:
					// Hidden rather than disposed because State13 and State14 show these same
					// objects again with new text.
					_questionText.Visible = false;
					_answerText1.Visible = false;
					_answerText2.Visible = false;
					_animTextBox.Visible = false;
					StateManager.WaitFor(AudioManager.Play(_imiq59));
					// Only loaded here; it is placed and played in step 4.
					_imiqAnim9 = InitializeAnimation("IMIQ_anim9");

					break;

				case 4:
					_imiqAnim9.Location = new Point(0, 0);
					StateManager.WaitFor(_imiqAnim9.Play(true, -1, -1));
					AudioManager.PlaySfx(_poofEff);
					break;

				case 5:
					_imiqAnim9.Dispose();

					_anotherTitle.Location = new Point(195, 30);
					// The label sits at an offset inside the button: (195,30) plus (44,45) gives
					// (239,75).
					_anotherTitleText.Location = _anotherTitle.Location + new Point(44, 45);

					// Keeps the label above _answerText2 so that, when State13 moves it into the
					// question, it draws over the quiz.
					_anotherTitleText.ZIndex = _answerText2.ZIndex + 1;
					
					StateManager.WaitFor(AudioManager.Play(_imiq60));
					break;

				case 6:
					_anotherTitle.PressBegan += (s, e) => { _anotherTitle.Highlight(); };
					_anotherTitle.PressEnded += (s, e) => { _anotherTitle.Unhighlight(); };

					// _imiq33 keeps the Started and Stopped handlers added by every state, so the
					// null and IsDisposed checks let an older handler do nothing once its button
					// is gone, as _anotherTitle is after State13 step 2.
					_imiq33.Started += (s, e) =>
					{
						if (_anotherTitle != null && !_anotherTitle.IsDisposed)
						{
							_anotherTitle.Highlight();
						}
					};

					_imiq33.Stopped += (s, e) =>
					{
						if (_anotherTitle != null && !_anotherTitle.IsDisposed)
						{
							_anotherTitle.Unhighlight();
						}
					};

					// State13 still uses _anotherTitle and _anotherTitleText and disposes them in
					// its step 2.
					_anotherTitle.Pressed += (s, e) => StateManager.GoToState(13);

					_anotherTitle.Enable();
					AudioManager.PlayInstruction(_imiq33);
					// Input is opened only after all handlers are attached and the instruction has
					// started.
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(13)]
		public void State13()
		{
			// Same step pattern as State12; it needs the text box, question, answer texts and
			// title graphics left by State12.
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);

					_imiqAnim10 = InitializeAudio("IMIQ_anim10", AudioType.Instructor, AudioRequirement.Optional);
					_summary = InitializeGraphic("blankWhiteButton");
					_summaryText = InitializeGraphic("summary");
					IGraphic summaryHi = InitializeGraphic("summary_hi", _summary);
					summaryHi.Location = new Point(0, 0);
					_summary.HighlightSprite = summaryHi;

					break;

				case 1:
					_animTextBox.Visible = true;
					// These are the objects hidden in State12 step 3, shown again with new text.
					_questionText.SetText("What is another title for this article?");
					_questionText.Visible = true;
					_answerText1.SetText("A. Seagrass Beds");
					_answerText1.Visible = true;
					_answerText2.SetText("B. Disappearing Seahorses");
					_answerText2.Visible = true;

					// A 900 ms move to (280,248) and resize to 171 by 23 bring the label onto the
					// question line together.
					StateManager.WaitFor(_anotherTitleText.MoveTo(new Point(280, 248), 900, EaseType.SineInOut));
					StateManager.WaitFor(_anotherTitleText.ResizeTo(171, 23, 900, EaseType.SineInOut));

					_imiqAnim10.CuePointReached += (s, e) =>
					{
						if (e.Text.ToLower().Equals(@"another"))
						{
							_questionText.HighlightText("another title", 1);
							_anotherTitleText.FadeOut(1000);
						}
					};

					AudioManager.PlaySfx(_wordsFallIntoQuestion);
					StateManager.WaitFor(AudioManager.Play(_imiqAnim10));
					
					break;

				case 2:

					// Disposing the button here leaves State12's _imiq33 handlers attached, which
					// their IsDisposed checks cover.
					_anotherTitle.Dispose();
					_anotherTitleText.Dispose();

					if (Student.L1 != Student.L2)
					{
						StateManager.WaitFor(AudioManager.Play(_imiq61));
					}
					else
					{
						StateManager.WaitFor(Delay(1000));
					}

					break;

				case 3:
					_questionText.Visible = false;
					_answerText1.Visible = false;
					_answerText2.Visible = false;
					_animTextBox.Visible = false;

					_imiqAnim11 = InitializeAnimation("IMIQ_anim11");
					StateManager.WaitFor(AudioManager.Play(_imiq62));

					break;

				case 4:
					_imiqAnim11.Location = new Point(0, 0);
					StateManager.WaitFor(_imiqAnim11.Play(true, -1, -1));
					AudioManager.PlaySfx(_poofEff);
					break;

				case 5:
					_imiqAnim11.Dispose();

					_summary.Location = new Point(195, 30);
					// (195,30) plus (78,56) puts the label at (273,86).
					_summaryText.Location = _summary.Location + new Point(78, 56);

					StateManager.WaitFor(AudioManager.Play(_imiq63));

					break;

				case 6:
					_summary.PressBegan += (s, e) => { _summary.Highlight(); };
					_summary.PressEnded += (s, e) => { _summary.Unhighlight(); };

					// From here _imiq33 carries handlers for both _anotherTitle and _summary; only
					// the live one reacts.
					_imiq33.Started += (s, e) =>
					{
						if (_summary != null && !_summary.IsDisposed)
						{
							_summary.Highlight();
						}
					};

					_imiq33.Stopped += (s, e) =>
					{
						if (_summary != null && !_summary.IsDisposed)
						{
							_summary.Unhighlight();
						}
					};

					// State14 disposes _summary and _summaryText in its step 2.
					_summary.Pressed += (s, e) => StateManager.GoToState(14);

					_summary.Enable();
					AudioManager.PlayInstruction(_imiq33);
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(14)]
		public void State14()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					DisableUserInput(true);

					_imiqAnim12 = InitializeAudio("IMIQ_anim12", AudioType.Instructor, AudioRequirement.Optional);
					_authorsPurpose = InitializeGraphic("blankWhiteButton");
					_authorsPurposeText = InitializeGraphic("authorspurpose");
					IGraphic apHi = InitializeGraphic("authorspurpose_hi", _authorsPurpose);
					apHi.Location = new Point(0, 0);
					_authorsPurpose.HighlightSprite = apHi;

					break;

				case 1:
					_animTextBox.Visible = true;
					_questionText.SetText("What is the best summary for this article?");
					// The longer question and answers shift left, x from 167 to 96 and from 190 to
					// 117, and _answerText2 widens from 440 to 506 for its longer line.
					_questionText.Location = new Point(96, 240);
					_questionText.Visible = true;
					_answerText1.SetText("A. It's important to sell Chinese medicines.");
					_answerText1.Location = new Point(117, 315);
					_answerText1.Visible = true;
					_answerText2.SetText("B. Seahorses face threats to their existence.");
					_answerText2.Location = new Point(117, 372);
					_answerText2.Width = 506;
					_answerText2.Visible = true;

					// Both calls take 1000 ms, landing the label at (332,254) at 134 by 23.
					StateManager.WaitFor(_summaryText.MoveTo(new Point(332, 254), 1000, EaseType.SineInOut));
					StateManager.WaitFor(_summaryText.ResizeTo(134, 23, 1000, EaseType.SineInOut));

					_imiqAnim12.CuePointReached += (s, e) =>
					{
						if (e.Text.ToLower().Equals(@"summary"))
						{
							_questionText.HighlightText("summary", 1);
							_summaryText.FadeOut(1000);
						}
					};

					AudioManager.PlaySfx(_wordsFallIntoQuestion);
					StateManager.WaitFor(AudioManager.Play(_imiqAnim12));

					break;

				case 2:

					// _summaryText has faded during step 1 before this disposal.
					_summary.Dispose();
					_summaryText.Dispose();

					if (Student.L1 != Student.L2)
					{
						StateManager.WaitFor(AudioManager.Play(_imiq64));
					}
					else
					{
						StateManager.WaitFor(Delay(1000));
					}

					break;

				case 3:
					_questionText.Visible = false;
					_answerText1.Visible = false;
					_answerText2.Visible = false;
					_animTextBox.Visible = false;

					_imiqAnim13 = InitializeAnimation("IMIQ_anim13");
					StateManager.WaitFor(AudioManager.Play(_imiq65));

					break;

				case 4:
					_imiqAnim13.Location = new Point(0, 0);
					StateManager.WaitFor(_imiqAnim13.Play(true, -1, -1));
					AudioManager.PlaySfx(_poofEff);

					break;

				case 5:
					_imiqAnim13.Dispose();

					_authorsPurpose.Location = new Point(195, 30);
					// (195,30) plus (18,46) places the label at (213,76).
					_authorsPurposeText.Location = _authorsPurpose.Location + new Point(18, 46);
					StateManager.WaitFor(AudioManager.Play(_imiq66));
					break;

				case 6:
					_authorsPurpose.PressBegan += (s, e) => { _authorsPurpose.Highlight(); };
					_authorsPurpose.PressEnded += (s, e) => { _authorsPurpose.Unhighlight(); };

					_imiq33.Started += (s, e) =>
					{
						if (_authorsPurpose != null && !_authorsPurpose.IsDisposed)
						{
							_authorsPurpose.Highlight();
						}
					};

					_imiq33.Stopped += (s, e) =>
					{
						if (_authorsPurpose != null && !_authorsPurpose.IsDisposed)
						{
							_authorsPurpose.Unhighlight();
						}
					};

					// Unlike the earlier buttons, _authorsPurpose is not disposed in these states.
					_authorsPurpose.Pressed += (s, e) => StateManager.GoToState(15);

					_authorsPurpose.Enable();
					AudioManager.PlayInstruction(_imiq33);
					EnableUserInput(15000);

					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion States
	}
}
