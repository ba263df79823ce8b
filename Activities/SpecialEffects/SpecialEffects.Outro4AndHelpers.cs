/*
 * Runs the lesson-4 outro and supplies shared helpers for the SpecialEffects activity.
 * OutroState_4 is called once per interaction of its state and switches on
 * StateManager.Interaction. In turn, it loads media, changes the screen between two fades, plays
 * the outro video and then gives control back to the user with the Let's Go button. The fade,
 * state-change, box-layout and progress-dot helpers are written for this class's other state
 * methods as well. The fade helpers pass their events to StateManager.WaitFor unless told not to.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Helpers;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.SpecialEffects
{
    public partial class SpecialEffects : Activity
    {
        /// <summary>
        /// The lesson-4 states named here.
        /// </summary>
        private enum States_4
        {
            Outro = OUTRO_STATE_4
        }

        /// <summary>
        /// Interactions of the lesson-4 outro state, in the order they run.
        /// </summary>
        private enum OutroStateInteractions_4
        {
            Initialize,
            Setup,
            PlayVideo,
            FinalizeActivity
        }

        #region States

        #region Outro
        /// <summary>
        /// The attribute ties this method to the OUTRO_STATE_4 value, and the cases below follow
        /// the order of OutroStateInteractions_4.
        /// </summary>
        [State((int)States_4.Outro)]
        public void OutroState_4()
        {
            switch (StateManager.Interaction)
            {
                case (int)OutroStateInteractions_4.Initialize:
                    _outroVideo_4 = InitializeVideo("outro", null, true);
                    _clickLetsGoAudio_4 = InitializeAudio("clickLetsGo", AudioType.Instruction, AudioRequirement.Retrieve, true);

                    // Setup hides the progress dots and places the video between this fade and the
                    // FadeInElements call that follows.
                    FadeOutElements();

                    // Scores are recorded here, before the video plays.
                    SetPercentageScoresData(_scores_4);
                    break;
                case (int)OutroStateInteractions_4.Setup:
                    _progressDots_4.Hide();
                    _outroVideo_4.Location = new Point(0, 0);
                    FadeInElements();
                    break;
                case (int)OutroStateInteractions_4.PlayVideo:
                    StateManager.WaitFor(_outroVideo_4.Play());
                    break;
                case (int)OutroStateInteractions_4.FinalizeActivity:
                    FadeOutElements();
                    // Input is re-enabled only in this last step, after the final fade.
                    EnableUserInput();
                    AudioManager.PlayInstruction(_clickLetsGoAudio_4);
                    NavBar.EnableButton(NavBarButton.LetsGo);
                    NavBar.LegacyShow(false, false);
                    break;
                default:
                    // Any interaction value past FinalizeActivity repeats the current interaction
                    // instead of advancing.
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
        #endregion

        #region Helpers

        private void GoToState(int state)
        {
            // Input is turned off before the state changes, so it stays off in the next state
            // until something calls EnableUserInput.
            DisableUserInput();
            StateManager.GoToState(state);
        }

        /// <summary>
        /// Despite the name, this fades _fadeGraphic in over FADE_TIME, starting after delayMs.
        /// With wait false the fade runs but is not passed to WaitFor. FadeInElements does the
        /// reverse with FadeOut.
        /// </summary>
        private void FadeOutElements(int delayMs = 0, bool wait = true)
        {
            var waitEvent = _fadeGraphic.FadeIn(FADE_TIME, delayMs);

            if (wait)
            {
                StateManager.WaitFor(waitEvent);
            }
        }
        private void FadeInElements(int delayMs = 0, bool wait = true)
        {
            var waitEvent = _fadeGraphic.FadeOut(FADE_TIME, delayMs);

            if (wait)
            {
                StateManager.WaitFor(waitEvent);
            }
        }

        /// <summary>
        /// Calls SafeDispose on each argument in order, and passing no arguments loops zero times.
        /// </summary>
        private static void DisposeMany(params IDisposable[] disposables)
        {
            foreach (var toDispose in disposables)
            {
                toDispose.SafeDispose();
            }
        }

        /// <summary>
        /// Fills every existing slot of _randomPositives in place, numbering the media names from
        /// 1: slot 0 gets "positiveStatement1", slot 1 gets "positiveStatement2", and so on. The
        /// collection's size is not changed.
        /// </summary>
        private void InitializeRandomPositives()
        {
            for (var i = 0; i < _randomPositives.Count(); i++)
            {
                _randomPositives[i] = InitializeAudio("positiveStatement" + (i + 1));
            }
        }

        private IAudio GetRandomPositive()
        {
            return _randomPositives[Random(_randomPositives.Count())];
        }

        /// <summary>
        /// Stacks the boxes in one column at x with a 5-pixel gap, roughly centred on y = 265. The
        /// spacing uses the first box's height for every box, and an empty collection makes First
        /// throw InvalidOperationException.
        /// </summary>
        private static void DistributeBoxes(ICollection<Box> boxes, int x)
        {
            var height = (int)boxes.First().Height;
            var halfNumBoxes = boxes.Count / 2;

            // position the boxes
            if (boxes.Count % 2 == 0)
            {
                // Even example: four boxes of height 100 give y = 265 - (2 * 105 - 2) = 57, so the
                // tops are at 57, 162, 267 and 372 and the middle gap lies across 265.
                var y = 265 - (halfNumBoxes * (height + 5) - 2);

                foreach (var box in boxes)
                {
                    box.Location = new Point(x, y);
                    y += height + 5;
                }
            }
            else
            {
                // Odd example: three boxes of height 100 give y = 265 - (105 + 50) = 110, so the
                // tops are at 110, 215 and 320, and the middle box spans 215 to 315 with its
                // centre on 265.
                var y = 265 - (halfNumBoxes * (height + 5) + height / 2);

                foreach (var box in boxes)
                {
                    box.Location = new Point(x, y);
                    y += height + 5;
                }
            }
        }

        /// <summary>
        /// Maps the attempt count for the dot at index to a status and, when award is true, a
        /// booster bit. A count of 1 gives Awesome and orange, 2 gives Success and green, and 3 or
        /// more, or any negative count, gives Wrong and red.
        /// </summary>
        private void SetProgressDots(IProgressDots dots, int index, int attempts, bool award = false)
        {
            switch (attempts)
            {
                case 0:
                    // Zero is treated as a caller error and throws instead of marking a dot.
                    throw new Exception("Should be impossible to set progress dots on 0 attempts.");
                case 1:
                    dots.SetStatus(ProgressDotStatus.Awesome, index);

                    if (award)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Orange);
                    }
                    break;

                case 2:
                    dots.SetStatus(ProgressDotStatus.Success, index);

                    if (award)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Green);
                    }
                    break;

                default:
                    dots.SetStatus(ProgressDotStatus.Wrong, index);

                    if (award)
                    {
                        RewardManager.AddBoosterBit(BoosterBitColor.Red);
                    }
                    break;
            }
        }
        #endregion
    }
}
