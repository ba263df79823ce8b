/*
 * Runs the later steps of the main-idea activity as numbered states. In each state method, a
 * switch on StateManager.Interaction runs one step per interaction, and each step either waits on
 * audio through StateManager.WaitFor, jumps with GoToInteraction, or moves to another state with
 * GoToState. States 3 and 4 handle answers to the first question, and state 5 builds and presents
 * the second question's two answer boxes and check button. States 6 and 7 then respond to a wrong
 * or right check and lead on to state 8. The states share fields: _answerSelected records the box
 * chosen, and _isCorrectOnFirstAnswer, cleared after a wrong check, changes which path and audio
 * states 5 and 7 take.
 */
using Imagine.Interface.Adapter.Activity;
using Imagine.Interface.Attributes;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;
using QuaviTix;

using Point = QuaviTix.Point;

namespace Imagine.Activities.IntroToMainIdea
{
    public partial class IntroToMainIdea : Activity
    {
        #region Incorrect Answer 1 (key word)

        /// <summary>
        /// Handles a wrong pick on the first question: _answerSelected 2 or 3 leads to a
        /// word-highlight hint at interaction 100 or 200, and both hints return to interaction 2 to
        /// replay the instruction with box 1 flashing and then reopen input.
        /// </summary>
        [State(3)]
        public void State3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input is disabled before the feedback clip so no box can be pressed while it
                    // plays.
                    DisableUserInput(true);
                    StateManager.WaitFor(AudioManager.Play(_imiq13, false));
                    break;
                // Any other value of _answerSelected takes neither jump, so no word hint is shown.
                case 1:
                    if (_answerSelected == 2)
                    {
                        StateManager.GoToInteraction(100);
                    }
                    if (_answerSelected == 3)
                    {
                        StateManager.GoToInteraction(200);
                    }
                    break;

                case 2:
                    // Boxes 2 and 3 are the wrong choices; clearing and disabling them leaves only
                    // box 1 to pick on the retry, and the check button is hidden for it.
                    _sorry1Box2.Unhighlight();
                    _sorry1Box3.Unhighlight();

                    _sorry1Box2.Disable(true);
                    _sorry1Box3.Disable(true);

                    _checkButton.Visible = false;

                    AudioSequence state3AudioSequence = InitializeAudioSequence(_imiq16, _imiq17, _imiq16b);

                    // The handlers are attached before playback starts, so box 1 flashes for
                    // exactly as long as the three-clip sequence runs.
                    state3AudioSequence.Started += (s, e) => _sorry1Box1.StartFlashing();
                    state3AudioSequence.Stopped += (s, e) => _sorry1Box1.StopFlashing();
                    StateManager.WaitFor(AudioManager.PlayInstruction(state3AudioSequence, false));
                    break;
                
                //Interaction 3: User input;   Timeout: 15 seconds
                case 3:
                    EnableUserInput(15000, false);
                    break;

                //Interaction 100: repetition
                case 100:
                    _storyLine3.SetHighlightColor(172, 120, 255);
                    _storyLine3.HighlightText("smile", 1, false, true, true, 0);
                    StateManager.WaitFor(AudioManager.Play(_imiq14, false));
                    break;
                case 101:
                    _storyLine3.UnHighlightText("smile", 1, false, true, 0);
                    StateManager.GoToInteraction(2);
                    break;

                //Interaction 200: power
                case 200:
                    _storyLine1.SetHighlightColor(243, 85, 18);
                    _storyLine1.HighlightText("power", 1, false, true, true, 0);
                    _storyLine5.SetHighlightColor(243, 85, 18);
                    _storyLine5.HighlightText("powerful", 1, false, true, true, 0);
                    StateManager.WaitFor(AudioManager.Play(_imiq15, false));
                    break;
                case 201:
                    _storyLine1.UnHighlightText("power", 1, false, true, 0);
                    _storyLine5.UnHighlightText("powerful", 1, false, true, 0);
                    StateManager.GoToInteraction(2);
                    break;

                // Interaction numbers with no case, such as 4 or 102, are handled by
                // RepeatInteraction.
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region Incorrect Answer 2 (sorry for one thing)
        [State(4)]
        public void State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Boxes 2 and 3 are disposed here and are not referenced again by any later
                    // state.
                    _sorry1Box2.Dispose();
                    _sorry1Box3.Dispose();
                    _checkButton.Visible = false;

                    // Stops any flashing left over from the hint sequence in state 3.
                    _sorry1Box1.StopFlashing();
                    _sorry1Box1.Highlight();
                    break;
                
                case 1:
                    // Only a first-try success hears this sequence; after a retry nothing is
                    // waited on at this step.
                    if (_isCorrectOnFirstAnswer)
                    {
                        StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_imiq18, _imiq19, _imiq17, _imiq19b), false));
                    }
                    break;
                
                case 2:
                    // All three lines use the same green so the repeated phrase reads as one idea;
                    // interaction 3 clears each line with the same word before leaving.
                    _storyLine1.SetHighlightColor(41, 186, 135);
                    _storyLine1.HighlightText("I'm sorry", 1, false, true, true, 0);
                    _storyLine2.SetHighlightColor(41, 186, 135);
                    _storyLine2.HighlightText("I'm sorry", 1, false, true, true, 0);
                    _storyLine5.SetHighlightColor(41, 186, 135);
                    _storyLine5.HighlightText("I'm sorry", 1, false, true, true, 0);
                    StateManager.WaitFor(AudioManager.Play(_imiq20, false));
                    break;

                case 3:
                    _storyLine1.UnHighlightText("I'm sorry", 1, false, true, 0);
                    _storyLine2.UnHighlightText("I'm sorry", 1, false, true, 0);
                    _storyLine5.UnHighlightText("I'm sorry", 1, false, true, 0);
                    StateManager.GoToState(5);
                    break;
                
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion


        #region Evaluated Activity 

        /// <summary>
        /// Sets up and presents the second question: interactions 0 to 8 load assets and introduce
        /// the topic bubble, two circles and the two answer boxes, and interaction 9 wires all the
        /// press handlers and opens input.
        /// </summary>
        [State(5)]
        public void State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Both flags are reset so the second question starts with no selection and a
                    // fresh first try; states 5, 6 and 7 read them later.
                    _answerSelected = 0;//1: the 1st one, 2: the 2nd one
                    _isCorrectOnFirstAnswer = true;//will be false if the answer was incorrect on the 1st round
                    // The first question's remaining box and bubble are disposed before the new
                    // graphics are built.
                    _sorry1Box1.Dispose();
                    _topicBubble1.Dispose();
                    _topicBubble2 = InitializeGraphic("topicbubble2");
                    // Highlight and Unhighlight on these graphics rely on the HighlightSprite set
                    // here; only box 1 also gets a GraySprite.
                    _topicBubble2.HighlightSprite = InitializeGraphic("topicbubble2_hi", _topicBubble2);
                    _sorry2Box1 = InitializeGraphic("Sorry2_box1");
                    _sorry2Box1.HighlightSprite = InitializeGraphic("Sorry2_box1_hi", _sorry2Box1);
                    _sorry2Box1.GraySprite = InitializeGraphic("Sorry2_box1_dim", _sorry2Box1);
                    _sorry2Box2 = InitializeGraphic("Sorry2_box2");
                    _sorry2Box2.HighlightSprite = InitializeGraphic("Sorry2_box2_hi", _sorry2Box2);
                    // All the second question's clips are loaded up front, so later interactions
                    // only play them.
                    _imiq21 = InitializeAudio("IMIQ_21", AudioType.Narration);
                    _imiq22 = InitializeAudio("IMIQ_22", AudioType.Narration);
                    _imiq23 = InitializeAudio("IMIQ_23", AudioType.Narration);
                    _imiq24 = InitializeAudio("IMIQ_24", AudioType.Instruction);
                    _imiq25 = InitializeAudio("IMIQ_25", AudioType.Instruction);
                    
                    _imiq26 = InitializeAudio("IMIQ_26", AudioType.Instruction);
                    _imiq27 = InitializeAudio("IMIQ_27", AudioType.Instruction);
                    _imiq28 = InitializeAudio("IMIQ_28", AudioType.Instruction);
                    
                    _imiq30 = InitializeAudio("IMIQ_30", AudioType.Instruction);
                    _imiq31 = InitializeAudio("IMIQ_31", AudioType.Narration);
                    _imiq32 = InitializeAudio("IMIQ_32", AudioType.Narration);
                    
                    _imiq33 = InitializeAudio("IMIQ_33", AudioType.Instruction);
                    _imiq34 = InitializeAudio("IMIQ_34", AudioType.Instruction);
                    _imiq35 = InitializeAudio("IMIQ_35", AudioType.Narration);
                    break;
                
                //Interaction 1: Show topicbubble2; when it is pressed, its audio is played and it is highlighted.
                case 1:
                    _circleLarge = InitializeGraphic("circleLarge");
                    _topicBubble2.Location = new Point(110, 1f);
                    // A press plays the bubble's clip without WaitFor, so it does not hold up the
                    // state's sequence; the highlight lasts only as long as the press.
                    _topicBubble2.PressBegan += (s, e) =>
                    {
                        AudioManager.Play(_imiq28, false);//IMIQ_28
                        _topicBubble2.Highlight();
                    };
                    _topicBubble2.PressEnded += (object s, PressEventArgs e) => _topicBubble2.Unhighlight();
                    _topicBubble2.Enable();
                    StateManager.WaitFor(AudioManager.Play(_imiq21, false));//IMIQ_21
                    break;

                //Interaction 2: Show small circleSkinny   
                case 2:
                    _circleSkinny = InitializeGraphic("circleSkinny");
                    StateManager.WaitFor(AudioManager.Play(_imiq22, false));//IMIQ_22
                    break;

                //Interaction 3: Move the large circle to the middle left
                case 3:
                    _circleLarge.Location = new Point(0, 54);
                    // Unlike the narration steps, nothing is waited on here, only a sound effect
                    // marks the move.
                    AudioManager.PlaySfx(_circleTopicEff, 0.5f);
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.Play(_imiq23, false));//IMIQ_23
                    break;

                //Move the small circle below the large circle
                case 5:
                    _circleSkinny.Location = new Point(0, 300);
                    AudioManager.PlaySfx(_circleTopicEff, 0.5f);
                    break;

                case 6:
                    StateManager.WaitFor(AudioManager.Play(_imiq24, false));//IMIQ_24
                    break;

                //Interaction 7: Hide circle images, show the answer choices
                case 7:
                    // The circles are disposed once the answer boxes take their place.
                    _circleLarge.Dispose();
                    _circleSkinny.Dispose();

                    // Both boxes are scaled to 0.9 and placed on the row at y 370, box 1 at x 78
                    // and box 2 at x 295, and each is highlighted while its own clip reads it.
                    _sorry2Box1.Resize(0.9, true);
                    _sorry2Box1.Location = new Point(78, 370);
                    _sorry2Box1.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq25, false));//IMIQ_25
                    break;
                case 8:
                    _sorry2Box1.Unhighlight();
                    _sorry2Box2.Highlight();
                    _sorry2Box2.Resize(0.9, true);
                    _sorry2Box2.Location = new Point(295, 370);
                    StateManager.WaitFor(AudioManager.Play(_imiq26, false));//IMIQ_26
                    break;

                //Show instruction
                case 9:
                    _sorry2Box2.Unhighlight();

                    // These handlers stay on the shared _imiq11 clip, so they check that both box
                    // fields are set; when the instruction starts, both boxes flash and the check
                    // button is turned off so a box is chosen first.
                    _imiq11.Started += (s, e) =>
                    {
                        if (_sorry2Box1 == null || _sorry2Box2 == null) { return; }
                        _sorry2Box1.StartFlashing();
                        _sorry2Box2.StartFlashing();

                        _checkButton.StopFlashing();
                        _checkButton.Disable(true);
                    };
                    _imiq11.Stopped += (s, e) =>
                    {
                        if (_sorry2Box1 == null || _sorry2Box2 == null) { return; }
                        _sorry2Box1.StopFlashing();
                        _sorry2Box2.StopFlashing();
                    };

                    // Pressing a box replays its clip and stops its flashing; Pressed highlights
                    // it again so the selection stays visible after PressEnded unhighlights it.
                    _sorry2Box1.PressBegan += (s, e) =>
                    {
                        AudioManager.Play(_imiq25, false);
                        _sorry2Box1.StopFlashing();
                        _sorry2Box1.Highlight();
                    };
                    _sorry2Box1.PressEnded += (s, e) => _sorry2Box1.Unhighlight();
                    _sorry2Box1.Pressed += (s, e) =>
                    {
                        _sorry2Box1.Highlight();
                        _sorry2Box2.Unhighlight();
                        // Choosing box 1 only records the selection and arms the flashing check
                        // button; the verdict comes from the check button's handler.
                        _answerSelected = 1;

                        _checkButton.Enable(true);
                        _checkButton.StartFlashing();
                    };

                    _sorry2Box2.PressBegan += (s, e) =>
                    {
                        AudioManager.Play(_imiq27, false);
                        _sorry2Box2.StopFlashing();
                        _sorry2Box2.Highlight();
                    };
                    _sorry2Box2.PressEnded += (s, e) => _sorry2Box2.Unhighlight();
                    _sorry2Box2.Pressed += (s, e) =>
                    {
                        _sorry2Box1.Unhighlight();
                        _sorry2Box2.Highlight();

                        _answerSelected = 2;

                        // After a wrong first check, state 6 hides the check button, so choosing
                        // box 2 on the retry goes straight to state 7.
                        if (!_isCorrectOnFirstAnswer)
                        {
                            StateManager.GoToState(7);
                        }
                        else
                        {
                            _checkButton.Enable(true);
                            _checkButton.StartFlashing();
                        }
                        
                    };

                    // Example: box 1 then check plays the incorrect effect, sets
                    // _isCorrectOnFirstAnswer to false and enters state 6, while box 2 then check
                    // enters state 7. With 0 selected neither branch runs. The button is disabled
                    // in every case, so checking again requires pressing a box to re-enable it.
                    _checkButton.Pressed += (s, e) =>
                    {
                        if (_answerSelected == 1)
                        {
                            AudioManager.PlaySfx(_incorrect, 0.5f);
                            _isCorrectOnFirstAnswer = false;
                            StateManager.GoToState(6);
                        }
                        else if (_answerSelected == 2)
                        {
                            StateManager.GoToState(7);
                        }

                        _checkButton.Disable(true);
                    };

                    // Input opens with a 15000 ms timeout, and the check button is shown but stays
                    // disabled until a box is pressed.
                    _sorry2Box2.Enable();
                    _sorry2Box1.Enable();
                    EnableUserInput(15000, false);

                    _checkButton.Location = new Point(276, 502);
                    _checkButton.Visible = true;
                    _checkButton.Disable(true);
                    // The instruction is not waited on, so it plays while input is already open;
                    // its Started handler above starts the flashing.
                    AudioManager.PlayInstruction(_imiq11, false);    
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        //Interaction 0: Incorrect answers
        //Interaction 1: Instruction
        //Interaction 2: Instruction
        [State(6)]
        public void State6()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Box 1, the wrong answer, is unhighlighted and disabled so only box 2 can be
                    // chosen on the retry.
                    DisableUserInput(true);
                    _sorry2Box1.Unhighlight();
                    _sorry2Box1.Disable(true);
                    
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_imiq30, _imiq31), false));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_imiq32, false));
                    break;
                case 2:
                    // The check button is hidden because box 2's Pressed handler goes to state 7
                    // directly once _isCorrectOnFirstAnswer is false.
                    _checkButton.Visible = false;
                    // Box 2 flashes only while _imiq33 plays, pointing to the right answer.
                    _imiq33.Started += (s, e) => 
                    {
                        _sorry2Box2.StartFlashing();
                    };
                    _imiq33.Stopped += (s, e) => 
                    { 
                        _sorry2Box2.StopFlashing(); 
                    };
                    StateManager.WaitFor(AudioManager.PlayInstruction(_imiq33, false));

                    break;
                
                //User input; Timeout: 15 seconds
                case 3:
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        //Interaction 0: Correct answers
        //Interaction 1: Narration
        //Interaction 2: Narration
        [State(7)]
        public void State7()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);
                    // Box 1 and the check button are disposed, and InterruptAudio stops any clip
                    // still playing, such as the instruction that was not waited on or a box's
                    // press clip, before the feedback starts.
                    _sorry2Box1.Dispose();
                    _checkButton.Dispose();
                    AudioManager.InterruptAudio();
                    _sorry2Box2.StopFlashing();

                    // A learner who needed the retry skips interaction 1's _imiq18 and _imiq34
                    // sequence and hears only _imiq35; a first-try success hears both before
                    // _imiq35.
                    if (!_isCorrectOnFirstAnswer)
                    {
                        StateManager.GoToInteraction(2);
                    }
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(InitializeAudioSequence(_imiq18, _imiq34), false));
                    break; 
                case 2:
                    StateManager.WaitFor(AudioManager.Play(_imiq35, false));
                    break;

                case 3:
                    StateManager.GoToState(8);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

    }
}
