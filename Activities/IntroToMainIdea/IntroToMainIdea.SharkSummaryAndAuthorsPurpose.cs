/*
 * Runs two scripted states of the activity, each a switch on StateManager.Interaction in which
 * every case starts visuals or audio and registers what to wait for with StateManager.WaitFor.
 * State 505 asks the summary question about the shark article, then shows an author's-purpose
 * button that the student presses to reach state 506. State 506 asks the author's-purpose
 * question, plays closing animations and a video, then goes to state 20. The cases assume they run
 * in ascending order, because later cases and state 506 use fields created in earlier ones, such
 * as the button built in 505 case 0 and disposed in 506 case 2. Any interaction past the last case
 * repeats it.
 */
using System;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using QuaviTix;

namespace Imagine.Activities.IntroToMainIdea
{
    public partial class IntroToMainIdea : Activity
    {
     #region State 505
        [State(505)]
        public void State505()
        {
            switch (StateManager.Interaction)
                {
                    case 0:
                        DisableUserInput();
                        _imiqAnim12 = InitializeAudio("IMIQ_anim12", AudioType.Voice, AudioRequirement.Required);
                        _authorsPurpose = InitializeGraphic("blankWhiteButton");
					    _authorsPurposeText = InitializeGraphic("authorspurpose");
					    // The highlight graphic is created with _authorsPurpose passed in and
					    // placed at (0,0), then assigned as the button's HighlightSprite so that
					    // Highlight and Unhighlight can swap to it.
					    var authorsPurposeHi = InitializeGraphic("authorspurpose_hi", _authorsPurpose); 
					    authorsPurposeHi.Location = new Point(0,0);
					    _authorsPurpose.HighlightSprite = authorsPurposeHi;
 
                        break;
                    case 1:
                        _animTextBox.Visible = true;
                        _questionText.SetText("What is the best summary for this article?");   
					    _questionText.Location = new Point(96,240);
					    _questionText.Visible = true;

                        _answerText1.SetText("A. Sharks' senses of smell, hearing, and feeling vibrations help them find food.");
					    _answerText1.Location = new Point(117,315);
					    _answerText1.Width = 560;
					    _answerText1.Visible = true;


					    _answerText2.SetText("B. Sharks' skeletons are made of flexible cartilage rather than hard bone.");

					    _answerText2.Location = new Point(117,412);
					    _answerText2.Width = 560;
					    _answerText2.Visible = true;

					    // The move and the resize each run for 1000 ms and are registered as waits
					    // in the same case as the voice clip.
					    StateManager.WaitFor(_summaryText.MoveTo(new Point(332,254),1000));
					    StateManager.WaitFor(_summaryText.ResizeTo(134, 23, 1000));
					    // The cue text is lowercased before the compare, so "Summary" also
					    // matches; on that cue the word is highlighted in the question and the
					    // moving label fades out. The handler is attached every time this case
					    // runs.
					    _imiqAnim12.CuePointReached += delegate(object s, CuePointReachedEventArgs e) 
						                                    {
							                                    if(e.Text.ToLower().Equals("summary")){
								    _questionText.HighlightText("summary");
								    _summaryText.FadeOut(1000);
							}
							};
					AudioManager.PlaySfx(_wordsFallIntoQuestion);
					StateManager.WaitFor(AudioManager.Play(_imiqAnim12));
					break;
				case 2:
                    // Both summary sprites are disposed here, so no later case may touch them.
                    _summary.Dispose();
					_summaryText.Dispose();
					
					// A second clip plays only when the student's L1 and L2 differ; otherwise a
					// 1000 ms delay holds the step.
					if(Student.L1 != Student.L2){
						StateManager.WaitFor(AudioManager.Play(_imiq64));
					}
					else {	
						StateManager.WaitFor(Delay(1000));
					}
                    break;
                case 3:
                    // The question and answer boxes are only hidden here, not disposed, because
                    // state 506 fills and shows them again.
                    _questionText.Visible = false;
					_answerText1.Visible = false;
					_answerText2.Visible = false;
					_animTextBox.Visible = false;
				
					_imiqAnim13 = InitializeAnimation("IMIQ_anim13");
					StateManager.WaitFor(AudioManager.Play(_imiq65));		
					break; 
				case 4:
					_imiqAnim13.Location = new Point(0,0);
					StateManager.WaitFor(_imiqAnim13.Play(true, -1, -1));
					AudioManager.PlaySfx(_poofEff);
					
					break;
				case 5:				
					_imiqAnim13.Dispose();
					
					_authorsPurpose.Location = new Point(195,30);
					_authorsPurposeText.Location = _authorsPurpose.Location + new Point(18,46);
					StateManager.WaitFor(AudioManager.Play(_imiq66));
					break;
				case 6:				
					// The button's press feedback comes from its highlight sprite: on while held,
					// off on release.
					_authorsPurpose.PressBegan += delegate(object s, PressEventArgs e) {_authorsPurpose.Highlight();};
					_authorsPurpose.PressEnded += delegate(object s, PressEventArgs e) {_authorsPurpose.Unhighlight();};
					
					// The instruction clip highlights the button while it plays; the null and
					// IsDisposed checks are there because state 506 disposes the button in case 2.
					_imiq33.Started += delegate(object s, AudioEventArgs e) {if(_authorsPurpose != null && !_authorsPurpose.IsDisposed){_authorsPurpose.Highlight();}};
					_imiq33.Stopped += delegate(object s, AudioEventArgs e) {if(_authorsPurpose != null && !_authorsPurpose.IsDisposed){	_authorsPurpose.Unhighlight();}};						
								
					// Pressing the button is the only way this state moves on to 506.
					_authorsPurpose.Pressed += delegate(object s, PressEventArgs e) {StateManager.GoToState(506);};
										
					_authorsPurpose.Enable();
					
					AudioManager.PlayInstruction(_imiq33);	
					EnableUserInput(15000);
					break;				    
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}
		#endregion
		
	#region State 506
        [State(506)]
        public void State506()
        {
			switch(StateManager.Interaction){
				case 0:				
					DisableUserInput();
					_imiqAnim14 = InitializeAudio("IMIQ_anim14", AudioType.Voice, AudioRequirement.Required);
					_bloopbloopbloopbloop = InitializeAudio("Bloopbloopbloopbloop",AudioType.Sfx, AudioRequirement.Required);
					_imiqAnim15 = InitializeAnimation("IMIQ_anim15");		
			
				break;
				case 1:				
					_animTextBox.Visible = true;
					_questionText.SetText("What is the author's purpose in writing this article?");   
					_questionText.Location = new Point(111,240);
					_questionText.Width = 600;
					_questionText.Visible = true;

					_answerText1.SetText("A. To tell the reader about the amazing senses that sharks use to find food.");
					_answerText1.Location = new Point(164,334);
					_answerText1.Width = 460;
					_answerText1.Visible = true;

					_answerText2.SetText("B. To convince the reader that sharks need to be protected by laws.");
					_answerText2.Location = new Point(164,418);
					_answerText2.Width = 460;
					_answerText2.Visible = true;
		
					StateManager.WaitFor(_authorsPurposeText.MoveTo(new Point(279,247),1000));
					StateManager.WaitFor(_authorsPurposeText.ResizeTo(238, 30, 1000));
					_imiqAnim14.CuePointReached += delegate(object s, CuePointReachedEventArgs e) 
												    {
														// This handler matches the lowercased cue "author's"
														// and highlights the two-word phrase "author's
														// purpose".
														if(e.Text.ToLower().Equals("author's")){
															_questionText.HighlightText("author's purpose");
															_authorsPurposeText.FadeOut(1000);
														}
													};
					AudioManager.PlaySfx(_wordsFallIntoQuestion);
					StateManager.WaitFor(AudioManager.Play(_imiqAnim14));
					
					    break;
				case 2:   
					// The button from state 505 is disposed here, which is why the
					// instruction-clip handlers check IsDisposed.
					_authorsPurpose.Dispose();
					_authorsPurposeText.Dispose();
					
					if(Student.L1 != Student.L2){
							StateManager.WaitFor(AudioManager.Play(_imiq67));
					}
					else {	
							// This pause is 60 ms, shorter than the 1000 ms pause in the same
							// branch of state 505.
							StateManager.WaitFor(Delay(60));
					}
						
				    break;
				case 3:	
							
					// These text boxes are disposed rather than hidden, since no later step here
					// uses them again.
					_questionText.Dispose();
					_answerText1.Dispose();
					_answerText2.Dispose();
					_animTextBox.Dispose();
				
					_imiqAnim15.Location = new Point (0, 0);
					StateManager.WaitFor(_imiqAnim15.Play(true,-1,-1));
					AudioManager.PlaySfx(_bloopbloopbloopbloop);
				
					    break;
				case 4:				
					StateManager.WaitFor(AudioManager.Play(_imiq68)); 	    
					// The video is created in this case so that case 5 can position and play it.
					_imiqAnim1 = InitializeVideo("IMIQ_anim1");
				    break;
				case 5:				
					_imiqAnim15.Dispose();				
			
					_imiqAnim1.Location = new Point(0,0);    
					 StateManager.WaitFor(_imiqAnim1.Play());
				    break;
				case 6:				
					_imiqAnim1.Dispose();   
					
					// Control leaves this activity section for state 20 only after the video is
					// disposed.
					StateManager.GoToState(20);
				    break;				    
				default:
                    StateManager.RepeatInteraction();
					break;
            }
        }
		#endregion
    }
}
