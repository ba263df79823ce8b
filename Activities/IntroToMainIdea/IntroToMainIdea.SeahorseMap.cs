/*
 * Two numbered states of a partial Activity class walk a learner through a seahorse idea map, one
 * step per StateManager.Interaction value. Most steps change sprites and then hand StateManager a
 * clip, delay or animation through WaitFor. State 10 loads every sprite and clip, then fills the
 * empty main box by sliding answer A's text into it. It ends by waiting for a press on the first
 * detail box, which calls GoToState(11). State 11 reuses State 10's sprites, texts and clips to
 * fill that detail box with answer B, plays a video, and then waits for a press that calls
 * GoToState(12).
 */
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using QuaviTix;
using System;
using System.Diagnostics;
using System.Collections.Generic;
using Imagine.Interface.Sprites;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Activities.IntroToMainIdea;

namespace Imagine.Activities.IntroToMainIdea
{
	public partial class IntroToMainIdea : Activity
	{
		#region Scene 10, State 10 - Understanding Why Overview Is a Good Main Idea
        [State(10)]
		public void State10()
		{
			// Each case is one interaction of this state, and any number without a case falls to
			// default.
			switch (StateManager.Interaction)
			{
				#region Initialize
				// 0
				case 0:
					// Graphics
					_background = InitializeGraphic("Main_background");
					// Case 0 creates every sprite and clip this state and State 11 use, and it
					// sets no positions; positions follow in case 1.
					_sorryTextBox = InitializeGraphic("sorry_textbox");
					_seahorseMapMainEmpty = InitializeGraphic("seahorsemap_mainempty");
					// Each highlight sprite is created with its box as the second argument and
					// stored on that box's HighlightSprite, so Highlight and Unhighlight on the
					// box have an image to show.
					_seahorseMapMainEmpty.HighlightSprite = InitializeGraphic("seahorsemap_main_hi", _seahorseMapMainEmpty);
					_seahorseMapMainText = InitializeGraphic("seahorsemap_maintext");
					_seahorseMapDetail1Empty = InitializeGraphic("seahorsemap_detail1empty");
					_seahorseMapDetail1Empty.HighlightSprite = InitializeGraphic("seahorsemap_detail1_hi", _seahorseMapDetail1Empty);
					_seahorseMapDetail1Text = InitializeGraphic("seahorsemap_detail1text");
					_seahorseMapDetail2Full = InitializeGraphic("seahorsemap_detail2full");
					_seahorseMapDetail2Full.HighlightSprite = InitializeGraphic("seahorsemap_detail2full_hi", _seahorseMapDetail2Full);
					_seahorseMapDetail3Full = InitializeGraphic("seahorsemap_detail3full");
					_seahorseMapDetail3Full.HighlightSprite = InitializeGraphic("seahorsemap_detail3full_hi", _seahorseMapDetail3Full);
					_seahorseIcon = InitializeGraphic("seahorse_icon");
					_answerBox1 = InitializeGraphic("answerBoxLong");
					_answerBox1.HighlightSprite = InitializeGraphic("answerBoxLongHi", _answerBox1);
					// Both answer boxes use the same two image names but are separate sprites, so
					// each can be placed and highlighted on its own.
					_answerBox2 = InitializeGraphic("answerBoxLong");
					_answerBox2.HighlightSprite = InitializeGraphic("answerBoxLongHi", _answerBox2);
					// Sounds
					_fillingMiBox = InitializeAudio("FillingMIBox", AudioType.Sfx, AudioRequirement.Required);
					_imiq33 = InitializeAudio("IMIQ_33", AudioType.Instruction, AudioRequirement.Required);
					_imiq45 = InitializeAudio("IMIQ_45", AudioType.Instruction, AudioRequirement.Required);
					_imiq46 = InitializeAudio("IMIQ_46", AudioType.Instruction, AudioRequirement.Required);
					_imiq47 = InitializeAudio("IMIQ_47", AudioType.Instruction, AudioRequirement.Required);
					_imiq48 = InitializeAudio("IMIQ_48", AudioType.Instruction, AudioRequirement.Required);
					_imiq49 = InitializeAudio("IMIQ_49", AudioType.Instruction, AudioRequirement.Required);
					_imiq50 = InitializeAudio("IMIQ_50", AudioType.Instruction, AudioRequirement.Required);
					_imiq51 = InitializeAudio("IMIQ_51", AudioType.Instruction, AudioRequirement.Required);
					_imiq52 = InitializeAudio("IMIQ_52", AudioType.Instruction, AudioRequirement.Required);
					_imiq53 = InitializeAudio("IMIQ_53", AudioType.Instruction, AudioRequirement.Required);
					_imiq54 = InitializeAudio("IMIQ_54", AudioType.Instruction, AudioRequirement.Required);
					_imiq55 = InitializeAudio("IMIQ_55", AudioType.Instruction, AudioRequirement.Required);
					_imiq56 = InitializeAudio("IMIQ_56", AudioType.Instruction, AudioRequirement.Required);
					_imiq57 = InitializeAudio("IMIQ_57", AudioType.Instruction, AudioRequirement.Required);
					_imiq58 = InitializeAudio("IMIQ_58", AudioType.Narration, AudioRequirement.Required);
					_imiq59 = InitializeAudio("IMIQ_59", AudioType.Instruction, AudioRequirement.Required);
					_imiq60 = InitializeAudio("IMIQ_60", AudioType.Instruction, AudioRequirement.Required);
					_imiq61 = InitializeAudio("IMIQ_61", AudioType.Narration, AudioRequirement.Required);
					_imiq62 = InitializeAudio("IMIQ_62", AudioType.Instruction, AudioRequirement.Required);
					_imiq63 = InitializeAudio("IMIQ_63", AudioType.Instruction, AudioRequirement.Required);
					_imiq64 = InitializeAudio("IMIQ_64", AudioType.Narration, AudioRequirement.Required);
					_imiq65 = InitializeAudio("IMIQ_65", AudioType.Instruction, AudioRequirement.Required);
					_imiq66 = InitializeAudio("IMIQ_66", AudioType.Instruction, AudioRequirement.Required);
					_imiq67 = InitializeAudio("IMIQ_67", AudioType.Narration, AudioRequirement.Required);
					_imiq68 = InitializeAudio("IMIQ_68", AudioType.Narration, AudioRequirement.Required);
					break;
				#endregion
				
				#region Initial positions
				case 1:
					_background.Location = new Point(0, 0);
					_sorryTextBox.Location = new Point(20,20);
					// The main box and its text sit in the top row, and the three detail boxes
					// share Y 225 in the row below.
					_seahorseMapMainEmpty.Location = new Point(201,82);
					_seahorseMapMainText.Location = new Point(313,108);
					_seahorseMapDetail1Empty.Location = new Point(50,225);
					_seahorseMapDetail1Text.Location = new Point(94,245);
					_seahorseMapDetail2Full.Location = new Point(287,225);
					_seahorseMapDetail3Full.Location = new Point(545,225);
					_seahorseIcon.Location = new Point(625,360);
					// Case 1 places the map and starts the first narration in the same step.
					StateManager.WaitFor(AudioManager.Play(_imiq45));
					break;
				#endregion
				
				#region Highlight main idea
				case 2:
					_seahorseMapMainEmpty.Highlight();
					StateManager.WaitFor(AudioManager.Play(_imiq46));
					break;
				case 3:
					_seahorseMapMainEmpty.Unhighlight();
					StateManager.WaitFor(AudioManager.Play(_imiq47));
					break;
				case 4:
					_seahorseMapDetail1Empty.Highlight();
					StateManager.WaitFor(AudioManager.Play(_imiq48));
					break;
				// The box for the clip just played is unhighlighted and the next box is
				// highlighted in the same step as the new clip, so one highlight always follows
				// the narration across the row.
				case 5:
					_seahorseMapDetail1Empty.Unhighlight();
					StateManager.WaitFor(AudioManager.Play(_imiq49));
					_seahorseMapDetail2Full.Highlight();
					break;
				case 6:
					_seahorseMapDetail2Full.Unhighlight();
					StateManager.WaitFor(AudioManager.Play(_imiq50));
					_seahorseMapDetail3Full.Highlight();
					break;
				case 7:
					// Detail 3 is still highlighted here, so this short delay is the only thing
					// between the end of clip 50 and its unhighlight in case 8.
					StateManager.WaitFor(Delay(120));
					break;
				case 8:
					_seahorseMapDetail3Full.Unhighlight();
					StateManager.WaitFor(AudioManager.Play(_imiq51));
					break;
				#endregion
				
				#region Transition and instruction
				case 9:
					// The main text is hidden here so the animation in cases 12 to 14 can appear
					// to place it.
					_seahorseMapMainText.Visible = false;
					_questionText = InitializeText("What goes in the empty box?", 24);
					_questionText.SetHighlightColor(255, 132, 0);
					_questionText.Location = new Point(102,360);
					// The answer text is passed its box as the third argument and given a small
					// offset of (10,1), while the box itself gets the screen position.
					_answerText1 = InitializeText("A. Seahorses are becoming extinct.", 20, _answerBox1);
					_answerText1.Location = new Point(10,1);
					_answerBox1.Location = new Point(102,402);
					_answerText2 = InitializeText("B. There are many extraordinary fish in the ocean.", 20, _answerBox2);
					_answerText2.Location = new Point(10,1);
					_answerBox2.Location = new Point(102,439);
					StateManager.WaitFor(AudioManager.Play(_imiq52));
					break;
				case 10:
					_questionText.HighlightAllText();
					_seahorseMapMainEmpty.Highlight();
					StateManager.WaitFor(AudioManager.Play(_imiq53));
					break;
				#endregion
				
				#region Animate answer
				// Highlight question, highlight box, read answer, move answer to position
				// 11
				case 11:
					// Answer A's box stays highlighted until case 15, through the whole animation.
					_questionText.UnHighlightAllText();
					_answerBox1.Highlight();
					StateManager.WaitFor(Delay(1000));
					break;
				// 12
				case 12:
					AudioManager.PlaySfx(_fillingMiBox);
					_anim5Text = InitializeText("Seahorses are becoming extinct.", 20);
					_anim5Text.Width = 220;
					_anim5Text.TextAlignment = TextAlignment.Center;
					// The moving text starts at (83,403), on answer box 1 at (102,402), then goes
					// to (170,250) and, in case 13, to (276,102) beside the main text at
					// (313,108), over two 500-unit legs.
					_anim5Text.Location = new Point(83, 403);
					StateManager.WaitFor(_anim5Text.MoveTo(new Point(170, 250), 500, Imagine.Interface.Enum.EaseType.LinearEaseNone, 0));
					break;
				// 13
				case 13:
					StateManager.WaitFor(_anim5Text.MoveTo(new Point(276, 102), 500, Imagine.Interface.Enum.EaseType.LinearEaseNone, 0));
					break;
				// 14
				case 14:
					// Swapping the moving copy for the hidden main text makes it look as if the
					// answer has landed in the box.
					_anim5Text.Dispose();
					_seahorseMapMainText.Visible = true;
					StateManager.WaitFor(Delay(2000));
					break;
				#endregion
				
				#region Swap in answer
				// Explanation, request input
				// 15
				case 15:
					_answerBox1.Unhighlight();
					_seahorseMapMainEmpty.Unhighlight();
					StateManager.WaitFor(AudioManager.Play(_imiq54));
					break;
				// 16
				case 16:
					// Handlers are attached with +=, so they add up if this case runs again. The
					// detail box flashes only while clip 55 is playing.
					_imiq55.Started += (s, e) => { _seahorseMapDetail1Empty.StartFlashing(); };
					_imiq55.Stopped += (s, e) => { _seahorseMapDetail1Empty.StopFlashing(); };
					_seahorseMapDetail1Empty.PressBegan += (s, e) => { _seahorseMapDetail1Empty.Highlight(); };
					_seahorseMapDetail1Empty.PressEnded += (s, e) => { _seahorseMapDetail1Empty.Unhighlight(); };
					// Pressing the first detail box is how this state is left, by going to State
					// 11.
					_seahorseMapDetail1Empty.Pressed += (s, e) => { StateManager.GoToState(11); };
					_seahorseMapDetail1Empty.Enable();
					AudioManager.PlayInstruction(_imiq55);
					// Once input is enabled, later interaction numbers have no case and fall to
					// default, which repeats the interaction while the learner is expected to
					// press.
					EnableUserInput(15000);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
				#endregion
				// End state
			}
		}
		#endregion

		#region Scene 10, State 11 - Wordy Details, Short List
		[State(11)]
		public void State11()
		{
			// This state relies on fields set in State 10, such as _questionText, _answerText1,
			// _answerBox2 and _imiq57, so it must be reached after State 10 has run.
			switch (StateManager.Interaction)
			{
				#region Select box, reveal answer
				case 0:
					// Setup
					_poofEff = InitializeAudio("Poof", AudioType.Sfx, AudioRequirement.Required);
					// The Poof clip is downloaded before anything else, and the step waits for the
					// download because case 3 plays it.
					StateManager.WaitFor(_poofEff.Download());
					_mostlyAbout = InitializeGraphic("blankWhiteButton");
					_mostlyAboutText = InitializeGraphic("mostlyabout");
					// The highlight sprite is attached to the blank button and set to (0,0)
					// relative to it, the same pattern State 10 uses for its boxes.
					var mostlyabouthi = InitializeGraphic("mostlyabout_hi", _mostlyAbout);
					mostlyabouthi.Location = new Point(0,0);
					_mostlyAbout.HighlightSprite = mostlyabouthi;
					DisableUserInput(true);
					// The two answer texts are reused with new wording, and the font size is set
					// to 19 for the longer option A.
					_answerText1.SetText("A. Seahorses have been on the earth for many years.");
					_answerText1.FontSize = 19;
					_answerText2.SetText("B. Seahorses are used for medicine.");
					// The first detail text is hidden so the animation in cases 3 to 5 can appear
					// to fill it.
					_seahorseMapDetail1Text.Visible = false;
					StateManager.WaitFor(AudioManager.Play(_imiq56));
					break;
				// Highlight question, highlight box, read answer, move answer to position
				case 1:
					_questionText.Highlight();
					_seahorseMapDetail1Empty.Highlight();
					// Clip 53 is replayed with the first detail box highlighted in place of the
					// main box.
					StateManager.WaitFor(AudioManager.Play(_imiq53));
					break;
				case 2:
					_questionText.Unhighlight();
					// Answer B's box is highlighted this time, so B is the answer that gets
					// animated in.
					_answerBox2.Highlight();
					StateManager.WaitFor(Delay(1000));
					break;
				case 3:
					_anim6Text = InitializeText("Seahorses are used for medicine.", 20);
					_anim6Text.Width = 122;
					_anim6Text.TextAlignment = TextAlignment.Center;
					// The text starts at (81,440) on answer box 2 at (102,439). It moves to
					// (35,350), jumps to X 80 in case 4, then moves to (91,240), beside the detail
					// text at (94,245).
					_anim6Text.Location = new Point(81, 440);
					StateManager.WaitFor(_anim6Text.MoveTo(new Point(35, 350), 250, Imagine.Interface.Enum.EaseType.LinearEaseNone, 0));
					// The poof effect is started right after the first move is handed to WaitFor.
					AudioManager.PlaySfx(_poofEff);
					break;
				case 4:
					// Only X changes here. Y keeps the value where the first move ended.
					_anim6Text.Location = new Point(80, _anim6Text.Location.Y);
					StateManager.WaitFor(_anim6Text.MoveTo(new Point(91, 240), 250, Imagine.Interface.Enum.EaseType.LinearEaseNone, 0));
					break;
				case 5:
					_anim6Text.Dispose();
					_seahorseMapDetail1Text.Visible = true;
					StateManager.WaitFor(Delay(2000));
					// The video is created during the 2000 delay, before case 6 places and plays
					// it.
					_imiqAnim7 = InitializeVideo("IMIQ_anim7");
					break;
				case 6:
					// Every map sprite and the question are disposed before the video plays at
					// (0,0). _background is not disposed, so it remains.
					_sorryTextBox.Dispose();
					_seahorseMapMainEmpty.Dispose();
					_seahorseMapMainText.Dispose();
					_seahorseMapDetail1Empty.Dispose();
					_seahorseMapDetail1Text.Dispose();
					_seahorseMapDetail2Full.Dispose();
					_seahorseMapDetail3Full.Dispose();
					_seahorseIcon.Dispose();
					_questionText.Dispose();
					_answerBox1.Dispose();
					_answerBox2.Dispose();
					_imiqAnim7.Location = new Point(0,0);
					StateManager.WaitFor(_imiqAnim7.Play());
					break;
				#endregion

				#region Explanation, request input
				case 7:
					_imiqAnim7.Dispose();
					_mostlyAbout.Location = new Point(195,30);
					// The label sits 28 right and 46 down from the button, at (223,76) for a
					// button at (195,30).
					_mostlyAboutText.Location = _mostlyAbout.Location + new Point(28,46);
					// As in State 10's last step, these handlers are added with +=, and the button
					// is highlighted only while clip 57 plays or while it is being pressed.
					_imiq57.Started += (s, e) => { _mostlyAbout.Highlight(); };
					_imiq57.Stopped += (s, e) => { _mostlyAbout.Unhighlight(); };
					_mostlyAbout.PressBegan += (s, e) => { _mostlyAbout.Highlight(); };
					_mostlyAbout.PressEnded += (s, e) => { _mostlyAbout.Unhighlight(); };
					// A press on the button leaves this state for State 12, and until then default
					// repeats the interaction.
					_mostlyAbout.Pressed += (s, e) => { StateManager.GoToState(12); };
					_mostlyAbout.Enable();
					EnableUserInput(15000);
					AudioManager.PlayInstruction(_imiq57);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
				#endregion
				// End state
			}
		}
		#endregion
	}
}
