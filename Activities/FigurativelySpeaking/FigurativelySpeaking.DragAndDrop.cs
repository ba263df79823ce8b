/*
 * Runs a drag-and-drop exercise in which the learner completes "The car __________." with one of
 * five phrases, first as a simile and then as a metaphor, plus press handlers that route other
 * choices in the activity to their next states. Each [State] method switches on
 * StateManager.Interaction, with one case per interaction index, and its default case calls
 * RepeatInteraction. Narration steps hand their audio to StateManager.WaitFor. The states share
 * the phrase texts, the drop-area sprite, _currentWordText with its saved location,
 * _dragAndDropCounter and the _simileOrMetaphor flag. The incorrect and ReadPhrase states jump
 * back to interaction 6 of the current round rather than restarting it.
 */
using System;
using System.Linq;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using QuaviTix;
using Imagine.Activities.FigurativelySpeaking;

namespace Imagine.Activities
{
    namespace FigurativelySpeaking
    {
        public partial class FigurativelySpeaking : Activity
        {
            /// <summary>
            /// Interaction 0 loads every clip and text used by both rounds. Interaction 1 lays them
            /// out, 2 to 4 narrate the task while highlighting the options and then the blank, 5
            /// wires dragging and drop handlers, and 6 opens input. Only option 2, "drove fast as
            /// lightning", is given DropCorrectWordFinal in this round.
            /// </summary>
            [State(SimileDragAndDropState)]
            public void SimileDragAndDrop()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        // These clip handles are loaded only here and are reused later: the
                        // metaphor round replays _byDraggingAudio, _totheSentenceAudio,
                        // _rememberAudio and _chooseThisOneAudio, and ReadPhrase plays the five
                        // phrase clips.
                        _makeASimileAudio = InitializeAudio("MakeASimile");
                        _byDraggingAudio = InitializeAudio("ByDraggingTheCorrectPhrase");
                        _totheSentenceAudio = InitializeAudio("ToTheSentence");
                        _isARocketAudio = InitializeAudio("IsARocket");
                        _droveFastAudio = InitializeAudio("DroveFastAsLightning");
                        _wentReallyFastAudio = InitializeAudio("WentReallyFast");
                        _isWhiteAudio = InitializeAudio("IsWhite");
                        _makesALoudNoiseAudio = InitializeAudio("MakesALoudNoise");
                        _rememberAudio = InitializeAudio("Remember");
                        _inSimilesThingsAreComparedUsingLikeAudio = InitializeAudio("InSimilesThingsAreComparedUsingLike");
                        _orAsAudio = InitializeAudio("OrAs");
                        _chooseThisOneAudio = InitializeAudio("ChooseThisOne");
                        _choosePhraseMakesSimileAudio = InitializeAudio("ChoosePhraseThatMakesSimile");

                        _topScrollGraphic = InitializeGraphic("TopScroll");
                        _bannerGraphic = InitializeGraphic("Banner", _topScrollGraphic);
                        // This rectangle, parented to the top scroll, is the drop zone. The
                        // incorrect states test _currentWordText against it with IsCollidingWith
                        // to decide whether a drop counts as a wrong answer.
                        _recDragAreaSprite = InitializeRectangleSprite(new Rect(240,350,250,150),_topScrollGraphic);
                        _simileText = InitializeText("simile", _topScrollGraphic);
                        // The blank's own text is concatenated into the sentence and is also the
                        // search string for HighlightText and UnHighlightText, so the sentence
                        // must contain exactly this underline string for those calls to find it.
                        _blank1Text = InitializeText("__________");
                        _dragDropText = InitializeText("The car " + _blank1Text.GetText() + ".", _bannerGraphic);
                        _dragOption1Text = InitializeText("is a rocket", _topScrollGraphic);
                        _dragOption2Text = InitializeText("drove fast as lightning", _topScrollGraphic);
                        _dragOption3Text = InitializeText("went really fast", _topScrollGraphic);
                        _dragOption4Text = InitializeText("is white", _topScrollGraphic);
                        _dragOption5Text = InitializeText("makes a loud noise", _topScrollGraphic);
                        // ReadPhrase compares this string against "simile" to choose which round
                        // to return to. Any other value sends it to the metaphor round.
                        _simileOrMetaphor = "simile";

                        break;
                    case 1:
                        _topScrollGraphic.Location = new Point(0,0);
                        _bannerGraphic.Location = new Point(-10,290);
                        _simileText.FontSize = 60;
                        _simileText.Location = new Point(150,120);
                        // The options are stacked in one column at x 475, 50 units apart, from y
                        // 50 to y 250.
                        _dragOption1Text.Location = new Point(475,50);
                        _dragOption2Text.Location = new Point(475,100);
                        _dragOption3Text.Location = new Point(475,150);
                        _dragOption4Text.Location = new Point(475,200);
                        _dragOption5Text.Location = new Point(475,250);
                        _dragDropText.FontSize = 43;
                        // The sentence stays hidden until interaction 2 reveals it together with
                        // the "by dragging" narration.
                        _dragDropText.Visible = false;
                        _dragDropText.Location = new Point(95,100);
                        _dragDropText.SetHighlightColor(_defaultHighlightColor);
                        _dragOption1Text.SetHighlightColor(_defaultHighlightColor);
                        _dragOption2Text.SetHighlightColor(_defaultHighlightColor);
                        _dragOption3Text.SetHighlightColor(_defaultHighlightColor);
                        _dragOption4Text.SetHighlightColor(_defaultHighlightColor);
                        _dragOption5Text.SetHighlightColor(_defaultHighlightColor);
                        StateManager.WaitFor(AudioManager.Play(_makeASimileAudio));
                        break;
                    case 2:
                        _dragDropText.Visible = true;
                        StateManager.WaitFor(AudioManager.Play(_byDraggingAudio));
                        break;
                    case 3:
                        // All five options stay highlighted while the "to the sentence" clip plays
                        // and are cleared in the next interaction, before the blank itself is
                        // highlighted.
                        _dragOption1Text.Highlight();
                        _dragOption2Text.Highlight();
                        _dragOption3Text.Highlight();
                        _dragOption4Text.Highlight();
                        _dragOption5Text.Highlight();
                        StateManager.WaitFor(AudioManager.Play(_totheSentenceAudio));
                        break;
                    case 4:
                        _dragOption1Text.Unhighlight();
                        _dragOption2Text.Unhighlight();
                        _dragOption3Text.Unhighlight();
                        _dragOption4Text.Unhighlight();
                        _dragOption5Text.Unhighlight();
                        // Only the blank inside the sentence is highlighted, located by the
                        // blank's text. It is unhighlighted again when interaction 5 begins.
                        _dragDropText.HighlightText(_blank1Text.GetText(), 1);
                        StateManager.WaitFor(Delay(EndState));
                        break;
                    case 5:
                        _dragDropText.UnHighlightText(_blank1Text.GetText(), 1);
                        // Dragging and both press events are set up only in this interaction.
                        // Returning to interaction 6 later reopens input without running this code
                        // again, so the handlers are added once per round.
                        _dragOption1Text.Dragging.IsEnabled = true;
                        _dragOption2Text.Dragging.IsEnabled = true;
                        _dragOption3Text.Dragging.IsEnabled = true;
                        _dragOption4Text.Dragging.IsEnabled = true;
                        _dragOption5Text.Dragging.IsEnabled = true;
                        _dragOption1Text.PressBegan += OnItemPickedUpFinal;
                        _dragOption2Text.PressBegan += OnItemPickedUpFinal;
                        _dragOption3Text.PressBegan += OnItemPickedUpFinal;
                        _dragOption4Text.PressBegan += OnItemPickedUpFinal;
                        _dragOption5Text.PressBegan += OnItemPickedUpFinal;
                        // Option 2 is the only correct drop here. SimileDragAndDropCorrect later
                        // swaps the handlers on options 1 and 2 for the metaphor round.
                        _dragOption1Text.PressEnded += DropIncorrectWordFinal;
                        _dragOption2Text.PressEnded += DropCorrectWordFinal;
                        _dragOption3Text.PressEnded += DropIncorrectWordFinal;
                        _dragOption4Text.PressEnded += DropIncorrectWordFinal;
                        _dragOption5Text.PressEnded += DropIncorrectWordFinal;
                        _dragOption1Text.Enable();
                        _dragOption2Text.Enable();
                        _dragOption3Text.Enable();
                        _dragOption4Text.Enable();
                        _dragOption5Text.Enable();
                        break;
                    case 6:
                        // Input is opened here rather than in interaction 5. This is the
                        // interaction the incorrect and ReadPhrase states jump back to, and it
                        // also resets the last instruction to the simile prompt.
                        EnableUserInput(15000,false);
                        AudioManager.SetLastInstruction(_choosePhraseMakesSimileAudio);
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }
            /// <summary>
            /// Interaction 0 loads the praise clip and waits on the correct sound. Interaction 1
            /// resets the miss counter, swaps the drop handlers and plays the praise. Interactions
            /// 2 and 3 restore the options and clear the simile labels, and interaction 4 moves to
            /// the metaphor round.
            /// </summary>
            [State(SimileDragAndDropCorrectState)]
            public void SimileDragAndDropCorrect()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        _yesSimileAudio = InitializeAudio("YesThatIsASimile");
                        StateManager.WaitFor(AudioManager.Play(_correctSfxAudio));
                        break;
                    case 1:
                        // Resetting the counter gives the metaphor round its own two-miss
                        // allowance. Without it, a learner who missed twice in the simile round
                        // would skip straight to the "choose this one" hint on the first metaphor
                        // miss.
                        _dragAndDropCounter = 0;
                        // After this swap, option 1 ("is a rocket") is wired as the correct drop
                        // and option 2 as incorrect. The dragging flags and the PressBegan
                        // subscriptions from the simile round stay in place.
                        _dragOption1Text.PressEnded -= DropIncorrectWordFinal;
                        _dragOption2Text.PressEnded -= DropCorrectWordFinal;
                        _dragOption1Text.PressEnded += DropCorrectWordFinal;
                        _dragOption2Text.PressEnded += DropIncorrectWordFinal;
                        DisableUserInput();
                        StateManager.WaitFor(AudioManager.Play(_yesSimileAudio));
                        break;
                    case 2:
                        // Restores the option list. Option 2 is made visible, and any options
                        // grayed after a second miss are ungrayed. Options disabled in the
                        // incorrect state are enabled again in interaction 5 of
                        // MetaphorDragAndDrop.
                        _dragOption2Text.Visible = true;
                        _dragOption1Text.IsGrayed = false;
                        _dragOption3Text.IsGrayed = false;
                        _dragOption4Text.IsGrayed = false;
                        _dragOption5Text.IsGrayed = false;
                        break;
                    case 3:
                        _dragDropText.Visible = false;
                        // The simile label is disposed here. MetaphorDragAndDrop creates a
                        // separate "metaphor" label on the same scroll at the same font size.
                        _simileText.Dispose();
                        break;
                    case 4:
                        StateManager.GoToState(MetaphorDragAndDropState);
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }
            /// <summary>
            /// Handles a dropped wrong phrase in the simile round, using _currentWordText and
            /// _currentWordlocation as they stand on entry.
            /// </summary>
            [State(SimileDragAndDropIncorrectState)]
            public void SimileDragAndDropIncorrect()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        // The reminder sequence is built on every entry but played only on the
                        // first counted miss.
                        AudioSequence audioSequence = InitializeAudioSequence(_incorrectSfx2Audio, _rememberAudio, _inSimilesThingsAreComparedUsingLikeAudio, _orAsAudio);

                        // Only a drop that overlaps the drop zone counts as a miss. A phrase
                        // released elsewhere just snaps back, leaving the counter unchanged and
                        // the phrase usable.
                        if (_currentWordText.IsCollidingWith(_recDragAreaSprite))
                        {
                           
                            _dragAndDropCounter++;

                            // Worked trace: on the first counted miss the counter goes from 0 to
                            // 1, which is below 2, so the reminder plays. On the second, it
                            // reaches 2 and the else branch plays "choose this one", grays and
                            // disables options 1, 3, 4 and 5, and highlights option 2. Any later
                            // miss also takes the else branch, because the counter is reset only
                            // in SimileDragAndDropCorrect.
                            if (_dragAndDropCounter < 2)
                            {
                                // These clips are started without WaitFor, unlike the narration,
                                // so this state's interaction 1 is not held for them.
                                AudioManager.Play(audioSequence);
                            }
                            else
                            {
                                AudioManager.Play(_chooseThisOneAudio);
                                _dragOption1Text.Disable();
                                _dragOption3Text.Disable();
                                _dragOption4Text.Disable();
                                _dragOption5Text.Disable();
                                _dragOption1Text.Gray();
                                _dragOption3Text.Gray();
                                _dragOption4Text.Gray();
                                _dragOption5Text.Gray();                       
                                _dragOption2Text.Highlight();
                            }
                            // The missed phrase is returned to the location saved for it, then
                            // grayed and disabled so it cannot be dragged again. Each wrong answer
                            // can therefore be tried only once.
                            _currentWordText.Location = _currentWordlocation;
                            _currentWordText.Unhighlight();
                            _currentWordText.Gray();
                            _currentWordText.Disable();
                            
                        }
                        else
                        {
                            _currentWordText.Location = _currentWordlocation;
                            _currentWordText.Unhighlight();
                        }

                        break;
                    case 1:
                        // Jumps to interaction 6 of the simile round, which reopens input and the
                        // last instruction while skipping the setup and handler subscriptions in
                        // interaction 5.
                        StateManager.GoToState(SimileDragAndDropState, 6);
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }
            /// <summary>
            /// Reuses the sentence, blank, options, drop zone and handlers from the simile round.
            /// Interaction 0 loads the metaphor clips and label and switches the flag. Interaction
            /// 5 only re-enables the options, because dragging and the swapped handlers are still
            /// in place from the previous round.
            /// </summary>
            [State(MetaphorDragAndDropState)]
            public void MetaphorDragAndDrop()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        _nowMakeTheMetaphorAudio = InitializeAudio("NowMakeTheMetaphor");
                        _inMetaphorsAudio = InitializeAudio("SayingOneThingIsSomethingElse");
                        _choosePhraseMakesMetaphorAudio = InitializeAudio("ChoosePhraseThatIsMetaphor");
                        _metaphorText = InitializeText("metaphor", _topScrollGraphic);
                        // Switching the flag here makes ReadPhrase return to this round instead of
                        // the simile round.
                        _simileOrMetaphor = "metaphor";

                        break;
                    case 1:
                        _metaphorText.FontSize = 60;
                        _metaphorText.Location = new Point(100, 120);
                        // Rebuilds the sentence in its blank form before it is shown again in
                        // interaction 2.
                        _dragDropText.SetText("The car " + _blank1Text.GetText() + ".");
                        StateManager.WaitFor(AudioManager.Play(_nowMakeTheMetaphorAudio));
                        break;
                    case 2:
                        _dragDropText.Visible = true;
                        StateManager.WaitFor(AudioManager.Play(_byDraggingAudio));
                        break;
                    case 3:
                        _dragOption1Text.Highlight();
                        _dragOption2Text.Highlight();
                        _dragOption3Text.Highlight();
                        _dragOption4Text.Highlight();
                        _dragOption5Text.Highlight();
                        StateManager.WaitFor(AudioManager.Play(_totheSentenceAudio));
                        break;
                    case 4:
                        _dragOption1Text.Unhighlight();
                        _dragOption2Text.Unhighlight();
                        _dragOption3Text.Unhighlight();
                        _dragOption4Text.Unhighlight();
                        _dragOption5Text.Unhighlight();
                        _dragDropText.HighlightText(_blank1Text.GetText(), 1);
                        StateManager.WaitFor(Delay(EndState));
                        break;
                    case 5:
                        _dragDropText.UnHighlightText(_blank1Text.GetText(), 1);
                        _dragOption1Text.Enable();
                        _dragOption2Text.Enable();
                        _dragOption3Text.Enable();
                        _dragOption4Text.Enable();
                        _dragOption5Text.Enable();
                        break;
                    case 6:
                        EnableUserInput(15000, false);
                        AudioManager.SetLastInstruction(_choosePhraseMakesMetaphorAudio);
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }
            /// <summary>
            /// Interaction 0 loads the praise clips, interaction 1 waits on the correct sound
            /// followed by the praise, and interaction 2 moves to EndState.
            /// </summary>
            [State(MetaphorDragAndDropCorrectState)]
            public void MetaphorDragAndDropCorrect()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        _rightAudio = InitializeAudio("Right!");
                        _thatsAMetaphorAudio = InitializeAudio("ThatsAMetaphor");
                        break;
                    case 1:
                        AudioSequence audioSequence = InitializeAudioSequence(_correctSfxAudio, _rightAudio, _thatsAMetaphorAudio);
                        StateManager.WaitFor(AudioManager.Play(audioSequence));
                        break;
                    case 2:
                        StateManager.GoToState(EndState);
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }
            /// <summary>
            /// Mirrors SimileDragAndDropIncorrect with the metaphor reminder. After the second
            /// counted miss it grays options 2 to 5 and highlights option 1, the phrase wired as
            /// correct once the handlers have been swapped.
            /// </summary>
            [State(MetaphorDragAndDropIncorrectState)]
            public void MetaphorDragAndDropIncorrect()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
			
                        AudioSequence audioSequence = InitializeAudioSequence(_incorrectSfx2Audio, _rememberAudio, _inMetaphorsAudio);


                        // As in the simile round, only a drop that overlaps the drop zone
                        // increments the counter, which was reset to 0 when the simile round
                        // ended.
                        if (_currentWordText.IsCollidingWith(_recDragAreaSprite))
                        {
                            _dragAndDropCounter++;

                            if (_dragAndDropCounter < 2)
                            {
                                AudioManager.Play(audioSequence);
                            }
                            else
                            {
                                AudioManager.Play(_chooseThisOneAudio);
                                _dragOption2Text.Disable();
                                _dragOption3Text.Disable();
                                _dragOption4Text.Disable();
                                _dragOption5Text.Disable();
                                _dragOption2Text.Gray();
                                _dragOption3Text.Gray();
                                _dragOption4Text.Gray();
                                _dragOption5Text.Gray();
                                _dragOption1Text.Highlight();
                            }
                            // The phrase goes back to its saved location in both branches. Only
                            // the counted branch also grays and disables it.
                            _currentWordText.Location = (_currentWordlocation);
                            _currentWordText.Unhighlight();
                            _currentWordText.Gray();
                            _currentWordText.Disable();
                            
                        }
                        else
                        {
                            _currentWordText.Location = (_currentWordlocation);
                            _currentWordText.Unhighlight();
                        }

                        break;
                    case 1:
                        // Returns to interaction 6 of the metaphor round, which reopens input with
                        // the metaphor prompt as the last instruction.
                        StateManager.GoToState(MetaphorDragAndDropState, 6);
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }
            /// <summary>
            /// Finds the clip for _currentWordText by matching its exact displayed text against the
            /// five option strings. A text that matches none gets no highlight and no audio but
            /// still returns to the round.
            /// </summary>
            [State(ReadPhraseState)]
            public void ReadPhrase()
            {
                switch(StateManager.Interaction)
                {
                    case 0:
                        // The case labels must match the strings given to InitializeText in
                        // SimileDragAndDrop character for character, or the phrase is read with no
                        // audio.
                        switch (_currentWordText.GetText())
                        {
                            case "is a rocket":
                                _currentWordText.Highlight();
                                // The clip is started without WaitFor, and the GoToState call
                                // below runs in the same interaction.
                                AudioManager.Play(_isARocketAudio);
                                break;
                            case "drove fast as lightning":
                                _currentWordText.Highlight();
                                AudioManager.Play(_droveFastAudio);
                                break;
                            case "went really fast":
                                _currentWordText.Highlight();
                                AudioManager.Play(_wentReallyFastAudio);
                                break;
                            case "is white":
                                _currentWordText.Highlight();
                                AudioManager.Play(_isWhiteAudio);
                                break;
                            case "makes a loud noise":
                                _currentWordText.Highlight();
                                AudioManager.Play(_makesALoudNoiseAudio);
                                break;
                        }

                        // The check is an exact string comparison, so only "simile" returns to the
                        // simile round. Everything else, including "metaphor", goes to the
                        // metaphor round.
                        if (_simileOrMetaphor == "simile")
                        {
                            StateManager.GoToState(SimileDragAndDropState,6);
                        }
                        else
                        {
                            StateManager.GoToState(MetaphorDragAndDropState,6);
                        }
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }
            /// <summary>
            /// The final state enables and flashes the Next button on the navigation bar, waits on
            /// the "let's go" instruction, and reopens input.
            /// </summary>
            [State(EndState)]
            public void End()
            {
                switch (StateManager.Interaction)
                {
                    case 0:
                        NavBar.EnableButton(NavBarButton.Next, false);
                        NavBar.LegacyShow(false, false);
                        NavBar.StartFlashing(NavBarButton.Next);
                        StateManager.WaitFor(AudioManager.PlayInstruction(_letsGoAudio));
                        EnableUserInput(15000,false);
                        break;
                    default:
                        StateManager.RepeatInteraction();
                        break;
                }
            }

            /// <summary>
            /// Acts only when the selected choices include "white". Any other selection does
            /// nothing, so the learner can keep choosing.
            /// </summary>
            void WhiteClicked(object sender, PressEventArgs e)
            {
                if (_maryHadALambText.GetSelectedChoices().Contains("white"))
                {
                    _maryHadALambText.Disable();
                    DisableUserInput();
                    // The sentence is replaced with its full form, and the comparison "white as
                    // snow." is highlighted before the example state is entered.
                    _maryHadALambText.TextObject.SetText("Mary had a little lamb. Its fleece was white as snow.");
                    _maryHadALambText.TextObject.HighlightText("white as snow.", 1, false, true);
                    StateManager.GoToState(SelectedSimileExampleState);
                }
            }

            void SimileTextClicked(object sender, PressEventArgs e)
            {
                _simileSelectText.TextObject.Unhighlight();
                // The handler removes itself, so further presses on this text cannot enter
                // SimileTextSelectedState again.
                _simileSelectText.TextObject.Pressed -= SimileTextClicked;
                _simileSelectText.Disable();
                DisableUserInput();
                StateManager.GoToState(SimileTextSelectedState);
            }

            /// <summary>
            /// Any press moves to MetaphorUseIsState, with no check of what was pressed.
            /// </summary>
            void MetaphorPressed(object sender ,PressEventArgs e)
            {
                DisableUserInput();
                StateManager.GoToState(MetaphorUseIsState);
            }

            /// <summary>
            /// Disables the choice text and input before checking, so only one answer is taken per
            /// visit. "like" is checked before "clown", so a selection containing both goes to the
            /// simile state.
            /// </summary>
            void WhatWordClicked(object sender, PressEventArgs e)
            {
                _selectWhatWordText.Disable();
                DisableUserInput();

                if (_selectWhatWordText.GetSelectedChoices().Contains("like"))
                {
                    StateManager.GoToState(SimileWhatWordCorrectState);
                }
                else if (_selectWhatWordText.GetSelectedChoices().Contains("clown"))
                {
                    StateManager.GoToState(MetaphorWhatWordCorrectState);
                }
                else if (_startPoint <= (int)StartingPoint.SimileSentenceMeaning)
                {
                    StateManager.GoToState(SimileWhatWordIncorrectState);
                }
                else if (_startPoint > (int)StartingPoint.SimileSentenceMeaning)
                {
                    StateManager.GoToState(MetaphorWhatWordIncorrectState);
                }
            }
        }
    }
}
