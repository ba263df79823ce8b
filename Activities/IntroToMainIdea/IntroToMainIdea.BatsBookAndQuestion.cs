/*
 * Runs one state of the activity as a numbered sequence of interactions. Interaction 0 loads every
 * sound and graphic, 1 builds a three-page bats book, and 2 through 9 read that book line by line.
 * Interactions 10 through 15 and 30 to 31 walk through the bats map pieces, 16 through 21 pose a
 * three-choice question and arm the answer and check handlers. The DataSet value (GM, PPE, MAYA,
 * or otherwise the plain bats set) decides which assets are loaded, where they are placed and
 * which steps are skipped, so the branches in interaction 0 must stay in step with the later ones
 * that use those fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Interface.Sprites;
namespace Imagine.Activities.IntroToMainIdea
{
    public partial class IntroToMainIdea : Activity
    {
        /// <summary>
        /// StateManager.Interaction picks the step to run on each call, and each step reads fields
        /// set by earlier steps, so the interactions depend on running in order from 0. Steps that
        /// pass a sound or a book reading to StateManager.WaitFor make that step wait on it.
        /// </summary>
        [Imagine.Interface.Attributes.State(16)]
        public void State16()
        {
            // Interactions 22 to 29 and anything above 31 fall to the default branch, so new steps
            // must get their own case label or they will only repeat.
            switch (StateManager.Interaction)
            {
                // Loads every asset the later interactions touch; a field used later but not
                // created here for the current DataSet stays unassigned, which is why later steps
                // branch on DataSet the same way this one does.
                case 0:
                    // The instruction sound loaded here is the one whose Started and Stopped
                    // events interaction 20 hooks to make the answer boxes flash while it plays.
                    _imiq11 = InitializeAudio("IMIQ_11", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq18 = InitializeAudio("IMIQ_18", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq33 = InitializeAudio("IMIQ_33", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq69 = InitializeAudio("IMIQ_69", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq70 = InitializeAudio("IMIQ_70", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq71 = InitializeAudio("IMIQ_71", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq72 = InitializeAudio("IMIQ_72", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq73 = InitializeAudio("IMIQ_73", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq53 = InitializeAudio("IMIQ_53", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq74 = InitializeAudio("IMIQ_74", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq75 = InitializeAudio("IMIQ_75", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq76 = InitializeAudio("IMIQ_76", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq77 = InitializeAudio("IMIQ_77", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq78 = InitializeAudio("IMIQ_78", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq79 = InitializeAudio("IMIQ_79", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq81 = InitializeAudio("IMIQ_81", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq82 = InitializeAudio("IMIQ_82", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq83 = InitializeAudio("IMIQ_83", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq84 = InitializeAudio("IMIQ_84", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq85 = InitializeAudio("IMIQ_85", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq86 = InitializeAudio("IMIQ_86", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq63 = InitializeAudio("IMIQ_86", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _imiq92 = InitializeAudio("IMIQ_92", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    // Sound effect played at half volume by the check button when the chosen
                    // answer is wrong.
                    _incorrect = this.InitializeAudio("Incorrect", Imagine.Interface.Enum.AudioType.Sfx, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _background = InitializeGraphic("Main_background", null, false, true);
                    _questionBox = InitializeGraphic("Question_box", null, false, true);
                    // Each data set gets its own answer texts, answer narration and main map
                    // graphic; the three-entry _answerAudio array is built in the same order as
                    // the answer boxes 1 to 3.
                    if ((DataSet == GM))
                    {
                        _batsMapMainEmpty = InitializeGraphic("batsmap_main_3", null, false, true);
                        _batsMapMainEmpty.HighlightSprite = InitializeGraphic("batsmap_main_3_hi", _batsMapMainEmpty, false, true);
                        // GM assigns the GM_ANSWERS array itself, while the PPE and MAYA branches
                        // below assign a copy.
                        _answerText = GM_ANSWERS;
                        _imiq149 = InitializeAudio("IMIQ_149", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                        _imiq150 = InitializeAudio("IMIQ_150", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                        _imiq151 = InitializeAudio("IMIQ_151", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                        _imiq152 = InitializeAudio("IMIQ_152", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                        _imiq156 = InitializeAudio("IMIQ_156", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                        _imiq157 = InitializeAudio("IMIQ_157", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                        _imiq153 = InitializeAudio("IMIQ_153", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                        _imiq154 = InitializeAudio("IMIQ_154", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                        _imiq155 = InitializeAudio("IMIQ_155", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                        // Three clips, one per answer box, in box order; the matching answer text
                        // comes from _answerText, so both must list the choices in the same order.
                        _answerAudio = new Imagine.Interface.Sprites.IAudio[] {
                                _imiq150,
                                _imiq151,
                                _imiq152};
                        // Called after _answerText and _answerAudio are set in this branch, so it
                        // runs with the GM answer data in place.
                        SetupAnswers();
                    }
                    else
                    {
                        if ((DataSet == PPE))
                        {
                            _batsMapMainEmpty = InitializeGraphic("batsmap_main_3", null, false, true);
                            _batsMapMainEmpty.HighlightSprite = InitializeGraphic("batsmap_main_3_hi", _batsMapMainEmpty, false, true);
                            // Building a List from PPE_ANSWERS and calling ToArray gives a fresh
                            // array, so changes made through _answerText leave PPE_ANSWERS as it
                            // was.
                            _answerText = new List<string>(PPE_ANSWERS).ToArray();
                            _imiq158 = InitializeAudio("IMIQ_158", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq159 = InitializeAudio("IMIQ_159", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq160 = InitializeAudio("IMIQ_160", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq161 = InitializeAudio("IMIQ_161", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq156 = InitializeAudio("IMIQ_156", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq157 = InitializeAudio("IMIQ_157", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq150 = InitializeAudio("IMIQ_150", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq174 = InitializeAudio("IMIQ_174", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq163 = InitializeAudio("IMIQ_163", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq164 = InitializeAudio("IMIQ_164", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _imiq165 = InitializeAudio("IMIQ_165", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                            _answerAudio = new Imagine.Interface.Sprites.IAudio[] {
                                    _imiq159,
                                    _imiq160,
                                    _imiq161};
                            // Same order as GM: answer data first, then SetupAnswers.
                            SetupAnswers();
                        }
                        else
                        {
                            // MAYA loads no map graphics at all here, so every later use of the
                            // map fields is guarded by a DataSet != MAYA check or a MAYA branch
                            // that does nothing.
                            if ((DataSet == MAYA))
                            {
                                _answerText = new List<string>(MAYA_ANSWERS).ToArray();
                                _imiq166 = InitializeAudio("IMIQ_166", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                                _imiq167 = InitializeAudio("IMIQ_167", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                                _imiq168 = InitializeAudio("IMIQ_168", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                                _imiq172 = InitializeAudio("IMIQ_172", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                                _imiq173 = InitializeAudio("IMIQ_173", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                                _imiq169 = InitializeAudio("IMIQ_169", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                                _imiq170 = InitializeAudio("IMIQ_170", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                                _imiq171 = InitializeAudio("IMIQ_171", Imagine.Interface.Enum.AudioType.Narration, Imagine.Interface.Enum.AudioRequirement.Required, true);
                                _answerAudio = new Imagine.Interface.Sprites.IAudio[] {
                                        _imiq167,
                                        _imiq168,
                                        _imiq172};
                                SetupAnswers();
                            }
                            else
                            {
                                // Plain bats data set: a different main map graphic, the IMIQ_74
                                // to 76 narration as answers, and a fixed correct answer instead
                                // of SetupAnswers.
                                _batsMapMainEmpty = InitializeGraphic("batsmap_mainempty", null, false, true);
                                _batsMapMainEmpty.HighlightSprite = InitializeGraphic("batsmap_main_hi", _batsMapMainEmpty, false, true);
                                _answerAudio = new Imagine.Interface.Sprites.IAudio[] {
                                        _imiq74,
                                        _imiq75,
                                        _imiq76};
                                // _correctAnswer is zero-based while _answerSelected is one-based,
                                // so 2 here means answer box 3 ("C. Bats are helpful.") is the
                                // correct one, as tested by the check button handler in
                                // interaction 20.
                                _correctAnswer = 2;
                            }
                        }
                    }
                    // Detail pieces 1 and 2 exist for every set except MAYA; interaction 10
                    // highlights them under the same condition.
                    if ((DataSet != MAYA))
                    {
                        _batsMapDetails1Full = InitializeGraphic("batsmap_details1full", null, false, true);
                        _batsMapDetails1Full.HighlightSprite = InitializeGraphic("batsmap_details1_hi", _batsMapDetails1Full, false, true);
                        _batsMapDetails2Full = InitializeGraphic("batsmap_details2full", null, false, true);
                        _batsMapDetails2Full.HighlightSprite = InitializeGraphic("batsmap_details2_hi", _batsMapDetails2Full, false, true);
                    }
                    // Detail pieces 3, 4, 5 and the empty detail box exist only for GM and PPE,
                    // matching the GM/PPE checks in interactions 10 and 16.
                    if (((DataSet == GM)
                                || (DataSet == PPE)))
                    {
                        _batsMapDetails3Full = InitializeGraphic("batsmap_details3full", null, false, true);
                        _batsMapDetails3Full.HighlightSprite = InitializeGraphic("batsmap_details3_hi", _batsMapDetails3Full, false, true);
                        _batsMapDetails4Full = InitializeGraphic("batsmap_details4full", null, false, true);
                        _batsMapDetails4Full.HighlightSprite = InitializeGraphic("batsmap_details4_hi", _batsMapDetails4Full, false, true);
                        _batsMapDetails5Full = InitializeGraphic("batsmap_details5full", null, false, true);
                        _batsMapDetails5Full.HighlightSprite = InitializeGraphic("batsmap_details5_hi", _batsMapDetails5Full, false, true);
                        _batsMapDetailsEmpty = InitializeGraphic("batsmap_details_empty", null, false, true);
                        _batsMapDetailsEmpty.HighlightSprite = InitializeGraphic("batsmap_details_empty_hi", _batsMapDetailsEmpty, false, true);
                    }
                    // The three page images, the close button and the five Bats_P*_L* line
                    // recordings below feed the Page objects built in interaction 1.
                    _page1 = InitializeGraphic("bats_page1", null, false, true);
                    _page2 = InitializeGraphic("bats_page2", null, false, true);
                    _page3 = InitializeGraphic("bats_page3", null, false, true);
                    _closeButton = InitializeButtonSprite("closeButton", null, "closeButtonDown", null, true);
                    _batsP1L1 = InitializeAudio("Bats_P1_L1", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _batsP1L2 = InitializeAudio("Bats_P1_L2", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _batsP2L1 = InitializeAudio("Bats_P2_L1", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _batsP2L2 = InitializeAudio("Bats_P2_L2", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    _batsP3L1 = InitializeAudio("Bats_P3_L1", Imagine.Interface.Enum.AudioType.Instruction, Imagine.Interface.Enum.AudioRequirement.Required, true);
                    // All three answer boxes share the same artwork and each gets its own
                    // highlight child, so they differ only by the location set in interaction 16
                    // and the text attached to them there.
                    _answerBox1 = InitializeGraphic("answerBox", null, false, true);
                    _answerBox1.HighlightSprite = InitializeGraphic("answerBoxHi", _answerBox1, false, true);
                    _answerBox2 = InitializeGraphic("answerBox", null, false, true);
                    _answerBox2.HighlightSprite = InitializeGraphic("answerBoxHi", _answerBox2, false, true);
                    _answerBox3 = InitializeGraphic("answerBox", null, false, true);
                    _answerBox3.HighlightSprite = InitializeGraphic("answerBoxHi", _answerBox3, false, true);
                    // The check button gets a dim sprite, which is what Disable shows until an
                    // answer is picked.
                    _checkButton = InitializeButtonSprite("check_button", "check_button_hi", "check_button_mousedown", null, true);
                    _checkButton.GraySprite = InitializeGraphic("check_button_dim", _checkButton, false, true);
                    break;
                // Builds the bats book from the page images and line recordings loaded in
                // interaction 0, so this step must run after 0.
                case 1:
                    Page[] pages = new Page[3];
                    // Page 1 holds two recordings, read later as ReadPage(0, 0) and ReadPage(0,
                    // 1); the point places the text on the page and the final number is passed
                    // through to Page unchanged.
                    pages[0] = new Page(
                                this._page1, 
                                new Imagine.Interface.Sprites.IAudio[] {
                        this._batsP1L1, 
                        this._batsP1L2}, 
                                this.InitializeText(@"Many people think that all bats are dangerous, but that's not true. Many bats are helpful. They help us in at least two ways: they control the insect population, and they help spread seeds for new plants.

Many bats like to eat bugs. A single brown bat can eat 150 mosquitoes in 15 minutes. The gray bat can gobble 3,000 insects in one night.", 
                                                    null), 
                                new QuaviTix.Point(225, 30), 
                                370);
                    // Page 2 also has two recordings, read as ReadPage(1, 0) and ReadPage(1, 1) in
                    // interactions 6 and 7.
                    pages[1] = new Page(
                                this._page2, 
                                new Imagine.Interface.Sprites.IAudio[] {
                        this._batsP2L1, 
                        this._batsP2L2}, 
                                this.InitializeText(@"Because bats are amazing bug-eaters, some people put bat houses in their backyards to attract bats. They actually want bats flying around their yards in order to protect their gardens from beetles and moths.

Other bats spread seeds. When a bat eats a piece of fruit, seeds fall to the ground. Some of these seeds will begin to sprout and grow into new plants. In fact, some very important plants, such as bananas, mangos, and figs, count on bats to spread their seeds.", 
                                                    null), 
                                new QuaviTix.Point(30, 30), 
                                325);
                    // Page 3 has only one recording, so ReadPage(2, 0) in interaction 8 is the
                    // only valid line index for it.
                    pages[2] = new Page(
                                this._page3, 
                                new Imagine.Interface.Sprites.IAudio[] {
                        this._batsP3L1}, 
                                this.InitializeText("So if you ever hear people say bats are creepy, remind them that real bats are actually mor" +
                                                "e helpful than harmful.", 
                                                    null), 
                                new QuaviTix.Point(30, 30), 
                                530);
                    // The book takes the shared text and rectangle factories plus the close
                    // button; _bats is what interactions 4 to 9 drive.
                    _bats = new IntroToMainIdeaBook(Factory.TextFactory, Factory.RectangleFactory, _closeButton, pages);
                    break;
                // Places the background at the origin and the question box, then waits for the
                // opening narration.
                case 2:
                    _background.Location = new QuaviTix.Point(0, 0);
                    _questionBox.Location = new QuaviTix.Point(59, 211);
                    StateManager.WaitFor(AudioManager.Play(_imiq69, false));
                    break;
                case 3:
                    StateManager.WaitFor(AudioManager.Play(_imiq92, false));
                    break;
                // Interactions 4 to 8 read one recording each, in page-then-line order (0,0),
                // (0,1), (1,0), (1,1), (2,0); the indexes must stay within the audio arrays given
                // to each Page in interaction 1.
                case 4:
                    // SyncHighlight is handed in as the callback the book uses to pair a text with
                    // its recording; the AudioWaitEvent it returns is what WaitFor waits on.
                    StateManager.WaitFor(_bats.ReadPage(0, 0, new System.Func<Imagine.Interface.Sprites.IText, Imagine.Interface.Sprites.IAudio, bool, Imagine.Interface.Event.AudioWaitEvent>(this.SyncHighlight)));
                    break;
                case 5:
                    StateManager.WaitFor(_bats.ReadPage(0, 1, new System.Func<Imagine.Interface.Sprites.IText, Imagine.Interface.Sprites.IAudio, bool, Imagine.Interface.Event.AudioWaitEvent>(this.SyncHighlight)));
                    break;
                case 6:
                    StateManager.WaitFor(_bats.ReadPage(1, 0, new System.Func<Imagine.Interface.Sprites.IText, Imagine.Interface.Sprites.IAudio, bool, Imagine.Interface.Event.AudioWaitEvent>(this.SyncHighlight)));
                    break;
                case 7:
                    StateManager.WaitFor(_bats.ReadPage(1, 1, new System.Func<Imagine.Interface.Sprites.IText, Imagine.Interface.Sprites.IAudio, bool, Imagine.Interface.Event.AudioWaitEvent>(this.SyncHighlight)));
                    break;
                case 8:
                    StateManager.WaitFor(_bats.ReadPage(2, 0, new System.Func<Imagine.Interface.Sprites.IText, Imagine.Interface.Sprites.IAudio, bool, Imagine.Interface.Event.AudioWaitEvent>(this.SyncHighlight)));
                    break;
                // Ends the reading and clears whatever SyncHighlight set up, so the map steps that
                // follow start without leftover reading highlights.
                case 9:
                    _bats.FinishedReading();
                    this.SyncHighlightCleanUp();
                    break;
                // Positions the map pieces for the current data set and highlights them all while
                // IMIQ_70 plays; MAYA has no map, so its branch is empty and it plays nothing
                // here.
                case 10:
                    if ((DataSet == GM))
                    {
                        // GM shows the main box with its text overlay above three detail slots:
                        // the empty detail box at x 85, detail 3 at x 310 and detail 4 at x 520,
                        // all at y 360.
                        _batsMapMainEmpty.Location = new QuaviTix.Point(200, 225);
                        _batsMapMainText = InitializeGraphic("batsmap_maintext", null, false, true);
                        _batsMapMainText.Location = new QuaviTix.Point(310, 266);
                        _batsMapDetailsEmpty.Location = new QuaviTix.Point(85, 360);
                        _batsMapDetails3Full.Location = new QuaviTix.Point(310, 360);
                        _batsMapDetails4Full.Location = new QuaviTix.Point(520, 360);
                    }
                    else
                    {
                        if ((DataSet == PPE))
                        {
                            // PPE uses the same layout as GM, except detail 5 fills the left slot
                            // where GM shows the empty detail box.
                            _batsMapMainEmpty.Location = new QuaviTix.Point(200, 225);
                            _batsMapMainText = InitializeGraphic("batsmap_maintext", null, false, true);
                            _batsMapMainText.Location = new QuaviTix.Point(310, 266);
                            _batsMapDetails5Full.Location = new QuaviTix.Point(85, 360);
                            _batsMapDetails3Full.Location = new QuaviTix.Point(310, 360);
                            _batsMapDetails4Full.Location = new QuaviTix.Point(520, 360);
                        }
                        else
                        {
                            if ((DataSet == MAYA))
                            {
                            }
                            else
                            {
                                // Plain bats set: main map centred higher up with only details 1
                                // and 2 below it at y 338.
                                _batsMapMainEmpty.Location = new QuaviTix.Point(272, 235);
                                _batsMapDetails1Full.Location = new QuaviTix.Point(160, 338);
                                _batsMapDetails2Full.Location = new QuaviTix.Point(411, 338);
                            }
                        }
                    }
                    // Every non-MAYA set highlights the main box and details 1 and 2, even in GM
                    // and PPE where those detail pieces were loaded but not placed in this step.
                    if ((DataSet != MAYA))
                    {
                        _batsMapMainEmpty.Highlight();
                        _batsMapDetails1Full.Highlight();
                        _batsMapDetails2Full.Highlight();
                    }
                    if (((DataSet == GM)
                                || (DataSet == PPE)))
                    {
                        _batsMapDetailsEmpty.Highlight();
                        _batsMapDetails3Full.Highlight();
                        _batsMapDetails4Full.Highlight();
                        _batsMapDetails5Full.Highlight();
                    }
                    if ((DataSet != MAYA))
                    {
                        StateManager.WaitFor(AudioManager.Play(_imiq70, false));
                    }
                    break;
                // GM and PPE jump to interaction 30, which highlights the main box with IMIQ_85,
                // and 31 then returns them to 12; the plain bats and MAYA sets skip that detour.
                case 11:
                    if (((DataSet != BATS)
                                && (DataSet != MAYA)))
                    {
                        StateManager.GoToInteraction(30);
                    }
                    break;
                // Clears the map highlights before the next narration; MAYA leaves without doing
                // anything, as it has no map.
                case 12:
                    if ((DataSet == MAYA))
                    {
                        return;
                    }
                    UnhighlightAll();
                    StateManager.WaitFor(AudioManager.Play(_imiq71, false));
                    break;
                // Highlights detail 1 and plays its narration; HighlightDetail and GetDetailAudio
                // take the same one-based index so the picture and the sound match.
                case 13:
                    if ((DataSet == MAYA))
                    {
                        return;
                    }
                    HighlightDetail(1);
                    StateManager.WaitFor(AudioManager.Play(GetDetailAudio(1), false));
                    break;
                // Clears detail 1 before lighting detail 2, so only one detail is lit at a time.
                case 14:
                    if ((DataSet == MAYA))
                    {
                        return;
                    }
                    UnhighlightAll();
                    HighlightDetail(2);
                    StateManager.WaitFor(AudioManager.Play(GetDetailAudio(2), false));
                    break;
                // Only PPE has a third detail step; every other set passes through this
                // interaction with nothing to wait on.
                case 15:
                    if ((DataSet == PPE))
                    {
                        UnhighlightAll();
                        HighlightDetail(3);
                        StateManager.WaitFor(AudioManager.Play(GetDetailAudio(3), false));
                    }
                    break;
                // Builds the question and its three answers, lays them out per data set,
                // highlights the map piece the question refers to and waits for the question
                // audio.
                case 16:
                    UnhighlightAll();
                    // PPE uses font size 13 for both the question and the answers; GM and MAYA use
                    // 20 for the question and 17 for the answers; the plain bats set uses 20
                    // throughout with its answers written inline.
                    if ((DataSet == PPE))
                    {
                        _questionText = InitializeText(GetQuestionText(), 13, null);
                        // Passing the answer box as the parent ties each text to its box, which is
                        // why every answer text below is placed at the small offset (10, 1) while
                        // the box gets the screen position.
                        _answerText1 = InitializeText(GetAnswerText(1), 13, _answerBox1);
                        _answerText2 = InitializeText(GetAnswerText(2), 13, _answerBox2);
                        _answerText3 = InitializeText(GetAnswerText(3), 13, _answerBox3);
                    }
                    else
                    {
                        if (((DataSet == GM)
                                    || (DataSet == MAYA)))
                        {
                            _questionText = InitializeText(GetQuestionText(), 20, null);
                            _answerText1 = InitializeText(GetAnswerText(1), 17, _answerBox1);
                            _answerText2 = InitializeText(GetAnswerText(2), 17, _answerBox2);
                            _answerText3 = InitializeText(GetAnswerText(3), 17, _answerBox3);
                        }
                        else
                        {
                            _questionText = InitializeText(GetQuestionText(), 20, null);
                            _answerText1 = InitializeText("A. Bats", 20, _answerBox1);
                            _answerText2 = InitializeText("B. Most people think that bats are harmful.", 20, _answerBox2);
                            _answerText3 = InitializeText("C. Bats are helpful.", 20, _answerBox3);
                        }
                    }
                    if ((DataSet == PPE))
                    {
                        // PPE and the plain bats set stack the boxes 33 pixels apart (440, 473,
                        // 506) and put the check button beside them at (603, 468).
                        _questionText.Location = new QuaviTix.Point(130, 415);
                        _answerText1.Location = new QuaviTix.Point(10, 1);
                        _answerBox1.Location = new QuaviTix.Point(140, 440);
                        _answerText2.Location = new QuaviTix.Point(10, 1);
                        _answerBox2.Location = new QuaviTix.Point(140, 473);
                        _answerText3.Location = new QuaviTix.Point(10, 1);
                        _answerBox3.Location = new QuaviTix.Point(140, 506);
                        _checkButton.Location = new QuaviTix.Point(603, 468);
                        // The check button starts disabled and is only enabled by an answer box
                        // Pressed handler from interaction 20.
                        _checkButton.Disable(true);
                    }
                    else
                    {
                        if ((DataSet == MAYA))
                        {
                            // MAYA has no map, so its question sits higher and its boxes are
                            // spaced 55 pixels apart (310, 365, 420).
                            _questionText.Location = new QuaviTix.Point(140, 240);
                            _answerText1.Location = new QuaviTix.Point(10, 1);
                            _answerBox1.Location = new QuaviTix.Point(140, 310);
                            _answerText2.Location = new QuaviTix.Point(10, 1);
                            _answerBox2.Location = new QuaviTix.Point(140, 365);
                            _answerText3.Location = new QuaviTix.Point(10, 1);
                            _answerBox3.Location = new QuaviTix.Point(140, 420);
                            _checkButton.Location = new QuaviTix.Point(603, 360);
                            _checkButton.Disable(true);
                        }
                        else
                        {
                            _questionText.Location = new QuaviTix.Point(140, 409);
                            _answerText1.Location = new QuaviTix.Point(10, 1);
                            _answerBox1.Location = new QuaviTix.Point(140, 440);
                            _answerText2.Location = new QuaviTix.Point(10, 1);
                            _answerBox2.Location = new QuaviTix.Point(140, 473);
                            _answerText3.Location = new QuaviTix.Point(10, 1);
                            _answerBox3.Location = new QuaviTix.Point(140, 506);
                            _checkButton.Location = new QuaviTix.Point(603, 468);
                            _checkButton.Disable(true);
                        }
                    }
                    // Lights the map piece the question refers to: the empty detail box for GM,
                    // detail 3 for PPE, the main box for the plain bats set, nothing for MAYA.
                    if ((DataSet == GM))
                    {
                        _batsMapDetailsEmpty.Highlight();
                    }
                    else
                    {
                        if ((DataSet == PPE))
                        {
                            _batsMapDetails3Full.Highlight();
                        }
                        else
                        {
                            if ((DataSet == MAYA))
                            {
                            }
                            else
                            {
                                _batsMapMainEmpty.Highlight();
                            }
                        }
                    }
                    StateManager.WaitFor(AudioManager.Play(GetQuestionAudio(), false));
                    break;
                // Interactions 17 to 19 read the choices in box order, each lighting its box while
                // its clip plays and clearing the one before it.
                case 17:
                    UnhighlightAll();
                    _answerBox1.Highlight();
                    StateManager.WaitFor(AudioManager.Play(GetAnswerAudio(1), false));
                    break;
                case 18:
                    _answerBox1.Unhighlight();
                    _answerBox2.Highlight();
                    StateManager.WaitFor(AudioManager.Play(GetAnswerAudio(2), false));
                    break;
                case 19:
                    _answerBox2.Unhighlight();
                    _answerBox3.Highlight();
                    StateManager.WaitFor(AudioManager.Play(GetAnswerAudio(3), false));
                    break;
                // Attaches all answer and check handlers and starts the instruction; the handlers
                // are added each time this interaction runs.
                case 20:
                    _answerBox3.Unhighlight();
                    // Pressing down on a box plays that answer's clip and stops its flashing so
                    // the highlight stays steady.
                    _answerBox1.PressBegan += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        AudioManager.Play(GetAnswerAudio(1), false);
                        _answerBox1.StopFlashing();
                        _answerBox1.Highlight();
                    });
                    _answerBox1.PressEnded += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        _answerBox1.Unhighlight();
                    });
                    // Selecting a box lights only that box and records its one-based number in
                    // _answerSelected for the check button.
                    _answerBox1.Pressed += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        _answerBox1.Highlight();
                        _answerBox2.Unhighlight();
                        _answerBox3.Unhighlight();
                        _answerSelected = 1;
                        // When the check button is hidden, a selection goes straight to state 19
                        // instead of enabling the button.
                        if ((_checkButton.Visible == false))
                        {
                            StateManager.GoToState(19);
                            return;
                        }
                        // With the check button visible, a selection enables it and makes it flash
                        // to prompt a check.
                        _checkButton.Enable(true);
                        _checkButton.StartFlashing();
                    });
                    _answerBox2.PressBegan += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        AudioManager.Play(GetAnswerAudio(2), false);
                        _answerBox2.StopFlashing();
                        _answerBox2.Highlight();
                    });
                    _answerBox2.PressEnded += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        _answerBox2.Unhighlight();
                    });
                    _answerBox2.Pressed += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        _answerBox1.Unhighlight();
                        _answerBox2.Highlight();
                        _answerBox3.Unhighlight();
                        _answerSelected = 2;
                        if ((_checkButton.Visible == false))
                        {
                            StateManager.GoToState(19);
                            return;
                        }
                        _checkButton.Enable(true);
                        _checkButton.StartFlashing();
                    });
                    _answerBox3.PressBegan += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        AudioManager.Play(GetAnswerAudio(3), false);
                        _answerBox3.StopFlashing();
                        _answerBox3.Highlight();
                    });
                    _answerBox3.PressEnded += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        _answerBox3.Unhighlight();
                    });
                    _answerBox3.Pressed += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        _answerBox1.Unhighlight();
                        _answerBox2.Unhighlight();
                        _answerBox3.Highlight();
                        _answerSelected = 3;
                        if ((_checkButton.Visible == false))
                        {
                            StateManager.GoToState(19);
                            return;
                        }
                        _checkButton.Enable(true);
                        _checkButton.StartFlashing();
                    });
                    // Reset before the check handler is attached, so the first wrong check in this
                    // question always goes to state 17.
                    _isCorrectOnFirstAnswer = true;
                    _checkButton.PressBegan += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        _checkButton.StopFlashing();
                        _checkButton.ShowDepressed();
                    });
                    _checkButton.Pressed += ((object s, Imagine.Interface.Manager.PressEventArgs e) => 
                    {
                        // Compares the one-based selection with the zero-based _correctAnswer; for
                        // the plain bats set, _correctAnswer 2 matches only when box 3 is chosen.
                        if ((_answerSelected == (_correctAnswer + 1)))
                        {
                            StateManager.GoToState(19);
                        }
                        else
                        {
                            AudioManager.PlaySfx(_incorrect, 0.5F, false, false);
                            if (_isCorrectOnFirstAnswer)
                            {
                                // GoToState(17) runs before the flag is cleared, so only the first
                                // wrong check in this question leads to 17 and every later one
                                // goes to 18.
                                StateManager.GoToState(17);
                                _isCorrectOnFirstAnswer = false;
                            }
                            else
                            {
                                StateManager.GoToState(18);
                            }
                        }
                        // Runs on every outcome, so after any check the button and user input are
                        // disabled until the next state turns them back on.
                        _checkButton.Disable(true);
                        this.DisableUserInput(true);
                    });
                    // While the IMIQ_11 instruction plays, every enabled answer box flashes and
                    // the check button is stopped and disabled, so nothing can be checked during
                    // the instruction.
                    _imiq11.Started += ((object s, Imagine.Interface.Sprites.AudioEventArgs e) => 
                    {
                        if (_answerBox1.IsEnabled)
                        {
                            _answerBox1.StartFlashing();
                        }
                        if (_answerBox2.IsEnabled)
                        {
                            _answerBox2.StartFlashing();
                        }
                        if (_answerBox3.IsEnabled)
                        {
                            _answerBox3.StartFlashing();
                        }
                        _checkButton.StopFlashing();
                        _checkButton.Disable(true);
                    });
                    // Flashing of all three boxes stops when the instruction ends, whether or not
                    // they were flashing.
                    _imiq11.Stopped += ((object s, Imagine.Interface.Sprites.AudioEventArgs e) => 
                    {
                        _answerBox1.StopFlashing();
                        _answerBox2.StopFlashing();
                        _answerBox3.StopFlashing();
                    });
                    // Played through PlayInstruction so the Started and Stopped handlers above
                    // drive the flashing; the step waits for it before interaction 21.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_imiq11, false));
                    break;
                // Input is turned on and then each answer box enabled, so selections are only
                // possible after the instruction and the handlers from interaction 20 are in
                // place.
                case 21:
                    EnableUserInput(15000, false);
                    _answerBox1.Enable();
                    _answerBox2.Enable();
                    _answerBox3.Enable();
                    break;
                // GM and PPE arrive here from interaction 11: the main box alone is lit while
                // IMIQ_85 plays.
                case 30:
                    UnhighlightAll();
                    _batsMapMainEmpty.Highlight();
                    StateManager.WaitFor(AudioManager.Play(_imiq85, false));
                    break;
                // Sends GM and PPE back to interaction 12, so they go on to the detail steps after
                // the main box step.
                case 31:
                    UnhighlightAll();
                    StateManager.GoToInteraction(12);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }
    }
}
