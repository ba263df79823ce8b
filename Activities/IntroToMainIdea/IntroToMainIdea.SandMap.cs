/*
 * Two interaction-driven states of a sand-themed main-idea lesson, each a switch on
 * StateManager.Interaction that runs one step per value, most of them handing StateManager.WaitFor
 * the audio, delay, move or video they start. State 601 loads the map graphics and narration,
 * lights the map boxes in turn, asks which sentence fills the empty main box, flies answer A into
 * it, then arms the first detail box so pressing it enters state 602. State 602 reuses the
 * question, answer boxes and answer texts that 601 created, so it depends on 601 having reached
 * its question step. It swaps in new answers, flies answer B into the detail box, clears the map
 * for a video, and arms a button whose press enters state 603.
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
        /// Case 0 fills the fields that every later case and State602 read, so it has to run before
        /// any other step.
        /// </summary>
        [State(601)]
		public void State601()
		{
            // Interaction values past the last case fall to default, which calls RepeatInteraction
            // instead of running a step.
            switch (StateManager.Interaction)
            {
                
                // initialize
                case 0:
                    _background = InitializeGraphic("Main_background");
                    _sorryTextBox = InitializeGraphic("sorry_textbox");

                    _sandMapMainEmpty = InitializeGraphic("sandmap_mainempty");
                    // Passing the box as the second argument makes the highlight graphic belong to
                    // it; assigning it as HighlightSprite is what the Highlight and Unhighlight
                    // calls in later cases show and hide.
                    _sandMapMainEmpty.HighlightSprite = InitializeGraphic("sandmap_main_hi", _sandMapMainEmpty);
                    _sandMapMainText = InitializeGraphic("sandmap_maintext");

                    _sandMapDetail1Empty = InitializeGraphic("sandmap_detail1empty");
                    _sandMapDetail1Empty.HighlightSprite = InitializeGraphic("sandmap_detail1_hi", _sandMapDetail1Empty);
                    _sandMapDetail1Text = InitializeGraphic("sandmap_detail1text");
                    _sandMapDetail2Full = InitializeGraphic("sandmap_detail2full");
                    _sandMapDetail2Full.HighlightSprite = InitializeGraphic("sandmap_detail2full_hi", _sandMapDetail2Full);
                    _sandMapDetail3Full = InitializeGraphic("sandmap_detail3full");
                    _sandMapDetail3Full.HighlightSprite = InitializeGraphic("sandmap_detail3full_hi", _sandMapDetail3Full);
                    _sandIcon = InitializeGraphic("sand_icon");
                   
                    _answerBox1 = InitializeGraphic("answerBoxLongest");
                    _answerBox1.HighlightSprite = InitializeGraphic("answerBoxLongestHi", _answerBox1);
                    // Both answer boxes load the same two image names, but separate calls give two
                    // separate graphics that case 9 places at different heights.
                    _answerBox2 = InitializeGraphic("answerBoxLongest");
                    _answerBox2.HighlightSprite = InitializeGraphic("answerBoxLongestHi", _answerBox2);

                    // Only this sound effect is loaded as Required; clips with no type argument
                    // get the default type.
                    _fillingMiBox = InitializeAudio("FillingMIBox", AudioType.Sfx, AudioRequirement.Required);
                    _imiq33 = InitializeAudio("IMIQ_33");
                    _imiq94 = InitializeAudio("IMIQ_94");
                    _imiq140 = InitializeAudio("IMIQ_140");
                    _imiq47 = InitializeAudio("IMIQ_47");
                    _imiq142 = InitializeAudio("IMIQ_142");
                    _imiq143 = InitializeAudio("IMIQ_143");
                    _imiq144 = InitializeAudio("IMIQ_144");
                    _imiq51 = InitializeAudio("IMIQ_51");
                    _imiq52 = InitializeAudio("IMIQ_52");
                    _imiq53 = InitializeAudio("IMIQ_53");
                    _imiq54 = InitializeAudio("IMIQ_54");
                    _imiq55 = InitializeAudio("IMIQ_55");
                    _imiq56 = InitializeAudio("IMIQ_56");
                    _imiq57 = InitializeAudio("IMIQ_57");
                    _imiq58 = InitializeAudio("IMIQ_58", AudioType.Instruction);
                    _imiq59 = InitializeAudio("IMIQ_59");
                    _imiq60 = InitializeAudio("IMIQ_60");
                    _imiq61 = InitializeAudio("IMIQ_61", AudioType.Instruction);
                    _imiq62 = InitializeAudio("IMIQ_62");
                    _imiq63 = InitializeAudio("IMIQ_63");
                    _imiq64 = InitializeAudio("IMIQ_64", AudioType.Instruction);
                    _imiq65 = InitializeAudio("IMIQ_65");
                    _imiq66 = InitializeAudio("IMIQ_66");
                    _imiq67 = InitializeAudio("IMIQ_67", AudioType.Instruction);
                    _imiq68 = InitializeAudio("IMIQ_68", AudioType.Instruction);
                    break;

                // show sand map
                case 1:
                    _background.Location = new Point(0, 0);
                    _sorryTextBox.Location = new Point(20, 20);

                    // Each text sits at a fixed offset inside its box: the main text is 101 right
                    // and 26 down from (201, 82), and detail 1's text is 12 right and 20 down from
                    // (50, 225).
                    _sandMapMainEmpty.Location = new Point(201, 82);
                    _sandMapMainText.Location = new Point(302, 108);

                    // The three detail boxes share y 225 and run left to right at x 50, 287 and
                    // 545.
                    _sandMapDetail1Empty.Location = new Point(50, 225);
                    _sandMapDetail1Text.Location = new Point(62, 245);
                    _sandMapDetail2Full.Location = new Point(287, 225);
                    _sandMapDetail3Full.Location = new Point(545, 225);

                    _sandIcon.Location = new Point(660, 442);

                    StateManager.WaitFor(AudioManager.Play(_imiq94, false));
                    break;

                // highlight empty rectangle
                case 2:
                    _sandMapMainEmpty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq140, false));
                    break;

                // unhighlight empty rectangle
                case 3:
                    _sandMapMainEmpty.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq47, false));
                    break;

                // first detail
                case 4:
                    // Each detail is lit while its narration plays and is unlit by the next case.
                    _sandMapDetail1Empty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq142, false));
                    break;
                case 5:
                    _sandMapDetail1Empty.Unhighlight();

                    // The highlight for detail 2 is set in the same step, after the clip is handed
                    // to WaitFor, so detail 2 stays lit until case 6 clears it.
                    StateManager.WaitFor(AudioManager.Play(_imiq143, false));
                    _sandMapDetail2Full.Highlight();
                    break;
                case 6:
                    _sandMapDetail2Full.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq144, false));
                    _sandMapDetail3Full.Highlight();
	                break;

                case 7:
                    // Short pause that keeps detail 3 lit before case 8 clears it.
                    StateManager.WaitFor(Delay(120));
                    break;
                case 8:
                    _sandMapDetail3Full.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq51, false));

                    break;

                // show question and answers
               case 9:
                    // Hiding the main text makes the main box look empty; case 14 shows it again
                    // once the flying answer lands.
                    _sandMapMainText.Visible = false;

                   // The question is created here rather than in case 0, and State602 highlights
                   // and disposes it, so 602 relies on this case having run.
                   _questionText = InitializeText("What goes in the empty box?", 24);
                   _questionText.SetHighlightColor(255, 132, 0);
                   _questionText.Location = new Point(102, 360);

                    // The answer box is passed as the third argument, and the text gets only a
                    // small (10, 1) position while the box gets the on-screen one.
                    _answerText1 = InitializeText("A. Sand was once part of something bigger.", 20, _answerBox1);
                    _answerText1.Location = new Point(10, 1);
                    _answerBox1.Location = new Point(102, 402);

                    _answerText2 = InitializeText("B. It feels very nice to walk barefoot through the sand.", 20, _answerBox2);
                    _answerText2.Location = new Point(10, 1);
                    _answerBox2.Location = new Point(102, 439);

                    StateManager.WaitFor(AudioManager.Play(_imiq52, false));
                    break;

                // highlight question
                case 10:
                    // HighlightAllText uses the orange colour set in case 9, and the empty main
                    // box is lit with it to tie the question to that box.
                    _questionText.HighlightAllText();
                    _sandMapMainEmpty.Highlight();

                    StateManager.WaitFor(AudioManager.Play(_imiq53, false));
                    
                    break;

                // highlight first answer
                case 11:
                    _questionText.UnHighlightAllText();
                    _answerBox1.Highlight();

                    StateManager.WaitFor(Delay(1000));
                    break;

                // animate first answer
                case 12:
                    AudioManager.PlaySfx(_fillingMiBox);
                    // A separate text without the "A." prefix does the flying, so the answer in
                    // the box is left untouched.
                    _anim5Text = InitializeText("Sand was once part of something bigger.", 20);
                    
                    _anim5Text.Width = 220;
                    _anim5Text.TextAlignment = QuaviTix.TextAlignment.Center;
                    // Starting at (83, 403), next to answer box 1 at (102, 402), the text moves in
                    // two 500f legs, to (170, 250) and then (276, 102), close to the main text at
                    // (302, 108).
                    _anim5Text.Location = new Point(83, 403);
                    StateManager.WaitFor(_anim5Text.MoveTo(new Point(170, 250), 500f, EaseType.None, 0));
                    break;
                case 13:
                    StateManager.WaitFor(_anim5Text.MoveTo(new Point(276, 102), 500f, EaseType.None, 0));
                    break;
                case 14:
                    // The moving copy is removed and the real main text revealed, so the answer
                    // seems to land in the box.
                    _anim5Text.Dispose();
                    _sandMapMainText.Visible = true;
                    StateManager.WaitFor(Delay(2000));
                    break;

                // unhighlight first answer
                case 15:
                    _answerBox1.Unhighlight();
                    _sandMapMainEmpty.Unhighlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq54, false));
                    break;

                // outline button
                case 16:
                    // The detail box flashes for as long as clip 55 plays, then stops when it
                    // ends.
                    _imiq55.Started += (s, e) => _sandMapDetail1Empty.StartFlashing();
                    _imiq55.Stopped += (s, e) => _sandMapDetail1Empty.StopFlashing();

                    _sandMapDetail1Empty.PressBegan += (s, e) => _sandMapDetail1Empty.Highlight();
                    _sandMapDetail1Empty.PressEnded += (s, e) => _sandMapDetail1Empty.Unhighlight();
                    // This press handler is the way out of state 601; the case itself waits on
                    // nothing.
                    _sandMapDetail1Empty.Pressed += (s, e) => StateManager.GoToState(602);
                    _sandMapDetail1Empty.Enable();
                    AudioManager.PlayInstruction(_imiq55, false);

                    EnableUserInput(15000, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
		}

        /// <summary>
        /// State 602 follows a press on the first detail box and works on the texts and boxes
        /// State601 created.
        /// </summary>
        [State(602)]
        public void State602()
        {
            switch (StateManager.Interaction)
            {
                // initialize 
                case 0:
                    _poofEff = InitializeAudio("Poof", AudioType.Sfx);
                    // Waiting on the download means later steps run only once the poof effect is
                    // fetched.
                    StateManager.WaitFor(_poofEff.Download());

                    _mostlyAbout = InitializeGraphic("blankWhiteButton");
                    _mostlyAboutText = InitializeGraphic("mostlyabout");
                    // The highlight is made a child of the button and placed at (0, 0).
                    IGraphic hi = InitializeGraphic("mostlyabout_hi", _mostlyAbout); 
                    hi.Location = new Point(0, 0);
                    _mostlyAbout.HighlightSprite = hi;
                    // State601 left input enabled for the press, so it is switched off while this
                    // state narrates.
                    DisableUserInput(true);

                    // The answer texts from State601 are rewritten in place; only A is reduced to
                    // size 19, while B keeps the size 20 it was created with.
                    _answerText1.SetText("A. When sand is wet, you can use it to build a sand castle.");
                    _answerText1.FontSize = 19;

                    _answerText2.SetText("B. Most sand is made from tiny pieces of light-colored rock.");

                    // Hiding the detail text makes the first detail box look empty until case 5
                    // shows it again.
                    _sandMapDetail1Text.Visible = false;

                    StateManager.WaitFor(AudioManager.Play(_imiq56, false));
                    break;

                // highlight question and answer
                case 1:
                    // This uses Highlight, not the HighlightAllText call State601 used on the same
                    // question.
                    _questionText.Highlight();
                    _sandMapDetail1Empty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq53, false));
                    break;

                // highlight second answer
                case 2:
                    _questionText.Unhighlight();
                    _answerBox2.Highlight();
                    StateManager.WaitFor(Delay(1000));
                    break;

                // animate second answer
                case 3:
                    // The narrower width of 122 wraps the long sentence into a column that fits
                    // the detail box.
                    _anim6Text = InitializeText("Most sand is made from tiny pieces of light-colored rock.", 20);
                    _anim6Text.Width = 122;
                    _anim6Text.TextAlignment = QuaviTix.TextAlignment.Center;
                    // Starting at (81, 440), next to answer box 2 at (102, 439), the text moves to
                    // (35, 350) in 250f while the poof effect plays.
                    _anim6Text.Location = new Point(81, 440);
                    StateManager.WaitFor(_anim6Text.MoveTo(new Point(35, 350), 250f, EaseType.None, 0));
                    AudioManager.PlaySfx(_poofEff);
                    break;
                case 4:
                    // X is reset to 80 while Y stays at 350, the end of the first leg, before the
                    // text moves to (91, 240), near the detail text at (62, 245).
                    _anim6Text.Location = new Point(80, _anim6Text.Location.Y);
                    StateManager.WaitFor(_anim6Text.MoveTo(new Point(91, 240), 250f, EaseType.None, 0));
                    break;
                case 5:
                    // As in State601, the moving copy is removed and the real detail text is shown
                    // in its place.
                    _anim6Text.Dispose();
                    _sandMapDetail1Text.Visible = true;
                    StateManager.WaitFor(Delay(2000));

                    // The video is created during the pause so case 6 can place and play it.
                    _imiqAnim7 = InitializeVideo("IMIQ_anim7");

                    break;

                // animate answer in map
                case 6:

                    // Every map sprite, the question and both answer boxes are disposed before the
                    // full-screen video; _background is kept.
                    _sorryTextBox.Dispose();
                    _sandMapMainEmpty.Dispose();
                    _sandMapMainText.Dispose();
                    _sandMapDetail1Empty.Dispose();
                    _sandMapDetail1Text.Dispose();
                    _sandMapDetail2Full.Dispose();
                    _sandMapDetail3Full.Dispose();
                    _sandIcon.Dispose();
                    _questionText.Dispose();
                    _answerBox1.Dispose();
                    _answerBox2.Dispose();

                    _imiqAnim7.Location = new Point(0, 0);

                    StateManager.WaitFor(_imiqAnim7.Play());
                    break;
                
                // show "mostly" box
                case 7:
                    // The video is disposed once its play has been waited on, leaving the
                    // background for the button.
                    _imiqAnim7.Dispose();

                    _mostlyAbout.Location = new Point(195, 30);
                    // The label follows the button's position: (195, 30) plus (28, 46) gives (223,
                    // 76).
                    _mostlyAboutText.Location = _mostlyAbout.Location + new Point(28, 46);

                    // The button stays lit for as long as clip 57 plays, pointing the learner to
                    // it.
                    _imiq57.Started += (s, e) => _mostlyAbout.Highlight();
                    _imiq57.Stopped += (s, e) => _mostlyAbout.Unhighlight();

                    _mostlyAbout.PressBegan += (s, e) => _mostlyAbout.Highlight();
                    _mostlyAbout.PressEnded += (s, e) => _mostlyAbout.Unhighlight();
                    // Pressing the button is the way out of state 602, as the detail-box press was
                    // for 601.
                    _mostlyAbout.Pressed += (s, e) => StateManager.GoToState(603);
                    _mostlyAbout.Enable();
                    EnableUserInput(15000, false);

                    AudioManager.PlayInstruction(_imiq57, false);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
