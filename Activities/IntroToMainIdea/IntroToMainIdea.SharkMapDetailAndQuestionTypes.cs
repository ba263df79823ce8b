/*
 * Runs three steps of a shark-article lesson: it finishes the detail question, then introduces the
 * "mostly about" and "another title" question types, and each step ends on a button that opens the
 * next step. Each state method switches on StateManager.Interaction, and most cases hand an
 * animation, audio clip or delay to StateManager.WaitFor. Later cases, and later states, use
 * fields created earlier, so the order matters. For example, 502 disposes the question text that
 * 503 recreates, and 504 reuses the texts that 503 hides. Any other interaction value repeats the
 * current interaction.
 */
#region Using Statements
using Imagine.Interface.Assessment;
using Imagine.Interface.Assessment.Arguments;
using Imagine.Interface.Assessment.Items;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Executable;
using Imagine.Interface.Static;
using Imagine.Interface.Manager;
using Imagine.Interface.Parser;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using QuaviTix;
#endregion
namespace Imagine.Activities.IntroToMainIdea {
	public partial class IntroToMainIdea : Activity {
		#region States

		[State(502)]
		public void State502() {

			// Used only in case 0. Once it is assigned as _mostlyAbout's HighlightSprite, the
			// button keeps it after the method returns.
			IGraphic mostlyAboutHighlight;

			switch (StateManager.Interaction) {
				case 0:
					// The poof sound loaded here is also used as the puff effect in states 503 and
					// 504, and this step waits for its download.
					_poofEff = InitializeAudio("Poof", AudioType.Locution, AudioRequirement.Optional, true);
					StateManager.WaitFor(_poofEff.Download());
					_mostlyAbout = InitializeGraphic("blankWhiteButton", null, false, true);
					_mostlyAboutText = InitializeGraphic("mostlyabout", null, false, true);
					// The highlight is created as a child of _mostlyAbout and placed at (0,0), so
					// it covers the button exactly when Highlight shows it.
					mostlyAboutHighlight = InitializeGraphic("mostlyabout_hi", _mostlyAbout, false, true);
					mostlyAboutHighlight.Location = new Point(0,0);
					_mostlyAbout.HighlightSprite = mostlyAboutHighlight;

					DisableUserInput(true);

					// The answer texts already exist; they are rewritten to the lateral-line
					// choices, and the first one is shrunk to size 19.
					_answerText1.SetText("A. A shark's lateral line looks like a stripe down its body.");
					_answerText1.FontSize = 19;
					_answerText2.SetText("B. A shark's lateral line senses movement in the water.");
					// Kept hidden until case 5, when the flying copy of answer B lands in its
					// slot.
					_sharkMapDetail1Text.Visible = false;

					StateManager.WaitFor(AudioManager.Play(_imiq56, false));

					break;

				case 1:
					_questionText.Highlight();
					_sharkMapDetail1Empty.Highlight();

					StateManager.WaitFor(AudioManager.Play(_imiq53, false));
					break;

				case 2:
					_questionText.Unhighlight();
					// Answer B is highlighted because it is the sentence that cases 3 and 4 fly
					// into the map.
					_answerBox2.Highlight();

					StateManager.WaitFor(Delay(1000, true));
					break;

				case 3:
					// The copy flies in two 250 ms legs. The first goes from (81,440) to (35,350),
					// with the poof played alongside it and not awaited. Case 4 then snaps its X
					// to 80 and moves it to (91,240).
					_anim6Text = InitializeText("A shark's lateral line senses movement in the water.", 20, null);	
					_anim6Text.Width = 122;
					_anim6Text.TextAlignment = TextAlignment.Center;
					_anim6Text.Location = new Point(81, 440);
					StateManager.WaitFor(_anim6Text.MoveTo(new Point(35,350), 250, EaseType.None));
					AudioManager.PlaySfx(_poofEff, 0.5f);
					break;

				case 4:
					_anim6Text.Location = new Point(80, _anim6Text.Location.Y);
					StateManager.WaitFor(_anim6Text.MoveTo(new Point(91, 240), 250, EaseType.None));
					break;

				case 5:
					// The moving copy is swapped for the fixed detail text. The video is
					// initialized during the 2 s delay so it is ready to play in case 6.
					_anim6Text.Dispose();
					_sharkMapDetail1Text.Visible = true;
					StateManager.WaitFor(Delay(2000, true));

					_imiqAnim7 = InitializeVideo("IMIQ_anim7", null, true);

					break;

				case 6:
					// The whole map scene is cleared before the full-screen video. Because
					// _questionText is disposed here, state 503 must recreate it before using it.
					_sorryTextBox.Dispose();
					_sharkMapMainEmpty.Dispose();
					_sharkMapMainText.Dispose();
					_sharkMapDetail1Empty.Dispose();
					_sharkMapDetail1Text.Dispose();
					_sharkMapDetail2Full.Dispose();
					_sharkMapDetail3Full.Dispose();
					_sharkIcon.Dispose();
					_questionText.Dispose();
					_answerBox1.Dispose();
					_answerBox2.Dispose();

					_imiqAnim7.Location = new Point(0, 0);
					StateManager.WaitFor(_imiqAnim7.Play());
					break;

				case 7:
					_imiqAnim7.Dispose();
					_mostlyAbout.Location = new Point(195, 30);
					// The label sits at an offset from the button: (195,30)+(28,46) gives
					// (223,76).
					_mostlyAboutText.Location = _mostlyAbout.Location + new Point(28, 46);

					// The button lights while instruction _imiq57 plays and while it is pressed,
					// and a completed press moves to state 503.
					_imiq57.Started += (s, e) => { 
						_mostlyAbout.Highlight(); 
					};
					_imiq57.Stopped += (s, e) => { 
						_mostlyAbout.Unhighlight(); 
					};

					_mostlyAbout.PressBegan += (s, e) => { 
						_mostlyAbout.Highlight(); 
					};
					_mostlyAbout.PressEnded += (s, e) => { 
						_mostlyAbout.Unhighlight(); 
					};
					_mostlyAbout.Pressed += (s, e) => {
						StateManager.GoToState(503);
					};

					_mostlyAbout.Enable();

					EnableUserInput(15000);

					AudioManager.PlayInstruction(_imiq57, false);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(503)]
		public void State503() {
	
			IGraphic anotherTitleHighlight;

			switch (StateManager.Interaction) {
				case 0:
					DisableUserInput(true);

					_animTextBox = InitializeGraphic("mostlyabout_textbox", null, false, true);

					_imiqAnim8 = InitializeAudio("IMIQ_anim8", AudioType.MusicAndSfx, AudioRequirement.Optional, true);
					_wordsFallIntoQuestion = InitializeAudio("WordsFallIntoQuestion", AudioType.Locution, AudioRequirement.Optional, true);

					_anotherTitle = InitializeGraphic("blankWhiteButton", null, false, true);
					_anotherTitleText = InitializeGraphic("anothertitle", null, false, true);
					anotherTitleHighlight = InitializeGraphic("anothertitle_hi", _anotherTitle, false, true);
					anotherTitleHighlight.Location = new Point(0, 0);
					_anotherTitle.HighlightSprite = anotherTitleHighlight;
					break;

				case 1:
					_animTextBox.Location = new Point(53, 138);
					
					_questionText = InitializeText("What is this article mostly about?", 30, null);
					_questionText.Location = new Point(167, 240);
					_questionText.SetColor(255, 132, 0, 255);
					_questionText.SetHighlightColor(255, 0, 255);
					
					_answerText1 = InitializeText("A. Sharks have many powerful senses to help them find food.", 24, null);
					_answerText1.Location = new Point(190, 315);
					_answerText1.Width = 460;
					
					_answerText2 = InitializeText("B. Sharks are predators and have sharp teeth to help them catch food.", 24, null);
					_answerText2.Location = new Point(190, 412);
					_answerText2.Width = 460;

					// The button and its label are placed above answer text 2, so the label stays
					// in front as it flies over the question.
					_mostlyAbout.ZIndex = _answerText2.ZIndex + 1;
					_mostlyAboutText.ZIndex = _mostlyAbout.ZIndex;

					// Both tweens take 1300 ms. The label slides to (434,249) and shrinks to
					// 189x28 so that it lands on the question's words.
					StateManager.WaitFor(_mostlyAboutText.MoveTo(new Point(434, 249), 1300f, EaseType.None));
					StateManager.WaitFor(_mostlyAboutText.ResizeTo(189, 28, 1300, EaseType.None));

					// When the narration reaches the cue point "mostly" (matched
					// case-insensitively), the phrase is highlighted and the label fades out over
					// 1000 ms.
					_imiqAnim8.CuePointReached += (s, e) => {
						if (e.Text.ToLower().Equals("mostly")) {
							_questionText.HighlightText("mostly about", 1, false, true, true);
							_mostlyAboutText.FadeOut(1000);
						}
					};

					AudioManager.PlaySfx(_wordsFallIntoQuestion, 0.5f);
					StateManager.WaitFor(AudioManager.Play(_imiqAnim8, false));
					break;
				
				case 2:
					_mostlyAbout.Dispose();
					_mostlyAboutText.Dispose();

					// _imiq58 plays only when Student.L1 and Student.L2 differ. Otherwise a
					// one-second delay takes its place.
					if (Student.L1 != Student.L2) {
						StateManager.WaitFor(AudioManager.Play(_imiq58, false));
					} else {
						StateManager.WaitFor(Delay(1000, true));
					}

					break;

				case 3:
					// These are hidden rather than disposed because state 504 shows them again
					// with new text.
					_questionText.Visible = false;
					_answerText1.Visible = false;
					_answerText2.Visible = false;
					_animTextBox.Visible = false;

					StateManager.WaitFor(AudioManager.Play(_imiq59, false));

					// The animation is initialized while _imiq59 plays and is played in case 4.
					_imiqAnim9 = InitializeAnimation("IMIQ_anim9", null, true);

					break;

				case 4:
					_imiqAnim9.Location = new Point(0,0);
					StateManager.WaitFor(_imiqAnim9.Play(true));
					AudioManager.PlaySfx(_poofEff, 0.5f);
					break;

				case 5:
					_imiqAnim9.Dispose();
					_anotherTitle.Location = new Point(195, 30);
					// The offset (44,45) puts the label at (239,75). Only the label is raised
					// above answer text 2.
					_anotherTitleText.Location = _anotherTitle.Location + new Point(44, 45);
					_anotherTitleText.ZIndex = _answerText2.ZIndex + 1;

					StateManager.WaitFor(AudioManager.Play(_imiq60, false));
					break;

				case 6:
					_anotherTitle.PressBegan += (s, e) => {
						_anotherTitle.Highlight();
					};
					_anotherTitle.PressEnded += (s, e) => {
						_anotherTitle.Unhighlight();
					};

					// _imiq33 is also the instruction clip in state 504, and these handlers stay
					// attached after _anotherTitle is disposed there. The IsDisposed checks keep
					// them from highlighting a disposed button.
					_imiq33.Started += (s, e) => {
						if (_anotherTitle != null && !_anotherTitle.IsDisposed) {
							_anotherTitle.Highlight();
						}
					};
					_imiq33.Stopped += (s, e) => {
						if (_anotherTitle != null && !_anotherTitle.IsDisposed) {
							_anotherTitle.Unhighlight();
						}
					};

					// Pressing the title button opens state 504.
					_anotherTitle.Pressed += (s, e) => {
						StateManager.GoToState(504);
					};

					_anotherTitle.Enable();

					AudioManager.PlayInstruction(_imiq33, false);
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}

		}

		/// <summary>
		/// State 504 repeats state 503's pattern for "another title", then offers a summary button
		/// that leads to state 505.
		/// </summary>
		[State(504)]
		public void State504() {
		
			IGraphic summaryHighlight;

			switch (StateManager.Interaction) {
				case 0:
					DisableUserInput(true);
					
					_imiqAnim10 = InitializeAudio("IMIQ_anim10", AudioType.MusicAndSfx, AudioRequirement.Optional, true);

					_summary = InitializeGraphic("blankWhiteButton", null, false, true);
					_summaryText = InitializeGraphic("summary", null, false, true);
					summaryHighlight = InitializeGraphic("summary_hi", _summary, false, true);
					summaryHighlight.Location = new Point(0, 0);
					_summary.HighlightSprite = summaryHighlight;
					break;

				case 1:
					// Reuses the box, question and answers that state 503 hid, so state 503 must
					// have run first.
					_animTextBox.Visible = true;

					_questionText.SetText("What is another title for this article?");
					_questionText.Visible = true;
					
					_answerText1.SetText("A. How Sharks Find Food");
					_answerText1.Visible = true;
					
					_answerText2.SetText("B. What Sharks Like to Eat");
					_answerText2.Visible = true;

					// This 900 ms tween brings the label to (280,248) at 171x23, where it falls
					// onto the question's "another title" words.
					StateManager.WaitFor(_anotherTitleText.MoveTo(new Point(280, 248), 900f, EaseType.None));
					StateManager.WaitFor(_anotherTitleText.ResizeTo(171, 23, 900, EaseType.None));

					// The cue point "another" highlights the phrase and fades the label, in the
					// same way as the "mostly" cue in state 503.
					_imiqAnim10.CuePointReached += (s, e) => {
						if (e.Text.ToLower().Equals("another")) {
							_questionText.HighlightText("another title", 1, false, true, true);
							_anotherTitleText.FadeOut(1000);
						}
					};

					AudioManager.PlaySfx(_wordsFallIntoQuestion, 0.5f);
					StateManager.WaitFor(AudioManager.Play(_imiqAnim10, false));
					break;

				case 2:
					// The title button is no longer needed once its label has merged into the
					// question.
					_anotherTitle.Dispose();
					_anotherTitleText.Dispose();

					// This step has the same language check as state 503, with _imiq61 as the
					// extra clip.
					if (Student.L1 != Student.L2) {
						StateManager.WaitFor(AudioManager.Play(_imiq61, false));
					} else {
						StateManager.WaitFor(Delay(1000, true));
					}

					break;

				case 3:
					_questionText.Visible = false;
					_answerText1.Visible = false;
					_answerText2.Visible = false;
					_animTextBox.Visible = false;

					// The animation is prepared while _imiq62 plays.
					_imiqAnim11 = InitializeAnimation("IMIQ_anim11", null, true);

					StateManager.WaitFor(AudioManager.Play(_imiq62, false));
					break;

				case 4:
					_imiqAnim11.Location = new Point(0,0);
					StateManager.WaitFor(_imiqAnim11.Play(true));
					AudioManager.PlaySfx(_poofEff, 0.5f);
					break;

				case 5:
					_imiqAnim11.Dispose();
					_summary.Location = new Point(195, 30);
					// The offset (78,56) puts the label at (273,86).
					_summaryText.Location = _summary.Location + new Point(78, 56);

					StateManager.WaitFor(AudioManager.Play(_imiq63, false));
					break;

				case 6:
					_summary.PressBegan += (s, e) => {
						_summary.Highlight();
					};
					_summary.PressEnded += (s, e) => {
						_summary.Unhighlight();
					};

					// These handlers are added to _imiq33 next to state 503's. Each set checks its
					// own button, so only the live summary button lights.
					_imiq33.Started += (s, e) => {
						if (_summary != null && !_summary.IsDisposed) {
							_summary.Highlight();
						}
					};
					_imiq33.Stopped += (s, e) => {
						if (_summary != null && !_summary.IsDisposed) {
							_summary.Unhighlight();
						}
					};

					// Pressing the summary button opens state 505.
					_summary.Pressed += (s, e) => {
						StateManager.GoToState(505);
					};

					_summary.Enable();

					AudioManager.PlayInstruction(_imiq33, false);
					EnableUserInput(15000);
					break;

				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		#endregion
	}
}
