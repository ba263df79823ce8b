/*
 * Runs the lesson-4 cause and signal questions and the last steps of its effect question. Each
 * question state moves through INITIALIZE, ENTRY and MAIN: it swaps the press and drag handlers on
 * the shared passage text and draggable, fills the passage with choices, plays the instruction and
 * then enables input. A pressed passage choice is mapped to its label through _selectablesPairs_4,
 * then dragged into a cause box or, for signals, checked directly. Only the first attempt at each
 * item is scored, and the progress dots are updated. When the feedback audio stops, the remaining
 * choices are offered again or the flow moves from effects to causes, from causes to signal, and
 * from signal to the next effect question or the outro.
 */
namespace Imagine.Activities.SpecialEffects
{
    using System;
    using System.Linq;
    using Imagine.Activities.Extensions;
    using QuaviTix;
    using QuaviTix.Extensions;
    using Imagine.Interface.Components;
    using Imagine.Interface.Enum;
    using Imagine.Interface.Event;
    using Imagine.Interface.Framework;
    using Imagine.Interface.Manager;
    using Imagine.Interface.Media;
    using Imagine.Interface.Sprites;
    using Imagine.Interface.Attributes;

    public partial class SpecialEffects : Activity
    {
        /// <summary>
        /// The lesson-4 question states.
        /// </summary>
        private static class STATE
        {
            /// <summary>
            /// Aliases of the shared state ids, so that the State attributes below and the
            /// GoToState calls name the same states.
            /// </summary>
            public const int QUESTION_CAUSE = QUESTION_CAUSE_STATE_4;
            public const int QUESTION_SIGNAL = QUESTION_SIGNAL_STATE_4;
        }

        /// <summary>
        /// Interactions of the lesson-4 question states, in the order they run.
        /// </summary>
        private static class INTERACTION
        {
            /// <summary>
            /// Values of StateManager.Interaction; any other value falls to the default case, which
            /// repeats the current interaction.
            /// </summary>
            public const int INITIALIZE = 0;
            public const int ENTRY = 1;
            public const int MAIN = 2;
        }

        private void OnDraggableClosedFromEffect_4(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx, 0.5f);

            _passageText_4.Enable();
            _passageText_4.ClearSelections();

            // From the second wrong drop on, closing the draggable shows the effects still missing
            // again, because ClearSelections above may have cleared their highlight.
            if (_effectAttempts_4 >= 2)
            {
                var effects = SELECTABLES_EFFECTS_4[_dataSetIndex][_questionNumber_4];
                // Keeps the correct effects whose text sits in no effect box yet.
                var correctEffects = effects.Where(x => _effectBoxes_4.All(y => x != y.GetText()));
                var highlightEffects = _selectablesPairs_4.Where(x => correctEffects.Contains(x.Value)).Select(x => x.Key);
                // Except also drops any key listed in NO_HI_LIST_4, so those choices are
                // re-enabled but never highlighted.
                highlightEffects = highlightEffects.Except(NO_HI_LIST_4);
                foreach (var highlightedText in highlightEffects)
                {
                    _passageText_4.HighlightChoice(highlightedText, 1);
                }
            }

            // Moving the draggable far off screen hides it without disposing it.
            _draggable_4.Location = new Point(-10000, -10000);
        }

        private void OnInstructEffectAudioStopped_4(object sender, AudioSequenceEventArgs e)
        {
            _endEffectSequence_4.Stopped -= OnInstructEffectAudioStopped_4;

            // All effects are placed once this count reaches the question's total.
            if (_effectsFound_4 == EFFECTS_4[_dataSetIndex][_questionNumber_4])
            {
                GoToState(QUESTION_CAUSE_STATE_4);
                return;
            }

            _passageText_4.RemoveAllChoices();
            var choices = SELECTABLES_4[_dataSetIndex][_questionNumber_4].ToList();
            // Collects the passage keys whose paired text already fills an effect or cause box.
            // Single throws if a filled box's text has no pair or has more than one. For example,
            // with choices {A, B, C} and a box holding B's text, only A and C are added back.
            var removeChoices = _effectBoxes_4.Union(_causeBoxes_4).Where(x => !string.IsNullOrEmpty(x.GetText())).Select(x => _selectablesPairs_4.Single(y => x.GetText() == y.Value).Key).ToList();
            var available = choices.Except(removeChoices).ToList();
            // Rebuilding the choices also undoes the narrowed, highlighted list left by a second
            // wrong drop.
            available.ForEach(x => _passageText_4.AddChoice(x, instance: 1));

            EnableUserInput(15000);
        }

        [State(STATE.QUESTION_CAUSE)]
        public void QuestionState_4()
        {
            switch (StateManager.Interaction)
            {
                case INTERACTION.INITIALIZE:
                    _causesFound_4 = 0;
                    _causeAttempts_4 = 0;
                    // The shared clips are loaded only once and kept across questions.
                    _tryCauseAgainAudio_4 = _tryCauseAgainAudio_4 ?? InitializeAudio("tryCauseAgain");
                    _dragCauseTimeoutAudio_4 = _dragCauseTimeoutAudio_4 ?? InitializeAudio("dragCauseTimeout");
                    // The per-cause instructions differ for each question, so the old clips go
                    // through SafeDispose before the list is rebuilt.
                    _instructCauseAudios_4.ForEach(x => x.SafeDispose());
                    _instructCauseAudios_4.Clear();
                    // Loads one clip per cause, numbered from 1. Question index 0 with two causes
                    // loads questionCauseInstruct_1_1 and questionCauseInstruct_1_2.
                    for (var i = 0; i < CAUSES_4[_dataSetIndex][_questionNumber_4]; i++)
                    {
                        _instructCauseAudios_4.Add(InitializeAudio("questionCauseInstruct_" + (_questionNumber_4 + 1) + "_" + (i + 1)));
                    }
                    // Each -= before its += leaves exactly one handler of each kind subscribed.
                    // Removing a handler that is not subscribed has no effect.
                    _draggable_4.Closed -= OnDraggableClosedFromEffect_4;
                    _draggable_4.PressEnded -= OnDraggableReleasedFromEffect_4;
                    _draggable_4.Closed += OnDraggableClosedFromCause_4;
                    _draggable_4.PressEnded += OnDraggableReleasedFromCause_4;
                    _passageText_4.ChoicePressed -= OnChoicePressedFromEffect_4;
                    _passageText_4.ChoicePressed += OnChoicePressedFromCause_4;
                    _passageText_4.RemoveAllChoices();
                    foreach (var choice in SELECTABLES_4[_dataSetIndex][_questionNumber_4])
                    {
                        _passageText_4.AddChoice(choice, 1);
                    }
                    break;

                case INTERACTION.ENTRY:
                    // Needs at least one cause, or index 0 is out of range. Later instructions are
                    // queued after each correct drop.
                    WaitForAudio(_instructCauseAudios_4[0]);
                    AudioManager.SetLastInstruction(_dragCauseTimeoutAudio_4);
                    _causeBoxes_4.ForEach(x => x.Highlight());
                    break;

                case INTERACTION.MAIN:
                    EnableUserInput(MEDIUM_TIMEOUT);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void OnChoicePressedFromCause_4(object sender, ChoicePressEventArgs e)
        {
            // Centres the draggable on the passage backdrop. With a midpoint of (400,300) and a
            // 200×60 draggable, it lands at (300,270).
            _draggable_4.Location = _passageBackdrop_4.GetMidPoint() - new Point(_draggable_4.Width / 2, _draggable_4.Height / 2);
            // The draggable shows the label paired with the pressed passage key, not the key
            // itself.
            _draggable_4.SetText(_selectablesPairs_4.Single(x => x.Key == e.ChoicePressed).Value);
            // The passage stays disabled until the draggable is dropped on a box or closed, so
            // only one choice is in hand at a time.
            _passageText_4.Disable();
            AudioManager.PlaySfx(_clickSfx, 0.5f);
        }

        private void OnDraggableReleasedFromCause_4(object sender, PressEventArgs e)
        {
            // SingleOrDefault throws if the point lies over more than one cause box.
            var collidingBox =  e.SpritesUnderPoint.AllSprites.Intersect(_causeBoxes_4.Select(x => x.ContainerSprite)).SingleOrDefault();
            if (collidingBox == null)
            {
                // A drop outside every box puts the draggable back in the centre and counts no
                // attempt.
                _draggable_4.Location = _passageBackdrop_4.GetMidPoint() - new Point(_draggable_4.Width / 2, _draggable_4.Height / 2);
                return;
            }

            var selectedBox = _causeBoxes_4.Single(x => x.ContainerSprite == collidingBox);
            if (selectedBox == null)
            {
                _draggable_4.Location = _passageBackdrop_4.GetMidPoint() - new Point(_draggable_4.Width / 2, _draggable_4.Height / 2);
                return;
            }

            // Attempts are counted per cause box to fill; the correct path resets the count so the
            // next cause starts again at 1.
            _causeAttempts_4++;

            _passageText_4.Enable();
            _passageText_4.ClearSelections();
            _draggable_4.Location = new Point(-10000, -10000);
            // A match is judged by text alone, so any unfilled box accepts any correct cause.
            if (SELECTABLES_CAUSES_4[_dataSetIndex][_questionNumber_4].Contains(_draggable_4.GetText()))
            {
                // Only a first attempt is scored. A miss followed by a hit records a single
                // incorrect response.
                if (_causeAttempts_4 == 1)
                {
                    if (!_scores_4.ContainsKey(CAUSE_SKILL_NAME))
                    {
                        _scores_4.Add(CAUSE_SKILL_NAME, new ActivityPercentageData { NumPossible = 0 });
                    }
                    _scores_4[CAUSE_SKILL_NAME].NumPossible += 1;
                    _scores_4[CAUSE_SKILL_NAME].NumCorrect += 1;
                    // response is the 1-based response number and choice the 1-based position of the dragged
                    // text in SELECTABLES_CORRECTED_4; a text not found there gives IndexOf -1 and
                    // so choice of 0.
                    var response = (short)(_scores_4[CAUSE_SKILL_NAME].Responses.Count + 1);
                    var choice = (short)(SELECTABLES_CORRECTED_4[_dataSetIndex][_questionNumber_4].IndexOf(x => x == _draggable_4.GetText()) + 1);
                    _scores_4[CAUSE_SKILL_NAME].Responses.Add(new ActivityQuestionInfo(1, response, choice));
                }

                // Finds the passage key of the placed text so that the choice cannot be picked
                // again.
                var removeChoice = _selectablesPairs_4.Single(x => x.Value == _draggable_4.GetText()).Key;

                _passageText_4.RemoveChoice(removeChoice);
                _causesFound_4++;

                selectedBox.SetText(_draggable_4.GetText());
                selectedBox.Unhighlight();
                selectedBox.Disable();
                // Marks the dot of the item just found. effects + causes − 1 after the increment
                // equals the index the wrong path used before it.
                SetProgressDots(_progressDots_4, _effectsFound_4 + _causesFound_4 - 1, _causeAttempts_4, true);
                _causeAttempts_4 = 0;
                DisableUserInput();
                _endCauseSequence_4 = new AudioSequence(_correctSfx, GetRandomPositive());

                // After the increment, _causesFound_4 indexes the next instruction. After the
                // first of two causes it queues clip 1; after the last cause nothing is added.
                if (_causesFound_4 < _instructCauseAudios_4.Count)
                {
                    _endCauseSequence_4.Audios.Add(_instructCauseAudios_4[_causesFound_4]);
                }
                AudioManager.Play(_endCauseSequence_4);
                // The handler unsubscribes itself and either refreshes the choices or moves on to
                // the signal state.
                _endCauseSequence_4.Stopped += OnInstructCauseAudioStopped_4;
            }
            else
            {
                if (_causeAttempts_4 == 1)
                {
                    if (!_scores_4.ContainsKey(CAUSE_SKILL_NAME))
                    {
                        _scores_4.Add(CAUSE_SKILL_NAME, new ActivityPercentageData { NumPossible = 0 });
                    }
                    _scores_4[CAUSE_SKILL_NAME].NumPossible += 1;
                    var response = (short)(_scores_4[CAUSE_SKILL_NAME].Responses.Count + 1);
                    var choice = (short)(SELECTABLES_CORRECTED_4[_dataSetIndex][_questionNumber_4].IndexOf(x => x == _draggable_4.GetText()) + 1);
                    _scores_4[CAUSE_SKILL_NAME].Responses.Add(new ActivityQuestionInfo(1, response, choice));
                }

                // A miss marks the dot of the item being sought, with the attempt number plus one.
                SetProgressDots(_progressDots_4, _effectsFound_4 + _causesFound_4, _causeAttempts_4 + 1);

                // The first miss only asks for a retry. Each later miss plays the timeout prompt
                // and narrows the passage to the causes still missing.
                if (_causeAttempts_4 == 1)
                {
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _tryCauseAgainAudio_4));
                }
                else
                {
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _dragCauseTimeoutAudio_4));

                    var correctCauses = SELECTABLES_CAUSES_4[_dataSetIndex][_questionNumber_4].Where(x => _causeBoxes_4.All(y => x != y.GetText()));
                    var removeChoices = _selectablesPairs_4.Where(x => correctCauses.Contains(x.Value)).Select(x => x.Key);
                    _passageText_4.RemoveAllChoices();

                    foreach (var removeChoice in removeChoices)
                    {
                        _passageText_4.AddChoice(removeChoice, 1);

                        // Keys in NO_HI_LIST_4 are offered again but left unhighlighted.
                        if (!NO_HI_LIST_4.Contains(removeChoice))
                        {
                            _passageText_4.HighlightChoice(removeChoice, 1);
                        }
                    }
                }
            }
        }

        private void OnDraggableClosedFromCause_4(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx, 0.5f);
            _passageText_4.Enable();
            _passageText_4.ClearSelections();

            // Restores the highlights set after a second miss, which ClearSelections just removed.
            if (_causeAttempts_4 >= 2)
            {
                var causes = SELECTABLES_CAUSES_4[_dataSetIndex][_questionNumber_4];
                var correctCauses = causes.Where(x => _causeBoxes_4.All(y => x != y.GetText()));
                var highlightCauses = _selectablesPairs_4.Where(x => correctCauses.Contains(x.Value)).Select(x => x.Key);
                highlightCauses = highlightCauses.Except(NO_HI_LIST_4);
                foreach (var highlightedText in highlightCauses)
                {
                    _passageText_4.HighlightChoice(highlightedText, 1);
                }
            }

            _draggable_4.Location = new Point(-10000, -10000);
        }

        private void OnInstructCauseAudioStopped_4(object sender, AudioSequenceEventArgs e)
        {
            _endCauseSequence_4.Stopped -= OnInstructCauseAudioStopped_4;

            // Once every cause is placed, the signal question follows; otherwise the choices are
            // rebuilt and input reopens.
            if (_causesFound_4 == CAUSES_4[_dataSetIndex][_questionNumber_4])
            {
                GoToState(QUESTION_SIGNAL_STATE_4);
                return;
            }

            _passageText_4.RemoveAllChoices();
            var choices = SELECTABLES_4[_dataSetIndex][_questionNumber_4].ToList();
            // Same rebuild as after an effect: every selectable except those whose text fills an
            // effect or cause box.
            var removeChoices = _effectBoxes_4.Union(_causeBoxes_4).Where(x => !string.IsNullOrEmpty(x.GetText())).Select(x => _selectablesPairs_4.Single(y => x.GetText() == y.Value).Key).ToList();
            var available = choices.Except(removeChoices).ToList();
            available.ForEach(x => _passageText_4.AddChoice(x, instance: 1));

            EnableUserInput(15000);
        }

        [State(STATE.QUESTION_SIGNAL)]
        public void QuestionSignalState_4()
        {
            switch (StateManager.Interaction)
            {
                case INTERACTION.INITIALIZE:
                    _signalAttempts_4 = 0;
                    // The signal prompts are loaded per question, so the previous clips are
                    // disposed first. Only the timeout clip is shared.
                    _instructSignalAudio_4.SafeDispose();
                    _instructSignalAudio_4 = InitializeAudio("questionSignalInstruct_" + (_questionNumber_4 + 1));
                    _trySignalAgainAudio_4.SafeDispose();
                    _trySignalAgainAudio_4 = InitializeAudio("questionSignalFirst_" + (_questionNumber_4 + 1));
                    _doubleIncorrectSignalAudio_4.SafeDispose();
                    _doubleIncorrectSignalAudio_4 = InitializeAudio("questionSignalSecond_" + (_questionNumber_4 + 1));
                    _signalTimeoutAudio_4 = _signalTimeoutAudio_4 ?? InitializeAudio("selectSignalTimeout");
                
                    // The draggable is not used for signals, so its cause handlers are removed and
                    // none are added.
                    _draggable_4.Closed -= OnDraggableClosedFromCause_4;
                    _draggable_4.PressEnded -= OnDraggableReleasedFromCause_4;
                    _passageText_4.ChoicePressed -= OnChoicePressedFromCause_4;
                    _passageText_4.ChoicePressed += OnChoicePressedFromSignal_4;

                    _passageText_4.RemoveAllChoices();
                    
                    var choices = SELECTABLES_SIGNALS_4[_dataSetIndex][_questionNumber_4];
                    for (var i = 0; i < choices.Length; i++)
                    {
                        var choice = choices[i];
                        // A repeated word gets the next occurrence number. ["so", "because", "so"]
                        // adds so#1, because#1 and so#2, so each copy can be pressed and removed
                        // separately.
                        _passageText_4.AddChoice(choice, _passageText_4.GetChoices().Count(x => x == choice) + 1);
                    }
                    _passageText_4.Toggle = true;
                    break;

                case INTERACTION.ENTRY:
                    WaitForAudio(_instructSignalAudio_4);
                    AudioManager.SetLastInstruction(_signalTimeoutAudio_4);
                    break;

                case INTERACTION.MAIN:
                    EnableUserInput(15000);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void OnChoicePressedFromSignal_4(object sender, ChoicePressEventArgs e)
        {
            _signalAttempts_4++;
            // Removes exactly the pressed copy, so a wrong word cannot be pressed twice.
            _passageText_4.RemoveChoice(e.ChoicePressed, e.ChoiceOccurrence);

            // Judged by the word, not the occurrence, so any copy of a correct word counts.
            if (SELECTABLES_SIGNALS_CORRECT_4[_dataSetIndex][_questionNumber_4].Contains(e.ChoicePressed))
            {
                if (_signalAttempts_4 == 1)
                {
                    if (!_scores_4.ContainsKey(SIGNAL_SKILL_NAME))
                    {
                        _scores_4.Add(SIGNAL_SKILL_NAME, new ActivityPercentageData { NumPossible = 0 });
                    }

                    _scores_4[SIGNAL_SKILL_NAME].NumPossible += 1;
                    _scores_4[SIGNAL_SKILL_NAME].NumCorrect += 1;
                    var response = (short)(_scores_4[SIGNAL_SKILL_NAME].Responses.Count + 1);
                    // choice is the 1-based position in the full signal list; for a repeated word it
                    // is always the first copy.
                    var choice = (short)(SELECTABLES_SIGNALS_4[_dataSetIndex][_questionNumber_4].IndexOf(x => x == e.ChoicePressed) + 1);

                    _scores_4[SIGNAL_SKILL_NAME].Responses.Add(new ActivityQuestionInfo(1, response, choice));
                }

                // After all effects and causes, effects + causes is the index of the signal's dot.
                SetProgressDots(_progressDots_4, _effectsFound_4 + _causesFound_4, _signalAttempts_4, true);
				DisableUserInput();
                _endSignalSequence_4 = new AudioSequence(_correctSfx, GetRandomPositive());
                AudioManager.Play(_endSignalSequence_4);
                _endSignalSequence_4.Stopped += OnInstructSignalAudioStopped_4;
            }
            else
            {
                if (_signalAttempts_4 == 1)
                {
                    if (!_scores_4.ContainsKey(SIGNAL_SKILL_NAME))
                    {
                        _scores_4.Add(SIGNAL_SKILL_NAME, new ActivityPercentageData { NumPossible = 0 });
                    }

                    _scores_4[SIGNAL_SKILL_NAME].NumPossible += 1;
                    var response = (short)(_scores_4[SIGNAL_SKILL_NAME].Responses.Count + 1);
                    var choice = (short)(SELECTABLES_SIGNALS_4[_dataSetIndex][_questionNumber_4].IndexOf(x => x == e.ChoicePressed) + 1);

                    _scores_4[SIGNAL_SKILL_NAME].Responses.Add(new ActivityQuestionInfo(1, response, choice));
                }

                SetProgressDots(_progressDots_4, _effectsFound_4 + _causesFound_4, _signalAttempts_4 + 1);
                if (_signalAttempts_4 == 1)
                {
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _trySignalAgainAudio_4));
                }
                else
                {
                    // From the second miss on, only the correct signals remain, each added once
                    // and highlighted.
                    AudioManager.Play(new AudioSequence(_incorrectSfx, _doubleIncorrectSignalAudio_4));
                    _passageText_4.ClearSelections();
                    _passageText_4.RemoveAllChoices(); 
                    foreach (var choice in SELECTABLES_SIGNALS_CORRECT_4[_dataSetIndex][_questionNumber_4])
                    {
                        _passageText_4.AddChoice(choice, 1);
                        _passageText_4.HighlightChoice(choice, 1);
                    }
                }
            }
        }

        private void OnInstructSignalAudioStopped_4(object sender, AudioSequenceEventArgs e)
        {
            _passageText_4.ChoicePressed -= OnChoicePressedFromSignal_4;
            _listenButton_4.Pressed -= OnListenPressed_4;
            _endSignalSequence_4.Stopped -= OnInstructSignalAudioStopped_4;
            // Leaves the lesson after the last passage of the data set and otherwise returns to
            // the effect question. With three passages, question index 2 goes to the outro.
            GoToState(_questionNumber_4 == PASSAGES_4[_dataSetIndex].Count() - 1 ? OUTRO_STATE_4 : QUESTION_EFFECT_STATE_4);
        }
    }
}
