/*
 * Runs State 15 of the activity as a series of interaction steps, chosen by
 * StateManager.Interaction, in which the author's-purpose question is shown, narrated and then
 * cleared away. Step 0 loads the cue audio and animation that later steps play. Step 1 lays out
 * the question and two answers and animates the label. Step 2 plays language-dependent audio.
 * Steps 3 to 5 play an animation, narration and a video, each disposed once its turn is over, and
 * step 6 moves on to state 20.
 */
using System;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Execution;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Primitives;

namespace Imagine.Activities.IntroToMainIdea
{
    public partial class IntroToMainIdea : Activity
    {
        #region Main Activity States
        #region State 15

        [State(15)]
        public void State15()
        {
            // Any interaction value outside 0 to 6 falls to the default branch, which repeats the
            // interaction.
            switch (StateManager.Interaction)
            {
                case 0:
                    
                    DisableUserInput(true);
                    
                    // Loaded in step 0 so step 1 can attach a cue handler to this audio before
                    // playing it, and step 3 can play _imiqAnim15.
                    _imiqAnim14 = InitializeAudio("IMIQ_anim14", AudioType.CueFile, AudioRequirement.Mandatory);
                    _bloopbloopbloopbloop = InitializeAudio("Bloopbloopbloopbloop", AudioType.DynamicNarration, AudioRequirement.Mandatory);                    
                    
                    _imiqAnim15 = InitializeAnimation("IMIQ_anim15");
                    break;
                case 1:
                    
                    _animTextBox.Visible = true;
                    _questionText.SetText("What is the author's purpose in writing this article?");     
                    _questionText.Location = new Point(111, 240);
                    _questionText.Width = 600;
                    _questionText.Visible = true;
                    _answerText1.SetText("A. To point out that seahorses could become extinct.");
                    _answerText1.Location = new Point(164, 334);
                    _answerText1.Width = 460;
                    _answerText1.Visible = true;
                    _answerText2.SetText("B. To describe seahorses so that you will want to see one.");
                    _answerText2.Location = new Point(164, 418);
                    _answerText2.Width = 460;
                    _answerText2.Visible = true;

                    StateManager.WaitFor (_authorsPurposeText.MoveTo(new Point(279, 247), 1000));
                    StateManager.WaitFor (_authorsPurposeText.ResizeTo(238, 30, 1000));

                    // The handler is attached before Play so the "author's" cue cannot pass
                    // unseen. Cue text is lowercased before comparing, so a cue spelled "Author's"
                    // also matches. On a match it highlights the phrase in the question and fades
                    // out the label.
                    _imiqAnim14.CuePointReached += (s, e) =>
					{
						if (e.Text.ToLower().Equals("author's"))
						{
							_questionText.HighlightText ("author's purpose", 1, false, true, true, 0);
							_authorsPurposeText.FadeOut(1000);
						}
					};

					AudioManager.PlaySfx (_wordsFallIntoQuestion, 0.5f);
					StateManager.WaitFor (AudioManager.Play (_imiqAnim14));

                    break;
                case 2:
                    
                    // These are disposed only after the step 1 audio, and with it the label's
                    // fade-out, has been waited on.
                    _authorsPurpose.Dispose();
                    _authorsPurposeText.Dispose();

                    // When L1 and L2 differ, _imiq67 is played. When they are equal, Delay(60)
                    // takes its place.
                    if (Student.L1 != Student.L2)
					{	
						StateManager.WaitFor(AudioManager.Play(_imiq67));
					}
					else
					{	
						StateManager.WaitFor(Delay(60));
					}
                    break;
                case 3:

                    _questionText.Dispose();
                    _answerText1.Dispose();
                    _answerText2.Dispose();
                    _animTextBox.Dispose();

                    _imiqAnim15.Location = new Point(0, 0);
                    StateManager.WaitFor(_imiqAnim15.Play());
                    AudioManager.PlaySfx(_bloopbloopbloopbloop, 0.5f);
                    break;
                case 4:
                    
                    StateManager.WaitFor(AudioManager.Play(_imiq68));
                    // The video is loaded during step 4 so it is ready for step 5 to position and
                    // play.
                    _imiqAnim1 = InitializeVideo("IMIQ_anim1");
                    break;
                case 5:
                    
                    _imiqAnim15.Dispose();

                    _imiqAnim1.Location = new Point(0, 0);
                    StateManager.WaitFor(_imiqAnim1.Play());
                    break;
                case 6:
                    
                    // The video is disposed before moving on, since this step leaves the state.
                    _imiqAnim1.Dispose();
                    StateManager.GoToState(20);
                    break;                    

                default:
                    StateManager.RepeatInteraction();
                    break; 

            }

        } // end state 15



        #endregion

        #endregion
    }
}
