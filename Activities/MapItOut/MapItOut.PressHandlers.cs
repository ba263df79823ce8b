/*
 * Handles audio-finished and press events for the MapItOut activity and turns them into state
 * changes in StateManager. DataSet picks the family of states: 3, 5 and 7 use the ISMQ2, ISMQ3 and
 * ISMQ4 states, and every other value uses the ISMQ states. The handlers share fields across
 * presses, and the order matters. A map piece press stores _selectedIndex, and an answer press
 * stores _answerSubmission, _anotherCorrect or _answerSubmissionTTC and enables the decision
 * button. The decision button then compares the stored values and moves the state on, counting
 * misses in _incorrectCount. Mini page enlarging keeps the single enlarged page in
 * _enlargedMiniPage until a press outside it or the close button shrinks it.
 */
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using StringDictionary = System.Collections.Generic.Dictionary<string, object>;
using IntCollection = System.Collections.Generic.IEnumerable<int>;

namespace Imagine.Activities.MapItOut
{
    public partial class MapItOut : Activity
    {
        /// <summary>
        /// Clears the visual cue tied to a few named clips when they finish. Clips with other names
        /// change nothing here, and the base handler runs for every clip after the local cleanup.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            switch (e.Audio.AudioName)
            {
                // Both clip names fall through to the same case and unhighlight the Picture
                // button.
                case "ISMQ_12":
                case "ISMQ_13":
                    NavBar.Unhighlight(NavBarButton.Picture);
                    break;
                case "ISMQ_17":
                    _storyMapIcon.StopFlashing();
                    break;
                case "ISMQ_67":
                    NavBar.Unhighlight(NavBarButton.AskQuestions);
                    break;
            }

            base.AudioManager_AudioStopped(sender, e);
        }

        /// <summary>
        /// Moves to the explanation recap state only when the current state is the explore-more
        /// state of the DataSet's family. In any other state the state is left alone, but the
        /// Picture button is still disabled and the base handler still runs.
        /// </summary>
        public override void OnMoveOnButton()
        {
            switch (DataSet)
            {
                case 3:
                    if (StateManager.State == ISMQ2_EXPLORE_MORE)
                    {
                        StateManager.GoToState(ISMQ2_EXPLANATION_RECAP);
                    }
                    break;
                case 5:
                    if (StateManager.State == ISMQ3_EXPLORE_MORE)
                    {
                        StateManager.GoToState(ISMQ3_EXPLANATION_RECAP);
                    }
                    break;
                case 7:
                    if (StateManager.State == ISMQ4_EXPLORE_MORE)
                    {
                        StateManager.GoToState(ISMQ4_EXPLANATION_RECAP);
                    }
                    break;
                // Covers DataSet 1, 2, 4, 6, 8 and any other value, all using the ISMQ family. For
                // example, DataSet 2 checks ISMQ_EXPLORE_MORE.
                default:
                    if (StateManager.State == ISMQ_EXPLORE_MORE)
                    {
                        StateManager.GoToState(ISMQ_EXPLANATION_RECAP);
                    }
                    break;
            }

            NavBar.DisableButton(NavBarButton.Picture, true);

            base.OnMoveOnButton();
        }

        /// <summary>
        /// Attaches press handlers to one map piece and then enables it. The closure captures
        /// index, and each press of this piece writes it to _selectedIndex for
        /// DecisionButtonISMQPiece to compare later. These are event subscriptions, so calling this
        /// twice for the same piece adds a second set of handlers.
        /// </summary>
        private void MapPieceButton(IGraphic mapPiece, int index)
        {
            // Highlight lasts only from the start of a press to its end, giving feedback while the
            // finger or pointer is down.
            mapPiece.PressBegan += (s, e) => {
                mapPiece.Highlight();
            };
            mapPiece.PressEnded += (s, e) => {
                mapPiece.Unhighlight();
            };
            mapPiece.Pressed += (s, e) => {
                // The piece is disabled and _selectedIndex is set before any state check. In a
                // state that matches no branch below, the piece still ends up disabled with its
                // index recorded.
                mapPiece.Disable();
                _selectedIndex = index;
                switch (DataSet)
                {
                    case 7:
                        // While choosing a piece to explain, or exploring more, a press opens that
                        // piece's explanation. While choosing a piece to answer, it opens the test
                        // screen instead.
                        if (StateManager.State == ISMQ4_CHOOSE_PIECE_TO_EXPLAIN || StateManager.State == ISMQ4_EXPLORE_MORE)
                        {
                            StateManager.GoToState(ISMQ4_EXPLAIN_PIECE);
                        }
                        else if (StateManager.State == ISMQ4_CHOOSE_PIECE_TO_ANSWER)
                        {
                            // The test screen is shown before the state change, so it is already
                            // visible when the wait-for-answer state is entered.
                            ShowTestPieceScreen();
                            StateManager.GoToState(ISMQ4_WAIT_FOR_ANSWER_PIECE);
                        }
                        break;
                    case 5:
                        if (StateManager.State == ISMQ3_CHOOSE_PIECE_TO_EXPLAIN || StateManager.State == ISMQ3_EXPLORE_MORE)
                        {
                            StateManager.GoToState(ISMQ3_EXPLAIN_PIECE);
                        }
                        else if (StateManager.State == ISMQ3_CHOOSE_PIECE_TO_ANSWER)
                        {
                            ShowTestPieceScreen();
                            StateManager.GoToState(ISMQ3_WAIT_FOR_ANSWER_PIECE);
                        }
                        break;
                    case 3:
                        if (StateManager.State == ISMQ2_CHOOSE_PIECE_TO_EXPLAIN || StateManager.State == ISMQ2_EXPLORE_MORE)
                        {
                            StateManager.GoToState(ISMQ2_EXPLAIN_PIECE);
                        }
                        else if (StateManager.State == ISMQ2_CHOOSE_PIECE_TO_ANSWER)
                        {
                            ShowTestPieceScreen();
                            StateManager.GoToState(ISMQ2_WAIT_FOR_ANSWER_PIECE);
                        }
                        break;
                    default:

                        // Uses the ISMQ family for every DataSet not matched above.
                        if (StateManager.State == ISMQ_CHOOSE_PIECE_TO_EXPLAIN || StateManager.State == ISMQ_EXPLORE_MORE)
                        {
                            StateManager.GoToState(ISMQ_EXPLAIN_PIECE);
                        }
                        else if (StateManager.State == ISMQ_CHOOSE_PIECE_TO_ANSWER)
                        {
                            ShowTestPieceScreen();
                            StateManager.GoToState(ISMQ_WAIT_FOR_ANSWER_PIECE);
                        }
                        break;
                }
            };
            // Enabling comes after all three handlers are attached, so no press can arrive before
            // they are wired.
            mapPiece.Enable();
        }

        public void StoryMapIconPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            _storyMapIcon.Highlight();
        }

        /// <summary>
        /// Ends the story view, places the pieces and moves to the choose-piece-to-answer state of
        /// the DataSet's family, whatever the current state is.
        /// </summary>
        public void StoryMapIconPressed(object sender, PressEventArgs pressEventArgs)
        {
            _storyMapIcon.Unhighlight();
            HideStoryScreen();
            // Pieces are placed before the state change, so the new state starts with them on
            // screen.
            PlacePieces();
            switch (DataSet)
            {
                case 7:
                    StateManager.GoToState(ISMQ4_CHOOSE_PIECE_TO_ANSWER);
                    break;
                case 5:
                    StateManager.GoToState(ISMQ3_CHOOSE_PIECE_TO_ANSWER);
                    break;
                case 3:
                    StateManager.GoToState(ISMQ2_CHOOSE_PIECE_TO_ANSWER);
                    break;
                default:
                    StateManager.GoToState(ISMQ_CHOOSE_PIECE_TO_ANSWER);
                    break;
            }
        }

        /// <summary>
        /// Clears highlight and flashing on every test illustration before highlighting the sender,
        /// so at most one illustration stays highlighted. The sender must be an IGraphic, or the
        /// cast throws InvalidCastException.
        /// </summary>
        public void TestIllustrationPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            foreach (var illustration in _testIllustrations)
            {
                illustration.Unhighlight();
                illustration.StopFlashing();
            }

            ((IGraphic) sender).Highlight();
        }

        /// <summary>
        /// Stops all audio first so the chosen option's caption does not overlap other speech. It
        /// then reads the option's position from its Vars dictionary under "index" and stores it as
        /// the submitted answer. The stored value must be a boxed int, or the unboxing cast throws.
        /// </summary>
        public void TestIllustrationPressed(object sender, PressEventArgs pressEventArgs)
        {
            AudioManager.InterruptAllAudio();
            var testIllustration = (IGraphic) sender;
            _answerSubmission = (int) ((StringDictionary) testIllustration.Vars) ["index"];
            // The same index picks both the submitted answer and the caption clip, so captions
            // must be ordered like the options.
            AudioManager.Play(_illustrationCaptions [_answerSubmission]);
            Enable(_decisionButton);
        }

        /// <summary>
        /// Does the same as TestIllustrationPressBegan for the text options: it clears them all,
        /// then highlights the pressed one.
        /// </summary>
        public void TestTextPressBegan(object sender, PressEventArgs pressEventArgs)
        {
            foreach (var text in _testText)
            {
                text.Unhighlight();
                text.StopFlashing();
            }

            ((IText) sender).Highlight();
        }

        /// <summary>
        /// Records a text option as the submitted answer, reading "index" from Vars and playing the
        /// caption at that position, as TestIllustrationPressed does. This one does not call
        /// InterruptAllAudio before playing.
        /// </summary>
        public void TestTextPressed(object sender, PressEventArgs pressEventArgs)
        {
            var testText = (IText) sender;
            _answerSubmission = (int) ((StringDictionary) testText.Vars) ["index"];
            AudioManager.Play(_illustrationCaptions [_answerSubmission]);
            Enable(_decisionButton);
        }

        /// <summary>
        /// Blocks user input and disables the decision button before evaluating, so one submission
        /// is judged once. The current state picks the evaluator, and a state not listed here
        /// leaves only the disabling done.
        /// </summary>
        public void DecisionButtonPressed(object sender, PressEventArgs pressEventArgs)
        {
            DisableUserInput(true);
            Disable(_decisionButton);
            switch (StateManager.State)
            {
                case ISMQ_WAIT_FOR_ANSWER_PIECE:
                case ISMQ_FORCE_CORRECT_PIECE:
                case ISMQ2_WAIT_FOR_ANSWER_PIECE:
                case ISMQ2_FORCE_CORRECT_PIECE:
                case ISMQ3_WAIT_FOR_ANSWER_PIECE:
                case ISMQ3_FORCE_CORRECT_PIECE:
                case ISMQ4_WAIT_FOR_ANSWER_PIECE:
                case ISMQ4_FORCE_CORRECT_PIECE:
                    DecisionButtonISMQPiece();
                    break;
                // Literal state values sit beside the named ones and go to the same evaluator.
                case 930:
                case ISMQ_INCORRECT_ANOTHER:
                case 2530:
                case ISMQ2_INCORRECT_ANOTHER:
                case 4130:
                case ISMQ3_INCORRECT_ANOTHER:
                case 5230:
                case ISMQ4_INCORRECT_ANOTHER:
                    DecisionButtonISMQAnother();
                    break;
                case 1200:
                case TTC_FIRST_INCORRECT:
                case TTC_SECOND_INCORRECT:
                    DecisionButtonTTC();
                    break;
            }
        }

        /// <summary>
        /// Judges a map piece answer by comparing the submitted option index with the piece index
        /// stored on the map piece press. A wrong option is disabled so it cannot be chosen again.
        /// DataSets 3, 5 and 7 use text options and the rest use illustrations.
        /// </summary>
        private void DecisionButtonISMQPiece()
        {
            if (_answerSubmission != _selectedIndex)
            {
                switch (DataSet)
                {
                    case 3:
                    case 5:
                    case 7:
                        _testText [_answerSubmission].Disable();
                        _testText [_answerSubmission]._Gray();
                        break;
                    default:                        
                        Disable(_testIllustrations [_answerSubmission], true);
                        break;
                }
                // Counts misses to pick the next state. Starting from 0, a first miss makes it 1,
                // which is less than 2, so the state goes to INCORRECT_PIECE. A second miss makes
                // it 2, so the state goes to FORCE_CORRECT_PIECE. This method never resets the
                // count.
                _incorrectCount++;

                switch (DataSet)
                {
                    case 7:
                        if (_incorrectCount < 2)
                        {
                            StateManager.GoToState(ISMQ4_INCORRECT_PIECE);
                        }
                        else
                        {
                            StateManager.GoToState(ISMQ4_FORCE_CORRECT_PIECE);
                        }
                        break;
                    case 5:
                        if (_incorrectCount < 2)
                        {
                            StateManager.GoToState(ISMQ3_INCORRECT_PIECE);
                        }
                        else
                        {
                            StateManager.GoToState(ISMQ3_FORCE_CORRECT_PIECE);
                        }
                        break;
                    case 3:
                        if (_incorrectCount < 2)
                        {
                            StateManager.GoToState(ISMQ2_INCORRECT_PIECE);
                        }
                        else
                        {
                            StateManager.GoToState(ISMQ2_FORCE_CORRECT_PIECE);
                        }
                        break;
                    default:
                        if (_incorrectCount < 2)
                        {
                            StateManager.GoToState(ISMQ_INCORRECT_PIECE);
                        }
                        else
                        {
                            StateManager.GoToState(ISMQ_FORCE_CORRECT_PIECE);
                        }
                        break;
                }
            }
            else
            {
                // A match goes straight to the correct-piece state of the DataSet's family,
                // whatever the miss count is.
                switch (DataSet)
                {
                    case 7:
                        StateManager.GoToState(ISMQ4_CORRECT_PIECE);
                        break;
                    case 5:
                        StateManager.GoToState(ISMQ3_CORRECT_PIECE);
                        break;
                    case 3:
                        StateManager.GoToState(ISMQ2_CORRECT_PIECE);
                        break;
                    default:
                        StateManager.GoToState(ISMQ_CORRECT_PIECE);
                        break;
                }
            }
        }

        /// <summary>
        /// Turns the _anotherCorrect flag, set by the last answer bubble press in
        /// AnotherTypePressed, into the correct or incorrect "another" state of the DataSet's
        /// family.
        /// </summary>
        private void DecisionButtonISMQAnother()
        {
            switch (DataSet)
            {
                case 7:
                    if (_anotherCorrect)
                    {
                        StateManager.GoToState(ISMQ4_CORRECT_ANOTHER);
                    }
                    else
                    {
                        StateManager.GoToState(ISMQ4_INCORRECT_ANOTHER);
                    }
                    break;
                case 5:
                    if (_anotherCorrect)
                    {
                        StateManager.GoToState(ISMQ3_CORRECT_ANOTHER);
                    }
                    else
                    {
                        StateManager.GoToState(ISMQ3_INCORRECT_ANOTHER);
                    }
                    break;
                case 3:
                    if (_anotherCorrect)
                    {
                        StateManager.GoToState(ISMQ2_CORRECT_ANOTHER);
                    }
                    else
                    {
                        StateManager.GoToState(ISMQ2_INCORRECT_ANOTHER);
                    }
                    break;
                default:
                    if (_anotherCorrect)
                    {
                        StateManager.GoToState(ISMQ_CORRECT_ANOTHER);
                    }
                    else
                    {
                        StateManager.GoToState(ISMQ_INCORRECT_ANOTHER);
                    }
                    break;
            }
        }

        /// <summary>
        /// Compares the pressed bubble with _correctAnswer by reference. A wrong bubble is disabled
        /// and grayed so it cannot be picked again. It shares _incorrectCount with the piece path:
        /// exactly 1 goes to TTC_FIRST_INCORRECT, and any other count after incrementing goes to
        /// TTC_SECOND_INCORRECT.
        /// </summary>
        private void DecisionButtonTTC()
        {
            if (_answerSubmissionTTC == _correctAnswer)
            {
                StateManager.GoToState(TTC_CORRECT);
            }
            else
            {
                _answerSubmissionTTC.Disable();
                _answerSubmissionTTC.Gray();
                _incorrectCount++;
                if (_incorrectCount == 1)
                {
                    StateManager.GoToState(TTC_FIRST_INCORRECT);
                }
                else
                {
                    StateManager.GoToState(TTC_SECOND_INCORRECT);
                }
            }
        }

        /// <summary>
        /// Handles presses on the question bubble and the three answer bubbles. It stops audio,
        /// clears every bubble's highlight and highlights the pressed one. Only _answerBubble2 has
        /// its flashing stopped here.
        /// </summary>
        public void AnotherTypePressed(object sender, PressEventArgs pressEventArgs)
        {
            var pressedBubble = (IGraphic) sender;
            AudioManager.InterruptAllAudio();
            _questionBubble.Unhighlight();
            _answerBubble1.Unhighlight();
            _answerBubble2.Unhighlight();
            _answerBubble3.Unhighlight();
            _answerBubble2.StopFlashing();
            pressedBubble.Highlight();
            // Pressing the question bubble disables the decision button and replays a clip picked
            // by DataSet. The previous answer choice stays in _anotherCorrect, but the answer
            // cannot be submitted until an answer bubble is pressed again.
            if (pressedBubble == _questionBubble)
            {
                Disable(_decisionButton);
                switch (DataSet)
                {
                    case 7:
                        AudioManager.Play(_ismqAudios [106]);
                        break;
                    case 5:
                        AudioManager.Play(_ismqAudios [105]);
                        break;
                    case 3:
                        AudioManager.Play(_ismqAudios [104]);
                        break;
                    default:
                        AudioManager.Play(_ismqAudios [37]);
                        break;
                }
            }
            else
            {
                // The correct bubble depends on DataSet: 7 uses bubble 3, 5 uses bubble 1, 3 uses
                // bubble 2, and every other DataSet uses bubble 1. For example, with DataSet 3,
                // pressing _answerBubble2 sets true and pressing _answerBubble1 sets false.
                Enable(_decisionButton);
                switch (DataSet)
                {
                    case 7:
                        _anotherCorrect = pressedBubble == _answerBubble3;
                        break;
                    case 5:
                        _anotherCorrect = pressedBubble == _answerBubble1;
                        break;
                    case 3:
                        _anotherCorrect = pressedBubble == _answerBubble2;
                        break;
                    default:
                        _anotherCorrect = pressedBubble == _answerBubble1;
                        break;
                }

                // Each answer bubble has its own clip per DataSet. A sender that is none of the
                // three bubbles plays nothing, but the decision button is still enabled and
                // _anotherCorrect is false.
                switch (DataSet)
                {
                    case 7:
                        if (pressedBubble == _answerBubble1)
                        {
                            AudioManager.Play(_ismqAudios [113]);
                        }
                        if (pressedBubble == _answerBubble2)
                        {
                            AudioManager.Play(_ismqAudios [114]);
                        }
                        if (pressedBubble == _answerBubble3)
                        {
                            AudioManager.Play(_ismqAudios [115]);
                        }
                        break;
                    case 5:
                        if (pressedBubble == _answerBubble1)
                        {
                            AudioManager.Play(_ismqAudios [110]);
                        }
                        if (pressedBubble == _answerBubble2)
                        {
                            AudioManager.Play(_ismqAudios [111]);
                        }
                        if (pressedBubble == _answerBubble3)
                        {
                            AudioManager.Play(_ismqAudios [112]);
                        }
                        break;
                    case 3:
                        if (pressedBubble == _answerBubble1)
                        {
                            AudioManager.Play(_ismqAudios [107]);
                        }
                        if (pressedBubble == _answerBubble2)
                        {
                            AudioManager.Play(_ismqAudios [108]);
                        }
                        if (pressedBubble == _answerBubble3)
                        {
                            AudioManager.Play(_ismqAudios [109]);
                        }
                        break;
                    default:
                        if (pressedBubble == _answerBubble1)
                        {
                            AudioManager.Play(_ismqAudios [38]);
                        }
                        if (pressedBubble == _answerBubble2)
                        {
                            AudioManager.Play(_ismqAudios [39]);
                        }
                        if (pressedBubble == _answerBubble3)
                        {
                            AudioManager.Play(_ismqAudios [40]);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Handles an answer press on the TTC question. It keeps the pressed bubble as the
        /// submission for DecisionButtonTTC, enables the decision button and plays that bubble's
        /// clip from GetTTCAudio. The flashing is stopped on _correctAnswer, not on the pressed
        /// bubble.
        /// </summary>
        public void AnswerPressedTTC(object sender, PressEventArgs pressEventArgs)
        {
            var pressedBubble = (IGraphic) sender;
            AudioManager.InterruptAllAudio();
            _questionText.Unhighlight();
            _answerBubble1.Unhighlight();
            _answerBubble2.Unhighlight();
            _answerBubble3.Unhighlight();
            _correctAnswer.StopFlashing();
            pressedBubble.Highlight();
            Enable(_decisionButton);
            _answerSubmissionTTC = pressedBubble;
            if (pressedBubble == _answerBubble1)
            {
                AudioManager.Play(GetTTCAudio(TTC_AUDIO.ANSWER_A));
            }
            if (pressedBubble == _answerBubble2)
            {
                AudioManager.Play(GetTTCAudio(TTC_AUDIO.ANSWER_B));
            }
            if (pressedBubble == _answerBubble3)
            {
                AudioManager.Play(GetTTCAudio(TTC_AUDIO.ANSWER_C));
            }
        }

        /// <summary>
        /// Enlarges one mini page, only when none is already enlarged, so further presses do
        /// nothing until it is shrunk. The page index is read from the sender's Vars under "Index".
        /// </summary>
        public void EnlargeMiniPage(object sender, PressEventArgs pressEventArgs)
        {
            var index = (int) ((StringDictionary) ((ISprite) sender).Vars) ["Index"];
            if (_enlargedMiniPage == null)
            {
                var page = _miniPages [index];
                // Sets the size to 3.25 times the original width and height stored in the page
                // background's Vars, so repeated enlarge and shrink cycles do not compound.
                page.setPageSize(
                    (double) ((StringDictionary) ((ISprite) page.PageBackground).Vars) ["OrigWidth"] * 3.25,
                    (double) ((StringDictionary) ((ISprite) page.PageBackground).Vars) ["OrigHeight"] * 3.25, 16);
                page.PageBackground.ZIndex = Z_VIDEO;
                page.PageText.ZIndex = 1000;
                // Shifts the page left by 225 for each slot it sits to the right of
                // _currentPageOnLeft. For example, with the left page at 4 and index 6, the offset
                // is 2 and X drops by 450. An offset of 0 or any other value keeps X unchanged,
                // while Y is always reset to the mini page row.
                switch (index - _currentPageOnLeft)
                {
                    case 1:
                        page.PageBackground.Location = new Point(page.PageBackground.Location.X - 225, _miniPagesLoc.Y);
                        break;
                    case 2:
                        page.PageBackground.Location = new Point(page.PageBackground.Location.X - 450, _miniPagesLoc.Y);
                        break;
                }
                _enlargedMiniPage = page;
                Show(_closeButton);
            }
        }

        /// <summary>
        /// Undoes EnlargeMiniPage. It restores the original size and the lower z order, and shifts
        /// right by the same 225 or 450. The index comes from the enlarged page's own Vars, not the
        /// sender, so any sprite can trigger it.
        /// </summary>
        public void UnEnlargeMiniPage(object sender, PressEventArgs pressEventArgs)
        {
            if (_enlargedMiniPage != null)
            {
                var index = (int) ((StringDictionary) _enlargedMiniPage.PageBackground.Vars) ["Index"];
                _enlargedMiniPage.setPageSize(
                    (double) ((StringDictionary) _enlargedMiniPage.PageBackground.Vars) ["OrigWidth"],
                    (double) ((StringDictionary) _enlargedMiniPage.PageBackground.Vars) ["OrigHeight"], 4);
                _enlargedMiniPage.PageBackground.ZIndex = 20;
                _enlargedMiniPage.PageText.ZIndex = 21;
                // The position returns to where it was only if _currentPageOnLeft has not changed
                // since the page was enlarged, because the same offset is used in both directions.
                switch (index - _currentPageOnLeft)
                {
                    case 1:
                        _enlargedMiniPage.PageBackground.Location = new Point(_enlargedMiniPage.PageBackground.Location.X + 225,
                            _miniPagesLoc.Y);
                        break;
                    case 2:
                        _enlargedMiniPage.PageBackground.Location = new Point(_enlargedMiniPage.PageBackground.Location.X + 450,
                            _miniPagesLoc.Y);
                        break;
                }
                _enlargedMiniPage = null;
                Hide(_closeButton);
            }
        }

        /// <summary>
        /// Hides the test screen and returns to choosing a piece to answer in the DataSet's family.
        /// _selectedIndex and the miss count are left as they are.
        /// </summary>
        public void CloseTestScreen(object sender, PressEventArgs pressEventArgs)
        {            
            HideTestPieceScreen();
            switch (DataSet)
            {
                case 7:
                    StateManager.GoToState(ISMQ4_CHOOSE_PIECE_TO_ANSWER);
                    break;
                case 5:
                    StateManager.GoToState(ISMQ3_CHOOSE_PIECE_TO_ANSWER);
                    break;
                case 3:
                    StateManager.GoToState(ISMQ2_CHOOSE_PIECE_TO_ANSWER);
                    break;
                default:
                    StateManager.GoToState(ISMQ_CHOOSE_PIECE_TO_ANSWER);
                    break;
            }
        }

        /// <summary>
        /// Any press that ends outside the enlarged page's background shrinks it. A press ending
        /// inside leaves it enlarged, as does any press when no page is enlarged.
        /// </summary>
        public override void PressEnded(Point pressPoint, ISprite sprite)
        {
            if ((_enlargedMiniPage != null) && !_enlargedMiniPage.PageBackground.HitTest(pressPoint))
            {
                UnEnlargeMiniPage(sprite, new PressEventArgs());
            }
        }

        /// <summary>
        /// Returns the audio ids to load for the current DataSet and download segment. For an odd
        /// DataSet, segment 0 or 1 returns a fixed shared list. Other segments fall through to the
        /// DataSet's own list, which even DataSets always get regardless of segment. For example,
        /// DataSet 3 with segment 0 gives {1, 12, 13, 14, 15, 16, 17}, while with segment 2 it
        /// gives the ISMQ2 list.
        /// </summary>
        private IntCollection GetMiscAudios(int downloadSegment = 0)
        {
            if (DataSet % 2 != 0)
            {
                if (downloadSegment == 0)
                {
                    return new [] {1, 12, 13, 14, 15, 16, 17};
                }
                if (downloadSegment == 1)
                {
                    return new [] {18, 29, 75};
                }
            }
            switch (DataSet)
            {
                case 1: //ISMQ
                    return new [] {35, 36, 37, 38, 39, 40, 41, 46, 47, 48, 49, 63, 67};
                case 2: //TTC
                    return new [] {41, 46, 48, 51, 52, 53, 54, 55, 56, 60, 61, 63, 64, 65, 66, 67};
                case 3: //ISMQ2
                    return new [] {35, 36, 41, 46, 48, 63, 67, 68, 104, 107, 108, 109, 117};
                case 4: //TTC2
                    return new [] {41, 46, 48, 51, 52, 61, 63, 67, 133, 136, 139, 142, 145, 146, 147};
                case 5: //ISMQ3
                    return new [] {36, 41, 46, 48, 63, 65, 67, 105, 110, 111, 112, 122, 128};
                case 6: //TTC3
                    return new [] {41, 46, 48, 51, 52, 61, 63, 67, 134, 137, 140, 143, 148, 149, 150};
                case 7: //ISMQ4
                    return new [] {36, 41, 46, 48, 63, 65, 67, 106, 113, 114, 115, 127, 129};
                case 8: //TTC4
                    return new [] {41, 46, 48, 51, 52, 61, 63, 67, 135, 138, 141, 144, 151, 152, 153};
                default:
                    // An unknown DataSet yields an empty array rather than null, so callers can
                    // enumerate the result without checking.
                    return new int [0];
            }
        }
    }
}
