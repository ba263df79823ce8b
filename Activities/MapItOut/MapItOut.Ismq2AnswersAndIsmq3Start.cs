using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection.Emit;

using Imagine.Interface.Sprites;
using Imagine.Interface.Attributes;
using Imagine.Interface.Media;
using Imagine.Interface.Exceptions;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Event;
using QuaviTix;
using Imagine.Services;
using Imagine.Interface.Services;
using Imagine.Interface.AssessmentData;

namespace Imagine.Activities.MapItOut
{
    public partial class MapItOut : Activity
    {
        //Incorrect ISMQ2 Piece
        #region IncorrectPiece2 State

        [State(ISMQ2_INCORRECT_PIECE)]
        public void IncorrectPiece2()
        {
            // Nothing here changes _selectedIndex or _answered, so the same piece stays selected
            // when control returns to the ISMQ2 wait state for the retry.
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.Play(_incorrectSound));
                    break;

                case 1:
                    StateManager.GoToState(ISMQ2_WAIT_FOR_ANSWER_PIECE); //let the user try again
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //Forced Correct ISMQ2 Piece
        #region ForceCorrectPiece2 State

        [State(ISMQ2_FORCE_CORRECT_PIECE)]
        public void ForceCorrectPiece2()
        {
            // Walks the user to the right answer in four steps: lock input and gray the competing
            // pieces, play the hint for _selectedIndex, re-arm and flash only that piece, then
            // reopen input.
            switch (StateManager.Interaction)
            {
                case 0: //gray out every unanswered piece except the selected one
                    DisableUserInput();
                    // The selected piece is unhooked here and hooked again in step 2, so it does
                    // not react while the hint plays. In C#, -= on a handler that is not attached
                    // does nothing, while += on one that is attached adds a second call, so
                    // unhooking first keeps repeated passes from stacking handlers.
                    _testText[_selectedIndex].PressBegan -= TestTextPressBegan;
                    _testText[_selectedIndex].Pressed -= TestTextPressed;
                    // Answered pieces and the selected piece are skipped. Example: with _answered
                    // = {true, false, false, false} and _selectedIndex = 2, only indices 1 and 3
                    // are unhooked, grayed and disabled. Index 0 keeps its answered look, and
                    // index 2 is handled in step 2.
                    for (int index = 0; index < _testText.Length; index++)
                    {
                        if (_answered[index] || index == _selectedIndex)
                        {
                            continue;
                        }
                        _testText[index].PressBegan -= TestTextPressBegan;
                        _testText[index].Pressed -= TestTextPressed;
                        _testText[index]._Gray();
                        _testText[index].Disable();
                    }
                    Disable(_closeButton, true);
                    StateManager.WaitFor(AudioManager.Play(_incorrectSound));
                    break;

                case 1: //hint for the selected piece
                    StateManager.WaitFor(AudioManager.Play(_pieceHints[_selectedIndex]));
                    break;

                case 2: //only the correct piece stays active
                    // The loop in step 0 never grays or disables the selected piece, so _Ungray
                    // and Enable here only undo changes made to it before this state began.
                    IText correctText = _testText[_selectedIndex];
                    HighlightableHelperMethods.StartFlashing(correctText);
                    correctText.PressBegan += TestTextPressBegan;
                    correctText.Pressed += TestTextPressed;
                    correctText._Ungray();
                    correctText.Enable();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[75]));
                    break;

                case 3:
                    // Input reopens only after the instruction in step 2 has been waited on, and
                    // by then the selected piece is the only one this state has re-hooked.
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //Correct ISMQ2 Piece
        #region CorrectPiece2 State

        [State(ISMQ2_CORRECT_PIECE)]
        public void CorrectPiece2()
        {
            // Records the answer and plays feedback, replaces the test screen with the piece's
            // display text, then chooses between another piece and the next question.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    // _answered is set in step 0, before AllAnswered is read in steps 4 and 5, so
                    // the piece just answered already counts. Example: with three of four pieces
                    // answered, answering the fourth makes both checks true, and the state ends in
                    // ISMQ2_ANOTHER_TYPE_OF_QUESTION.
                    _answered[_selectedIndex] = true;
                    HighlightableHelperMethods.Highlight(_testText[_selectedIndex]);
                    StateManager.WaitFor(AudioManager.Play(_correctSound));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[29]));
                    break;

                case 2: //reinforce the chosen answer
                    StateManager.WaitFor(AudioManager.Play(_answerReinforcers[_selectedIndex]));
                    break;

                case 3:
                    // The test screen is hidden and the display text at the same index is shown,
                    // so _displayText must line up index by index with _testText, _pieceHints and
                    // _answerReinforcers.
                    HideTestPieceScreen();
                    Show(_displayText[_selectedIndex]);
                    HighlightableHelperMethods.Unhighlight(_testText[_selectedIndex]);
                    break;

                case 4: //every piece answered: swap the media for the next question
                    // The media swap happens in its own step, before the transition in step 5, and
                    // only when this answer completes the set. Earlier correct answers skip it.
                    if (AllAnswered())
                    {
                        DisposeMediaISMQ1();
                        LoadMiscAudio(GetMiscAudios(2));
                    }
                    break;

                case 5:
                    StateManager.GoToState(AllAnswered() ? ISMQ2_ANOTHER_TYPE_OF_QUESTION : ISMQ2_CHOOSE_PIECE_TO_ANSWER);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //ISMQ2 Another Type State
        #region AnotherTypeOfQuestion2 State

        [State(ISMQ2_ANOTHER_TYPE_OF_QUESTION)]
        public void AnotherTypeOfQuestion2()
        {
            // Sets up the ISMQ2 bubble question. It leaves the piece screen for the story, then
            // introduces the question bubble and the three answer bubbles one at a time. Each
            // bubble is highlighted in the same step that starts its audio and unhighlighted at
            // the start of the next step.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[35]));
                    break;

                case 1: //bring back the story
                    HideChoosePieceToAnswerScreen();
                    ShowNotMiceStory();
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[36]));
                    break;

                case 2: //question bubble
                    // Z_VIDEO puts the question bubble at the same depth used for the clips in
                    // this file.
                    _questionBubble.Location = new Point(151, 26);
                    _questionBubble.ZIndex = Z_VIDEO;
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[104]));
                    HighlightableHelperMethods.Highlight(_questionBubble);
                    break;

                case 3: //first answer bubble
                    HighlightableHelperMethods.Unhighlight(_questionBubble);
                    // The answer bubbles sit on one row at y 388, left to right at x 34, 240 and
                    // 450, which spaces them 206 and 210 apart.
                    _answerBubble1.Location = new Point(34, 388);
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[107]));
                    HighlightableHelperMethods.Highlight(_answerBubble1);
                    break;

                case 4: //second answer bubble
                    HighlightableHelperMethods.Unhighlight(_answerBubble1);
                    _answerBubble2.Location = new Point(240, 388);
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[108]));
                    HighlightableHelperMethods.Highlight(_answerBubble2);
                    break;

                case 5: //third answer bubble
                    HighlightableHelperMethods.Unhighlight(_answerBubble2);
                    _answerBubble3.Location = new Point(450, 388);
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[109]));
                    HighlightableHelperMethods.Highlight(_answerBubble3);
                    break;

                case 6:
                    HighlightableHelperMethods.Unhighlight(_answerBubble3);
                    // The decision button is disabled before it is shown and placed below the
                    // bubbles at (362, 485), so it is visible but not pressable when control
                    // passes to the wait state.
                    Disable(_decisionButton);
                    Show(_decisionButton);
                    _decisionButton.Location = new Point(362, 485);
                    StateManager.GoToState(ISMQ2_WAIT_FOR_ANSWER_ANOTHER);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region WaitForAnswerAnother2 State

        [State(ISMQ2_WAIT_FOR_ANSWER_ANOTHER)]
        public void WaitForAnswerAnother2()
        {
            // Plays the answer prompt through PlayInstruction and waits on it before opening input
            // with the same 15000 argument used by every input step in this file.
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[41]));
                    break;

                case 1:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //Incorrect ISMQ2 Answer Bubble
        #region IncorrectAnother2 State

        [State(ISMQ2_INCORRECT_ANOTHER)]
        public void IncorrectAnother2()
        {
            // Explains a wrong bubble answer step by step: the incorrect sound and two audio
            // lines, then the story passage highlighted while its narration plays, then only the
            // second bubble left active and flashing.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    // Input and the decision button are both disabled in step 0, so no second
                    // answer can be taken while the explanation plays.
                    Disable(_decisionButton);
                    StateManager.WaitFor(AudioManager.Play(_incorrectSound));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[46]));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[63]));
                    break;

                case 3: //highlight the part of the story that holds the answer
                    // The highlight color is set before the passage is highlighted. The passage is
                    // passed to HighlightText as literal text, and _ismqMiceLine2 is waited on
                    // while it stays highlighted.
                    _paragraph2.SetHighlightColor(255, 165, 0);
                    _paragraph2.HighlightText("\"What can I do about these mice?\" he asked his wife. \"We should find some cats to live with us. They will get rid of the mice,\" she said.", 1, false, true, true, 0);
                    StateManager.WaitFor(AudioManager.Play(_ismqMiceLine2));
                    break;

                case 4: //only the correct bubble stays active
                    // The story highlight is cleared before the instruction starts. Bubbles 1 and
                    // 3 are disabled and bubble 2 is enabled and set flashing, which leaves the
                    // second bubble as the only answer left to pick.
                    _paragraph2.UnHighlightAllText();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[48]));
                    HighlightableHelperMethods.StartFlashing(_answerBubble2);
                    Disable(_answerBubble1, true);
                    Disable(_answerBubble3, true);
                    _answerBubble2.Enable();
                    break;

                case 5:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //Correct ISMQ2 Answer Bubble
        #region CorrectAnother2 State

        [State(ISMQ2_CORRECT_ANOTHER)]
        public void CorrectAnother2()
        {
            // Treats the second bubble as the answer. It hides the decision button, then clears
            // the bubbles and the story and moves on to LETS_GO2.
            switch (StateManager.Interaction)
            {
                case 0:
                    // StopFlashing runs whether or not IncorrectAnother2 started the flashing, so
                    // the correct path is the same after a first-try answer and after a forced
                    // one.
                    HighlightableHelperMethods.StopFlashing(_answerBubble2);
                    HighlightableHelperMethods.Highlight(_answerBubble2);
                    DisableUserInput();
                    Hide(_decisionButton);
                    StateManager.WaitFor(AudioManager.Play(_correctSound));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[117]));
                    break;

                case 2: //clear the question and the story
                    Hide(_answerBubble1);
                    Hide(_answerBubble2);
                    Hide(_answerBubble3);
                    Hide(_questionBubble);
                    HideStoryScreen();
                    break;

                case 3:
                    StateManager.GoToState(LETS_GO2);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region LetsGoState2 State

        [State(LETS_GO2)]
        public void LetsGoState2()
        {
            // Plays the Alex3 clip and then reopens input, without choosing a next state itself.
            switch (StateManager.Interaction)
            {
                case 0:
                    _video = InitializeVideo("Alex3");
                    // DisposeEventHandlers runs in step 0, after the clip is created and before it
                    // plays.
                    DisposeEventHandlers();
                    break;

                case 1: //play Alex3 video
                    _video.Location = Point.Origin;
                    StateManager.WaitFor(_video.Play());
                    break;

                case 2:
                    _video.Dispose();
                    // After the clip is disposed, the Back button is disabled and the nav bar is
                    // shown. The instruction is then waited on before input is enabled in step 3.
                    NavBar.EnableButton(NavBarButton.Back, false);
                    NavBar.LegacyShow(false, false);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[67]));
                    break;

                case 3:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region State1_3 State

        [State(ISMQ3_INTRO)]
        public void State1_3()
        {
            // Starts ISMQ3. It loads media and plays the intro clip centered, then plays the Alex1
            // clip over the background, places the pieces and moves to piece explanation.
            switch (StateManager.Interaction)
            {
                case 0: //load media and the intro video
                    DisableUserInput();
                    LoadMediaISMQ();
                    _video = InitializeVideo("ISMQ_intro");
                    _video.Visible = true;
                    break;

                case 1: //play the intro video centered on screen
                    // ConfigureMediaISMQ runs one step after LoadMediaISMQ, so loading and
                    // configuring happen in separate steps in that order.
                    _decisionButton.GraySprite = InitializeGraphic("DecisionButtonGray", _decisionButton, false, true);
                    ConfigureMediaISMQ();
                    _video.Resize(768, 422, true);
                    // The registration point is moved to the clip's center, so Location places the
                    // center rather than a corner. Example: if Resize leaves the clip at 768 by
                    // 422, RegPoint becomes (384, 211), and the clip's center sits at (400, 300).
                    _video.RegPoint = new Point(_video.Width / 2d, _video.Height / 2d);
                    _video.Location = new Point(400, 300);
                    StateManager.WaitFor(_video.Play());
                    break;

                case 2:
                    _video.Dispose();
                    // The intro clip is disposed before _video is pointed at Alex1, so only one
                    // clip is held in the field at a time.
                    _video = InitializeVideo("Alex1");
                    Show(_background);
                    break;

                case 3: //play Alex1 video
                    _video.Location = Point.Origin;
                    _video.ZIndex = Z_VIDEO;
                    StateManager.WaitFor(_video.Play());
                    break;

                case 4:
                    // PlacePieces runs before the transition, so the piece-choosing state starts
                    // with the pieces already placed.
                    PlacePieces();
                    _video.Dispose();
                    StateManager.GoToState(ISMQ3_CHOOSE_PIECE_TO_EXPLAIN);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        ///IN THE INTRODUCTION: EXPLAINING MAP PIECES////
        #region ExplanationRecap3 State

        [State(ISMQ3_EXPLANATION_RECAP)]
        public void ExplanationRecap3()
        {
            // Plays the Alex2 clip with the explanation screen hidden, disposes it and moves on to
            // the story reading.
            switch (StateManager.Interaction)
            {
                case 0: //initial setup
                    DisableUserInput();                    
                    _video = InitializeVideo("Alex2");
                    break;
                
                case 1: //Play Alex2 video
                    _video.Location = Point.Origin;
                    HideExplainScreen();            
                    StateManager.WaitFor(_video.Play());
                    break;

                case 2: //dispose of Alex2 video, then go to the story
                    _video.Dispose();
                    StateManager.GoToState(ISMQ3_READ_STORY);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        ///1/3 of THE INTRODUCTION: THE READING EXTRAVAGANZA!!!///
        #region ReadStory3 State

        [State(ISMQ3_READ_STORY)]
        public void ReadStory3()
        {
            // Reads the story line by line. Each step readies one paragraph for highlighting and
            // waits on the matching line audio. The last steps clear the highlight, swap media and
            // hand off to the map icon.
            switch (StateManager.Interaction)
            {
                case 0:
                    ShowFirstPlaceStory();
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[15]));//"When a bunch of students...
                    break;

                case 1:
                    PrepareToHighlight(_title);
                    // _cuePointParagraph starts as the title, and _occurrenceTracker is replaced
                    // with an empty dictionary before the title audio plays, so entries from an
                    // earlier pass through this state are dropped.
                    _cuePointParagraph = _title;
                    _occurrenceTracker = new Dictionary<string, int>();
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceTitle));//title
                    break;

                case 2:
                    // PrepareToHighlight is called for every line, even when the paragraph does
                    // not change. Line audios 1 to 3 go with _paragraph1, 4 to 6 with _paragraph2,
                    // 7 to 9 with _paragraph3, 10 with _paragraph4 and 11 to 13 with _paragraph5.
                    // Adding or moving a line means changing the paragraph passed in its step.
                    PrepareToHighlight(_paragraph1);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine1));//"Alex and her twin were bored!"
                    break;

                case 3:
                    PrepareToHighlight(_paragraph1);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine2));//"Our teacher has to do some work..."
                    break;

                case 4:
                    PrepareToHighlight(_paragraph1);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine3));//"All these worksheets have to be graded..."
                    break;

                case 5:
                    PrepareToHighlight(_paragraph2);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine4));//"How about if me and Alex go outside?..."
                    break;

                case 6:
                    PrepareToHighlight(_paragraph2);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine5));//"Tony! This is a test..."
                    break;

                case 7:
                    PrepareToHighlight(_paragraph2);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine6));//"I'm going to take a walk around the campus..."
                    break;

                case 8:
                    PrepareToHighlight(_paragraph3);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine7));//So Alex and Tony left...
                    break;

                case 9:
                    PrepareToHighlight(_paragraph3);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine8));//They went down the road...
                    break;

                case 10:
                    PrepareToHighlight(_paragraph3);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine9));//Columbus had sailed about 1492....
                    break;

                case 11:
                    PrepareToHighlight(_paragraph4);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine10));//You'll have to get in shape for this second expedition...
                    break;

                case 12:
                    PrepareToHighlight(_paragraph5);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine11));//You'll have to get over all your fears...
                    break;

                case 13:
                    PrepareToHighlight(_paragraph5);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine12));//If there were no penatlies we could have conquered the cities...
                    break;

                case 14:
                    PrepareToHighlight(_paragraph5);
                    StateManager.WaitFor(AudioManager.Play(_ismqFirstPlaceLine13));//That's the way we run our little country...
                    break;

                case 15:
                    // Only the paragraph currently held in _cuePointParagraph is unhighlighted
                    // here, not each paragraph in turn.
                    _cuePointParagraph.UnHighlightAllText(); //finish story
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[16])); //Looks like someone forgot to tell us where we are...
                    break;

                case 16:
                    _storyMapIcon.Location = new Point(5, 57); //place icon
                    //dispose ISMQ0 media and load ISMQ1 media
                    DisposeMediaISMQ0();
                    LoadMediaISMQ1();
                    break;

                case 17:
                    // Input is enabled before the instruction starts, so the user can press while
                    // it plays. The instruction is still waited on.
                    EnableUserInput(15000);
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[17])); //Click the map icon...
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region ClickAPiece3 State

        [State(ISMQ3_CHOOSE_PIECE_TO_EXPLAIN)]
        public void ClickAPiece3() 
        {
            // On the first arrival, with nothing explained yet, no audio plays and _ismqAudios[1]
            // is only recorded as the last instruction. Later arrivals play and wait on
            // _ismqAudios[14] instead.
            switch (StateManager.Interaction) 
            {
                case 0: //prompt again only if some pieces were already explained
                    if (AnyPiecesExplained())
                    {
                        StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[14]));
                    }
                    else
                    {
                        AudioManager.SetLastInstruction(_ismqAudios[1]);
                    }
                    break;

                case 1: //enable the screen                  
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region ExplainPiece 3 State

        [State(ISMQ3_EXPLAIN_PIECE)]
        public void ExplainPiece3()
        {
            // Shows the selected piece enlarged with its name and explanation. It then hides the
            // large view, shows the piece's small illustration and routes to the next piece or to
            // exploring more.
            switch (StateManager.Interaction)
            {
                case 0: //Stop flashing the small pieces of the puzzle, show the larger pieces
                    DisableUserInput();
                    // Flashing is stopped on every small piece, not just the selected one.
                    foreach (IGraphic item in _smallPieces)
                    {
                        HighlightableHelperMethods.StopFlashing(item);
                    }
                    // _explained is set in step 0, before AllPiecesExplained is checked in step 2,
                    // so the piece just shown counts. Example: with four pieces and three already
                    // explained, explaining the fourth leads to ISMQ3_EXPLORE_MORE. With two
                    // explained, it returns to piece choice.
                    _explained[_selectedIndex] = true;
                    Show(_dimScreen);
                    Show(_largePieces[_selectedIndex]); //currently selected large piece
                    StateManager.WaitFor(AudioManager.PlayInstruction(_pieceNames[_selectedIndex])); //piece name information (IL - 19 - 25)
                    break;

                case 1: //show illustration and play audio explanation.
                    Show(_largeIllustrations[_selectedIndex]); 
                    StateManager.WaitFor(AudioManager.PlayInstruction(_pieceExplanations[_selectedIndex]));
                    break;

                case 2: //comprehensive state for all types of pieces
                    Hide(_dimScreen);
                    Hide(_largePieces[_selectedIndex]);
                    Hide(_largeIllustrations[_selectedIndex]);
                    // _largePieces, _largeIllustrations, _smallIllustrations, _pieceNames and
                    // _pieceExplanations are all indexed by _selectedIndex, so they must hold
                    // their entries in the same order.
                    Show(_smallIllustrations[_selectedIndex]); //show the small illustration
                    if (!AllPiecesExplained())
                    {
                        StateManager.GoToState(ISMQ3_CHOOSE_PIECE_TO_EXPLAIN);
                    }
                    else
                    {
                        StateManager.GoToState(ISMQ3_EXPLORE_MORE);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region ExploreMore3 State

        [State(ISMQ3_EXPLORE_MORE)]
        public void ExploreMore3()
        {
            // Opens free exploration once all pieces are explained: the Forward button is
            // disabled, the explanation audio plays on the first visit only, and the small pieces
            // are enabled.
            switch (StateManager.Interaction)
            {
                case 0:
                    NavBar.EnableButton(NavBarButton.Forward, false); //remove if we decide to allow user to progress from this point to the rest of the items on navbar
                    NavBar.LegacyShow(false, false);
                    // _exploreMoreExplained is set right after the playback starts, so later
                    // visits skip both the audio and its wait, and step 0 only re-enables the
                    // pieces.
                    if (!_exploreMoreExplained)
                    {
                        StateManager.WaitFor(AudioManager.Play(_ismqAudios[12])); //Each puzzle piece holds a piece of our map...
                        _exploreMoreExplained = true;
                    }
                    foreach (IGraphic item in _smallPieces)
                    {
                        item.Enable();                        
                    }
                    break;

                case 1:
                    EnableUserInput(15000);
                    // _ismqAudios[13] is recorded as the last instruction without being played
                    // here.
                    AudioManager.SetLastInstruction(_ismqAudios[13]);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region ChoosePieceToAnswer3 State

        [State(ISMQ3_CHOOSE_PIECE_TO_ANSWER)]
        public void ChoosePieceToAnswer3()
        {
            // Stops and hides the map icon after it is pressed, starts the prompt and reopens
            // input.
            switch (StateManager.Interaction)
            {
                case 0: //Turn off animation once user presses map icon
                    HighlightableHelperMethods.StopFlashing(_storyMapIcon);//Stop flashing actual story map
                    _storyMapIcon.Visible = false;
                    DisableUserInput();
                    // Unlike most prompts in this file, the returned playback is not passed to
                    // WaitFor, so step 1 is not tied to the end of this audio.
                    AudioManager.PlayInstruction(_ismqAudios[18]); //Before we look at the puzzle pieces...
                    break;

                case 1:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        #region WaitForAnswerPiece3 State

        [State(ISMQ3_WAIT_FOR_ANSWER_PIECE)]
        public void WaitForAnswerPiece3()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    // The prompt comes from _answerPiecePrompts at _selectedIndex. As in
                    // ChoosePieceToAnswer3, it is not passed to WaitFor.
                    AudioManager.PlayInstruction(_answerPiecePrompts[_selectedIndex]);
                    break;

                case 1:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //Incorrect ISMQ3 Piece
        #region IncorrectPiece3 State  

        [State(ISMQ3_INCORRECT_PIECE)]
        public void IncorrectPiece3()
        {
            // A wrong piece plays the incorrect sound and returns to ISMQ3_WAIT_FOR_ANSWER_PIECE
            // without changing _selectedIndex or _answered, so that state prompts for the same
            // piece again.
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(AudioManager.Play(_incorrectSound));
                    break;

                case 1:
                    StateManager.GoToState(ISMQ3_WAIT_FOR_ANSWER_PIECE); //back to the beginning of the state
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //Forced Correct ISMQ3 Piece
        #region ForceCorrectPiece3 State

        [State(ISMQ3_FORCE_CORRECT_PIECE)]
        public void ForceCorrectPiece3()
        {            
            // Follows the same sequence as ForceCorrectPiece2, with the loop condition written the
            // other way round: only pieces that are neither answered nor selected are unhooked,
            // grayed and disabled.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _testText[_selectedIndex].PressBegan -= TestTextPressBegan;
                    _testText[_selectedIndex].Pressed -= TestTextPressed;
                    for (int i = 0; i < _testText.Length; i++)
                    {
                        if (!_answered[i] && i != _selectedIndex)
                        {
                            _testText[i].PressBegan -= TestTextPressBegan;
                            _testText[i].Pressed -= TestTextPressed;
                            _testText[i]._Gray();
                            _testText[i].Disable();
                        }
                    }
                    Disable(_closeButton, true);
                    StateManager.WaitFor(AudioManager.Play(_incorrectSound));
                    break;
                
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_pieceHints[_selectedIndex]));
                    break;

                case 2:
                    // The selected piece was unhooked in step 0, so hooking it again here does not
                    // add a second handler pair to the one it had before.
                    HighlightableHelperMethods.StartFlashing(_testText[_selectedIndex]);
                    _testText[_selectedIndex].PressBegan += TestTextPressBegan;
                    _testText[_selectedIndex].Pressed += TestTextPressed;
                    _testText[_selectedIndex]._Ungray();
                    _testText[_selectedIndex].Enable();
                    StateManager.WaitFor(AudioManager.PlayInstruction(_ismqAudios[75]));
                    break;

                case 3:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //Correct ISMQ3 Piece
        #region CorrectPiece3 State

        [State(ISMQ3_CORRECT_PIECE)]
        public void CorrectPiece3()
        {
            // Mirrors CorrectPiece2 for ISMQ3, including marking _answered in step 0, so the
            // AllAnswered checks in steps 4 and 5 include this piece.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    _answered[_selectedIndex] = true;
                    HighlightableHelperMethods.Highlight(_testText[_selectedIndex]);
                    StateManager.WaitFor(AudioManager.Play(_correctSound));
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[29]));
                    break;

                case 2:
                    StateManager.WaitFor(AudioManager.Play(_answerReinforcers[_selectedIndex]));
                    break;

                case 3:
                    HideTestPieceScreen();
                    Show(_displayText[_selectedIndex]);
                    HighlightableHelperMethods.Unhighlight(_testText[_selectedIndex]);
                    break;

                case 4:
                    // The ISMQ1 media are disposed and the misc audio loaded only when this answer
                    // completes the set. Earlier correct answers pass through this step doing
                    // nothing.
                    if (AllAnswered()) { DisposeMediaISMQ1(); LoadMiscAudio(GetMiscAudios(2)); } //reload media
                    break;

                case 5:
                    if (AllAnswered())
                    {
                        StateManager.GoToState(ISMQ3_ANOTHER_TYPE_OF_QUESTION);
                    }
                    else
                    {
                        StateManager.GoToState(ISMQ3_CHOOSE_PIECE_TO_ANSWER);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion

        //ISMQ3 Another Type State
        #region AnotherTypeOfQuestion3 State

        [State(ISMQ3_ANOTHER_TYPE_OF_QUESTION)]
        public void AnotherTypeOfQuestion3()
        {
            // Sets up the ISMQ3 bubble question over the first-place story. It follows the same
            // step pattern as AnotherTypeOfQuestion2, with different audio and positions.
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput();
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[128])); //Here's another type of question...
                    break;

                case 1: //Introduce intro story answer bubble choices
                    HideChoosePieceToAnswerScreen();
                    ShowFirstPlaceStory();
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[36])); //I'm going to do more reading...
                    break;

                case 2:
                    // The question bubble goes at (107, 10). The answer row sits at y 400, 12
                    // lower than in ISMQ2, with x 34, 240 and 457, and the decision button at
                    // (362, 495) sits 10 lower than in ISMQ2.
                    _questionBubble.Location = new Point(107, 10);
                    _questionBubble.ZIndex = Z_VIDEO;
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[105])); //Where does this part of the story...
                    HighlightableHelperMethods.Highlight(_questionBubble);
                    break;

                case 3:
                    HighlightableHelperMethods.Unhighlight(_questionBubble);
                    _answerBubble1.Location = new Point(34, 400);
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[110])); //Why did it take so long...
                    HighlightableHelperMethods.Highlight(_answerBubble1);
                    break;

                case 4:
                    HighlightableHelperMethods.Unhighlight(_answerBubble1);
                    _answerBubble2.Location = new Point(240, 400);
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[111])); //How did Alex trick the buyer...
                    HighlightableHelperMethods.Highlight(_answerBubble2);
                    break;

                case 5:
                    HighlightableHelperMethods.Unhighlight(_answerBubble2);
                    _answerBubble3.Location = new Point(457, 400);
                    StateManager.WaitFor(AudioManager.Play(_ismqAudios[112])); //What happens to Alex after...
                    HighlightableHelperMethods.Highlight(_answerBubble3);
                    break;

                case 6:
                    HighlightableHelperMethods.Unhighlight(_answerBubble3);
                    Disable(_decisionButton);
                    Show(_decisionButton);
                    _decisionButton.Location = new Point(362, 495);
                    // Control passes to ISMQ3_WAIT_FOR_ANSWER_ANOTHER with the decision button
                    // shown but still disabled.
                    StateManager.GoToState(ISMQ3_WAIT_FOR_ANSWER_ANOTHER);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion //end ISMQ3
    }
}
