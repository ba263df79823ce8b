/*
 * Runs two consecutive lesson steps, states 401 and 402, each a method that switches on
 * StateManager.Interaction and usually ends its case by handing StateManager something to wait on
 * (audio, a delay, a move or a video) before the next interaction runs. State 401 loads every
 * graphic and sound, lays out a main box and three detail boxes, narrates them one by one, asks a
 * two-choice question and flies answer A's text into the main box. It then waits for a press on
 * the first detail box, which jumps to 402. State 402 reuses the question, answer boxes and map
 * fields created in 401, so it needs 401 to have passed case 9 first. 402 fills the detail box the
 * same way, disposes the map, plays a video and waits for a press on a button that jumps to 403.
 */
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.IntroToMainIdea
{
    public partial class IntroToMainIdea : Activity
    {
        /// <summary>
        /// Cases 0 to 15 each start something StateManager waits on; case 16 instead waits for the
        /// learner's press, and any higher interaction falls to default.
        /// </summary>
        [State(401)]
        public void State401()
        {
            switch (StateManager.Interaction)
            {
                // Only creates assets here; none is placed on screen until case 1 sets locations.
                case 0:
                    _background = InitializeGraphic(name: "Main_background");
                    _sorryTextBox = InitializeGraphic(name: "sorry_textbox");
                    _hibernationMapMainEmpty = InitializeGraphic(name: "hibernationmap_mainempty");
                    // The highlight sprite is created with its box as parent and stored as that
                    // box's HighlightSprite, the same pattern used for every box that is
                    // highlighted later.
                    _hibernationMapMainEmpty.HighlightSprite = InitializeGraphic("hibernationmap_main_hi", _hibernationMapMainEmpty);
                    _hibernationMapMainText = InitializeGraphic(name: "hibernationmap_maintext");
                    _hibernationMapDetail1Empty = InitializeGraphic(name: "hibernationmap_detail1empty");
                    _hibernationMapDetail1Empty.HighlightSprite = InitializeGraphic("hibernationmap_detail1_hi", _hibernationMapDetail1Empty);
                    _hibernationMapDetail1Text = InitializeGraphic(name: "hibernationmap_detail1text");
                    _hibernationMapDetail2Full = InitializeGraphic(name: "hibernationmap_detail2full");
                    _hibernationMapDetail2Full.HighlightSprite = InitializeGraphic("hibernationmap_detail2full_hi", _hibernationMapDetail2Full);
                    _hibernationMapDetail3Full = InitializeGraphic(name: "hibernationmap_detail3full");
                    _hibernationMapDetail3Full.HighlightSprite = InitializeGraphic("hibernationmap_detail3full_hi", _hibernationMapDetail3Full);
                    _hibernationIcon = InitializeGraphic(name: "hibernation_icon");
                    _answerBox1 = InitializeGraphic(name: "answerBoxLongest");
                    _answerBox1.HighlightSprite = InitializeGraphic("answerBoxLongestHi", _answerBox1);
                    _answerBox2 = InitializeGraphic(name: "answerBoxLong");
                    _answerBox2.HighlightSprite = InitializeGraphic("answerBoxLongHi", _answerBox2);
                    // Loaded as an Effect and later played through PlaySfx, unlike the narration
                    // clips, which go through Play and are waited on.
                    _fillingMiBox = InitializeAudio(name: "FillingMIBox", type: AudioType.Effect);
                    _imiq33 = InitializeAudio(name: "IMIQ_33");
                    _imiq47 = InitializeAudio(name: "IMIQ_47");
                    _imiq162 = InitializeAudio(name: "IMIQ_162");
                    _imiq95 = InitializeAudio(name: "IMIQ_95");
                    _imiq96 = InitializeAudio(name: "IMIQ_96");
                    _imiq97 = InitializeAudio(name: "IMIQ_97");
                    _imiq98 = InitializeAudio(name: "IMIQ_98");
                    _imiq51 = InitializeAudio(name: "IMIQ_51");
                    _imiq52 = InitializeAudio(name: "IMIQ_52");
                    _imiq53 = InitializeAudio(name: "IMIQ_53");
                    _imiq54 = InitializeAudio(name: "IMIQ_54");
                    _imiq55 = InitializeAudio(name: "IMIQ_55");
                    _imiq56 = InitializeAudio(name: "IMIQ_56");
                    _imiq57 = InitializeAudio(name: "IMIQ_57");
                    _imiq58 = InitializeAudio(name: "IMIQ_58", type: AudioType.VoiceOver);
                    _imiq59 = InitializeAudio(name: "IMIQ_59");
                    _imiq60 = InitializeAudio(name: "IMIQ_60");
                    _imiq61 = InitializeAudio(name: "IMIQ_61", type: AudioType.VoiceOver);
                    _imiq62 = InitializeAudio(name: "IMIQ_62");
                    _imiq63 = InitializeAudio(name: "IMIQ_63");
                    _imiq64 = InitializeAudio(name: "IMIQ_64", type: AudioType.VoiceOver);
                    _imiq65 = InitializeAudio(name: "IMIQ_65");
                    _imiq66 = InitializeAudio(name: "IMIQ_66");
                    _imiq67 = InitializeAudio(name: "IMIQ_67", type: AudioType.VoiceOver);
                    _imiq68 = InitializeAudio(name: "IMIQ_68", type: AudioType.VoiceOver);
                    break;
                case 1:
                    // The three detail boxes share y 225 and step right from x 50 to 287 to 545;
                    // the main text sits 73 right and 26 below the main box at (201, 82).
                    _background.Location = new Point(x: 0, y: 0);
                    _sorryTextBox.Location = new Point(x: 20, y: 20);
                    _hibernationMapMainEmpty.Location = new Point(201, 82);
                    _hibernationMapMainText.Location = new Point(274, 108);
                    _hibernationMapDetail1Empty.Location = new Point(50, 225);
                    _hibernationMapDetail1Text.Location = new Point(70, 245);
                    _hibernationMapDetail2Full.Location = new Point(287, 225);
                    _hibernationMapDetail3Full.Location = new Point(545, 225);
                    _hibernationIcon.Location = new Point(617, 433);
                    StateManager.WaitFor(AudioManager.Play(_imiq162));
                    break;
                case 2:
                    _hibernationMapMainEmpty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq95));
                    break;
                case 3:
                    _hibernationMapMainEmpty.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq47));
                    break;
                case 4:
                    _hibernationMapDetail1Empty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq96));
                    break;
                case 5:
                    _hibernationMapDetail1Empty.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq97));
                    // Highlighted after the narration starts, so it stays lit while that clip
                    // plays and is cleared when case 6 runs.
                    _hibernationMapDetail2Full.Highlight();
                    break;
                case 6:
                    _hibernationMapDetail2Full.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq98));
                    _hibernationMapDetail3Full.Highlight();
                    break;
                case 7:
                    // A short pause keeps detail 3 highlighted before case 8 clears it.
                    StateManager.WaitFor(Delay(120));
                    break;
                case 8:
                    _hibernationMapDetail3Full.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq51));
                    break;
                case 9:
                    // Hides the main box's text so it reads as the empty box the question asks
                    // about; case 14 shows it again.
                    _hibernationMapMainText.Visible = false;
                    _questionText = InitializeText(text: "What goes in the empty box?", fontSize: 24);
                    // Sets the colour used by HighlightAllText in case 10.
                    _questionText.SetHighlightColor(255, 132, 0);
                    _questionText.Location = new Point(102, 360);
                    // Each answer text is positioned at (10, 1) with its answer box as parent,
                    // while the boxes themselves sit 37 apart at y 402 and 439.
                    _answerText1 = InitializeText(text: "A. Animals hibernate to save energy during winter.", fontSize: 20, parent: _answerBox1);
                    _answerText1.Location = new Point(10, 1);
                    _answerBox1.Location = new Point(102, 402);
                    _answerText2 = InitializeText(text: "B. Most animals that hibernate are mammals.", fontSize: 20, parent: _answerBox2);
                    _answerText2.Location = new Point(10, 1);
                    _answerBox2.Location = new Point(102, 439);
                    StateManager.WaitFor(AudioManager.Play(_imiq52));
                    break;
                case 10:
                    _questionText.HighlightAllText();
                    _hibernationMapMainEmpty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq53));
                    break;
                case 11:
                    _questionText.UnHighlightAllText();
                    _answerBox1.Highlight();
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 12:
                    AudioManager.PlaySfx(_fillingMiBox, 0.5f);
                    // A separate, unparented copy of answer A without its letter is laid over the
                    // answer box, 220 wide and centred, so it can be moved while the answer stays
                    // in place.
                    _anim5Text = InitializeText(text: "Animals hibernate to save energy during winter.", fontSize: 20);
                    _anim5Text.Width = 220;
                    _anim5Text.TextAlignment = TextAlignment.Center;
                    _anim5Text.Location = new Point(83, 403);
                    // First leg of the flight; case 13 finishes it at (276, 102), close to the
                    // main text at (274, 108).
                    StateManager.WaitFor(_anim5Text.MoveTo(new Point(170, 250), 500));
                    break;
                case 13:
                    StateManager.WaitFor(_anim5Text.MoveTo(new Point(276, 102), 500));
                    break;
                case 14:
                    // Swapping the moving copy for the real main text makes the answer appear to
                    // land in the box.
                    _anim5Text.Dispose();
                    _hibernationMapMainText.Visible = true;
                    StateManager.WaitFor(Delay(2000));
                    break;
                case 15:
                    _answerBox1.Unhighlight();
                    _hibernationMapMainEmpty.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq54));
                    break;
                case 16:
                    // Ties flashing of the detail box to the instruction clip, so it flashes only
                    // while that clip plays.
                    _imiq55.Started += (s, e) => _hibernationMapDetail1Empty.StartFlashing();
                    _imiq55.Stopped += (s, e) => _hibernationMapDetail1Empty.StopFlashing();

                    _hibernationMapDetail1Empty.PressBegan += (s, e) => _hibernationMapDetail1Empty.Highlight();
                    _hibernationMapDetail1Empty.PressEnded += (s, e) => _hibernationMapDetail1Empty.Unhighlight();
                    // Only this handler leaves the state; the press-began and press-ended handlers
                    // just give visual feedback.
                    _hibernationMapDetail1Empty.Pressed += (s, e) => StateManager.GoToState(402);
                    _hibernationMapDetail1Empty.Enable();

                    AudioManager.PlayInstruction(_imiq55);
                    // Input opens only after the box is enabled and the instruction has started;
                    // 402 turns it off first thing.
                    EnableUserInput(15000);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        [State(402)]
        public void State402()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    //poof effect
                    _poofEff = InitializeAudio("Poof", AudioType.Effect);
                    // Waits on the download so the poof sound is ready when case 3 plays it; the
                    // rest of this case still runs in the same step.
                    StateManager.WaitFor(_poofEff.Download());

                    //Mostly About Section
                    _mostlyAbout = InitializeGraphic(name: "blankWhiteButton");
                    _mostlyAboutText = InitializeGraphic(name: "mostlyabout");
                    var hi = InitializeGraphic("mostlyabout_hi", _mostlyAbout);

                    // Placed at (0, 0) inside its parent button so the highlight covers the button
                    // exactly.
                    hi.Location = new Point(0, 0);
                    _mostlyAbout.HighlightSprite = hi;

                    //Update Screen
                    DisableUserInput(true);
                    // The same text objects from 401 get new strings, with answer A shrunk to size
                    // 19 for its longer sentence.
                    _answerText1.SetText("A. Groundhogs and squirrels are some animals that hibernate.");
                    _answerText1.FontSize = 19;
                    _answerText2.SetText("B. Hibernating animals do not move very much.");
                    // Hides the first detail box's text so it reads as the empty box for this
                    // question.
                    _hibernationMapDetail1Text.Visible = false;

                    StateManager.WaitFor(AudioManager.Play(_imiq56));
                    break;
                case 1:
                    // Uses Highlight on the question, where 401 used HighlightAllText.
                    _questionText.Highlight();
                    _hibernationMapDetail1Empty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq53));
                    break;
                case 2:
                    _questionText.Unhighlight();
                    _answerBox2.Highlight();
                    StateManager.WaitFor(Delay(1000));
                    break;
                case 3:
                    // Answer B's copy is only 122 wide so it fits the narrower detail box; it
                    // starts over the second answer box at (81, 440).
                    _anim6Text = InitializeText(text: "Hibernating animals do not move very much.", fontSize: 20);
                    _anim6Text.Width = 122;
                    _anim6Text.TextAlignment = TextAlignment.Center;
                    _anim6Text.Location = new Point(81, 440);
                    StateManager.WaitFor(_anim6Text.MoveTo(new Point(35, 350), 250));
                    // The poof sound starts together with the first move rather than after it.
                    AudioManager.PlaySfx(_poofEff, 0.5f);
                    break;
                case 4:
                    // Snaps X from 35 to 80 while keeping Y at 350 before the last leg to (91,
                    // 240), near the detail text at (70, 245).
                    _anim6Text.Location = new Point(80, _anim6Text.Location.Y);
                    StateManager.WaitFor(_anim6Text.MoveTo(new Point(91, 240), 250));
                    break;
                case 5:
                    _anim6Text.Dispose();
                    _hibernationMapDetail1Text.Visible = true;
                    StateManager.WaitFor(Delay(2000));
                    // The video is created after the pause has been queued, so it is ready when
                    // case 6 plays it.
                    _imiqAnim7 = InitializeVideo(videoName: "IMIQ_anim7");
                    break;
                case 6:
                    // Clears every map element and the question so only the background remains
                    // under the full-screen video at (0, 0).
                    _sorryTextBox.Dispose();
                    _hibernationMapMainEmpty.Dispose();
                    _hibernationMapMainText.Dispose();
                    _hibernationMapDetail1Empty.Dispose();
                    _hibernationMapDetail1Text.Dispose();
                    _hibernationMapDetail2Full.Dispose();
                    _hibernationMapDetail3Full.Dispose();
                    _hibernationIcon.Dispose();
                    _questionText.Dispose();
                    _answerBox1.Dispose();
                    _answerBox2.Dispose();
                    _imiqAnim7.Location = new Point(0, 0);
                    StateManager.WaitFor(_imiqAnim7.Play());
                    break;
                case 7:
                    _imiqAnim7.Dispose();
                    //Update MA Section onscreen
                    _mostlyAbout.Location = new Point(195, 30);
                    // Places the label 28 right and 46 below the button, so at (223, 76) for the
                    // button at (195, 30).
                    _mostlyAboutText.Location = _mostlyAbout.Location + new Point(28, 46);

                    // The button lights up only while the instruction clip plays.
                    _imiq57.Started += (s, e) => _mostlyAbout.Highlight();
                    _imiq57.Stopped += (s, e) => _mostlyAbout.Unhighlight();

                    _mostlyAbout.PressBegan += (s, e) => _mostlyAbout.Highlight();
                    _mostlyAbout.PressEnded += (s, e) => _mostlyAbout.Unhighlight();
                    // The only way forward from this state is a press on the button, which moves
                    // to state 403.
                    _mostlyAbout.Pressed += (s, e) => StateManager.GoToState(403);
                    _mostlyAbout.Enable();
                    EnableUserInput(15000);

                    AudioManager.PlayInstruction(_imiq57);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
