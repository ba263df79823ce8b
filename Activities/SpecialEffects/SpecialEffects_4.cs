/*
 * Runs one stage of an activity through event handlers and state methods that step on
 * StateManager.Interaction. Pressing a ball flies it into the blank of the signal text at the same
 * index. When it arrives, a sentence plays and the text is swapped. Once every ball is hidden, a
 * sentence ending leads to a cleanup state, then a video state, then a question state. In the
 * question state, pressing a passage choice loads a draggable box with its corrected text, and
 * dropping it on an effect box scores it. The ball, plate, label, signal-text and sentence lists
 * are matched by shared index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Activities.Extensions;
using QuaviTix.Extensions;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Interface.Extensions;

namespace Imagine.Activities.SpecialEffects
{
    public partial class SpecialEffects
    {
        /// <summary>
        /// Finds the pressed ball by reference against sender; a sender not in _soccerBalls_4, or
        /// not an IGraphic, gives -1 and ends in the exception below.
        /// </summary>
        private void OnSoccerBallPressed_4(object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx);

            foreach (var signalText in _signalTexts_4)
                signalText.UnHighlightAllText();

            var idx = _soccerBalls_4.IndexOf(x => x == sender as IGraphic);
            if (idx > -1)
            {
                var ball = _soccerBalls_4[idx];
                // Unhooked first so a second press on the same ball cannot restart its animation.
                ball.Pressed -= OnSoccerBallPressed_4;

                // The target is the signal text's own Location, plus the offset of its first '_'
                // character, plus a (5, 5) nudge. For example, a text at (100, 40) whose '_' sits
                // at offset (60, 0) gives (165, 45).
                var moveTarget = _signalTexts_4[idx].Location +
                    _signalTexts_4[idx].ConvertPositionToLocation(_signalTexts_4[idx].GetText().IndexOf('_')) +
                    new Point(5, 5);
                ball.MoveTo(moveTarget, FADE_TIME);
                ball.ResizeTo(0.01, 500);
                ball.MoveCompleted += OnSoccerBallMoveCompleted_4;

                // The plate and label at the same index shrink toward the origin, and their fade
                // takes a quarter of the move time.
                _soccerPlates_4[idx].MoveTo(new Point(0, 0), FADE_TIME);
                _soccerPlates_4[idx].ResizeTo(0.01, 500);
                _soccerPlates_4[idx].FadeOut(FADE_TIME / 4);

                _soccerLabels_4[idx].MoveTo(new Point(0, 0), FADE_TIME);
                _soccerLabels_4[idx].ScaleTo(0.01, FADE_TIME);
                _soccerLabels_4[idx].FadeOut(FADE_TIME / 4);

                // Input stays off until OnSoccerBallMoveCompleted_4 turns it back on.
                DisableUserInput();
                return;
            }

            throw new ArgumentException("Clicked on soccer ball that was not found in the list of soccer balls");
        }

        /// <summary>
        /// Runs when a ball's move ends. It starts the sentence at the same index and hides the
        /// ball. It also fills in the signal text and highlights each entry of SOCCER_LABELS_4 in
        /// it.
        /// </summary>
        private void OnSoccerBallMoveCompleted_4(object sender, EventArgs e)
        {
            var idx = _soccerBalls_4.IndexOf(x => x == sender as IGraphic);
            if (idx > -1)
            {
                AudioManager.Play(_soccerSentences_4[idx]);
                // The stop hook is what lets OnSoccerAudioStopped_4 decide when the stage is done.
                _soccerSentences_4[idx].Stopped += OnSoccerAudioStopped_4;

                var ball = _soccerBalls_4[idx];
                ball.Disable();
                // Hiding the ball is the completion mark that OnSoccerAudioStopped_4 tests.
                ball.Visible = false;
                // Unhooked so this ball's handler runs once only.
                ball.MoveCompleted -= OnSoccerBallMoveCompleted_4;

                _signalTexts_4[idx].SetText(SIGNAL_TEXTS_AFTER_4[idx]);
                foreach (var label in SOCCER_LABELS_4)
                    _signalTexts_4[idx].HighlightText(label, 1, true, true, true);

                EnableUserInput(15000);
                return;
            }

            throw new ArgumentException("Clicked on soccer ball that was not found in the list of soccer balls");
        }

        /// <summary>
        /// Matches the stopped audio against _soccerSentences_4 and unhooks it. A stop only moves
        /// on while every ball is already hidden, so stops that come earlier do nothing more.
        /// </summary>
        private void OnSoccerAudioStopped_4(object sender, AudioEventArgs e)
        {
            var idx = _soccerSentences_4.IndexOf(x => x == e.Audio);
            if (idx > -1)
            {
                _soccerSentences_4[idx].Stopped -= OnSoccerAudioStopped_4;

                if (_soccerBalls_4.All(x => !x.Visible))
                {
                    GoToState(CLEAN_SIGNAL_STATE_4);
                }

                return;
            }

            throw new ArgumentException("Clicked on soccer ball that was not found in the list of soccer balls");
        }

        /// <summary>
        /// Each step runs in turn. Step 1 clears highlights and fades elements out. Step 2 disposes
        /// all of this stage's graphics and audio, copying each list to an array for DisposeMany.
        /// Step 3 moves to the video state. Any later interaction repeats.
        /// </summary>
        [State(CLEAN_SIGNAL_STATE_4)]
        public void CleanSignalState_4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    break;
                case 1:
                    foreach (var signalText in _signalTexts_4)
                        signalText.UnHighlightAllText();
                    FadeOutElements(0, true);
                    break;
                case 2:
                    DisposeMany(_signalTextHeader_4);
                    DisposeMany(_soccerBalls_4.Select(x => x).ToArray());
                    DisposeMany(_soccerPlates_4.Select(x => x).ToArray());
                    DisposeMany(_soccerLabels_4.Select(x => x).ToArray());
                    DisposeMany(_signalTexts_4.Select(x => x).ToArray());
                    DisposeMany(_signalInstructAudios_4.Select(x => x).ToArray());
                    DisposeMany(_soccerSentences_4.Select(x => x).ToArray());
                    break;
                case 3:
                    GoToState(EXPLAIN_MULTI_EFFECT_STATE_4);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Step 0 loads the video and step 1 places it and fades it in. Step 2 waits for playback
        /// to finish, step 3 fades out, and step 4 disposes the video and moves on to the question
        /// state.
        /// </summary>
        [State(EXPLAIN_MULTI_EFFECT_STATE_4)]
        public void ExplainMultiEffectState_4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    _explainMultiEffectVideo_4 = InitializeVideo("explainNewConcept");
                    break;

                case 1:
                    _explainMultiEffectVideo_4.Location = new Point(0, 0);
                    FadeInElements();
                    break;

                case 2:
                    StateManager.WaitFor(_explainMultiEffectVideo_4.Play());
                    break;

                case 3:
                    FadeOutElements();
                    break;

                case 4:
                    _explainMultiEffectVideo_4.SafeDispose();
                    GoToState(QUESTION_EFFECT_STATE_4);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(QUESTION_EFFECT_STATE_4)]
        public void QuestionEffectState_4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Selects the row of every *_4 table. For example, DataSet 3 uses row 1.
                    _dataSetIndex = DataSet - 2;
                    // The counter is advanced before use, and asset names add one, so question 0
                    // loads "passage1" and "questionEffectInstruct_1_1".
                    _questionNumber_4++;
                    _effectsFound_4 = 0;
                    _effectAttempts_4 = 0;

                    // Items built with ?? are reused across questions, while items that are
                    // disposed and rebuilt below belong to a single question.
                    _passageBackdrop_4 = _passageBackdrop_4 ?? InitializeGraphic("passageBackdrop");
                    _listenButton_4 = _listenButton_4 ?? InitializeButtonSprite("listen", null, "listen_hi", _passageBackdrop_4);
                    _listenButton_4.Enable();
                    _listenButton_4.Pressed += OnListenPressed_4;

                    _passageAudio_4.SafeDispose();
                    _passageAudio_4 = InitializeAudio("passage" + (_questionNumber_4 + 1));
                    _listenInstructAudio_4 = _listenInstructAudio_4 ?? InitializeAudio("listenInstruct");
                    // Only question 0 gets this audio; later questions leave it null, which
                    // matches the question-0 check in OnChoicePressedFromEffect_4.
                    _areYouSureAudio_4 = _questionNumber_4 == 0 ? InitializeAudio("areYouSure") : null;
                    _tryEffectAgainAudio_4 = _tryEffectAgainAudio_4 ?? InitializeAudio("tryEffectAgain");
                    _dragEffectTimeoutAudio_4 = _dragEffectTimeoutAudio_4 ?? InitializeAudio("dragEffectTimeout");

                    _instructEffectAudios_4.ForEach(x => x.SafeDispose());
                    _instructEffectAudios_4.Clear();
                    // Makes one instruction audio per effect of this question;
                    // OnDraggableReleasedFromEffect_4 plays them in order as effects are found.
                    for (var i = 0; i < EFFECTS_4[_dataSetIndex][_questionNumber_4]; i++)
                    {
                        _instructEffectAudios_4.Add(InitializeAudio("questionEffectInstruct_" + (_questionNumber_4 + 1) + "_" + (i + 1)));
                    }

                    _progressDots_4.SafeDispose();
                    // There is one dot per effect and per cause plus one more. For example, 2
                    // effects and 1 cause give 4 dots.
                    _progressDots_4 = _progressDotsFactory.Create(EFFECTS_4[_dataSetIndex][_questionNumber_4] + CAUSES_4[_dataSetIndex][_questionNumber_4] + 1, 10);
                    StateManager.WaitFor(_progressDots_4.Download());

                    _causeBoxes_4.ForEach(x => x.SafeDispose());
                    _causeBoxes_4.Clear();
                    for (var i = 0; i < CAUSES_4[_dataSetIndex][_questionNumber_4]; i++)
                    {
                        _causeBoxes_4.Add(new Box(MediaSet, Factory, StateManager, "causeBox", "causeBox_hi"));
                    }

                    _effectBoxes_4.ForEach(x => x.SafeDispose());
                    _effectBoxes_4.Clear();
                    for (var i = 0; i < EFFECTS_4[_dataSetIndex][_questionNumber_4]; i++)
                    {
                        _effectBoxes_4.Add(new Box(MediaSet, Factory, StateManager, "effectBox", "effectBox_hi"));
                    }

                    _draggable_4.SafeDispose();
                    _draggable_4 = new DraggableBox(MediaSet, Factory, StateManager, "draggableBox");
                    _draggable_4.Closed += OnDraggableClosedFromEffect_4;
                    _draggable_4.PressEnded += OnDraggableReleasedFromEffect_4;

                    _passageText_4.SafeDispose();
                    _passageText_4 = _selectableTextFactory.Create(PASSAGES_4[_dataSetIndex][_questionNumber_4]);
                    _passageText_4.ChangeParentTo(_passageBackdrop_4, false);
                    foreach (var selectable in SELECTABLES_4[_dataSetIndex][_questionNumber_4])
                    {
                        _passageText_4.AddChoice(selectable, 1);
                    }
                    _passageText_4.Enable();
                    _passageText_4.ChoicePressed += OnChoicePressedFromEffect_4;
                    _passageText_4.HighlightChoiceWhenSelected = true;
                    _passageText_4.HighlightColor = TEXT_HIGHLIGHT_COLOR;
                    // Built once for the whole data set, covering every round. Each passage phrase
                    // maps to its corrected wording. Lookups use Single, so keys and values must
                    // each be unique across the set.
                    if (!_selectablesPairs_4.Any())
                        for (var round = 0; round < SELECTABLES_4[_dataSetIndex].Count(); round++)
                            for (var selec = 0; selec < SELECTABLES_4[_dataSetIndex][round].Count(); selec++)
                                _selectablesPairs_4.Add(new KeyValuePair<string, string>(SELECTABLES_4[_dataSetIndex][round][selec], SELECTABLES_CORRECTED_4[_dataSetIndex][round][selec]));

                    _highlighter.SafeDispose();
                    _highlighter = _audioSyncHighlighterFactory.Create(_passageAudio_4, _passageText_4.TextObject);
                    break;

                case 1:
                    _passageBackdrop_4.Location = new Point(10, 10);
                    _passageText_4.Location = new Point(10, 10);
                    _passageText_4.TextObject.FontFamily = FontFamily.DejaVuSansCondensed;
                    _passageText_4.TextObject.Width = 300;
                    _passageText_4.TextObject.FitTextToHeight(483);
                    // Centres the listen button horizontally, with half its height below the
                    // backdrop's bottom edge.
                    _listenButton_4.Location = new Point(_passageBackdrop_4.Width / 2 - _listenButton_4.Width / 2, _passageBackdrop_4.Height - (_listenButton_4.Height / 2));
                    _progressDots_4.Initialize();
                    NavBar.LegacyShow(false);
                    // Cause boxes are placed with 340 and effect boxes with 570.
                    DistributeBoxes(_causeBoxes_4, 340);
                    DistributeBoxes(_effectBoxes_4, 570);
                    FadeInElements();
                    break;

                case 2:
                    // Plays the first effect instruction and records the timeout audio as the last
                    // instruction; OnListenPressed_4 replays that after the passage.
                    WaitForAudio(_instructEffectAudios_4[0]);
                    AudioManager.SetLastInstruction(_dragEffectTimeoutAudio_4);
                    _effectBoxes_4.ForEach(x => x.Highlight());
                    break;

                case 3:
                    WaitForAudio(_listenInstructAudio_4);
                    _listenButton_4.StartFlashing();
                    break;

                case 4:
                    _listenButton_4.StopFlashing();
                    EnableUserInput(LONG_TIMEOUT);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays the passage followed by the last recorded instruction. The timeout is the first
        /// audio's TotalTime in milliseconds plus SHORT_TIMEOUT; for example, a 12.5 s passage
        /// gives 12500 + SHORT_TIMEOUT. It then calls the draggable-closed handler that matches raw
        /// state 408 or 409, passing nulls. Any other state throws.
        /// </summary>
        private void OnListenPressed_4(object sender, PressEventArgs e)
        {
            var ASeq = new AudioSequence(_passageAudio_4);
            ASeq.Audios.AddRange(AudioManager.GetLastInstruction().Audios);
            AudioManager.Play(ASeq);
            TimeOutManager.Start((int)(ASeq.Audios.First().TotalTime * 1000) + SHORT_TIMEOUT);
            _passageAudio_4.Stopped += OnListenEnded_4;
            DisableUserInput();

            switch (StateManager.State)
            {
                case 408:
                    OnDraggableClosedFromEffect_4(null, null);
                    break;
                case 409:
                    OnDraggableClosedFromCause_4(null, null);
                    break;
                default:
                    throw new Exception(string.Format("Listen button pressed from unknown state: [{0}]", StateManager.State));
            }
        }

        /// <summary>
        /// Unhooks itself so each listen re-enables input once.
        /// </summary>
        private void OnListenEnded_4(object sender, AudioEventArgs audioEventArgs)
        {
            _passageAudio_4.Stopped -= OnListenEnded_4;
            EnableUserInput(SHORT_TIMEOUT);
        }

        /// <summary>
        /// Centres the draggable on the backdrop and shows the corrected text for the pressed
        /// phrase. The passage stays disabled until a drop on an effect box enables it again.
        /// </summary>
        private void OnChoicePressedFromEffect_4(object sender, ChoicePressEventArgs e)
        {
            _draggable_4.Location = _passageBackdrop_4.GetMidPoint() - new Point(_draggable_4.Width / 2, _draggable_4.Height / 2);
            _draggable_4.SetText(_selectablesPairs_4.Single(x => x.Key == e.ChoicePressed).Value);
            _passageText_4.Disable();

            AudioManager.PlaySfx(_clickSfx);

            // The prompt plays only on question 0, before any attempt and while every effect box
            // is empty. That is the one case where _areYouSureAudio_4 is set.
            if (_questionNumber_4 == 0 && _effectAttempts_4 == 0)
                if (_effectBoxes_4.All(x => string.IsNullOrEmpty(x.GetText())))
                    AudioManager.Play(_areYouSureAudio_4);
        }

        /// <summary>
        /// Handles a drop of the draggable. A drop off every effect box recentres the draggable
        /// over the backdrop. A drop on one counts an attempt and parks the draggable far off
        /// screen. It then judges the text against this question's correct effects.
        /// </summary>
        private void OnDraggableReleasedFromEffect_4(object sender, PressEventArgs e)
        {
            // SingleOrDefault returns null when no effect box is under the point, and throws if
            // two are.
            var effectBox = e.SpritesUnderPoint.AllSprites.Intersect(_effectBoxes_4.Select(x => x.ContainerSprite)).SingleOrDefault();
            if (effectBox != null)
            {
                var box = _effectBoxes_4.Single(x => x.ContainerSprite == effectBox);
                if (box != null)
                {
                    _effectAttempts_4++;
                    _passageText_4.Enable();
                    _passageText_4.ClearSelections();
                    _draggable_4.Location = new Point(-10000, -10000);

                    if (SELECTABLES_EFFECTS_4[_dataSetIndex][_questionNumber_4].Contains(_draggable_4.GetText()))
                    {
                        if (_effectAttempts_4 == 1)
                        {
                            // Only first attempts are scored. The response number is the count of
                            // earlier responses plus one. The choice is the 1-based index in the
                            // corrected list, so a text not in that list records 0.
                            if (!_scores_4.ContainsKey(EFFECT_SKILL_NAME))
                                _scores_4.Add(EFFECT_SKILL_NAME, new ActivityPercentageData() { NumPossible = 0 });
                            _scores_4[EFFECT_SKILL_NAME].NumPossible += 1;
                            _scores_4[EFFECT_SKILL_NAME].NumCorrect += 1;
                            var response = (short)(_scores_4[EFFECT_SKILL_NAME].Responses.Count + 1);
                            var choice = (short)(SELECTABLES_CORRECTED_4[_dataSetIndex][_questionNumber_4].IndexOf(x => x == _draggable_4.GetText()) + 1);
                            _scores_4[EFFECT_SKILL_NAME].Responses.Add(new ActivityQuestionInfo(1, response, choice));
                        }

                        // Maps the shown corrected text back to its passage phrase so that phrase
                        // can no longer be chosen.
                        var selected = _selectablesPairs_4.Single(x => x.Value == _draggable_4.GetText());
                        _passageText_4.RemoveChoice(selected.Key, 1);

                        _effectsFound_4++;
                        box.SetText(_draggable_4.GetText());
                        box.Unhighlight();
                        box.Disable();

                        // After the increment, the dot index is the effect just found. For
                        // example, the first effect found on the first try gives (0, 1).
                        SetProgressDots(_progressDots_4, _effectsFound_4 - 1, _effectAttempts_4);
                        _effectAttempts_4 = 0;

                        DisableUserInput(true);
                        _endEffectSequence_4 = new AudioSequence(_correctSfx, GetRandomPositive());
                        // Appends the next effect's instruction until the last one has been found.
                        // After the last effect, only the feedback plays before
                        // OnInstructEffectAudioStopped_4.
                        if (_effectsFound_4 < _instructEffectAudios_4.Count)
                            _endEffectSequence_4.Audios.Add(_instructEffectAudios_4[_effectsFound_4]);
                        AudioManager.Play(_endEffectSequence_4);
                        _endEffectSequence_4.Stopped += OnInstructEffectAudioStopped_4;
                    }
                    else
                    {
                        if (_effectAttempts_4 == 1)
                        {
                            if (!_scores_4.ContainsKey(EFFECT_SKILL_NAME))
                                _scores_4.Add(EFFECT_SKILL_NAME, new ActivityPercentageData() { NumPossible = 0 });
                            _scores_4[EFFECT_SKILL_NAME].NumPossible += 1;
                            var response = (short)(_scores_4[EFFECT_SKILL_NAME].Responses.Count + 1);
                            var choice = (short)(SELECTABLES_CORRECTED_4[_dataSetIndex][_questionNumber_4].IndexOf(x => x == _draggable_4.GetText()) + 1);
                            _scores_4[EFFECT_SKILL_NAME].Responses.Add(new ActivityQuestionInfo(1, response, choice));
                        }

                        // The wrong try marks the current effect's dot with attempts + 1. For
                        // example, a first miss on the first effect gives (0, 2, false).
                        SetProgressDots(_progressDots_4, _effectsFound_4, _effectAttempts_4 + 1, false);

                        if (_effectAttempts_4 == 1)
                            AudioManager.Play(new AudioSequence(_incorrectSfx, _tryEffectAgainAudio_4));
                        else
                        {
                            // From the second miss onward, the choices are narrowed to phrases for
                            // correct effects not yet shown in any box. Those not in NO_HI_LIST_4
                            // are highlighted.
                            AudioManager.Play(new AudioSequence(_incorrectSfx, _dragEffectTimeoutAudio_4));
                            var correctEffects = SELECTABLES_EFFECTS_4[_dataSetIndex][_questionNumber_4].Where(x => _effectBoxes_4.All(y => x != y.GetText()));
                            var selectables = _selectablesPairs_4.Where(x => correctEffects.Contains(x.Value)).Select(x => x.Key);

                            _passageText_4.RemoveAllChoices();
                            foreach (var selectable in selectables)
                            {
                                _passageText_4.AddChoice(selectable, 1);
                                if (!NO_HI_LIST_4.Contains(selectable))
                                    _passageText_4.HighlightChoice(selectable, 1);
                            }
                        }
                    }
                }
                else
                    _draggable_4.Location = _passageBackdrop_4.GetMidPoint() - new Point(_draggable_4.Width / 2, _draggable_4.Height / 2);
            }
            else
                _draggable_4.Location = _passageBackdrop_4.GetMidPoint() - new Point(_draggable_4.Width / 2, _draggable_4.Height / 2);
        }
    }
}
