/*
 * Runs two scripted states of the IntroToMainIdea activity. Each state switches on
 * StateManager.Interaction, and each case does one step of the lesson: it lays out sprites or
 * text, then usually hands StateManager.WaitFor the audio, animation or delay that must finish
 * before the next step. State501 shows a shark map and loads assets, among them _imiq67 and
 * _imiq68, which State406 later plays, so State501 must run first. State501 also creates the
 * question and answer texts that State406 reuses and then disposes. State406 ends by jumping to
 * state 20, and State501 ends by waiting for a press that leads to state 502.
 */
using Imagine.Interface.Attributes;
using Imagine.Interface.Primitives;
using System;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.IntroToMainIdea
{
    public partial class IntroToMainIdea : Activity
    {
        #region StateMachine

        /// <summary>
        /// Asks an author's-purpose question, clears the screen, then plays a full-screen animation
        /// and a video before moving on to state 20.
        /// </summary>
        [State(406)]
        public void State406()
        {
            // Interaction picks the current step. Cases 0 to 6 hold the script, and any other
            // value falls to default.
            switch (StateManager.Interaction)
            {
                case 0:
                    // Input stays off for the whole state. Assets are loaded here so that later
                    // cases can use them without a loading step.
                    DisableUserInput();
                    _imiqAnim14 = InitializeAudio("IMIQ_anim14", AudioType.Instructions);
                    _bloopbloopbloopbloop = InitializeAudio("Bloopbloopbloopbloop", AudioType.SFX);
                    _imiqAnim15 = InitializeAnimation("IMIQ_anim15");
                    break;
                case 1:
                    _animTextBox.Visible = true;
                    _questionText.SetText("What is the author's purpose in writing this article?");
                    _questionText.Location = new Point(111, 240);
                    _questionText.Width = 600;
                    _questionText.Visible = true;
                    _answerText1.SetText("A. To inform the reader that hibernation saves energy when food is hard to find.");
                    _answerText1.Location = new Point(164, 334);
                    _answerText1.Width = 460;
                    _answerText1.Visible = true;
                    _answerText2.SetText("B. To convince the reader to try hibernating through the school day.");
                    _answerText2.Location = new Point(164, 418);
                    _answerText2.Width = 460;
                    _answerText2.Visible = true;
                    // Both the move and the resize take 1000 ms, so the label reaches its new
                    // place and its new size together.
                    StateManager.WaitFor(_authorsPurposeText.MoveTo(new Point(279, 247), 1000));
                    StateManager.WaitFor(_authorsPurposeText.ResizeTo(238, 30, 1000));
                    // Cue text is lower-cased before the comparison, so "Author's" and "AUTHOR'S"
                    // both match. On that cue, the phrase in the question is highlighted and the
                    // moving label fades out over 1000 ms.
                    _imiqAnim14.CuePointReached += (s, e) =>
                    {
                        if (e.Text.ToLower().Equals("author's"))
                        {
                            _questionText.HighlightText("author's purpose");
                            _authorsPurposeText.FadeOut(1000);
                        }
                    };
                    // The sound effect is fired without a wait, so it overlaps the narration. The
                    // step waits only on _imiq14's playback.
                    AudioManager.PlaySfx(_wordsFallIntoQuestion);
                    StateManager.WaitFor(AudioManager.Play(_imiqAnim14));
                    break;
                case 2:
                    // Both author's-purpose objects are disposed after the fade started in case 1.
                    _authorsPurpose.Dispose();
                    _authorsPurposeText.Dispose();
                    // _imiq67 plays only when Student.L1 and Student.L2 differ. When they are
                    // equal, a Delay(60) takes its place so that the step still has something to
                    // wait on.
                    if (Student.L1 != Student.L2)
                        StateManager.WaitFor(AudioManager.Play(_imiq67));
                    else
                        StateManager.WaitFor(Delay(60));
                    break;
                case 3:
                    // Question, answers and text box are removed before the full-screen animation
                    // is placed at the origin over the scene.
                    _questionText.Dispose();
                    _answerText1.Dispose();
                    _answerText2.Dispose();
                    _animTextBox.Dispose();
                    _imiqAnim15.Location = new Point(0, 0);
                    StateManager.WaitFor(_imiqAnim15.Play());
                    AudioManager.PlaySfx(_bloopbloopbloopbloop);
                    break;
                case 4:
                    // The video is initialized while _imiq68 plays, so it is ready when case 5
                    // positions and plays it.
                    StateManager.WaitFor(AudioManager.Play(_imiq68));
                    _imiqAnim2 = InitializeVideo("IMIQ_anim2_mov");
                    break;
                case 5:
                    // The animation is kept on screen through _imiq68 and is disposed only in the
                    // same step that puts the video at the origin.
                    _imiqAnim15.Dispose();
                    _imiqAnim2.Location = new Point(0, 0);
                    StateManager.WaitFor(_imiqAnim2.Play());
                    break;
                case 6:
                    // The video is disposed before leaving, so nothing from this state carries
                    // into state 20.
                    _imiqAnim2.Dispose();
                    StateManager.GoToState(20);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Loads the assets for the shark-map lesson, walks through each box with narration, fills
        /// the empty main box with answer A, and then lets the student press the first detail box.
        /// </summary>
        [State(501)]
        public void State501()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //=================================================
                    // Graphics
                    //  ==============================================
                    _background = InitializeGraphic("Main_background");
                    // Highlightable boxes get a HighlightSprite built with the box as its second
                    // argument. Highlight and Unhighlight later switch it on and off.
                    _sorryTextBox = InitializeGraphic("sorry_textbox");
                    _sharkMapMainEmpty = InitializeGraphic("sharkmap_mainempty");
                    _sharkMapMainEmpty.HighlightSprite = InitializeGraphic("sharkmap_main_hi", _sharkMapMainEmpty);
                    _sharkMapMainText = InitializeGraphic("sharkmap_maintext");
                    _sharkMapDetail1Empty = InitializeGraphic("sharkmap_detail1empty");
                    _sharkMapDetail1Empty.HighlightSprite = InitializeGraphic("sharkmap_detail1_hi", _sharkMapDetail1Empty);
                    _sharkMapDetail1Text = InitializeGraphic("sharkmap_detail1text");
                    _sharkMapDetail2Full = InitializeGraphic("sharkmap_detail2full");
                    _sharkMapDetail2Full.HighlightSprite = InitializeGraphic("sharkmap_detail2full_hi", _sharkMapDetail2Full);
                    _sharkMapDetail3Full = InitializeGraphic("sharkmap_detail3full");
                    _sharkMapDetail3Full.HighlightSprite = InitializeGraphic("sharkmap_detail3full_hi", _sharkMapDetail3Full);
                    _sharkIcon = InitializeGraphic("shark_icon");
                    // Both answer boxes are separate instances of the same "answerBoxShark" image
                    // and its highlight, so each can be positioned and highlighted on its own.
                    _answerBox1 = InitializeGraphic("answerBoxShark");
                    _answerBox1.HighlightSprite = InitializeGraphic("answerBoxSharkHi", _answerBox1);
                    _answerBox2 = InitializeGraphic("answerBoxShark");
                    _answerBox2.HighlightSprite = InitializeGraphic("answerBoxSharkHi", _answerBox2);
                    //=================================================
                    // Initialize Audio
                    //=================================================
                    _fillingMiBox = InitializeAudio("FillingMIBox", AudioType.SFX);
                    // Narration uses AudioType.Instructions and responses use AudioType.Feedback.
                    // _imiq67 and _imiq68 are loaded here but are played by State406.
                    _imiq33 = InitializeAudio("IMIQ_33", AudioType.Instructions);
                    _imiq93 = InitializeAudio("IMIQ_93", AudioType.Instructions);
                    _imiq117 = InitializeAudio("IMIQ_117", AudioType.Instructions);
                    _imiq47 = InitializeAudio("IMIQ_47", AudioType.Instructions);
                    _imiq119 = InitializeAudio("IMIQ_119", AudioType.Instructions);
                    _imiq120 = InitializeAudio("IMIQ_120", AudioType.Instructions);
                    _imiq121 = InitializeAudio("IMIQ_121", AudioType.Instructions);
                    _imiq51 = InitializeAudio("IMIQ_51", AudioType.Instructions);
                    _imiq52 = InitializeAudio("IMIQ_52", AudioType.Instructions);
                    _imiq53 = InitializeAudio("IMIQ_53", AudioType.Instructions);
                    _imiq54 = InitializeAudio("IMIQ_54", AudioType.Instructions);
                    _imiq55 = InitializeAudio("IMIQ_55", AudioType.Instructions);
                    _imiq56 = InitializeAudio("IMIQ_56", AudioType.Instructions);
                    _imiq57 = InitializeAudio("IMIQ_57", AudioType.Instructions);
                    _imiq58 = InitializeAudio("IMIQ_58", AudioType.Feedback);
                    _imiq59 = InitializeAudio("IMIQ_59", AudioType.Instructions);
                    _imiq60 = InitializeAudio("IMIQ_60", AudioType.Instructions);
                    _imiq61 = InitializeAudio("IMIQ_61", AudioType.Feedback);
                    _imiq62 = InitializeAudio("IMIQ_62", AudioType.Instructions);
                    _imiq63 = InitializeAudio("IMIQ_63", AudioType.Instructions);
                    _imiq64 = InitializeAudio("IMIQ_64", AudioType.Feedback);
                    _imiq65 = InitializeAudio("IMIQ_65", AudioType.Instructions);
                    _imiq66 = InitializeAudio("IMIQ_66", AudioType.Instructions);
                    _imiq67 = InitializeAudio("IMIQ_67", AudioType.Feedback);
                    _imiq68 = InitializeAudio("IMIQ_68", AudioType.Feedback);
                    break;
                case 1:
                    _background.Location = new Point(0, 0);
                    _sorryTextBox.Location = new Point(20, 20);
                    // The main box sits at the top. The three detail boxes form a row at y = 225
                    // (x = 50, 287 and 545), and each text overlay is offset slightly inside its
                    // box.
                    _sharkMapMainEmpty.Location = new Point(201, 82);
                    _sharkMapMainText.Location = new Point(255, 108);
                    _sharkMapDetail1Empty.Location = new Point(50, 225);
                    _sharkMapDetail1Text.Location = new Point(57, 245);
                    _sharkMapDetail2Full.Location = new Point(287, 225);
                    _sharkMapDetail3Full.Location = new Point(545, 225);
                    _sharkIcon.Location = new Point(560, 455);
                    StateManager.WaitFor(AudioManager.Play(_imiq93));
                    break;
                case 2:
                    // Cases 2 to 8 highlight each box while its narration plays, then remove the
                    // highlight at the start of the next step.
                    _sharkMapMainEmpty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq117));
                    break;
                case 3:
                    _sharkMapMainEmpty.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq47));
                    break;
                case 4:
                    _sharkMapDetail1Empty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq119));
                    break;
                case 5:
                    _sharkMapDetail1Empty.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq120));
                    // The next box is highlighted in the same step that starts the narration, so
                    // it lights up for the whole clip.
                    _sharkMapDetail2Full.Highlight();
                    break;
                case 6:
                    _sharkMapDetail2Full.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq121));
                    _sharkMapDetail3Full.Highlight();
                    break;
                case 7:
                    // The third detail box stays highlighted through this delay and is
                    // unhighlighted only in case 8.
                    StateManager.WaitFor(Delay(120));
                    break;
                case 8:
                    _sharkMapDetail3Full.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq51));
                    break;
                case 9:
                    // Hiding the main text leaves the main box looking empty, which sets up the
                    // "empty box" question. Case 14 shows the text again.
                    _sharkMapMainText.Visible = false;
                    _questionText = InitializeText("What goes in the empty box?", 24, null);
                    _questionText.SetHighlightColor(255, 132, 0);
                    _questionText.Location = new Point(102, 360);
                    // Each answer text is created with its answer box as the third argument, and
                    // its small location (10, 1) places it just inside that box. The boxes stack
                    // at y = 402 and y = 439.
                    _answerText1 = InitializeText("A. Sharks have many powerful senses to help them find food.", 20, _answerBox1);
                    _answerText1.Location = new Point(10, 1);
                    _answerBox1.Location = new Point(102, 402);
                    _answerText2 = InitializeText("B. Finding food underwater is difficult for sharks.", 20, _answerBox2);
                    _answerText2.Location = new Point(10, 1);
                    _answerBox2.Location = new Point(102, 439);
                    StateManager.WaitFor(AudioManager.Play(_imiq52));
                    break;
                case 10:
                    // The question text and the empty main box are highlighted together while
                    // _imiq53 plays.
                    _questionText.HighlightAllText();
                    _sharkMapMainEmpty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq53));
                    break;
                case 11:
                    _questionText.UnHighlightAllText();
                    // Answer A, whose wording matches the main box's text, is highlighted as the
                    // chosen answer.
                    _answerBox1.Highlight();
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 12:
                    AudioManager.PlaySfx(_fillingMiBox);
                    // A separate copy of answer A's wording starts near the answer box at (83,
                    // 403). Case 12 moves it to (170, 250) and case 13 to (276, 102), near the
                    // main text at (255, 108), each leg taking 500 ms.
                    _anim5Text = InitializeText("Sharks have many powerful senses to help them find food.", 20, null);
                    _anim5Text.Width = 220;
                    _anim5Text.TextAlignment = TextAlignment.Center;
                    _anim5Text.Location = new Point(83, 403);
                    StateManager.WaitFor(_anim5Text.MoveTo(new Point(170, 250), 500));
                    break;
                case 13:
                    StateManager.WaitFor(_anim5Text.MoveTo(new Point(276, 102), 500));
                    break;
                case 14:
                    // The flying copy is disposed at the moment the real main text reappears, so
                    // the answer seems to drop into the box. The 2000 ms hold keeps the filled map
                    // on screen.
                    _anim5Text.Dispose();
                    _sharkMapMainText.Visible = true;
                    StateManager.WaitFor(Delay(1000 * 2));
                    break;
                case 15:
                    _answerBox1.Unhighlight();
                    _sharkMapMainEmpty.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq54));
                    break;
                case 16:
                    // _sharkMapDetail1Empty flashes only while _imiq55 plays. Press handlers are
                    // attached before Enable, so a press cannot come before the handlers are in
                    // place.
                    _imiq55.Started += (s, e) => { _sharkMapDetail1Empty.StartFlashing(); };
                    _imiq55.Stopped += (s, e) => { _sharkMapDetail1Empty.StopFlashing(); };
                    _sharkMapDetail1Empty.PressBegan += (s, e) => { _sharkMapDetail1Empty.Highlight(); };
                    _sharkMapDetail1Empty.PressEnded += (s, e) => { _sharkMapDetail1Empty.Unhighlight(); };
                    // A completed press on the first detail box leaves this state for state 502.
                    _sharkMapDetail1Empty.Pressed += (s, e) =>
                    {
                        StateManager.GoToState(502);
                    };
                    _sharkMapDetail1Empty.Enable();
                    // PlayInstruction is not handed to WaitFor, so the step does not wait on
                    // _imiq55.
                    AudioManager.PlayInstruction(_imiq55);
                    EnableUserInput(1000 * 15);
                    break;
                default:
                    // Any Interaction value outside cases 0 to 16 falls here and is passed to
                    // RepeatInteraction.
                    StateManager.RepeatInteraction();
                    break;
            }
        }
        #endregion
    }
}
