/*
 * Runs three lesson steps in a row, states 603, 604 and 605. Each is a switch on
 * StateManager.Interaction that follows the same seven-step script: load the next button, drop the
 * question box while the previous button's label flies into the question, dispose the old button,
 * play a transition animation, place the new button, then wait for a press. The question box,
 * question text, both answer texts and the whoosh sound are created in state 603. States 604 and
 * 605 only retitle, move and show them again, so 603 must run first. Pressing each state's button
 * goes to the next state, and 605 hands off to 606.
 */
using System;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Manager;
using Imagine.Interface.ContentLoader;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;
using Imagine.Interface.Static;
using Text = Imagine.Interface.Sprites.IText;

namespace Imagine.Activities.IntroToMainIdea {
	public partial class IntroToMainIdea : Activity {

		/// <summary>
		/// Introduces the "another title" button while the "mostly about" label is drawn into the
		/// question; interaction 0 only loads assets.
		/// </summary>
		[State(603)]
		public void State603 ()
		{
			// Any interaction past 6 falls to the default branch and repeats, so the state idles
			// until the button's Pressed handler moves to 604.
			switch (StateManager.Interaction)
			{
			case 0:
				DisableUserInput (true);
				_animTextBox = InitializeGraphic ("mostlyabout_textbox", null); //Text box will fall down into place, revealing the screen.
				_imiqAnim8 = InitializeAudio ("IMIQ_anim8", audioType: AudioType.DLG); //Text box will fall down covering the screen "This article is mostly about..."
				_wordsFallIntoQuestion = InitializeAudio ("WordsFallIntoQuestion", audioType: AudioType.SFX); //Whoosh noise as words fall into big question bubble
				_anotherTitle = InitializeGraphic ("blankWhiteButton", null);
				_anotherTitleText = InitializeGraphic ("anothertitle", null);
				// The highlight sprite is created with the button as its second argument and set
				// as its HighlightSprite, so the Highlight and Unhighlight calls below show and
				// hide it.
				IGraphic _anotherTitle_hi = InitializeGraphic ("anothertitle_hi", _anotherTitle);
				//Button highlighter
				_anotherTitle_hi.Location = new Point (0, 0);
				_anotherTitle.HighlightSprite = _anotherTitle_hi;
				break;
			case 1:
				//Text box falls down covering the screen with this text:
				_animTextBox.Location = new Point (53, 138);
				// These three text sprites are kept in fields and reused by states 604 and 605,
				// which change their text and visibility instead of creating new ones.
				_questionText = InitializeText ("What is this article mostly about?", fontSize: 30);
				_questionText.Location = new Point (167, 240);
				_questionText.SetColor (0xff, 0x84, 0x00, 0xff);
				_questionText.SetHighlightColor (0xff, 0x00, 0xff);
				_answerText1 = InitializeText ("A. Sand was once part of something bigger.", fontSize: 24);
				_answerText1.Location = new Point (190, 315);
				_answerText1.Width = 460;
				_answerText2 = InitializeText ("B. Fish and other sea animals sometimes help with erosion.", fontSize: 24);
				_answerText2.Location = new Point (190, 412);
				_answerText2.Width = 460;
				// _mostlyAbout and _mostlyAboutText are not created in this method, so they must
				// exist before this step; one z-level above the answer text keeps the flying label
				// drawn over the question box.
				_mostlyAbout.ZIndex = _answerText2.ZIndex + 1;
				_mostlyAboutText.ZIndex = _mostlyAbout.ZIndex; 

				// Move and resize share the 1300 duration, so the label shrinks to 189 by 28 while
				// it travels to (434, 249), and both are waited on.
				StateManager.WaitFor(_mostlyAboutText.MoveTo(new Point(434,249), 1300));
				StateManager.WaitFor(_mostlyAboutText.ResizeTo(189, 28, 1300));
				// The cue text is lower-cased before comparing, so "Mostly" also matches; on it
				// the first "mostly about" in the question lights up as the flying label fades
				// over 1000.
				_imiqAnim8.CuePointReached += (object s, CuePointReachedEventArgs e) => {
					if (e.Text.ToLower().Equals("mostly")) {
						_questionText.HighlightText("mostly about", occurrence: 1);
						_mostlyAboutText.FadeOut(1000f);
					}
				};
				// The whoosh is fired without a wait while the dialog clip is waited on, so the
				// voice line sets how long this step lasts.
				AudioManager.PlaySfx(_wordsFallIntoQuestion, 0.5f);
				StateManager.WaitFor(AudioManager.Play(_imiqAnim8));
				break;
			case 2:
				// The label faded out in the previous step, so both pieces of the old button are
				// disposed here and not touched again.
				_mostlyAbout.Dispose ();
				_mostlyAboutText.Dispose ();
				// When Student.L1 and Student.L2 differ an extra clip is played; otherwise the
				// step only waits on a 1000 delay.
				if (Student.L1 != Student.L2) {
					StateManager.WaitFor (AudioManager.Play (_imiq58));
				} else {
					StateManager.WaitFor (Delay (1000));
				}
				break;
			case 3:
				// The question UI is hidden rather than disposed because state 604 shows it again
				// with new text.
				_questionText.Visible = false;
				_answerText1.Visible = false;
				_answerText2.Visible = false;
				_animTextBox.Visible = false;
				StateManager.WaitFor (AudioManager.Play (_imiq59));
				_imiqAnim9 = InitializeAnimation ("IMIQ_anim9", null); 
				//Next activity's icon appears and does a sweet little dance
				break;
			case 4:
				_imiqAnim9.Location = new Point (0, 0);
				// The animation is waited on while the poof effect plays alongside it unwaited.
				StateManager.WaitFor (_imiqAnim9.Play ());
				AudioManager.PlaySfx (_poofEff, 0.5f);
				break;
			case 5:
				_imiqAnim9.Dispose ();
				_anotherTitle.Location = new Point (195, 30);
				// The label is placed relative to the button: (195, 30) plus (44, 45) puts it at
				// (239, 75), lifted above the answer text's z-level.
				_anotherTitleText.Location = _anotherTitle.Location + new Point (44, 45);
				_anotherTitleText.ZIndex = _answerText2.ZIndex + 1;
				//Icon disappears, text box appears after the icon disappears "'Another Title' is one of the answers. Select that button now."

				//Voiceover:
				StateManager.WaitFor(AudioManager.Play(_imiq60));
				break;
			case 6:
				//Instruction:
				//"Click 'Another Title' which covers the same topic as the main title."
				_anotherTitle.PressBegan += (object s, PressEventArgs e) => {
					_anotherTitle.Highlight ();
				};
				_anotherTitle.PressEnded += (object s, PressEventArgs e) => {
					_anotherTitle.Unhighlight ();
				};
				// _imiq33 is the shared instruction clip, so it lights the button while the
				// instruction plays; the null and IsDisposed check matters because these handlers
				// stay attached after _anotherTitle is disposed in state 604, and the clip plays
				// again there and in 605.
				_imiq33.Started += (object s, AudioEventArgs e) => {
					if (_anotherTitle != null && !_anotherTitle.IsDisposed) {
						_anotherTitle.Highlight ();
					}
				};
				_imiq33.Stopped += (object s, AudioEventArgs e) => {
					if (_anotherTitle != null && !_anotherTitle.IsDisposed) {
						_anotherTitle.Unhighlight ();
					}
				};
				// User input is enabled last, after the handlers are attached and the button is
				// enabled.
				_anotherTitle.Pressed += (object s, PressEventArgs e) => {
					StateManager.GoToState (604);
				};
				_anotherTitle.Enable ();
				AudioManager.PlayInstruction (_imiq33);
				EnableUserInput (15000);
				break;
			default:
				StateManager.RepeatInteraction ();
				break;
			}
		}

		/// <summary>
		/// Same script as state 603, one step along: the "another title" label flies into the
		/// retitled question and the "summary" button becomes the target.
		/// </summary>
		[State(604)]
		public void State604 ()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				DisableUserInput (true);
				_imiqAnim10 = InitializeAudio ("IMIQ_anim10", audioType: AudioType.DLG);
				_summary = InitializeGraphic ("blankWhiteButton", null);
				_summaryText = InitializeGraphic ("summary", null);
				IGraphic _summary_hi = InitializeGraphic ("summary_hi", _summary);
				//Button highlighter
				_summary_hi.Location = new Point (0, 0);
				_summary.HighlightSprite = _summary_hi;
				break;
			case 1:
				//Text box falls down covering the screen with this text:
				_animTextBox.Visible = true;
				// SetText on the existing sprites keeps the positions and 460 widths set in state
				// 603.
				_questionText.SetText("What is another title for this article?");
				_questionText.Visible = true;
				_answerText1.SetText ("A. Where Does Sand Come From?");
				_answerText1.Visible = true;
				_answerText2.SetText ("B. How Do People Use Sand?");
				_answerText2.Visible = true;

				// Using 900 for both move and resize keeps the travel to (280, 248) and the shrink
				// to 171 by 23 in step.
				StateManager.WaitFor(_anotherTitleText.MoveTo(new Point(280,248), 900));
				StateManager.WaitFor(_anotherTitleText.ResizeTo(171, 23, 900));
				_imiqAnim10.CuePointReached += (object s, CuePointReachedEventArgs e) => {
					if (e.Text.ToLower().Equals("another")) {
						_questionText.HighlightText("another title", occurrence: 1);
						_anotherTitleText.FadeOut(1000f);
					}
				};
				AudioManager.PlaySfx(_wordsFallIntoQuestion, 0.5f);
				StateManager.WaitFor(AudioManager.Play(_imiqAnim10));
				break;
			case 2:
				// Once _anotherTitle is disposed, the state 603 handlers on _imiq33 skip it
				// through their IsDisposed check.
				_anotherTitle.Dispose ();
				_anotherTitleText.Dispose ();
				if (Student.L1 != Student.L2) {
					StateManager.WaitFor (AudioManager.Play (_imiq61));
				} else {
					StateManager.WaitFor (Delay (1000));
				}
				break;
			case 3:
				_questionText.Visible = false;
				_answerText1.Visible = false;
				_answerText2.Visible = false;
				_animTextBox.Visible = false;
				_imiqAnim11 = InitializeAnimation ("IMIQ_anim11", null); 
				StateManager.WaitFor (AudioManager.Play (_imiq62));
				//Next activity's icon appears and does a sweet little dance
				break;
			case 4:
				_imiqAnim11.Location = new Point (0, 0);
				StateManager.WaitFor (_imiqAnim11.Play ());
				AudioManager.PlaySfx (_poofEff, 0.5f);
				break;
			case 5:
				_imiqAnim11.Dispose ();
				_summary.Location = new Point (195, 30);
				// (195, 30) plus (78, 56) places the summary label at (273, 86) on the button.
				_summaryText.Location = _summary.Location + new Point (78, 56);

				//Voiceover:
				StateManager.WaitFor(AudioManager.Play(_imiq63));
				break;
			case 6:
				//Instruction:
				_summary.PressBegan += (object s, PressEventArgs e) => {
					_summary.Highlight ();
				};
				_summary.PressEnded += (object s, PressEventArgs e) => {
					_summary.Unhighlight ();
				};
				// These handlers join those from state 603 on the same clip, so each instruction
				// play runs all of them, and disposed buttons are skipped.
				_imiq33.Started += (object s, AudioEventArgs e) => {
					if (_summary != null && !_summary.IsDisposed) {
						_summary.Highlight ();
					}
				};
				_imiq33.Stopped += (object s, AudioEventArgs e) => {
					if (_summary != null && !_summary.IsDisposed) {
						_summary.Unhighlight ();
					}
				};
				_summary.Pressed += (object s, PressEventArgs e) => {
					StateManager.GoToState (605);
				};
				_summary.Enable ();
				AudioManager.PlayInstruction (_imiq33);
				EnableUserInput (15000);
				break;
			default:
				StateManager.RepeatInteraction ();
				break;
			}
		}

		/// <summary>
		/// Last step of the series: the "summary" label flies into the question and the "author's
		/// purpose" button is set up, whose press leads to state 606.
		/// </summary>
		[State(605)]
		public void State605 ()
		{
			switch (StateManager.Interaction)
			{
			case 0:
				DisableUserInput (true);
				_imiqAnim12 = InitializeAudio ("IMIQ_anim12", audioType: AudioType.DLG);
				_authorsPurpose = InitializeGraphic ("blankWhiteButton", null);
				_authorsPurposeText = InitializeGraphic ("authorspurpose", null);
				IGraphic _authorsPurpose_hi = InitializeGraphic ("authorspurpose_hi", _authorsPurpose);
				//Button highlighter
				_authorsPurpose_hi.Location = new Point (0, 0);
				_authorsPurpose.HighlightSprite = _authorsPurpose_hi;
				break;
			case 1:
				//Text box falls down covering the screen with this text:
				_animTextBox.Visible = true;
				_questionText.SetText("What is the best summary for this article?");
				// The longer question and answers are moved left, and the answers are widened from
				// 460 to 560 so the new text fits.
				_questionText.Location = new Point (96, 240);
				_questionText.Visible = true;
				_answerText1.SetText ("A. Sand is made from rocks, coral, or other things breaking down through erosion.");
				_answerText1.Location = new Point (117, 315);
				_answerText1.Visible = true;
				_answerText1.Width = 560;
				_answerText2.SetText ("B. There are many interesting and fun ways for people to use sand.");
				_answerText2.Location = new Point (117, 412);
				_answerText2.Width = 560;
				_answerText2.Visible = true;

				StateManager.WaitFor(_summaryText.MoveTo(new Point(332,254), 1000));
				StateManager.WaitFor(_summaryText.ResizeTo(134, 23, 1000));
				_imiqAnim12.CuePointReached += (object s, CuePointReachedEventArgs e) => {
					if (e.Text.ToLower().Equals("summary")) {
						_questionText.HighlightText("summary", occurrence: 1);
						_summaryText.FadeOut(1000f);
					}
				};
				AudioManager.PlaySfx(_wordsFallIntoQuestion, 0.5f);
				StateManager.WaitFor(AudioManager.Play(_imiqAnim12));
				break;
			case 2:
				// After this, the state 604 handlers on _imiq33 find _summary disposed and skip
				// it.
				_summary.Dispose ();
				_summaryText.Dispose ();
				if (Student.L1 != Student.L2) {
					StateManager.WaitFor (AudioManager.Play (_imiq64));
				} else {
					StateManager.WaitFor (Delay (1000));
				}
				break;
			case 3:
				_questionText.Visible = false;
				_answerText1.Visible = false;
				_answerText2.Visible = false;
				_animTextBox.Visible = false;
				_imiqAnim13 = InitializeAnimation ("IMIQ_anim13", null); 
				StateManager.WaitFor (AudioManager.Play (_imiq65));
				//Next activity's icon appears and does a sweet little dance
				break;
			case 4:
				_imiqAnim13.Location = new Point (0, 0);
				StateManager.WaitFor (_imiqAnim13.Play ());
				AudioManager.PlaySfx (_poofEff, 0.5f);
				break;
			case 5:
				_imiqAnim13.Dispose ();
				_authorsPurpose.Location = new Point (195, 30);
				// (195, 30) plus (18, 46) puts the author's purpose label at (213, 76).
				_authorsPurposeText.Location = _authorsPurpose.Location + new Point (18, 46);

				//Voiceover:
				StateManager.WaitFor(AudioManager.Play(_imiq66));
				break;
			case 6:
				//Instruction:
				_authorsPurpose.PressBegan += (object s, PressEventArgs e) => {
					_authorsPurpose.Highlight ();
				};
				_authorsPurpose.PressEnded += (object s, PressEventArgs e) => {
					_authorsPurpose.Unhighlight ();
				};
				// By now _imiq33 carries handlers from states 603, 604 and this one, and only this
				// one finds its button still undisposed.
				_imiq33.Started += (object s, AudioEventArgs e) => {
					if (_authorsPurpose != null && !_authorsPurpose.IsDisposed) {
						_authorsPurpose.Highlight ();
					}
				};
				_imiq33.Stopped += (object s, AudioEventArgs e) => {
					if (_authorsPurpose != null && !_authorsPurpose.IsDisposed) {
						_authorsPurpose.Unhighlight ();
					}
				};
				_authorsPurpose.Pressed += (object s, PressEventArgs e) => {
					StateManager.GoToState (606);
				};
				_authorsPurpose.Enable ();
				AudioManager.PlayInstruction (_imiq33);
				EnableUserInput (15000);
				break;
			default:
				StateManager.RepeatInteraction ();
				break;
			}
		}

	}
}
