/*
 * Runs slide 3's practice and swap sequence as a chain of state methods, each switching on
 * StateManager.Interaction, with unlisted step numbers handled by StateManager.RepeatInteraction.
 * The learner first picks the effect and then the cause from the car-window sentence, dragging
 * each onto its box. Next the learner clicks the signal word "so". The elements are then faded out
 * and disposed, and a swap scene moves six text pieces to new positions and replaces their
 * wording. All states share the `_..._3` fields, so each state relies on what earlier states
 * created. Event handlers are swapped at the start of each state, and a state is left when a
 * feedback clip raises Stopped or when the backdrop is pressed.
 */
using System;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SpecialEffects
{
    public partial class SpecialEffects : Activity
    {
        #region Slide 3
        /// <summary>
        /// First practice state: step 0 builds every graphic, box, clip and the selectable
        /// sentence, step 1 lays them out and fades them in, steps 2 and 3 play the narration, and
        /// step 4 opens input.
        /// </summary>
        [State(PRACTICE_1_EFFECT_STATE_3)]
        public void Practice1EffectState_3()
        {
            Int32 interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    // Any backdrop still held in the field is disposed and cleared before a new
                    // one is created, so a second pass through this state does not keep the old
                    // graphic alive.
                    _textBackdropGraphic_3.SafeDispose();
                    _textBackdropGraphic_3 = null;

                    _carPictureGraphic_3 = InitializeGraphic("causeCar", null, false, true);
                    _backpackPictureGraphic_3 = InitializeGraphic("effectBackpack", null, false, true);
                    _textBackdropGraphic_3 = InitializeGraphic("textBackdrop", null, false, true);

                    _causeBox_3 = new Box(MediaSet, Factory, StateManager, "causeBox", "causeBox_hi");
                    _effectBox_3 = new Box(MediaSet, Factory, StateManager, "effectBox", "effectBox_hi");
                    // One draggable box is shared by the effect and cause phases; later states
                    // swap its event handlers rather than creating a new box.
                    _draggable_3 = new DraggableBox(MediaSet, Factory, StateManager, "draggableBox", String.Empty);

                    // These effect-phase handlers stay attached until Practice1CauseState_3
                    // removes them in its step 0.
                    _draggable_3.Closed += OnDraggableClosedFromEffect_3;
                    _draggable_3.PressEnded += OnDraggableReleasedFromEffect_3;

                    _nowYouTryAudio_3 = InitializeAudio("nowYouTry", AudioType.Narration, AudioRequirement.Optional, true);

                    _dragEffectAudio_3 = InitializeAudio("dragEffect", AudioType.Narration, AudioRequirement.Optional, true);
                    _carBackpackPassageAudio_3 = InitializeAudio("carBackpackPassage", AudioType.Narration, AudioRequirement.Optional, true);

                    _areYouSureAudio_3 = InitializeAudio("areYouSure", AudioType.Narration, AudioRequirement.Optional, true);
                    _yesEffectIsAudio_3 = InitializeAudio("yesEffectIs", AudioType.Narration, AudioRequirement.Optional, true);
                    _backpackWetAudio_3 = InitializeAudio("backpackWet", AudioType.Narration, AudioRequirement.Optional, true);
                    _tryEffectAgainAudio_3 = InitializeAudio("tryEffectAgain", AudioType.Narration, AudioRequirement.Optional, true);

                    _dragEffectTimeoutAudio_3 = InitializeAudio("dragEffectTimeout", AudioType.Narration, AudioRequirement.Optional, true);
                    _selectEffectTimeoutAudio_3 = InitializeAudio("selectEffectTimeout", AudioType.Narration, AudioRequirement.Optional, true);

                    // The sentence is built from CAR_WINDOW_TEXT_PARTS_3 choices and then made a
                    // child of the backdrop, so it follows the backdrop when step 1 moves it.
                    _selectCauseEffectText_3 = _selectableTextFactory.Create(CAR_WINDOW_TEXT_3);
                    _selectCauseEffectText_3.ChangeParentTo(_textBackdropGraphic_3, false);

                    // Each sentence part becomes a selectable choice with occurrence 1; index 1 is
                    // graded as the effect and index 0 as the cause.
                    foreach (var item in CAR_WINDOW_TEXT_PARTS_3)
                    {
                        _selectCauseEffectText_3.AddChoice(item, 1, true, false);
                    }

                    _selectCauseEffectText_3.Enable();
                    // The effect-phase choice handler is replaced by the cause-phase one in
                    // Practice1CauseState_3.
                    _selectCauseEffectText_3.ChoicePressed += OnSelectEffectChoicePressed_3;
                    _selectCauseEffectText_3.HighlightChoiceWhenSelected = true;
                    _selectCauseEffectText_3.HighlightColor = TEXT_HIGHLIGHT_COLOR;

                    break;

                case 1:
                    _carPictureGraphic_3.Location = new Point(130, 10);
                    _backpackPictureGraphic_3.Location = new Point(420, 10);

                    // The backdrop sits 10 below the car picture: with the car at Y 10 and, for
                    // example, a height of 150, the backdrop lands at Y 170.
                    _textBackdropGraphic_3.Location = new Point(30, _carPictureGraphic_3.Y + _carPictureGraphic_3.Height + 10);
                    _selectCauseEffectText_3.Location = new Point(10, 10);
                    _selectCauseEffectText_3.TextObject.FontFamily = FontFamily.System;
                    _selectCauseEffectText_3.TextObject.Width = 720;
                    // The text is limited to width 720 and fitted to height 80 after the font is
                    // set, so the fit uses the final font.
                    _selectCauseEffectText_3.TextObject.FitTextToHeight(80);

                    // Both boxes sit 10 below the backdrop on one row; the effect box is
                    // right-aligned to X 770, so a box of width 200 starts at X 570.
                    _causeBox_3.Location = new Point(30, _textBackdropGraphic_3.Y + _textBackdropGraphic_3.Height + 10);
                    _effectBox_3.Location = new Point(770 - _effectBox_3.Width, _causeBox_3.Location.Y);

                    FadeInElements(0, true);

                    break;

                case 2:
                    WaitForAudio( _nowYouTryAudio_3);
                    break;

                case 3:
                    // The effect prompt and the passage are awaited before the effect box is
                    // highlighted, and the selection timeout clip is registered as the last
                    // instruction.
                    WaitForAudio(_dragEffectAudio_3, _carBackpackPassageAudio_3);
                    AudioManager.SetLastInstruction(_selectEffectTimeoutAudio_3);
                    _effectBox_3.Highlight();

                    break;
                case 4:
                    // 15 * 1000 gives 15000, the same value every input step in this slide passes.
                    EnableUserInput(15 * 1000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Pressing a sentence part in the effect phase turns it into a draggable label centered on
        /// the backdrop and locks the sentence until the drag ends.
        /// </summary>
        void OnSelectEffectChoicePressed_3(Object sender, ChoicePressEventArgs e)
        {
            // Centering subtracts half the box size from the backdrop midpoint: a midpoint of
            // (400, 250) and a 200 by 60 box give (300, 220).
            _draggable_3.Location = _textBackdropGraphic_3.GetMidPoint() - new Point(_draggable_3.Width / 2, _draggable_3.Height / 2);
            // A period is appended, and the grading in OnDraggableReleasedFromEffect_3 compares
            // against the part plus ".".
            _draggable_3.SetText(e.ChoicePressed + ".");
            _selectCauseEffectText_3.Disable();

            AudioManager.PlaySfx(_clickSfx, 0.5f, false, false);
            AudioManager.Play(_areYouSureAudio_3);
            // While a label is waiting to be dragged, the drag prompt replaces the selection
            // prompt as the last instruction.
            AudioManager.SetLastInstruction(_dragEffectTimeoutAudio_3);
        }

        /// <summary>
        /// Grades a drop in the effect phase: a drop on the effect box is checked against the
        /// expected part, and a drop anywhere else snaps the label back.
        /// </summary>
        void OnDraggableReleasedFromEffect_3(Object sender, PressEventArgs e)
        {
            // A drop counts only when the effect box's container sprite is among the sprites under
            // the release point.
            if (e.SpritesUnderPoint.AllSprites.Contains(_effectBox_3.ContainerSprite))
            {
                _selectCauseEffectText_3.Enable();
                _selectCauseEffectText_3.ClearSelections();
                // The label is parked far off screen at (-10000, -10000) instead of being
                // disposed, so it can be reused for the next choice.
                _draggable_3.Location = new Point(-10000, -10000);

                // Only CAR_WINDOW_TEXT_PARTS_3[1] followed by "." is accepted as the effect; the
                // string comparison is exact.
                if (_draggable_3.GetText() == CAR_WINDOW_TEXT_PARTS_3[1] + ".")
                {
                    _effectBox_3.SetText(_draggable_3.GetText());
                    _effectBox_3.Unhighlight();
                    // Input is turned off while the correct sound and narration play, so no second
                    // drop can be graded during the feedback.
                    DisableUserInput(true);

                    AudioSequence sequence = new AudioSequence(_correctSfx, _yesEffectIsAudio_3, _backpackWetAudio_3);
                    AudioManager.Play(sequence);

                    // The transition waits for the last clip of the sequence to stop; its handler
                    // removes itself before changing state.
                    _backpackWetAudio_3.Stopped += OnBackpackWetAudioStopped_3;
                }
                else
                {
                    AudioSequence sequence = new AudioSequence(_incorrectSfx, _tryEffectAgainAudio_3);
                    AudioManager.Play(sequence);
                    // The sentence is already enabled again above, so the selection prompt becomes
                    // the last instruction once more.
                    AudioManager.SetLastInstruction(_selectEffectTimeoutAudio_3);

                }
            }
            else
            {
                // A drop outside the effect box re-centers the label on the backdrop using the
                // same math as the choice handler.
                _draggable_3.Location = _textBackdropGraphic_3.GetMidPoint() - new Point(_draggable_3.Width / 2, _draggable_3.Height / 2);
            }
        }

        /// <summary>
        /// Closing the label resets the effect phase without grading, leaving the sentence
        /// selectable again and the label parked off screen.
        /// </summary>
        void OnDraggableClosedFromEffect_3(Object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx, 0.5f, false, false);
            _selectCauseEffectText_3.Enable();
            _selectCauseEffectText_3.ClearSelections();
            _draggable_3.Location = new Point(-10000, -10000);
            AudioManager.SetLastInstruction(_selectEffectTimeoutAudio_3);
        }

        void OnBackpackWetAudioStopped_3(Object sender, AudioEventArgs e)
        {
            // Unsubscribing first ensures that a later stop of the same clip cannot start the
            // cause state a second time.
            _backpackWetAudio_3.Stopped -= OnBackpackWetAudioStopped_3;

            GoToState(PRACTICE_1_CAUSE_STATE_3);
        }

        /// <summary>
        /// Cause state: reuses the sentence, boxes and draggable from the effect state and only
        /// loads new clips and rewires handlers in step 0.
        /// </summary>
        [State(PRACTICE_1_CAUSE_STATE_3)]
        public void Practice1CauseState_3()
        {
            Int32 interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    _dragCauseAudio_3 = InitializeAudio("dragCause", AudioType.Narration, AudioRequirement.Optional, true);
                    _yesCauseIsAudio_3 = InitializeAudio("yesCauseIs", AudioType.Narration, AudioRequirement.Optional, true);
                    _carWindowOpenAudio_3 = InitializeAudio("carWindowOpen", AudioType.Narration, AudioRequirement.Optional, true);
                    _tryCauseAgainAudio_3 = InitializeAudio("tryCauseAgain", AudioType.Narration, AudioRequirement.Optional, true);
                    _dragCauseTimeoutAudio_3 = InitializeAudio("dragCauseTimeout", AudioType.Narration, AudioRequirement.Optional, true);
                    _selectCauseTimeoutAudio_3 = InitializeAudio("selectCauseTimeout", AudioType.Narration, AudioRequirement.Optional, true);

                    // Effect handlers must be removed before the cause handlers are added, or one
                    // drop would be graded by both phases.
                    _draggable_3.Closed -= OnDraggableClosedFromEffect_3;
                    _draggable_3.PressEnded -= OnDraggableReleasedFromEffect_3;

                    _draggable_3.Closed += OnDraggableClosedFromCause_3;
                    _draggable_3.PressEnded += OnDraggableReleasedFromCause_3;

                    _selectCauseEffectText_3.ChoicePressed -= OnSelectEffectChoicePressed_3;
                    _selectCauseEffectText_3.ChoicePressed += OnSelectCauseChoicePressed_3;
                    break;

                case 1:
                    WaitForAudio(_dragCauseAudio_3);
                    _causeBox_3.Highlight();

                    break;
                case 2:
                    // Unlike the effect state, the passage is started with Play rather than
                    // awaited, and input opens in the same step.
                    AudioManager.Play(_carBackpackPassageAudio_3);
                    AudioManager.SetLastInstruction(_selectCauseTimeoutAudio_3);

                    EnableUserInput(15 * 1000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Same as the effect-phase choice handler, except no confirmation clip plays and the cause
        /// drag prompt becomes the last instruction.
        /// </summary>
        void OnSelectCauseChoicePressed_3(Object sender, ChoicePressEventArgs e)
        {
            _draggable_3.Location = _textBackdropGraphic_3.GetMidPoint() - new Point(_draggable_3.Width / 2, _draggable_3.Height / 2);
            _draggable_3.SetText(e.ChoicePressed + ".");
            _selectCauseEffectText_3.Disable();

            AudioManager.PlaySfx(_clickSfx, 0.5f, false, false);
            AudioManager.SetLastInstruction(_dragCauseTimeoutAudio_3);
        }

        /// <summary>
        /// Grades a drop in the cause phase against the cause box, mirroring
        /// OnDraggableReleasedFromEffect_3.
        /// </summary>
        void OnDraggableReleasedFromCause_3(Object sender, PressEventArgs e)
        {
            if (e.SpritesUnderPoint.AllSprites.Contains(_causeBox_3.ContainerSprite))
            {
                _selectCauseEffectText_3.Enable();
                _selectCauseEffectText_3.ClearSelections();
                _draggable_3.Location = new Point(-10000, -10000);

                // The cause is CAR_WINDOW_TEXT_PARTS_3[0] followed by a period.
                if (_draggable_3.GetText() == CAR_WINDOW_TEXT_PARTS_3[0] + ".")
                {
                    _causeBox_3.SetText(_draggable_3.GetText());
                    _causeBox_3.Unhighlight();
                    DisableUserInput(true);

                    AudioSequence sequence = new AudioSequence(_correctSfx, _yesCauseIsAudio_3, _carWindowOpenAudio_3);
                    AudioManager.Play(sequence);

                    // When this clip stops, OnCarWindowOpenAudioStopped_3 moves on to the signal
                    // state.
                    _carWindowOpenAudio_3.Stopped += OnCarWindowOpenAudioStopped_3;
                }
                else
                {
                    AudioSequence sequence = new AudioSequence(_incorrectSfx, _tryCauseAgainAudio_3);
                    AudioManager.Play(sequence);
                    AudioManager.SetLastInstruction(_selectCauseTimeoutAudio_3);
                }
            }
            else
            {
                _draggable_3.Location = _textBackdropGraphic_3.GetMidPoint() - new Point(_draggable_3.Width / 2, _draggable_3.Height / 2);
            }
        }

        /// <summary>
        /// Resets the cause phase when the label is closed, with the cause selection prompt as the
        /// last instruction.
        /// </summary>
        void OnDraggableClosedFromCause_3(Object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx, 0.5f, false, false);
            _selectCauseEffectText_3.Enable();
            _selectCauseEffectText_3.ClearSelections();
            _draggable_3.Location = new Point(-10000, -10000);
            AudioManager.SetLastInstruction(_selectCauseTimeoutAudio_3);
        }

        /// <summary>
        /// Detaches itself so the signal state is entered once per stop.
        /// </summary>
        void OnCarWindowOpenAudioStopped_3(Object sender, AudioEventArgs e)
        {
            _carWindowOpenAudio_3.Stopped -= OnCarWindowOpenAudioStopped_3;
            GoToState(PRACTICE_1_SIGNAL_STATE_3);
        }

        /// <summary>
        /// Signal state: the sentence is turned into whole-word choices and the learner must click
        /// "so".
        /// </summary>
        [State(PRACTICE_1_SIGNAL_STATE_3)]
        public void Practice1SignalState_3()
        {
            Int32 interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    // The click-here clip field is disposed and cleared before it is created
                    // again, matching the backdrop handling in the effect state.
                    _clickHereAudio_3.SafeDispose();
                    _clickHereAudio_3 = null;

                    _clickSignalAudio_3 = InitializeAudio("clickSignal", AudioType.Narration, AudioRequirement.Optional, true);
                    _yesSignalIsSoAudio_3 = InitializeAudio("yesSignalIsSo", AudioType.Narration, AudioRequirement.Optional, true);
                    _trySignalAgainAudio_3 = InitializeAudio("trySignalAgain", AudioType.Narration, AudioRequirement.Optional, true);
                    _clickHereAudio_3 = InitializeAudio("clickHere", AudioType.Narration, AudioRequirement.Optional, true);
                    _clickSignalTimeoutAudio_3 = InitializeAudio("clickSignalTimeout", AudioType.Narration, AudioRequirement.Optional, true);

                    // Both draggable handlers are removed and none are added, so the label plays
                    // no part in this state.
                    _draggable_3.Closed -= OnDraggableClosedFromCause_3;
                    _draggable_3.PressEnded -= OnDraggableReleasedFromCause_3;

                    _selectCauseEffectText_3.ChoicePressed -= OnSelectCauseChoicePressed_3;
                    _selectCauseEffectText_3.ChoicePressed += OnSelectSignalChoicePressed_3;

                    // Selections are cleared and the two part choices removed before every word is
                    // added as its own choice.
                    _selectCauseEffectText_3.ClearSelections();
                    _selectCauseEffectText_3.RemoveAllChoices();
                    _selectCauseEffectText_3.AddAllWordsAsChoices();

                    _selectCauseEffectText_3.Toggle = true;
                    // The attempt counter restarts at 0 each time this state begins, and
                    // OnSelectSignalChoicePressed_3 increments it.
                    _signalWordAttempts_3 = 0;
                    break;

                case 1:
                    WaitForAudio(_clickSignalAudio_3);
                    AudioManager.SetLastInstruction(_clickSignalTimeoutAudio_3);
                    break;
                case 2:
                    EnableUserInput(15 * 1000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Grades one word press: the word is removed as a choice so it cannot be pressed again,
        /// and the attempt count rises before the checks.
        /// </summary>
        void OnSelectSignalChoicePressed_3(Object sender, ChoicePressEventArgs e)
        {
            _selectCauseEffectText_3.RemoveChoice(e.ChoicePressed, e.ChoiceOccurrence);
            _signalWordAttempts_3 += 1;

            // "so" is accepted on any attempt; the case-sensitive comparison means only that exact
            // word passes.
            if (e.ChoicePressed == "so")
            {
                DisableUserInput(true);
                // The handler detaches itself and input is disabled, so no further presses are
                // graded while the correct feedback plays.
                _selectCauseEffectText_3.ChoicePressed -= OnSelectSignalChoicePressed_3;
                _selectCauseEffectText_3.HighlightChoice("so", 1);

                var sequence = new AudioSequence(_correctSfx, _yesSignalIsSoAudio_3);
                AudioManager.Play(sequence);

                _yesSignalIsSoAudio_3.Stopped += OnYesSignalIsSoAudioStopped_3;
            }
            else if (_signalWordAttempts_3 <= 1)
            {
                var sequence = new AudioSequence(_incorrectSfx, _trySignalAgainAudio_3);
                AudioManager.Play(sequence);
            }
            else
            {
                // After two misses, every choice except "so" is removed and "so" is highlighted,
                // so the next press can only be the correct word.
                _selectCauseEffectText_3.ClearSelections();
                _selectCauseEffectText_3.RemoveAllChoices();
                _selectCauseEffectText_3.AddChoice("so", 1, true, false);
                _selectCauseEffectText_3.HighlightChoice("so", 1);

                var sequence = new AudioSequence(_incorrectSfx, _clickHereAudio_3);
                AudioManager.Play(sequence);
            }
        }

        /// <summary>
        /// Leaves for the cleanup state after the correct-signal narration stops, once per
        /// subscription.
        /// </summary>
        void OnYesSignalIsSoAudioStopped_3(Object sender, AudioEventArgs e)
        {
            _yesSignalIsSoAudio_3.Stopped -= OnYesSignalIsSoAudioStopped_3;
            GoToState(PRACTICE_1_CLEAN_STATE_3);
        }

        /// <summary>
        /// Cleanup state: step 0 does nothing, step 1 fades out, step 2 disposes every practice
        /// element and clip, and step 3 starts the swap scene.
        /// </summary>
        [State(PRACTICE_1_CLEAN_STATE_3)]
        public void Practice1CleanState_3()
        {
            Int32 interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:

                    break;

                case 1:
                    FadeOutElements(0, true);
                    break;

                case 2:
                    // The fields still hold the disposed objects after this; Swap1State_3 disposes
                    // the backdrop and boxes again and assigns new ones.
                    DisposeMany(_carPictureGraphic_3, _backpackPictureGraphic_3, _textBackdropGraphic_3, _selectCauseEffectText_3);
                    DisposeMany(_causeBox_3, _effectBox_3, _draggable_3);

                    DisposeMany(_nowYouTryAudio_3,
                                            _dragEffectAudio_3, _carBackpackPassageAudio_3, _areYouSureAudio_3, _yesEffectIsAudio_3, _backpackWetAudio_3,
                                            _tryEffectAgainAudio_3, _dragEffectTimeoutAudio_3, _selectEffectTimeoutAudio_3, _clickHereAudio_3);

                    DisposeMany(_dragCauseAudio_3, _yesCauseIsAudio_3, _carWindowOpenAudio_3, _tryCauseAgainAudio_3, _dragCauseTimeoutAudio_3, _selectCauseTimeoutAudio_3);

                    DisposeMany(_clickSignalAudio_3, _yesSignalIsSoAudio_3, _trySignalAgainAudio_3, _clickSignalTimeoutAudio_3);

                    break;

                case 3:
                    GoToState(SWAP_1_STATE_3);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// First swap state: rebuilds the backdrop and boxes, creates the six text pieces, and
        /// waits for a press on the backdrop.
        /// </summary>
        [State(SWAP_1_STATE_3)]
        public void Swap1State_3()
        {
            Int32 interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    _textBackdropGraphic_3.SafeDispose();
                    _textBackdropGraphic_3 = null;

                    _causeBox_3.SafeDispose();
                    _causeBox_3 = null;

                    _effectBox_3.SafeDispose();
                    _effectBox_3 = null;

                    _textBackdropGraphic_3 = InitializeGraphic("textBackdrop", null, false, true);
                    _textBackdropGraphic_3.Enable();
                    // The backdrop itself is made pressable; pressing it is the only way out of
                    // this state.
                    _textBackdropGraphic_3.Pressed += OnSwappableTextPressed_3;

                    // One text is created for each slot of _swappableTexts_3, so
                    // SWAPPABLE_STRINGS_BEFORE_3 needs at least as many entries as the array.
                    for (Int32 i = 0; i < _swappableTexts_3.Count(); i++)
                    {
                        _swappableTexts_3[i] = InitializeText(SWAPPABLE_STRINGS_BEFORE_3[i], _textBackdropGraphic_3);
                    }

                    _effectFirstAudio_3 = InitializeAudio("effectFirst", AudioType.Narration, AudioRequirement.Optional, true);
                    _clickSentenceForSwapAudio_3 = InitializeAudio("clickSentenceForSwap", AudioType.Narration, AudioRequirement.Optional, true);

                    _causeBox_3 = new Box(MediaSet, Factory, StateManager, "causeBox", "causeBox_hi");
                    _effectBox_3 = new Box(MediaSet, Factory, StateManager, "effectBox", "effectBox_hi");

                    break;

                case 1:
                    _textBackdropGraphic_3.Location = new Point(30, 180);
                    // Each box is centered on X 200 or X 600, 30 below the backdrop: a width of
                    // 160 puts them at X 120 and 520.
                    _causeBox_3.Location = new Point(200 - (_causeBox_3.Width / 2), _textBackdropGraphic_3.Y + _textBackdropGraphic_3.Height + 30);
                    _effectBox_3.Location = new Point(600 - (_effectBox_3.Width / 2), _causeBox_3.Location.Y);

                    // _causeBox_3 is the one on the left so it should be the car
                    _causeBox_3.SetText(CAR_WINDOW_TEXT_PARTS_3[0] + ".");
                    _effectBox_3.SetText(CAR_WINDOW_TEXT_PARTS_3[1] + ".");

                    // Fixed positions place the six pieces on two lines at Y 10 and Y 40; indices
                    // 0 to 5 are used directly, so the array needs at least six slots.
                    _swappableTexts_3[0].Location = new Point(10, 10);
                    _swappableTexts_3[1].Location = new Point(199, 10);
                    _swappableTexts_3[2].Location = new Point(320, 10);
                    _swappableTexts_3[3].Location = new Point(352.5, 10);
                    _swappableTexts_3[4].Location = new Point(10, 40);
                    _swappableTexts_3[5].Location = new Point(98, 40);

                    foreach (var item in _swappableTexts_3)
                    {
                        item.FontFamily = FontFamily.System;
                        item.Enable();
                        // Every piece is enabled with PassthroughEvents set to true, after its
                        // font is set.
                        item.PassthroughEvents = true;
                    }

                    FadeInElements(0, true);

                    break;
                case 2:
                    WaitForAudio(_effectFirstAudio_3);
                    break;

                case 3:
                    WaitForInstruction(_clickSentenceForSwapAudio_3);
                    _textBackdropGraphic_3.Highlight();
                    break;

                case 4:
                    EnableUserInput(15 * 1000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// A single press on the backdrop unhighlights it, detaches this handler so it cannot fire
        /// twice, and starts the swap animation state.
        /// </summary>
        void OnSwappableTextPressed_3(Object sender, PressEventArgs e)
        {
            AudioManager.PlaySfx(_clickSfx, 0.5f, false, false);

            _textBackdropGraphic_3.Unhighlight();

            _textBackdropGraphic_3.Pressed -= OnSwappableTextPressed_3;

            GoToState(SWAP_2_STATE_3);
        }

        /// <summary>
        /// Second swap state: animates the pieces into swapped positions, replaces their text,
        /// plays the swapped passage, and hands off to SWAP_3_STATE_3.
        /// </summary>
        [State(SWAP_2_STATE_3)]
        public void Swap2State_3()
        {
            Int32 interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:

                    _carBackpackSwappedPassageAudio_3 = InitializeAudio("carBackpackSwappedPassage", AudioType.Narration, AudioRequirement.Optional, true);
                    break;

                case 1:
                    // Each of the six moves takes FADE_TIME and is handed to StateManager.WaitFor;
                    // the new coordinates reorder the pieces across the two lines.
                    StateManager.WaitFor(_swappableTexts_3[0].MoveTo(new Point(532.5, 10), FADE_TIME));
                    StateManager.WaitFor(_swappableTexts_3[1].MoveTo(new Point(10, 39.5), FADE_TIME));
                    StateManager.WaitFor(_swappableTexts_3[2].MoveTo(new Point(465.75, 10), FADE_TIME));
                    StateManager.WaitFor(_swappableTexts_3[3].MoveTo(new Point(10, 10), FADE_TIME));
                    StateManager.WaitFor(_swappableTexts_3[4].MoveTo(new Point(364.85, 10), FADE_TIME));
                    StateManager.WaitFor(_swappableTexts_3[5].MoveTo(new Point(125, 39.5), FADE_TIME));
                    break;

                case 2:
                    // The text is replaced only after step 1's moves, index by index from
                    // SWAPPABLE_STRINGS_AFTER_3, which must have an entry for every slot.
                    for (Int32 i = 0; i < _swappableTexts_3.Count(); i++)
                    {
                        _swappableTexts_3[i].SetText(SWAPPABLE_STRINGS_AFTER_3[i]);
                    }
                    break;

                case 3:
                    WaitForAudio(_carBackpackSwappedPassageAudio_3);
                    break;

                case 4:
                    GoToState(SWAP_3_STATE_3);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
    }
}
