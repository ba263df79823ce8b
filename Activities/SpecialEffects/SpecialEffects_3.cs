/*
 * Runs the third passage of the activity as a chain of states: pick the signal word in the swapped
 * sentence, fade out and dispose that round's media, answer an effect question, then set up a
 * cause question. Each state method switches on StateManager.Interaction, one step per call, and
 * leaves its last step waiting for input. Event handlers judge the learner's answers, give a hint
 * after a wrong try and show the answer after repeated wrong tries. When the closing audio of a
 * question stops, its handler calls GoToState to move on. _selectablesPairs_3 links each passage
 * phrase to its corrected text and is shared by every handler. The box, draggable and passage text
 * built in the effect state carry into the cause state, which swaps their event handlers.
 */
using Imagine.Activities.Extensions;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Imagine.Activities.SpecialEffects
{
    public partial class SpecialEffects : Activity
    {
        #region SWAP STATE 3

        #region PASSAGE

        /// <summary>
        /// Step 0 loads the audio and makes every word of the swapped sentence a choice, so the
        /// learner may press any word and the handler decides which one is right. Step 1 lays the
        /// text out and plays the instruction. Step 2 opens input for 15000, in the same unit the
        /// effect question computes from the passage length.
        /// </summary>
        [State(SWAP_3_STATE_3)]
        public void Swap3State_3()
        {
            switch (StateManager.Interaction)
            {
                case 0://START, INSTRUCT
                    // The old instances are released and set to null before being loaded again
                    // below, so entering this state again does not keep the earlier copies alive.
                    _clickHereAudio_3.SafeDispose();
                    _clickHereAudio_3 = null;

                    _trySignalAgainAudio_3.SafeDispose();
                    _trySignalAgainAudio_3 = null;

                    _clickSignalTimeoutAudio_3.SafeDispose();
                    _clickSignalTimeoutAudio_3 = null;

                    _selectSignalAudio_3 = InitializeAudio("selectSignal", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _explainSignalAudio_3 = InitializeAudio("explainSignal", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _trySignalAgainAudio_3 = InitializeAudio("trySignalAgain", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _clickHereAudio_3 = InitializeAudio("clickHere", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _clickSignalTimeoutAudio_3 = InitializeAudio("clickSignalTimeout", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);

                    _selectSignalInSwapping_3 = _selectableTextFactory.Create(CAR_WINDOW_SWAPPED_TEXT_3);
                    _selectSignalInSwapping_3.AddAllWordsAsChoices();
                    _selectSignalInSwapping_3.Toggle = true;
                    _selectSignalInSwapping_3.HighlightChoiceWhenSelected = true;
                    _selectSignalInSwapping_3.ChangeParentTo(_textBackdropGraphic_3);
                    _selectSignalInSwapping_3.ChoicePressed += OnSelectSignalInSwapChoicePressed_3;
                    _selectSignalInSwapping_3.HighlightColor = TEXT_HIGHLIGHT_COLOR;
                    // Reset per entry: the first wrong word gives a "try again" prompt, and the
                    // second one reveals the answer.
                    _signalWordAttempts_3 = 0;
                    break;
                case 1:
                    _selectSignalInSwapping_3.Location = new QuaviTix.Point(10, 10);
                    _selectSignalInSwapping_3.TextObject.FontFamily = QuaviTix.FontFamily.YTGijayusei;
                    _selectSignalInSwapping_3.TextObject.Width = 720;
                    _selectSignalInSwapping_3.TextObject.FitTextToHeight(80);

                    // Hides the swappable texts while the word-selection copy of the sentence is
                    // on the backdrop.
                    foreach (IText text in _swappableTexts_3)
                        text.Visible = false;

                    WaitForAudio(_selectSignalAudio_3);
                    // Registers the timeout prompt with AudioManager as the last instruction for
                    // this step.
                    AudioManager.SetLastInstruction(_clickSignalTimeoutAudio_3);
                    break;
                case 2:
                    EnableUserInput(15000);
                    break;
                default:
                    // Interactions past the last case call RepeatInteraction. Leaving the state is
                    // up to the handlers through GoToState.
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Each pressed word is removed as a choice and counts as one attempt. "since" is the only
        /// correct answer. Trace: pressing "car" sets attempts to 1, and only "try again" plays.
        /// Pressing "window" next sets attempts to 2, so every choice is removed except the first
        /// "since", which is highlighted, and "click here" plays.
        /// </summary>
        private void OnSelectSignalInSwapChoicePressed_3(object sender, ChoicePressEventArgs e)
        {
            _selectSignalInSwapping_3.RemoveChoice(e.ChoicePressed, e.ChoiceOccurrence);
            _signalWordAttempts_3++;

            if (e.ChoicePressed == "since")
            {
                // Input is disabled and the handler is unhooked, so no further press can change
                // the result while the explanation plays.
                DisableUserInput(true);
                _selectSignalInSwapping_3.ChoicePressed -= OnSelectSignalInSwapChoicePressed_3;
                _selectSignalInSwapping_3.HighlightChoice("since", 1);
                AudioManager.Play(new AudioSequence(_correctSfx, _explainSignalAudio_3), false);
                // The handler is attached after Play, and it detaches itself, so the state change
                // runs once per explanation.
                _explainSignalAudio_3.Stopped += OnExplainSignalAudioStopped_3;
                return;
            }

            if (_signalWordAttempts_3 <= 1)
            {
                AudioManager.Play(new AudioSequence(_incorrectSfx, _trySignalAgainAudio_3), false);
                return;
            }

            // From the second wrong word on, the other choices are cleared so the learner can only
            // press the answer.
            _selectSignalInSwapping_3.ClearSelections();
            _selectSignalInSwapping_3.RemoveAllChoices();
            _selectSignalInSwapping_3.AddChoice("since", 1);
            _selectSignalInSwapping_3.HighlightChoice("since", 1);

            AudioManager.Play(new AudioSequence(_incorrectSfx, _clickHereAudio_3), false);
        }

        /// <summary>
        /// Unhooks first, so a later Stopped event from the same audio cannot call GoToState a
        /// second time.
        /// </summary>
        private void OnExplainSignalAudioStopped_3(object sender, AudioEventArgs e)
        {
            _explainSignalAudio_3.Stopped -= OnExplainSignalAudioStopped_3;
            GoToState(SWAP_CLEAN_STATE_3);
        }

        /// <summary>
        /// Step 1 fades the elements out. Disposal waits for step 2, which comes after the fade
        /// step, and step 3 moves on to the effect question.
        /// </summary>
        [State(SWAP_CLEAN_STATE_3)]
        public void SwapCleanState_3()
        {
            switch (StateManager.Interaction)
            {
                case 0://START
                    break;
                case 1:
                    FadeOutElements(0);
                    break;
                case 2:
                    DisposeMany(_effectFirstAudio_3, _clickSentenceForSwapAudio_3,
                        _carBackpackSwappedPassageAudio_3,
                        _selectSignalAudio_3, _explainSignalAudio_3, _trySignalAgainAudio_3, 
                        _clickSignalTimeoutAudio_3, _clickHereAudio_3);

                    // The swappable texts are cast to IDisposable so they fit into DisposeMany's
                    // array argument.
                    DisposeMany(_swappableTexts_3.Select(x => (IDisposable)x).ToArray());

                    DisposeMany(_textBackdropGraphic_3, _causeBox_3, _effectBox_3);

                    DisposeMany(_selectSignalInSwapping_3);
                    break;
                case 3:
                    GoToState(QUESTION_EFFECT_STATE_3);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion

        #region QUESTION EFFECT 3

        /// <summary>
        /// Step 0 rebuilds the media, boxes, draggable and passage choices. Step 1 lays them out
        /// and fades them in. Steps 2 and 3 play the instructions and highlight the effect box.
        /// Step 4 plays the passage and opens input for its length plus SHORT_TIMEOUT.
        /// </summary>
        [State(QUESTION_EFFECT_STATE_3)]
        public void QuestionEffectState_3()
        {
            switch (StateManager.Interaction)
            {
                case 0://INSTRUCT
                    // Each field is released and nulled before being recreated, so entering the
                    // state again starts from fresh objects. The backdrop is rebuilt here because
                    // the clean state has already disposed it.
                    _dragEffectTimeoutAudio_3.SafeDispose();
                    _dragEffectTimeoutAudio_3 = null;

                    _tryEffectAgainAudio_3.SafeDispose();
                    _tryEffectAgainAudio_3 = null;

                    _causeBox_3.SafeDispose();
                    _causeBox_3 = null;

                    _effectBox_3.SafeDispose();
                    _effectBox_3 = null;

                    _draggable_3.SafeDispose();
                    _draggable_3 = null;

                    _textBackdropGraphic_3.SafeDispose();
                    _textBackdropGraphic_3 = null;

                    _effectAttempts_3 = 0;

                    _textBackdropGraphic_3 = InitializeGraphic("textBackdrop", null, false, true);

                    _readPassageAudio_3 = InitializeAudio("readPassage", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _clickAndDragEffectAudio_3 = InitializeAudio("clickAndDragEffect", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _passageAudio_3 = InitializeAudio("passage1", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _tryEffectAgainAudio_3 = InitializeAudio("tryEffectAgain", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _dragEffectTimeoutAudio_3 = InitializeAudio("dragEffectTimeout", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _selectAndDragEffectTimeoutAudio_3 = InitializeAudio("selectAndDragEffectTimeout", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _effectSecondIncorrectAudio_3 = InitializeAudio("effectSecondIncorrect", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);

                    // The dots' download goes to StateManager.WaitFor. They are only initialized
                    // in the next interaction.
                    _progressDots_3 = _progressDotsFactory.Create(3, 10);

                    StateManager.WaitFor(_progressDots_3.Download());

                    _causeBox_3 = new Box(MediaSet, Factory, StateManager, "causeBox", "causeBox_hi");
                    _effectBox_3 = new Box(MediaSet, Factory, StateManager, "effectBox", "effectBox_hi");
                    // The draggable starts wired to the effect handlers. The cause state later
                    // detaches these handlers and attaches its own.
                    _draggable_3 = new DraggableBox(MediaSet, Factory, StateManager, "draggableBox", "");
                    _draggable_3.Closed += OnDraggableClosedFromEffect2_3;
                    _draggable_3.PressEnded += OnDraggableReleasedFromEffect2_3;

                    _passageText_3 = _selectableTextFactory.Create(PASSAGE_3);
                    _passageText_3.ChangeParentTo(_textBackdropGraphic_3);

                    // Each phrase is added once, as occurrence 1. Every removal and highlight
                    // below uses that same occurrence.
                    foreach (string text in SELECTABLES_3)
                        _passageText_3.AddChoice(text, 1);

                    _passageText_3.Enable();
                    _passageText_3.ChoicePressed += OnChoicePressedFromEffect2_3;
                    _passageText_3.HighlightChoiceWhenSelected = true;
                    _passageText_3.HighlightColor = TEXT_HIGHLIGHT_COLOR;

                    // Pairs each phrase as it appears in the passage (the key) with the corrected
                    // text shown on the draggable (the value). Both arrays have to be the same
                    // length and in the same order. The lookups use Single, so duplicate keys or
                    // values throw an exception. The list is cleared first, so entering this
                    // state again does not add duplicates.
                    _selectablesPairs_3.Clear();
                    for (int i = 0; i < SELECTABLES_3.Count(); i++)
                        _selectablesPairs_3.Add(new KeyValuePair<string, string>(SELECTABLES_3[i], SELECTABLES_CORRECTED_3[i]));
                    break;
                case 1:
                    _textBackdropGraphic_3.Location = new QuaviTix.Point(30, 180);
                    // The cause box is centred at x 200 and the effect box at x 600, both 30 below
                    // the backdrop's bottom edge. Example: backdrop at y 180 with height 300 and a
                    // cause box 160 wide puts the cause box at (120, 510).
                    _causeBox_3.Location = new QuaviTix.Point(200 - _causeBox_3.Width / 2,
                        _textBackdropGraphic_3.Y + _textBackdropGraphic_3.Height + 30);
                    _effectBox_3.Location = new QuaviTix.Point(600 - _effectBox_3.Width / 2, _causeBox_3.Location.Y);

                    _passageText_3.Location = new QuaviTix.Point(10, 10);
                    _passageText_3.TextObject.FontFamily = QuaviTix.FontFamily.YTGijayusei;
                    _passageText_3.TextObject.Width = 720;
                    _passageText_3.TextObject.FitTextToHeight(80);

                    _progressDots_3.Initialize();

                    NavBar.LegacyShow(false, false);
                    FadeInElements(0);
                    break;
                case 2:
                    WaitForAudio(_readPassageAudio_3);
                    break;
                case 3:
                    WaitForAudio(_clickAndDragEffectAudio_3);
                    AudioManager.SetLastInstruction(_selectAndDragEffectTimeoutAudio_3);
                    _effectBox_3.Highlight();
                    break;
                case 4:
                    AudioManager.Play(_passageAudio_3, false);
                    // The timeout is the passage length in milliseconds, truncated by the cast,
                    // plus SHORT_TIMEOUT. A 12.5-second passage gives 12500 + SHORT_TIMEOUT, so
                    // input does not time out while the passage is still playing.
                    EnableUserInput((int)(_passageAudio_3.TotalTime * 1000) + SHORT_TIMEOUT);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// The draggable is centred on the backdrop and shows the corrected text paired with the
        /// pressed phrase. The passage is then disabled, so only one phrase can be dragged at a
        /// time.
        /// </summary>
        private void OnChoicePressedFromEffect2_3(object sender, ChoicePressEventArgs e)
        {
            // Subtracts half the draggable's size from the midpoint. Example: midpoint (400, 330)
            // and a 200 by 60 draggable give (300, 300).
            _draggable_3.Location = _textBackdropGraphic_3.GetMidPoint() - new QuaviTix.Point(_draggable_3.Width / 2, _draggable_3.Height / 2);

            // Single throws if the pressed phrase has no pair or more than one pair.
            _draggable_3.SetText(_selectablesPairs_3.Single(x => x.Key == e.ChoicePressed).Value);

            _passageText_3.Disable();

            AudioManager.PlaySfx(_clickSfx);
            // Switches the timeout prompt to the drag hint while a phrase is being held.
            AudioManager.SetLastInstruction(_dragEffectTimeoutAudio_3);

            EnableUserInput(SHORT_TIMEOUT);
        }

        /// <summary>
        /// A drop counts only if the effect box's sprite is under the release point. Any other
        /// drop, the cause box included, snaps the draggable back to the centre without counting an
        /// attempt.
        /// </summary>
        private void OnDraggableReleasedFromEffect2_3(object sender, PressEventArgs e)
        {
            if (e.SpritesUnderPoint.AllSprites.Contains(_effectBox_3.ContainerSprite))
            {
                _effectAttempts_3++;

                _passageText_3.Enable();
                _passageText_3.ClearSelections();
                // The dragged phrase is found by a reverse lookup on the draggable's text and
                // removed, so a wrong phrase cannot be tried twice.
                _passageText_3.RemoveChoice(_selectablesPairs_3.Single(x => x.Value == _draggable_3.GetText()).Key, 1);

                // Moves the draggable far off-screen instead of hiding it.
                _draggable_3.Location = new QuaviTix.Point(-10000, -10000);

                if (SELECTABLES_EFFECT_3 == _draggable_3.GetText())
                {
                    // The score is recorded only on the first attempt, so a later correct drop
                    // does not add a second entry under EFFECT_SKILL_NAME. The response value is
                    // IndexOf of the dragged text in SELECTABLES_CORRECTED_3 plus one, so the
                    // first entry gives 1.
                    if (_effectAttempts_3 == 1)
                    {
                        ActivityPercentageData data = new ActivityPercentageData
                        {
                            NumCorrect = 1
                        };

                        data.Responses.Add(new ActivityQuestionInfo(1, 1, (short)
                            (SELECTABLES_CORRECTED_3.IndexOf(x => x == _draggable_3.GetText()) + 1)));

                        _scores_3.Add(EFFECT_SKILL_NAME, data);
                    }

                    _effectBox_3.SetText(_draggable_3.GetText());
                    _effectBox_3.Unhighlight();
                    _effectBox_3.Disable();

                    SetProgressDots(_progressDots_3, 0, _effectAttempts_3, true);

                    DisableUserInput(true);

                    // The sequence is kept in a field so the Stopped handler can detach from this
                    // same instance.
                    _endEffectSequence_3 = new AudioSequence(_correctSfx, GetRandomPositive());

                    AudioManager.Play(_endEffectSequence_3, false);
                    _endEffectSequence_3.Stopped += OnInstructEffectAudioStopped2_3;
                }
                else
                {
                    // A wrong first drop is recorded with NumCorrect 0 and the index of the phrase
                    // that was dragged.
                    if (_effectAttempts_3 == 1)
                    {
                        ActivityPercentageData data = new ActivityPercentageData
                        {
                            NumCorrect = 0
                        };

                        data.Responses.Add(new ActivityQuestionInfo(1, 1, (short)
                            (SELECTABLES_CORRECTED_3.IndexOf(x => x == _draggable_3.GetText()) + 1)));

                        _scores_3.Add(EFFECT_SKILL_NAME, data);
                    }

                    SetProgressDots(_progressDots_3, 0, _effectAttempts_3 + 1, false);

                    // The first wrong drop only prompts a retry. From the second on, the only
                    // choice left is the effect phrase, and it is highlighted. Example: a wrong
                    // first and a wrong second drop leave just that phrase to press.
                    if (_effectAttempts_3 == 1)
                        AudioManager.Play(new AudioSequence(_incorrectSfx, _tryEffectAgainAudio_3), false);
                    else
                    {
                        AudioManager.Play(new AudioSequence(_incorrectSfx, _effectSecondIncorrectAudio_3), false);
                        _passageText_3.RemoveAllChoices();
                        _passageText_3.AddChoice(_selectablesPairs_3.Single(x => x.Value == SELECTABLES_EFFECT_3).Key, 1);
                        _passageText_3.HighlightChoice(_selectablesPairs_3.Single(x => x.Value == SELECTABLES_EFFECT_3).Key, 1);
                    }
                    // Switches back from the drag hint that the choice handler set to the
                    // select-and-drag prompt.
                    AudioManager.SetLastInstruction(_selectAndDragEffectTimeoutAudio_3);
                }
            }
            else
                _draggable_3.Location = _textBackdropGraphic_3.GetMidPoint() - new QuaviTix.Point(_draggable_3.Width / 2,
                    _draggable_3.Height / 2);
        }

        /// <summary>
        /// Closing the draggable gives up the current phrase without counting an attempt. The
        /// passage is re-enabled, and once hints have started (two or more attempts) the effect
        /// phrase is highlighted again.
        /// </summary>
        private void OnDraggableClosedFromEffect2_3(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);
            AudioManager.SetLastInstruction(_selectAndDragEffectTimeoutAudio_3);

            _passageText_3.Enable();
            _passageText_3.ClearSelections();

            if (_effectAttempts_3 >= 2)
                _passageText_3.HighlightChoice(_selectablesPairs_3.Single(x => x.Value == SELECTABLES_EFFECT_3).Key, 1);

            _draggable_3.Location = new QuaviTix.Point(-10000, -10000);
        }

        private void OnInstructEffectAudioStopped2_3(object sender, AudioSequenceEventArgs e)
        {
            // Detaches before GoToState, so this handler runs once for the sequence.
            _endEffectSequence_3.Stopped -= OnInstructEffectAudioStopped2_3;

            GoToState(QUESTION_CAUSE_STATE_3);
        }

        /// <summary>
        /// Reuses the draggable and passage from the effect question. Step 0 resets the cause
        /// attempts and swaps every handler. The passage is refilled with each phrase whose
        /// corrected text is not SELECTABLES_EFFECT_3. Example: corrected texts A, B, C with B as
        /// the effect offer the phrases paired with A and C.
        /// </summary>
        [State(QUESTION_CAUSE_STATE_3)]
        public void QuestionState_3()
        {
            switch (StateManager.Interaction)
            {
                case 0://INSTRUCT
                    _clickHereAudio_3.SafeDispose();
                    _clickHereAudio_3 = null;

                    _dragCauseTimeoutAudio_3.SafeDispose();
                    _dragCauseTimeoutAudio_3 = null;

                    _tryCauseAgainAudio_3.SafeDispose();
                    _tryCauseAgainAudio_3 = null;

                    _causeAttempts_3 = 0;

                    _clickAndDragCauseAudio_3 = InitializeAudio("clickAndDragCause", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _selectAndDragCauseTimeoutAudio_3 = InitializeAudio("selectAndDragCauseTimeout", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _dragCauseTimeoutAudio_3 = InitializeAudio("dragCauseTimeout", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _tryCauseAgainAudio_3 = InitializeAudio("tryCauseAgain", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);
                    _clickHereAudio_3 = InitializeAudio("clickHere", AudioType.INSTRUCTION, AudioRequirement.OPTIONAL);

                    // The effect handlers are detached before the cause ones are attached, so a
                    // drop is not judged against the effect box as well.
                    _draggable_3.Closed -= OnDraggableClosedFromEffect2_3;
                    _draggable_3.PressEnded -= OnDraggableReleasedFromEffect2_3;
                    _draggable_3.Closed += OnDraggableClosedFromCause2_3;
                    _draggable_3.PressEnded += OnDraggableReleasedFromCause2_3;

                    _passageText_3.ChoicePressed -= OnChoicePressedFromEffect2_3;
                    _passageText_3.ChoicePressed += OnChoicePressedFromCause2_3;

                    _passageText_3.RemoveAllChoices();

                    foreach (string text in SELECTABLES_CORRECTED_3.Where(x => x != SELECTABLES_EFFECT_3).Select(
                        (text) => _selectablesPairs_3.Single(x => x.Value == text).Key))
                        _passageText_3.AddChoice(text, 1);
                    break;
                case 1:
                    WaitForAudio(_clickAndDragCauseAudio_3);
                    AudioManager.SetLastInstruction(_selectAndDragCauseTimeoutAudio_3);
                    _causeBox_3.Highlight();
                    break;
                case 2:
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Works like the effect choice handler but sets the cause drag prompt. Unlike that
        /// handler, it does not call EnableUserInput.
        /// </summary>
        private void OnChoicePressedFromCause2_3(object sender, ChoicePressEventArgs e)
        {
            _draggable_3.Location = _textBackdropGraphic_3.GetMidPoint() - new QuaviTix.Point(_draggable_3.Width / 2,
                _draggable_3.Height / 2);

            _draggable_3.SetText(_selectablesPairs_3.Single(x => x.Key == e.ChoicePressed).Value);

            _passageText_3.Disable();

            AudioManager.PlaySfx(_clickSfx);
            AudioManager.SetLastInstruction(_dragCauseTimeoutAudio_3);
        }

        #endregion
    }
    #endregion
}
