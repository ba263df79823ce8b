/*
 * Runs state 2 of the main-idea activity as a series of numbered interactions, choosing a branch
 * by StateManager.Interaction on each call. Interaction 0 loads the sprites and audio clips, and
 * interaction 1 lays out the story text. Interactions 2 to 11 narrate the title, highlight each
 * story line in time with its clip, and present the topic bubble. Interaction 12 wires press
 * handlers for the topic bubble, three answer boxes and the check button, then reads the question
 * and options; interaction 13 flashes the options and reopens input. The fields _answerSelected
 * and _isCorrectOnFirstAnswer carry the choice from the box handlers to the check button, which
 * branches to state 4 or state 3.
 */
using Imagine.Activities;
using Imagine.Interface.Event;
using Imagine.Interface;
using Imagine.Interface.Components;
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix;
using Imagine.Interface.Maps;
using Imagine.Interface.Tools;
using Imagine.Interface.Attributes;
using Imagine.Interface.Static;

using Imagine.Interface.Manager;

namespace Imagine.Activities.IntroToMainIdea
{
    public partial class IntroToMainIdea : Activity
    {
        #region State 2

        // State 2: Show Story Title and proceed to show a topical sentence

        [State(2)]
        public void State2()
        {
            // Interaction reset.
            if (this.StateManager.Interaction == 0)
            {
                // Variables
                this.AudioManager.InterruptAudio();
                // Input stays off through the narrated interactions and is turned back on only at
                // the end of interaction 13 by EnableUserInput.
                this.DisableUserInput(true);

                // Ink glitches
                this._textMainIdea.Dispose();

                // Graphics
                this._sorryTextBox = this.InitializeGraphic("sorry_textbox");
                this._sorryIcon = this.InitializeGraphic("Sorry_icon");

                this._topicBubble1 = this.InitializeGraphic("topicbubble1");
                // Highlight sprites are built with their owning sprite as second argument and
                // stored in HighlightSprite here, before any Highlight call in later interactions.
                this._topicBubble1.HighlightSprite = this.InitializeGraphic("topicbubble1_hi", this._topicBubble1);

                this._sorry1Box1 = this.InitializeGraphic("Sorry1_box1");
                this._sorry1Box2 = this.InitializeGraphic("Sorry1_box2");
                this._sorry1Box3 = this.InitializeGraphic("Sorry1_box3");

                this._sorry1Box1.HighlightSprite = this.InitializeGraphic("Sorry1_box1_hi", this._sorry1Box1);
                this._sorry1Box2.HighlightSprite = this.InitializeGraphic("Sorry1_box2_hi", this._sorry1Box2);
                this._sorry1Box3.HighlightSprite = this.InitializeGraphic("Sorry1_box3_hi", this._sorry1Box3);

                // Only boxes 2 and 3 and the check button get a dim GraySprite; box 1 has none.
                this._sorry1Box2.GraySprite = this.InitializeGraphic("Sorry1_box2_dim", this._sorry1Box2);
                this._sorry1Box3.GraySprite = this.InitializeGraphic("Sorry1_box3_dim", this._sorry1Box3);

                // The check button takes separate normal, highlighted and mouse-down images; its
                // PressBegan handler in interaction 12 calls ShowDepressed.
                this._checkButton = this.InitializeButtonSprite("check_button", "check_button_hi", "check_button_mousedown");
                this._checkButton.GraySprite = this.InitializeGraphic("check_button_dim", this._checkButton);

                // VO
                this._imiq2 = this.InitializeAudio("IMIQ_2", AudioType.VO, AudioRequirement.ThreadsOnExit, true);
                this._imiq3 = this.InitializeAudio("IMIQ_3", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq4 = this.InitializeAudio("IMIQ_4", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq5 = this.InitializeAudio("IMIQ_5", AudioType.VO, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);

                this._imiq6 = this.InitializeAudio("IMIQ_6", AudioType.VO, AudioRequirement.Blocking, true);
                this._imiq6b = this.InitializeAudio("IMIQ_6b", AudioType.VO, AudioRequirement.Blocking, true);

                this._imiq8 = this.InitializeAudio("IMIQ_8", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq9 = this.InitializeAudio("IMIQ_9", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq10 = this.InitializeAudio("IMIQ_10", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq11 = this.InitializeAudio("IMIQ_11", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq12 = this.InitializeAudio("IMIQ_12", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);

                this._imiq13 = this.InitializeAudio("IMIQ_13", AudioType.VO, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);

                this._imiq14 = this.InitializeAudio("IMIQ_14", AudioType.VO, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq15 = this.InitializeAudio("IMIQ_15", AudioType.VO, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq16 = this.InitializeAudio("IMIQ_16", AudioType.VO, AudioRequirement.Blocking, true);
                this._imiq16b = this.InitializeAudio("IMIQ_16b", AudioType.VO, AudioRequirement.Blocking, true);

                this._imiq17 = this.InitializeAudio("IMIQ_17", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq18 = this.InitializeAudio("IMIQ_18", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq19 = this.InitializeAudio("IMIQ_19", AudioType.VO, AudioRequirement.Blocking, true);
                this._imiq19b = this.InitializeAudio("IMIQ_19b", AudioType.VO, AudioRequirement.Blocking, true);

                this._imiq20 = this.InitializeAudio("IMIQ_20", AudioType.VO, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);

                this._imiq29 = this.InitializeAudio("IMIQ_29", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);

                // _imiq90 and _imiq91 are played when boxes 1 and 2 are pressed in interaction 12;
                // box 3 plays _imiq12 instead.
                this._imiq90 = this.InitializeAudio("IMIQ_90", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiq91 = this.InitializeAudio("IMIQ_91", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);

                // _circleTopicEff is played with PlaySfx in interaction 10 and is never passed to
                // WaitFor.
                this._circleTopicEff = this.InitializeAudio("Circletopic", AudioType.SFX, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);

                // The title clip and the five line clips pair one to one with _storyTitle and
                // _storyLine1 to _storyLine5 in the SyncHighlight calls of interactions 3 to 8.
                this._imiqSorryTitle = this.InitializeAudio("IMIQ_sorry_title", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiqSorryLine1 = this.InitializeAudio("IMIQ_sorry_line1", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiqSorryLine2 = this.InitializeAudio("IMIQ_sorry_line2", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiqSorryLine3 = this.InitializeAudio("IMIQ_sorry_line3", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiqSorryLine4 = this.InitializeAudio("IMIQ_sorry_line4", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
                this._imiqSorryLine5 = this.InitializeAudio("IMIQ_sorry_line5", AudioType.VO_Option, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);

                // _incorrect is played by the check button when the recorded answer is not box 1.
                this._incorrect = this.InitializeAudio("Incorrect", AudioType.SFX, requirement: AudioRequirement.ThreadsOnExit, waitForDownload: true);
            }

            // Positioning and display
            else if (this.StateManager.Interaction == 1)
            {
                // The icon and the text box were created in interaction 0 and are only positioned
                // here.
                this._sorryIcon.Location = new Point(540, 347);
                this._sorryTextBox.Location = new Point(20, 20);

                // The story texts are created here, not in interaction 0, so they exist only from
                // interaction 1 onward.
                this._storyTitle = this.InitializeText("Two Amazing Words: I'm Sorry", 24);
                this._storyTitle.BoldAllText();
                // Centers the title on an 800-pixel width: a title 400 wide gets x = (800 - 400) /
                // 2 = 200. Width is read after BoldAllText, so centering uses the width as it
                // stands after bolding.
                this._storyTitle.Location = new Point((800 - this._storyTitle.Width) / 2, 75);
                // One above the icon's ZIndex so the title is layered over the icon.
                this._storyTitle.ZIndex = this._sorryIcon.ZIndex + 1;

                this._storyLine1 = this.InitializeText("You use a lot of phrases, but you might have noticed that some have more power than others. One of these is the phrase \"I'm sorry.\" It's the best thing to say when you've hurt a friend's feelings. What can this magical phrase do? It can:", 18);
                this._storyLine1.WordWrap = true;
                // WordWrap with a fixed Width of 674 lets the opening paragraph run over several
                // rows from y 113, above the first bullet row at y 212.
                this._storyLine1.Width = 674;
                this._storyLine1.Location = new Point(60, 113);

                this._storyLine2 = this.InitializeText("Help you feel better the minute the words \"I'm sorry\" leave your mouth.", 18);
                // Bullet rows step down by 38 pixels (212, 250, 288). Each bullet is a size-38
                // period placed 18 pixels left of its line (80 versus 98) and 23 pixels higher
                // (189 versus 212).
                this._storyLine2.Location = new Point(98, 212);
                this._storyBullet2 = this.InitializeText(".", 38);
                this._storyBullet2.Location = new Point(80, 189);

                this._storyLine3 = this.InitializeText("Help your friend feel better too. She will probably smile.", 18);
                this._storyLine3.Location = new Point(98, 250);
                this._storyBullet3 = this.InitializeText(".", 38);
                this._storyBullet3.Location = new Point(80, 227);

                this._storyLine4 = this.InitializeText("Make your friendships stronger.", 18);
                this._storyLine4.Location = new Point(98, 288);
                this._storyBullet4 = this.InitializeText(".", 38);
                this._storyBullet4.Location = new Point(80, 265);

                this._storyLine5 = this.InitializeText("So the next time you've hurt someone, try it. See how powerful the phrase \"I'm sorry\" can be.", 18);
                this._storyLine5.WordWrap = true;
                this._storyLine5.Width = 655;
                // The closing paragraph wraps at Width 655 and starts at y 326, one 38-pixel step
                // below the last bullet row at 288.
                this._storyLine5.Location = new Point(60, 326);
            }

            // Topic intro narration
            else if (this.StateManager.Interaction == 2)
            {
                // WaitFor hands the playing clip to StateManager; every narrated step below
                // follows the same pattern.
                this.StateManager.WaitFor(this.AudioManager.Play(this._imiq2));
            }

            // Title highlighting
            else if (this.StateManager.Interaction == 3)
            {
                // @title_hi
                this.StateManager.WaitFor(this.SyncHighlight(this._storyTitle, this._imiqSorryTitle));
            }

            // Story highlighting
            else if (this.StateManager.Interaction == 4)
            {
                // _circleTopic is created only when Student.L1 and Student.L2 differ; interactions
                // 10 and 11 test the same condition, and interaction 12 checks for null before
                // disposing it.
                if (Student.L1 != Student.L2)
                {
                    this._circleTopic = this.InitializeGraphic("circleTopic");
                }

                // @pattern_hi_1
                this.StateManager.WaitFor(this.SyncHighlight(this._storyLine1, this._imiqSorryLine1));
            }

            // @pattern_hi_2
            else if (this.StateManager.Interaction == 5)
            {
                // Interactions 5 to 8 each highlight the next story line, top to bottom, with its
                // matching clip.
                this.StateManager.WaitFor(this.SyncHighlight(this._storyLine2, this._imiqSorryLine2));
            }

            // @pattern_hi_3
            else if (this.StateManager.Interaction == 6)
            {
                this.StateManager.WaitFor(this.SyncHighlight(this._storyLine3, this._imiqSorryLine3));
            }

            // @pattern_hi_4
            else if (this.StateManager.Interaction == 7)
            {
                this.StateManager.WaitFor(this.SyncHighlight(this._storyLine4, this._imiqSorryLine4));
            }

            // @pattern_hi_5
            else if (this.StateManager.Interaction == 8)
            {
                this.StateManager.WaitFor(this.SyncHighlight(this._storyLine5, this._imiqSorryLine5));
            }

            // Topic introduction
            else if (this.StateManager.Interaction == 9)
            {
                // Called once, after the last SyncHighlight of interaction 8 and before the topic
                // bubble is placed.
                this.SyncHighlightCleanUp();

                // Centers the bubble horizontally on the top edge: a bubble 600 wide lands at x =
                // (800 - 600) / 2 = 100, y 0.
                this._topicBubble1.Location = new Point((800 - this._topicBubble1.Width) / 2, 0);

                 // _imiq3 starts only after the bubble has been placed, and the interaction waits
                 // on it.
                 this.StateManager.WaitFor(this.AudioManager.Play(this._imiq3));
            }

            // Introduce central idea in topic sentence
            else if (this.StateManager.Interaction == 10)
            {
                if (Student.L1 != Student.L2)
                {
                    // ZIndex 99 layers the circle above the other sprites. The sound effect is
                    // started without WaitFor, so only _imiq4 holds the interaction.
                    this._circleTopic.Location = new Point(452, 2);
                    this._circleTopic.ZIndex = 99;
                    AudioManager.PlaySfx(this._circleTopicEff, 0.5f);
                    this.StateManager.WaitFor(this.AudioManager.Play(this._imiq4));
                }
            }

            // Turn the topic into a question
            else if (this.StateManager.Interaction == 11)
            {
                // When Student.L1 equals Student.L2, interactions 10 and 11 call nothing at all,
                // not even WaitFor.
                if (Student.L1 != Student.L2)
                {
                    this.StateManager.WaitFor(this.AudioManager.Play(this._imiq5));
                }
            }

            else if (this.StateManager.Interaction == 12)
            {
                // _circleTopic may never have been created if interaction 4 skipped it, hence the
                // check before Dispose.
                if (this._circleTopic != null)
                {
                    this._circleTopic.Dispose();
                }

                // Pressing the bubble plays _imiq29 without WaitFor and highlights the bubble
                // until the press ends.
                this._topicBubble1.PressBegan += (s, e) =>
                {
                    this.AudioManager.Play(this._imiq29);

                    this._topicBubble1.Highlight();
                };

                this._topicBubble1.PressEnded += (s, e) =>
                {
                    this._topicBubble1.Unhighlight();
                };

                this._topicBubble1.Enable();

                // Each box's PressBegan plays that box's own clip (_imiq90, _imiq91 or _imiq12),
                // stops the flashing started by _imiq11 in interaction 13, and highlights the box
                // while it is held.
                this._sorry1Box1.PressBegan += (s, e) =>
                {
                    this.AudioManager.Play(this._imiq90);
                    this._sorry1Box1.StopFlashing();

                    this._sorry1Box1.Highlight();
                };

                this._sorry1Box1.PressEnded += (s, e) =>
                {
                    this._sorry1Box1.Unhighlight();
                };

                // Pressed records the choice in _answerSelected and leaves only this box
                // highlighted.
                this._sorry1Box1.Pressed += (s, e) =>
                {
                    this._sorry1Box1.Highlight();
                    this._sorry1Box2.Unhighlight();
                    this._sorry1Box3.Unhighlight();

                    this._answerSelected = 1;

                    // Box 1 is the answer the check button accepts. After a failed check,
                    // _isCorrectOnFirstAnswer is false and choosing box 1 jumps straight to state
                    // 4 without the check button. Otherwise the check button is enabled and starts
                    // flashing.
                    if (this._isCorrectOnFirstAnswer == false)
                    {
                        StateManager.GoToState(4);
                    }
                    else
                    {
                        this._checkButton.Enable();
                        this._checkButton.StartFlashing();
                    }
                };

                this._sorry1Box1.Enable();

                this._sorry1Box2.PressBegan += (s, e) =>
                {
                    this.AudioManager.Play(this._imiq91);
                    this._sorry1Box2.StopFlashing();

                    this._sorry1Box2.Highlight();
                };

                this._sorry1Box2.PressEnded += (s, e) =>
                {
                    this._sorry1Box2.Unhighlight();
                };

                // Boxes 2 and 3 always go through the check button, whatever
                // _isCorrectOnFirstAnswer holds.
                this._sorry1Box2.Pressed += (s, e) =>
                {
                    this._sorry1Box1.Unhighlight();
                    this._sorry1Box2.Highlight();
                    this._sorry1Box3.Unhighlight();

                    this._answerSelected = 2;

                    this._checkButton.Enable();
                    this._checkButton.StartFlashing();
                };

                this._sorry1Box2.Enable();

                this._sorry1Box3.PressBegan += (s, e) =>
                {
                    this.AudioManager.Play(this._imiq12);
                    this._sorry1Box3.StopFlashing();

                    this._sorry1Box3.Highlight();
                };

                this._sorry1Box3.PressEnded += (s, e) =>
                {
                    this._sorry1Box3.Unhighlight();
                };

                this._sorry1Box3.Pressed += (s, e) =>
                {
                    this._sorry1Box1.Unhighlight();
                    this._sorry1Box2.Unhighlight();
                    this._sorry1Box3.Highlight();

                    this._answerSelected = 3;

                    this._checkButton.Enable();
                    this._checkButton.StartFlashing();
                };

                this._sorry1Box3.Enable();

                // Set true each time interaction 12 runs; in this state only the check button's
                // wrong-answer path sets it false.
                this._isCorrectOnFirstAnswer = true;

                // Stops the flashing started by a box press and shows the pressed image.
                this._checkButton.PressBegan += (s, e) =>
                {
                    this._checkButton.StopFlashing();
                    this._checkButton.ShowDepressed();
                };

                this._checkButton.Pressed += (s, e) =>
                {
                    // Returns before any state change or Disable call when box 1 has already been
                    // disposed.
                    if (this._sorry1Box1.IsDisposed == true)
                    {
                        // Encounters null reference exception sometimes, but not able to reproduce.
                        return;
                    }

                    // _answerSelected holds whatever the last box press set, and the button is
                    // enabled only from a box's Pressed handler. Example: a value of 1 goes to
                    // state 4; 2 or 3 plays _incorrect, clears _isCorrectOnFirstAnswer and goes to
                    // state 3, so a later press on box 1 skips the check.
                    if (this._answerSelected == 1)
                    {
                        StateManager.GoToState(4);
                    }
                    else
                    {
                        this.AudioManager.PlaySfx(this._incorrect, 0.5f);
                        this._isCorrectOnFirstAnswer = false;
                        StateManager.GoToState(3);
                    }

                    // Disable runs after GoToState returns, in both branches.
                    this._checkButton.Disable();
                };

                // @Question
                this._imiq8.Started += (s, e) =>
                {
                    // @Pos 1
                    this._sorry1Box1.Resize(0.9);
                    // Each option clip places its box as the clip starts: boxes go to x 50, 215
                    // and 377 on row y 380, each after Resize(0.9). Each box is highlighted while
                    // its clip plays and unhighlighted when the clip stops.
                    this._sorry1Box1.Location = new Point(50, 380);
                    this._sorry1Box1.Highlight();
                };

                this._imiq8.Stopped += (s, e) =>
                {
                    this._sorry1Box1.Unhighlight();
                };

                this._imiq9.Started += (s, e) =>
                {
                    // @Pos 2
                    this._sorry1Box2.Resize(0.9);
                    this._sorry1Box2.Location = new Point(215, 380);
                    this._sorry1Box2.Highlight();
                };

                this._imiq9.Stopped += (s, e) =>
                {
                    this._sorry1Box2.Unhighlight();
                };

                this._imiq10.Started += (s, e) =>
                {
                    // @Pos 3
                    this._sorry1Box3.Resize(0.9);
                    this._sorry1Box3.Location = new Point(377, 380);
                    this._sorry1Box3.Highlight();
                };

                this._imiq10.Stopped += (s, e) =>
                {
                    this._sorry1Box3.Unhighlight();
                };

                // The sequence plays _imiq6, the three option clips and _imiq6b in that order. The
                // Started and Stopped handlers above are attached before this Play, so each box
                // appears as its option is read.
                this.StateManager.WaitFor(this.AudioManager.Play(this.InitializeAudioSequence(this._imiq6, this._imiq8, this._imiq9, this._imiq10, this._imiq6b)));
            }

            else if (this.StateManager.Interaction == 13)
            {
                // Both _imiq11 handlers return when any box is disposed, so a clip event that
                // arrives after the boxes are gone does nothing.
                this._imiq11.Started += (s, e) =>
                {
                    if (this._sorry1Box1.IsDisposed || this._sorry1Box2.IsDisposed || this._sorry1Box3.IsDisposed)
                    {
                        return;
                    }

                    // While the instruction plays, all three boxes flash and the check button is
                    // stopped and disabled; it becomes active again only from a box's Pressed
                    // handler.
                    this._sorry1Box1.StartFlashing();
                    this._sorry1Box2.StartFlashing();
                    this._sorry1Box3.StartFlashing();

                    this._checkButton.StopFlashing();
                    this._checkButton.Disable();
                };

                this._imiq11.Stopped += (s, e) =>
                {
                    if (this._sorry1Box1.IsDisposed || this._sorry1Box2.IsDisposed || this._sorry1Box3.IsDisposed)
                    {
                        return;
                    }

                    this._sorry1Box1.StopFlashing();
                    this._sorry1Box2.StopFlashing();
                    this._sorry1Box3.StopFlashing();
                };

                // The check button is placed at 276,483, below the box row at y 380, and disabled
                // before the instruction starts.
                this._checkButton.Location = new Point(276, 483);
                this._checkButton.Disable();

                // PlayInstruction is not passed to WaitFor. EnableUserInput(15000) reopens the
                // input that was turned off in interaction 0.
                this.AudioManager.PlayInstruction(this._imiq11);
                this.EnableUserInput(15000);
            }

            // Fallback.
            else
            {
                // Any Interaction value outside 0 to 13 goes to StateManager.RepeatInteraction.
                this.StateManager.RepeatInteraction();
            }
        }
        #endregion
    }
}
