/*
 * Runs three consecutive steps of the main-idea intro, states 403, 404 and 405, each as a switch
 * on StateManager.Interaction where every case is one step. Each state loads its assets, shows a
 * question whose key words fly into place and light up on a narration cue, then disposes the
 * previous button label. It then hides the question, plays a short animation, places a new white
 * button and waits for a press that moves to the next state. The question box and the three text
 * objects are created in 403 and reused through SetText in 404 and 405, so the states must run in
 * that order. Each button built in one state becomes the flying label of the next state before it
 * is disposed.
 */
using System;
using Imagine.Activities;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Tween;
using Imagine.Interface.Util;
using QuaviTix;
using Imagine.Interface.Static;

namespace Imagine.Activities.IntroToMainIdea
{
    public partial class IntroToMainIdea : Activity
    {
        /// <summary>
        /// The number in the State attribute is the target passed to StateManager.GoToState, which
        /// is how state 402 or earlier hands over to this one.
        /// </summary>
        [State(403)]
		// INTRO TO MAIN IDEA
		public void State403()
		{
			// Cases 0 to 6 are the steps; any higher index falls to default, which repeats the
			// interaction.
			switch (StateManager.Interaction)
			{
				case 0: 
			//Disable User Input
						DisableUserInput(true);
			
						_animTextBox = base.InitializeGraphic("mostlyabout_textbox", null, false, true);
						_imiqAnim8 = InitializeAudio("IMIQ_anim8", AudioType.narration, AudioRequirement.required, true);
		
						_wordsFallIntoQuestion = InitializeAudio("WordsFallIntoQuestion", AudioType.sfx, AudioRequirement.required,	waitForDownload: true);
		
		
						// This button and its label are created now but stay off screen until case
						// 5 places them; state 404 later animates the label into its question.
						_anotherTitle = InitializeGraphic("blankWhiteButton", null, false, true);
						_anotherTitleText = InitializeGraphic("anothertitle", null, false, true);

						// The highlight sprite is parented to the button at (0, 0), so it overlays
						// the button exactly when HighlightSprite is shown.
						var _anotherTitleTitle_hi = InitializeGraphic("anothertitle_hi", _anotherTitle, false, true);
						_anotherTitleTitle_hi.Location = new Point(0, 0);
		
						_anotherTitle.HighlightSprite = _anotherTitleTitle_hi;

				break;
				case 1: 
					
						_animTextBox.Location = new Point(53, 138);
						
						// These three text objects outlive this state: 404 and 405 change their
						// text and visibility instead of creating new ones.
						_questionText = InitializeText("What is this article mostly about?", fontSize: 30, parent: null);
						_questionText.Location = new Point(167, 240);
						_questionText.SetColor(255, 132, 0, 255);
				    	_questionText.SetHighlightColor(255, 0, 255);
						
						_answerText1 = InitializeText("A. Animals hibernate to save energy during winter.", fontSize: 24, parent: null);
						_answerText1.Location = new Point(190, 315);
						_answerText1.Width = 500;
						
						_answerText2 = InitializeText("B. Animals are not really sleeping when they are hibernating.", fontSize: 24, parent: null);
						_answerText2.Location = new Point(190, 412);
						_answerText2.Width = 500;
				
						// Placing both parts of the label one layer above the second answer keeps
						// the flying words drawn over the answer texts.
						_mostlyAbout.ZIndex = _answerText2.ZIndex + 1;
						_mostlyAboutText.ZIndex = _mostlyAbout.ZIndex;
						
						// Move and resize both take 1300 ms and run together, and the step waits
						// on them as well as on the narration.
						StateManager.WaitFor(_mostlyAboutText.MoveTo(new Point(434, 249), 1300f, EaseType.linear, 0));
						StateManager.WaitFor(_mostlyAboutText.ResizeTo(189, 28, 1300, EaseType.linear, 0, true));

						// The cue text is lower-cased before comparing, so a cue of "Mostly"
						// matches too; at that moment the phrase lights up and the flying label
						// fades over 1000 ms, handing the words over to the question.
						_imiqAnim8.CuePointReached += (object s, CuePointReachedEventArgs e) =>
						{
							if (e.Text.ToLower().Equals("mostly"))
							{
								_questionText.HighlightText("mostly about", 1, false);
								_mostlyAboutText.FadeOut(1000f, 0);
							}
						};
						
						// The sound effect is not handed to WaitFor, so only the tweens and
						// narration hold this step.
						AudioManager.PlaySfx(_wordsFallIntoQuestion);
						StateManager.WaitFor(AudioManager.Play(_imiqAnim8));

				break;
				case 2: 
					// The label has already faded on the cue, so disposing it here removes nothing
					// visible.
					_mostlyAbout.Dispose();
					_mostlyAboutText.Dispose();
				
					// Extra narration plays only when the student's two language settings differ;
					// otherwise the step is a fixed 1000 ms pause.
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
					//Establish that Student was Helpful, IMIQ Introduces Hibernate "Book Bag"
					_questionText.Visible = false;
					_answerText1.Visible = false;
					_answerText2.Visible = false;
					_animTextBox.Visible = false;
						
					StateManager.WaitFor(AudioManager.Play(_imiq59));
					
					//IMIQ's Gets Book From Wall, Poof! - Book Bag Fades In in the Air
						_imiqAnim9 = InitializeAnimation("IMIQ_anim9", null, true);
					
						break;
				case 4: 
						_imiqAnim9.Location = new Point(0, 0);
						
                        // The poof effect starts with the animation but is not awaited.
                        StateManager.WaitFor( _imiqAnim9.Play() );
                        AudioManager.PlaySfx(_poofEff);
						break;
				case 5: 
						_imiqAnim9.Dispose();
						
						//Question Words Fall into a Box with another title
						
						_anotherTitle.Location = new Point(195, 30);
						// With the button at (195, 30) the label lands at (239, 75).
						_anotherTitleText.Location = _anotherTitle.Location + new Point(44, 45);
						_anotherTitleText.ZIndex = _answerText2.ZIndex + 1;
						
						StateManager.WaitFor(AudioManager.Play(_imiq60));
						
						break;
				case 6: 
						_anotherTitle.PressBegan += (object s, PressEventArgs e) =>
						{
							_anotherTitle.Highlight();
						};
						
						_anotherTitle.PressEnded += (object s, PressEventArgs e) =>
						{
							_anotherTitle.Unhighlight();
						};
						
						// Handlers on the shared instruction audio are never removed, so later
						// states fire this one too; the null and IsDisposed test skips it once 404
						// has disposed this button.
						_imiq33.Started += (object s, AudioEventArgs e) =>
						{
							if (_anotherTitle != null && !_anotherTitle.IsDisposed)
								_anotherTitle.Highlight();
						};
							
						_imiq33.Stopped += (object s, AudioEventArgs e) =>
						{
							if (_anotherTitle != null && !_anotherTitle.IsDisposed)
								_anotherTitle.Unhighlight();
						};
						
						// A press leaves this state for 404, whose case 2 disposes this button.
						_anotherTitle.Pressed += (object s, PressEventArgs e) =>
						{
							StateManager.GoToState(404);
						};

						_anotherTitle.Enable();

						AudioManager.PlayInstruction(_imiq33);
						
						EnableUserInput(15000, false);
						
						break;
				default:
					StateManager.RepeatInteraction();
						break;
			}
		}
        
        /// <summary>
        /// Follows the same seven steps as 403 with the "another title" question, ending on a
        /// summary button that leads to 405.
        /// </summary>
        [State(404)]
		// INTRO TO MAIN IDEA
		public void State404()
		{
			switch (StateManager.Interaction)
			{
				case 0: 
			//Disable User Input
						DisableUserInput(true);
				
						_imiqAnim10 = InitializeAudio("IMIQ_anim10", AudioType.narration, AudioRequirement.required, true);
						
						_summary = InitializeGraphic("blankWhiteButton", null, false, true);
						_summaryText = InitializeGraphic("summary", null, false, true);
					
						var _summary_hi = InitializeGraphic("summary_hi", _summary, false, true);
						_summary_hi.Location = new Point(0, 0);
					
						_summary.HighlightSprite = _summary_hi;
					
				
						break;
				case 1: 
					
						_animTextBox.Visible = true;

						// Only the wording changes; the positions and widths set in 403 still
						// apply.
						_questionText.SetText("What is another title for this article?");
						_questionText.Visible = true;
					
						_answerText1.SetText("A. Why Animals Hibernate");
						_answerText1.Visible = true;
					
						_answerText2.SetText("B. Eating Enough for Winter");
						_answerText2.Visible = true;
					
						//Flys up words
						StateManager.WaitFor(_anotherTitleText.MoveTo(new Point(280, 248), 900f, EaseType.linear, 0));
						// The resize lasts 900 ms, the same as the move, so the label shrinks
						// while it travels into the question.
						StateManager.WaitFor(_anotherTitleText.ResizeTo(171, 23, 900, EaseType.linear, 0, true));

						// Matches the cue "another" in any case and lights the two-word phrase, as
						// in 403.
						_imiqAnim10.CuePointReached += (object s, CuePointReachedEventArgs e) =>
						{
							if (e.Text.ToLower().Equals("another"))
							{
								_questionText.HighlightText("another title", 1, false);
								_anotherTitleText.FadeOut(1000f, 0);
							}
						};
						
						AudioManager.PlaySfx(_wordsFallIntoQuestion);
						StateManager.WaitFor(AudioManager.Play(_imiqAnim10));
					

						break;
				case 2: 
					// This is the button pressed to reach this state; disposing it leaves only
					// guarded handlers from 403 on the instruction audio.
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
					//Establish that Student was Helpful, IMIQ Introduces Author's Purpose Book Bag, Puts it Away
					_questionText.Visible = false;
					_answerText1.Visible = false;
					_answerText2.Visible = false;
					_animTextBox.Visible = false;
						
					// The animation is loaded while the narration plays so it is ready to show in
					// case 4.
					_imiqAnim11 = InitializeAnimation("IMIQ_anim11", null, true);
					
					StateManager.WaitFor(AudioManager.Play(_imiq62));
					
						break;
				case 4: 
						_imiqAnim11.Location = new Point(0, 0);
						
                        StateManager.WaitFor( _imiqAnim11.Play() );
                        AudioManager.PlaySfx(_poofEff);

						break;
				case 5: 
						_imiqAnim11.Dispose();
					
						_summary.Location = new Point(195, 30);
						// With the button at (195, 30) the label lands at (273, 86).
						_summaryText.Location = _summary.Location + new Point(78, 56);
						
						StateManager.WaitFor(AudioManager.Play(_imiq63));
					
						break;
				case 6: 
						_summary.PressBegan += (object s, PressEventArgs e) =>
						{
							_summary.Highlight();
						};
						
						_summary.PressEnded += (object s, PressEventArgs e) =>
						{
							_summary.Unhighlight();
						};
						
						// By this point the instruction audio carries handlers from both 403 and
						// 404; the guard keeps this pair from touching the summary button after
						// 405 disposes it.
						_imiq33.Started += (object s, AudioEventArgs e) =>
						{
							if (_summary != null && !_summary.IsDisposed)
								_summary.Highlight();
						};
							
						_imiq33.Stopped += (object s, AudioEventArgs e) =>
						{
							if (_summary != null && !_summary.IsDisposed)
								_summary.Unhighlight();
						};
						
						_summary.Pressed += (object s, PressEventArgs e) =>
						{
							StateManager.GoToState(405);
						};

						_summary.Enable();

						AudioManager.PlayInstruction(_imiq33);
						
						EnableUserInput(15000, false);
						
						break;
					// Any interaction index past 6 repeats the current step.
					default:
						StateManager.RepeatInteraction();
						break;
            	}
            }
        
        
        /// <summary>
        /// Repeats the pattern once more for the summary question, ending on an author's-purpose
        /// button that leads to state 406.
        /// </summary>
        [State(405)]
		// INTRO TO MAIN IDEA
		public void State405()
		{
			switch (StateManager.Interaction)
			{
				case 0: 
					//Disable User Input
					DisableUserInput(true);
				
					_imiqAnim12 = InitializeAudio("IMIQ_anim12", AudioType.narration, AudioRequirement.required, true);
					
						_authorsPurpose = InitializeGraphic("blankWhiteButton", null, false, true);
						_authorsPurposeText = InitializeGraphic("authorspurpose", null, false, true);
					
						var _authorsPurpose_hi = InitializeGraphic("authorspurpose_hi", _authorsPurpose, false, true);
						_authorsPurpose_hi.Location = new Point(0, 0);
					
						_authorsPurpose.HighlightSprite = _authorsPurpose_hi;
					
				
						break;
				case 1: 
					
						_animTextBox.Visible = true;

						_questionText.SetText("What is the best summary for this article?");
						// The question moves left to x 96 and the answers widen to 560 because
						// this wording is longer than in 403 and 404.
						_questionText.Location = new Point(96, 240);
						_questionText.Visible = true;
					
						_answerText1.SetText("A. Hibernation helps animals save energy when food is hard to find.");
						_answerText1.Location = new Point(117, 315);
						_answerText1.Width = 560;
						_answerText1.Visible = true;
					
						_answerText2.SetText("B. Many animals that hibernate are mammals, such as groundhogs and squirrels.");
						_answerText2.Location = new Point(117, 412);
						_answerText2.Width = 560;
						_answerText2.Visible = true;
						
						//Flys up words
						StateManager.WaitFor(_summaryText.MoveTo(new Point(332, 254), 1000f, EaseType.linear, 0));
						StateManager.WaitFor(_summaryText.ResizeTo(134, 23, 1000, EaseType.linear, 0, true));

						// Matches the cue "summary" in any case; a single word is highlighted this
						// time.
						_imiqAnim12.CuePointReached += (object s, CuePointReachedEventArgs e) =>
						{
							if (e.Text.ToLower().Equals("summary"))
							{
								_questionText.HighlightText("summary", 1, false);
								_summaryText.FadeOut(1000f, 0);
							}
						};
						
						AudioManager.PlaySfx(_wordsFallIntoQuestion);
						StateManager.WaitFor(AudioManager.Play(_imiqAnim12));
						

						break;
				case 2: 
					// Removes the button that was pressed to enter 405, after its label served as
					// the flying word in case 1.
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
					//Establish that Student was Helpful, IMIQ Introduces "Notebook", and Writes IDEA Under Summary
					_questionText.Visible = false;
					_answerText1.Visible = false;
					_answerText2.Visible = false;
					_animTextBox.Visible = false;
						
					_imiqAnim13 = InitializeAnimation("IMIQ_anim13", null, true);
					
					StateManager.WaitFor(AudioManager.Play(_imiq65));
					
						break;
				case 4: 
					_imiqAnim13.Location = new Point(0, 0);
						
                    StateManager.WaitFor( _imiqAnim13.Play() );
                    AudioManager.PlaySfx(_poofEff);
					break;
				case 5: 
						_imiqAnim13.Dispose();
					
						_authorsPurpose.Location = new Point(195, 30);
						// With the button at (195, 30) the label lands at (213, 76).
						_authorsPurposeText.Location = _authorsPurpose.Location + new Point(18, 46);
						
						StateManager.WaitFor(AudioManager.Play(_imiq66));

						break;
				case 6: 
						_authorsPurpose.PressBegan += (object s, PressEventArgs e) =>
						{
							_authorsPurpose.Highlight();
						};
						
						_authorsPurpose.PressEnded += (object s, PressEventArgs e) =>
						{
							_authorsPurpose.Unhighlight();
						};
						
						// Three pairs of Started and Stopped handlers now sit on the instruction
						// audio, one per state, and each one checks its own button before acting.
						_imiq33.Started += (object s, AudioEventArgs e) =>
						{
							if (_authorsPurpose != null && !_authorsPurpose.IsDisposed)
								_authorsPurpose.Highlight();
						};
							
						_imiq33.Stopped += (object s, AudioEventArgs e) =>
						{
							if (_authorsPurpose != null && !_authorsPurpose.IsDisposed)
								_authorsPurpose.Unhighlight();
						};
						
						// A press hands control to state 406.
						_authorsPurpose.Pressed += (object s, PressEventArgs e) =>
						{
							StateManager.GoToState(406);
						};

						_authorsPurpose.Enable();
						
						AudioManager.PlayInstruction(_imiq33);
						
						EnableUserInput(15000, false);
						
						break;
				default:
						StateManager.RepeatInteraction();
						break;
			}
		}
	}
}
