/*
 * Runs a vocabulary game as five numbered states that mix a 3D running scene with a 2D question
 * panel. Intro_State1 builds all audio, graphics and scene references and then hands off to
 * Run_State3. Run_State3 lets the player steer a character, using arrow keys or swipes, for a
 * timed stretch until the character reaches a question. Question_State2 slides in four word
 * choices, and Check_State4 scores the pick, sets the next run's length and timer colour, and
 * routes back to a run or the question. Once TimesThru reaches NumOfQuestions, Fin_State5 turns
 * the collected fruit into coins and sends the mastery data in SkillDict.
 */
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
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
using Uniject;
using UnityEngine;
using AudioType = Imagine.Interface.Enum.AudioType;

namespace Imagine.Activities.VocabDash
{
    [ActivityVisibility(ReleaseLevel.Release, ReleaseVisibility.Visible)]
    [ProductFeature(new[] { Product.Solo })]
    public partial class VocabDash : Activity
    {
        #region Constructor

        // Builds the four slots the answer buttons are shuffled into. On touch screens the
        // keyboard is never stored, so Keyboard stays null, and every later Keyboard call is
        // guarded by an Application.IsTouchScreen check.
        public VocabDash(ActivityDependencies dependencies,
            IProgressDotsFactory progressDotsFactory,
            IKeyboard keyboard,
            ICameras cameras)
            : base(dependencies)
        {
            // Holds the 1-based word indexes picked for the current question. SetSkillData turns
            // it into the responses, and Check_State4 replaces it with a new list once a question
            // is finished.
            ChoiceOrder = new List<int>();
            // These are the top-left corners of the four choice buttons as a 2x2 grid: two columns
            // (x 150 and 450) by two rows (y 250 and 350). PlaceButtons shuffles this list before
            // each question.
            var tempButtonPlaceList = new List<Point>();
            tempButtonPlaceList.Add(new Point(150, 250));
            tempButtonPlaceList.Add(new Point(150, 350));
            tempButtonPlaceList.Add(new Point(450, 250));
            tempButtonPlaceList.Add(new Point(450, 350));
            _buttonPlaceList = tempButtonPlaceList;
            ProgressDotsFactory = progressDotsFactory;

            if (!Application.IsTouchScreen)
            {
                Keyboard = keyboard;
                // Arrow and space keys come through this handler only on non-touch devices; touch
                // input goes through PressBegan and PressEnded instead.
                Keyboard.InputChanged += MovementKeyPressed;
            }

            cameras.Camera2D.SwitchToDepthOnly();
            cameras.Camera2D.DisableAudioListener();
        }

        #endregion Constructor

        #region Test Accessors

        // These protected getters expose private game state, such as choices, timers and counters,
        // to subclasses without letting them assign it.
        protected IGraphic[] test_choiceButtons
        {
            get { return ChoiceButtons; }
        }

        protected IGraphic test_checkBox
        {
            get { return CheckBox; }
        }

        protected IGraphic test_currentChoice
        {
            get { return CurrentChoice; }
        }

        protected IGraphic test_correctChoice
        {
            get { return CorrectChoice; }
        }

        protected IText[] test_theChoices
        {
            get { return TheChoices; }
        }

        protected Movement test_myPlayer
        {
            get { return MyPlayer; }
        }

        protected Spawner test_mySpawner
        {
            get { return MySpawner; }
        }

        protected GameObject test_myRunner
        {
            get { return MyRunner; }
        }

        protected int test_timesIncorrect
        {
            get { return TimesIncorrect; }
        }

        protected float test_runTime
        {
            get { return RunTime; }
        }

        protected float test_myTimer
        {
            get { return MyTimer; }
        }

        protected int test_timesThru
        {
            get { return TimesThru; }
        }

        #endregion Test Accessors

        #region Helper Methods

        // Loads the question list for the current DataSet and fixes how many questions this
        // session has. SetUpPrompts, SetUpWords, the progress dots and the spawner all size
        // themselves from NumOfQuestions, so this must run before Intro_State1 interaction 3.
        protected override void Init()
        {
            _dynamicDataProvider = new VocabDashDataProvider(DynamicDataProvider);
            _leData = _dynamicDataProvider.GetDatasetData(DataSet);

            // The DataSet number alone picks the length: for example, DataSet 12 gives six
            // questions and DataSet 75 gives four.
            if (DataSet < 61)
            {
                NumOfQuestions = 6;
            }
            else
            {
                NumOfQuestions = 4;
            }
        }

        protected virtual void SetProgressBarLocation()
        {
            // Centres the dots horizontally on x = 400, half of the 800-wide question panel used
            // elsewhere. For example, a 200-wide bar is placed at x 300, y 580.
            ProgressBar.Location = new Point(400d - ProgressBar.Width / 2, 580d);
        }

        protected virtual void SetSkillDataToSend()
        {
            // Sends every per-question result gathered in SkillDict at once. Fin_State5 calls it
            // after the fruit-to-coin count is final.
            SetMasteryScoresData(SkillDict);
        }

        // Empty hook. Question_State2 interaction 3 calls it each time the choices become
        // pressable.
        protected virtual void PlayAnotherQuestionInstructionAudio()
        {
        }

        protected virtual void SetChoiceText()
        {
            // Hides the picked word and recolours it. PlayCorrectAudioInstruction then shows it
            // again as its audio starts, so the word appears in sync with the feedback.
            ChoiceText.Visible = false;
            ChoiceText.SetColor(Colors.Goldenrod);
        }

        protected virtual void AddOrangeBoosterBitsToThisActivity()
        {
            // Awards orange bits equal to the number of fruit the finish-line spawner was told to
            // spawn, which is the fruit the player ended the runs with.
            RewardManager.AddOrangeBoosterBit(FruitSpawner.howManyToSpawn);
        }

        protected virtual void AddBoosterBitsToThisActivity(BoosterBitColor color)
        {
            RewardManager.AddBoosterBit(color);
        }

        // Empty hook. Check_State4 interaction 4 calls it just before a first-try correct answer
        // returns to the run.
        protected virtual void CheckIfNeedsToBeReview()
        {
        }

        protected virtual void SetLastInstructionAsQuestion()
        {
            // Stores the question prompt chosen in SetUpPrompts as the last instruction, so the
            // audio manager can replay it while the choices are open.
            AudioManager.SetLastInstruction(QuestionInstruct);
        }

        protected virtual void PlayCorrectAudioInstruction()
        {
            // Shows the chosen word when the feedback clip starts. This handler is added each time
            // the method runs.
            InstructAudios[9].Started += (sender, args) =>
            {
                ChoiceText.Visible = true;
            };

            // A first-try answer hears only the feedback clip. After one wrong pick, the word clip
            // follows it. TimesThru has already been incremented by then, so TimesThru - 1 is the
            // question just answered.
            if (TimesIncorrect == 0)
            {
                StateManager.WaitFor(AudioManager.Play(InstructAudios[9], false));
            }
            else
            {
                StateManager.WaitFor(AudioManager.Play(new AudioSequence(new IAudio[] { InstructAudios[9], WordAudios[TimesThru - 1] }), false));
            }
        }

        protected virtual void PlayFirstIncorrectAudio()
        {
            // Runs before TimesThru is incremented, so PromptAudios[TimesThru] replays the prompt
            // of the question still being answered.
            StateManager.WaitFor(AudioManager.Play(new AudioSequence(new IAudio[] { InstructAudios[10], PromptAudios[TimesThru] }), false));
        }

        protected virtual void PlaySecondIncorrectAudio()
        {
            // Runs after Check_State4 has incremented TimesThru, so TimesThru - 1 is the current
            // question. The correct word flashes when its clip starts, and the correct button's
            // mark appears when the lead-in clip starts.
            WordAudios[TimesThru - 1].Started += (sender, args) =>
            {
                CorrectTxt.StartFlashing();
            };

            InstructAudios[11].Started += (sender, args) =>
            {
                // Children[2] is the Button_right overlay, the third child created on each button
                // in SetUpButtons.
                CorrectChoice.Children[2].Visible = true;
            };

            // This sequence is started with PlayInstruction rather than Play.
            StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(new IAudio[] { InstructAudios[11],
                WordAudios[TimesThru - 1] }), false));
        }

        protected virtual void PlaySplashScreenAudio()
        {
            // InstructAudios[0] is the file Instruct1 on both input types, because SetUpInstructs
            // skips only files 2 to 7.
            StateManager.WaitFor(AudioManager.Play(InstructAudios[0], false));
        }

        protected virtual void PlayQuestionInstructionAudio()
        {
            // Only when TimesThrough is 0 does the state machine wait for the prompt; otherwise
            // the prompt plays while the state carries on.
            if (TimesThrough == 0)
            {
                StateManager.WaitFor(AudioManager.PlayInstruction(new AudioSequence(new IAudio[] {QuestionInstruct, InstructAudios[13]}), false));
            }
            else
            {
                AudioManager.Play(new AudioSequence(new IAudio[] { QuestionInstruct, InstructAudios[13] }), false);
            }
        }

        protected virtual void PlayClickWordInstructionAudio()
        {
            // Used after two wrong picks: it names the correct word of the current question, which
            // is TimesThru - 1 because TimesThru was already incremented.
            AudioManager.PlayInstruction(new AudioSequence(new IAudio[] {InstructAudios[14], WordAudios[TimesThru - 1]}), false);
        }

        protected virtual void SetUpLetsGoAudio()
        {
            // Makes the Next button flash for exactly as long as the final clip plays. It must be
            // wired before PlayLetsGoAudio starts that clip.
            InstructAudios[15].Started += (sender, args) =>
            {
                NavBar.StartFlashing(NavBarButton.Next);
            };

            InstructAudios[15].Stopped += (sender, args) =>
            {
                NavBar.StopFlashing(NavBarButton.Next);
            };
        }

        protected virtual void PlayLetsGoAudio()
        {
            StateManager.WaitFor(AudioManager.PlayInstruction(InstructAudios[15], false));
        }

        protected virtual void SetSkillData(int numCorrect, int numPossible)
        {
            // A question counts as mastered only on a first-try correct answer (1,1). A correct
            // answer after one miss (1,2) and two misses (0,2) are both stored as not mastered.
            // The key is the skill of question TimesThru - 1, because callers increment TimesThru
            // first. Dictionary.Add throws on a repeated key, so each question needs a distinct
            // Skill.
            var correct = numCorrect == numPossible;
            SkillDict.Add(_leData[TimesThru - 1].Skill, new ActivityMasteryData { Mastered = correct, Responses = SetResponses(ChoiceOrder) });
        }

        protected virtual void AddChoiceOrder()
        {
            // Records the picked word's 1-based position in the unshuffled word list. The correct
            // word, at index 0, records as 1, and text not found records as 0 because IndexOf
            // returns -1. Check_State4 calls this before incrementing TimesThru, so it indexes the
            // current question.
            ChoiceOrder.Add(Array.IndexOf(_leData[TimesThru].WordList.ToArray(), ChoiceText.GetText()) + 1);
        }

        protected virtual void GrayChoiceText()
        {
            ChoiceText.Gray();
        }

        protected virtual void GrayWrongTexts()
        {
            // CorrectTxt is compared by reference, so only the text object made from WordList[0]
            // keeps its normal colour.
            foreach (var t in TheChoices)
            {
                if (t != CorrectTxt)
                {
                    t.Gray();
                }
            }
        }

        protected virtual void DisposeOfChoices()
        {
            // Disposes the four word texts and the question text together. SetUpChoices must run
            // again before any of them are used, which Question_State2 does for every question
            // after the first.
            foreach (var t in TheChoices)
            {
                t.Dispose();
            }

            CurrentQues.Dispose();
        }

        protected List<ActivityQuestionInfo> SetResponses(List<int> responseList)
        {
            var temp = new List<ActivityQuestionInfo>();

            // Each pick becomes one attempt, numbered from 1, all under QuestionNumber 1. For
            // example, the list [3, 1] gives attempt 1 = 3 and attempt 2 = 1. An empty list gives
            // no responses, which happens whenever AddChoiceOrder is skipped for odd DataSets.
            for (var i = 0; i < responseList.Count; i++)
            {
                temp.Add(new ActivityQuestionInfo { AttemptNumber = (short)(i + 1), QuestionNumber = 1, Response = (short)responseList[i] });
            }

            return temp;
        }

        protected void ShowTutorialObjects(GameObject theObject, bool setActive)
        {
            // The true argument includes inactive descendants, and the root itself is also
            // returned, so the whole tutorial group is switched on or off at once.
            var obj = theObject.GetComponentsInChildren<Transform>(true);

            foreach (var d in obj)
            {
                d.gameObject.SetActive(setActive);
            }

            // Only the vocab tutorial group is moved, to a fixed spot in the 3D scene, each time
            // it is toggled.
            if (theObject == TutorialVocab)
            {
                theObject.transform.position = new Vector3(0, 6, 17);
            }
        }

        protected virtual IAudio[] SetUpInstructs()
        {
            var temp = new List<IAudio>();

            // Loads Instruct1 to Instruct19 but drops three per input type. Touch skips 2 to 4,
            // and keyboard skips 5 to 7, so both arrays have 16 entries (indexes 0 to 15). Indexes
            // 1 to 3 are the device-specific files: Instruct2 to 4 on keyboard and Instruct5 to 7
            // on touch. From index 4 on, both arrays are Instruct8 to Instruct19.
            for (var i = 1; i < 20; i++)
            {
                if (Application.IsTouchScreen)
                {
                    if (i == 2 || i == 3 || i == 4)
                        continue;
                }
                else
                {
                    if(i == 5 || i == 6 || i == 7)
                        continue;
                }
                temp.Add(InitializeAudio("Instruct" + i));
            }

            return temp.ToArray();
        }

        protected virtual IAudio[] SetUpPrompts()
        {
            var temp = new List<IAudio>();
            var setName = "";

            // Odd DataSets load Definition_ prompts and even ones load Sentence_ prompts. For
            // example, DataSet 7 gives Definition_1 to Definition_N.
            setName = DataSet % 2 > 0 ? "Definition_" : "Sentence_";
            for (var i = 1; i <= NumOfQuestions; i++)
            {
                temp.Add(InitializeAudio(setName + i));
            }

            // InstructAudios must already be loaded. Index 8 is Instruct12 and index 12 is
            // Instruct16 on both input types.
            QuestionInstruct = DataSet % 2 > 0 ? InstructAudios[8] : InstructAudios[12];

            return temp.ToArray();
        }

        protected virtual IAudio[] SetUpWords()
        {
            var temp = new List<IAudio>();

            // Word clips are numbered from 1, so WordAudios[k] is the spoken word for question k +
            // 1, which matches the TimesThru - 1 indexing used after an answer.
            for (var i = 1; i <= NumOfQuestions; i++)
            {
                temp.Add(InitializeAudio("Word_" + i));
            }

            return temp.ToArray();
        }

        protected virtual IText[] SetUpChoices()
        {
            var temp = new IText[4];
            // Word i is parented to ChoiceButtons[i], so it becomes that button's last child.
            // PressedButton relies on that when it reads the picked text.
            for (var i = 0; i < _leData[TimesThru].WordList.Count; i++)
            {
                temp[i] = InitializeText(_leData[TimesThru].WordList[i], ChoiceButtons[i]);
            }

            // Add in the actual question now, CurrentQues

            CurrentQues = InitializeText(_leData[TimesThru].Question, QuestionBg);

            // Initialize the correct answer 
            CorrectChoice = ChoiceButtons[0];
            // Because WordList[0] always goes on ChoiceButtons[0], the correct answer is found by
            // position. PlaceButtons then hides this by shuffling where the buttons are drawn.
            CorrectTxt = temp[0];
            CorrectTxt.SetHighlightColor(Colors.Goldenrod);

            return temp;
        }

        private IGraphic[] SetUpButtons()
        {
            var temp = new IGraphic[4];

            // Child order matters: the highlight, dim and right-mark sprites are created before
            // SetUpChoices adds the text. Other code reads Children[2] as the right mark and the
            // last child as the word.
            for (var i = 0; i < temp.Length; i++)
            {
                temp[i] = InitializeGraphic("Button_norm", QuestionBg);
                temp[i].HighlightSprite = InitializeGraphic("Button_hi", temp[i]);
                temp[i].GraySprite = InitializeGraphic("Button_dim", temp[i]);
                var t = InitializeGraphic("Button_right", temp[i]);
                t.Visible = false;
            }

            return temp;
        }

        protected virtual IGraphic[] SetUpCountdown()
        {
            var tempCountdownGraphics = new IGraphic[4];

            // The array order Three, Two, One, Go matches CountdownCount 0 to 3 in Run_State3,
            // where the first three get the plain beep and index 3 gets the go sound.
            for (var i = 0; i < tempCountdownGraphics.Length; i++)
            {
                switch (i)
                {
                    case 0:
                        tempCountdownGraphics[i] = InitializeGraphic("Three");
                        break;
                    case 1:
                        tempCountdownGraphics[i] = InitializeGraphic("Two");
                        break;
                    case 2:
                        tempCountdownGraphics[i] = InitializeGraphic("One");
                        break;
                    case 3:
                        tempCountdownGraphics[i] = InitializeGraphic("Go");
                        break;
                }
            }

            return tempCountdownGraphics;
        }

        protected virtual void MovementKeyPressed(object sender, InputArgs args)
        {
            var key = args.LastInput;

            // A new key is ignored until the current move or jump finishes, so presses do not
            // queue up.
            if (MyPlayer.IsMoving || MyPlayer.IsJumping)
                return;

            switch (key)
            {
                case QuaviTix.KeyCode.RightArrow:
                    // A sideways press is accepted only if the player is not already at the outer
                    // lane position on that side.
                    if (MyPlayer.transform.position.x < MyPlayer._rightPos)
                    {
                        MyPlayer._lastKeyPressed = UnityEngine.KeyCode.RightArrow;
                        MyPlayer.IsNewInput = true;
                    }
                    break;

                case QuaviTix.KeyCode.LeftArrow:
                    if (MyPlayer.transform.position.x > MyPlayer._leftPos)
                    {
                        MyPlayer._lastKeyPressed = UnityEngine.KeyCode.LeftArrow;
                        MyPlayer.IsNewInput = true;
                    }
                    break;

                // Space and Up arrow both send the same UpArrow command to the player.
                case QuaviTix.KeyCode.Space:
                    MyPlayer._lastKeyPressed = UnityEngine.KeyCode.UpArrow;
                    MyPlayer.IsNewInput = true;
                    break;

                case QuaviTix.KeyCode.UpArrow:
                    MyPlayer._lastKeyPressed = UnityEngine.KeyCode.UpArrow;
                    MyPlayer.IsNewInput = true;
                    break;
            }
        }

        public override void PressBegan(Point pressPoint, ISprite sprite)
        {
            // A swipe may start only while the player is free: not answering a question, moving or
            // jumping. The start point is kept for PressEnded.
            if (Application.IsTouchScreen && MyPlayer != null)
            {
                if (!MyPlayer._answeringQuestion && !MyPlayer.IsJumping && !MyPlayer.IsMoving)
                {
                    MyPlayer.p = 0;
                    MyPlayer._couldBeSwipe = true;
                    StartPos = pressPoint;
                }
            }
        }

        public override void PressEnded(Point pressPoint, ISprite sprite)
        {
            if (Application.IsTouchScreen && MyPlayer != null)
            {
                if (!MyPlayer._answeringQuestion && !MyPlayer.IsJumping && !MyPlayer.IsMoving)
                {
                    EndPos = pressPoint;

                    if (MyPlayer._couldBeSwipe)
                    {
                        // The QuaviTix key from GetMoveDirection is cast by numeric value to a
                        // UnityEngine key. DownArrow means no usable move, so it cancels the swipe
                        // instead of sending input.
                        MyPlayer._lastKeyPressed = (UnityEngine.KeyCode)GetMoveDirection(StartPos, EndPos);
                        if (MyPlayer._lastKeyPressed != UnityEngine.KeyCode.DownArrow)
                        {
                            MyPlayer.IsNewInput = true;
                        }
                        else
                        {
                            MyPlayer._couldBeSwipe = false;
                        }
                    }
                }
            }
        }

        protected QuaviTix.KeyCode GetMoveDirection(Point start, Point end)
        {
            // DownArrow is the result for no move. Screen y grows downward, so y is end-to-start:
            // a positive y means the finger moved up.
            var result = QuaviTix.KeyCode.DownArrow;

            var x = end.X - start.X;
            var y = start.Y - end.Y;
            var temp = x;
            if (temp < 0)
                temp *= -1;

            // A downward drag turns into a sideways move by the sign of x, and x = 0 counts as
            // right. An upward drag counts as up only when its height is more than the sideways
            // distance. For example, start (100,300) and end (110,200) give x 10 and y 100, which
            // is UpArrow. Start (100,300) and end (200,280) give x 100 and y 20, which is
            // RightArrow.
            if (y < 0)
            {
                result = (x < 0) ? QuaviTix.KeyCode.LeftArrow : QuaviTix.KeyCode.RightArrow;
            }
            else if (y > temp)
            {
                result = QuaviTix.KeyCode.UpArrow;
            }
            else if (x != 0)
            {
                result = (x < 0) ? QuaviTix.KeyCode.LeftArrow : QuaviTix.KeyCode.RightArrow;
            }

            // A sideways result is changed to DownArrow (no move) if the player already stands at
            // that edge, which matches the keyboard path's limits.
            switch (result)
            {
                case QuaviTix.KeyCode.RightArrow:
                    if (MyPlayer.transform.position.x >= MyPlayer._rightPos)
                        result = QuaviTix.KeyCode.DownArrow;
                    break;

                case QuaviTix.KeyCode.LeftArrow:
                    if (MyPlayer.transform.position.x <= MyPlayer._leftPos)
                        result = QuaviTix.KeyCode.DownArrow;
                    break;
            }

            return result;
        }

        protected virtual void PlaceButtons()
        {
            // Shuffling the slots before assigning them puts the correct button (index 0) at a
            // random grid position each question.
            _buttonPlaceList.Shuffle(RandomFactory);

            CheckBox.Location = new Point(370d, 440d);

            CurrentQues.Width = 500d;
            // Question text under 110 characters sits at y 150; longer text starts 25 pixels
            // higher, at y 125, to leave room for extra lines.
            if (CurrentQues.GetText().Length < 110)
            {
                CurrentQues.Location = new Point(150, 150);
            }
            else
            {
                CurrentQues.Location = new Point(150, 125);
            }

            for (var i = 0; i < ChoiceButtons.Length; i++)
            {
                ChoiceButtons[i].Resize(200, 80);
                ChoiceButtons[i].Location = _buttonPlaceList[i];
            }

            for (var i = 0; i < TheChoices.Length; i++)
            {
                TheChoices[i].WordWrap = false;
                TheChoices[i].TextAlignment = QuaviTix.TextAlignment.Center;
                // Every button is first resized to 200x80, so button 2's width is the same as any
                // button's. Each word is centred within it at y 25.
                TheChoices[i].Location = new Point((ChoiceButtons[2].Width / 2) - TheChoices[i].Width / 2, 25d);
            }
        }

        protected virtual void PressedButton(object sender, PressEventArgs e)
        {
            // Any spoken prompt stops as soon as a choice is touched. Only one button stays
            // highlighted, and the check box becomes pressable.
            AudioManager.InterruptAudioSequence();

            var tempButton = (IGraphic)sender;
            tempButton.Highlight();
            CurrentChoice = tempButton;
            // The last child is the word text added by SetUpChoices. Check_State4 and
            // AddChoiceOrder read this ChoiceText.
            ChoiceText = (IText)CurrentChoice.Children[CurrentChoice.Children.Count - 1];

            foreach (var i in ChoiceButtons)
            {
                if (i != tempButton)
                    i.Unhighlight();
            }

            if (CurrentChoice != null)
            {
                CheckBox.Highlight();
                CheckBox.Enable();
            }
        }

        protected virtual void PressedRightAfterWrongs(object sender, PressEventArgs e)
        {
            // Skips the scoring steps and jumps to Check_State4 interaction 2, which clears the
            // question and then returns to the run.
            StateManager.GoToState(CheckState, 2);
        }

        private void PlaceArrows()
        {
            ArrowL.Resize(.25f);
            ArrowR.Resize(.25f);
            ArrowU.Resize(.25f);
            ArrowL.Location = new Point(50, 300);
            ArrowR.Location = new Point(450, 300);
            ArrowU.Location = new Point(340, 10);
            ArrowL.Visible = false;
            ArrowR.Visible = false;
            ArrowU.Visible = false;
        }

        private void SetUpFruitConverter()
        {
            // Sets up the finish screen: it places the coin and fruit counters and moves the
            // camera to CameraPoint, a different view from the one used for the runs.
            CoinCnt.FontSize = 28;
            CoinCounterCoin.Location = new Point(11, 12);
            CoinCnt.Location = new Point(87, 15);
            CoinCnt.SetColor(Colors.Orange);
            FruitCounter.Location = new Point(325, 30);
            CoinCounter.Location = new Point(325, 500);

            CameraObj.transform.position = CameraPoint;
            CameraObj.transform.eulerAngles = new Vector3(5, 0, 0);
        }

        protected virtual void SetVocabPickUpText()
        {
            // Puts the correct word, WordList[0], of the question just answered on the 3D pickup's
            // first child text, centred slightly above its origin.
            var vocabText = MySpawner._vocabPickUp.transform.GetChild(0).GetComponent<TextMesh>();
            vocabText.text = _leData[TimesThru - 1].WordList[0];
            vocabText.alignment = UnityEngine.TextAlignment.Center;
            vocabText.anchor = TextAnchor.UpperCenter;
            var tempZ = vocabText.transform.localPosition.z;
            vocabText.transform.localPosition = new Vector3(0, 0.35f, tempZ);
        }

        private void Pause3D(object sender, EventArgs e)
        {
            // Before the player exists, only the flag is set. While a question is being answered,
            // the runner is already stopped, so only the question object's spin is frozen.
            if (MyPlayer == null)
            {
                Paused = true;
                return;
            }

            if (!MyPlayer._answeringQuestion)
            {
                Paused = true;
                MySpawner._startGame = false;
                MyPlayer.paused = true;
            }

            // The tagged question object is looked up by tag each time, so this works whether or
            // not one is in the scene. It is frozen only while it still needs to open.
            if (GameObject.FindWithTag("Question") != null)
            {
                var tempQuestion = GameObject.FindWithTag("Question").GetComponent<QuestionScript>();

                if (tempQuestion.needOpen)
                {
                    tempQuestion.rotationRate = 0;
                }
            }
        }

        private void Unpause3D(object sender, PauseScreenClickedEventArgs e)
        {
            if (MyPlayer == null)
            {
                Paused = false;
                return;
            }

            if (!MyPlayer._answeringQuestion)
            {
                Paused = false;
                MyPlayer.paused = false;
                // Spawning restarts only if the countdown has finished, so unpausing during the
                // tutorial or countdown does not start the run early.
                if (GaveCountdown)
                {
                    MySpawner._startGame = true;
                }
            }

            if (GameObject.FindWithTag("Question") != null)
            {
                var tempQuestion = GameObject.FindWithTag("Question").GetComponent<QuestionScript>();

                if (tempQuestion.needOpen)
                {
                    // Gives the question object back its opening spin rate of 3 after the pause
                    // had set it to 0.
                    tempQuestion.rotationRate = 3f;
                }
            }
        }

        #endregion Helper Methods

        #region State 1

        protected const int IntroState = 1;

        [State(IntroState)]
        public void Intro_State1()
        {
            // Each case is one interaction step, run in order. Later steps depend on earlier ones:
            // the scene from step 1 must be loaded before step 2 finds its objects, and step 3
            // builds assets that step 4 resizes and places.
            switch (StateManager.Interaction)
            {
                case 0:
                    SplashScreen = InitializeGraphic("Splash_Screen");
                    break;

                case 1:
                    // SplashScreen is moved to the origin only after the scene starts loading, so
                    // it covers the 3D scene while it appears.
                    _scene = InitializeScene("VocabDash");
                    SplashScreen.Location = Point.Origin;
                    break;

                case 2:
                    // The scene objects are found by name and must exist in the VocabDash scene.
                    // The tutorial groups start hidden until their instruction clips turn them on.
                    CameraObj = GameObject.Find("3D Camera");
                    MyRunner = GameObject.Find("TheGame");
                    BlackScreen = GameObject.Find("Screen");
                    TutorialFruit = GameObject.Find("TutorialFruit");
                    TutorialObstacles = GameObject.Find("TutorialObstacles");
                    TutorialVocab = GameObject.Find("TutorialVocab");

                    CameraObj.transform.position = CameraPos;
                    CameraObj.transform.eulerAngles = new Vector3(25, 0, 0);
                    TutorialFruit.SetActive(false);
                    TutorialObstacles.SetActive(false);
                    TutorialVocab.SetActive(false);

                    // Pause and continue are wired here, once, so later pauses reach the 3D runner
                    // through Pause3D and Unpause3D.
                    NavBar.PauseButtonPressed += Pause3D;
                    PauseScreen.ContinuePressed += Unpause3D;
                    break;

                case 3:
                    // Order matters: SetUpPrompts reads InstructAudios to pick QuestionInstruct,
                    // and SetUpChoices needs ChoiceButtons and QuestionBg already built.
                    InstructAudios = SetUpInstructs();
                    PromptAudios = SetUpPrompts();
                    WordAudios = SetUpWords();
                    CountdownGraphics = SetUpCountdown();
                    Beep = InitializeAudio("Countdown_SFX", AudioType.Instruction, AudioRequirement.Required, true);
                    BeepGo = InitializeAudio("Go_SFX", AudioType.Instruction, AudioRequirement.Required, true);

                    QuestionBg = InitializeGraphic("Question_box");
                    TimerBg = InitializeGraphic("Timer_BG");
                    TimerBar = InitializeGraphic("Timer", TimerBg);
                    RedOn = InitializeGraphic("RedOn", TimerBg);
                    YellowOn = InitializeGraphic("YellowOn", TimerBg);
                    GreenOn = InitializeGraphic("GreenOn", TimerBg);
                    ArrowL = InitializeGraphic("ArrowLeft");
                    ArrowR = InitializeGraphic("ArrowRight");
                    ArrowU = InitializeGraphic("ArrowUp");
                    ChoiceButtons = SetUpButtons();
                    TheChoices = SetUpChoices();
                    FruitCounter = InitializeGraphic("Counter");
                    CoinCounter = InitializeGraphic("CoinCounter");
                    CoinCounterCoin = InitializeGraphic("GoldCoin", CoinCounter);
                    CoinCnt = InitializeText("", CoinCounter);
                    FruitCnt = InitializeText("", FruitCounter);
                    CheckBox = InitializeGraphic("Check_norm", QuestionBg);
                    var highlight = InitializeGraphic("Check_hi", CheckBox);
                    CheckBox.HighlightSprite = highlight;

                    GrabbedFruitAudio = InitializeAudio("Fruit_SFX", AudioType.Instruction, AudioRequirement.Required, true);
                    GrabbedVocabAudio = InitializeAudio("Vocab_SFX", AudioType.Instruction, AudioRequirement.Required, true);
                    HitObjectAudio = InitializeAudio("Hit_SFX", AudioType.Instruction, AudioRequirement.Required, true);
                    ScreenSfx = InitializeAudio("Screen_SFX", AudioType.Instruction, AudioRequirement.Required, true);
                    DoorSfx = InitializeAudio("Door_SFX", AudioType.Instruction, AudioRequirement.Required, true);
                    BackgroundSong = InitializeAudio("BackgroundSong", AudioType.Instruction, AudioRequirement.Required, true);

                    // Other things
                    ProgressBar = ProgressDotsFactory.Create(NumOfQuestions, 3);

                    // The progress dots get one dot per question, using NumOfQuestions from Init,
                    // and the step waits until their assets are downloaded.
                    StateManager.WaitFor(ProgressBar.Download());
                    break;

                case 4:
                    // The player and spawner components are found only now, after the scene
                    // objects exist. The spawner is given the question count so it knows how many
                    // questions to place.
                    MyPlayer = (Movement)GameObject.Find("Monkey").GetComponent(typeof(Movement));

                    if (Application.IsTouchScreen)
                    {
                        MyPlayer._touchScreen = true;
                    }

                    foreach (var g in CountdownGraphics)
                    {
                        g.Resize(.5);
                    }

                    MySpawner = (Spawner)GameObject.Find("Spawner").GetComponent(typeof(Spawner));
                    MySpawner.NumOfQuestions = NumOfQuestions;

                    CheckBox.Resize(2d);
                    QuestionBg.Resize(800d, 600d);
                    FruitCounter.Resize(.40d);
                    CoinCounter.Resize(.40d);
                    CoinCounterCoin.Resize(44d, 44d);
                    TimerBg.Resize(.75d);
                    PlaceButtons();
                    PlaceArrows();

                    // The question panel is parked one screen height above view. Question_State2
                    // slides it down to (0,0), and Run_State3 slides it back up.
                    QuestionBg.Location = new Point(0, -600d);
                    PlaySplashScreenAudio();
                    break;

                case 5:
                    // Sets the timer bar's registration point to (0, Height), so changes to the
                    // bar's height are measured from that point as Run_State3 shrinks it.
                    TimerBar.RegPoint = new Point(0.0, TimerBar.Height);
                    RedOn.Location = new Point(45d, 209d);
                    YellowOn.Location = new Point(45d, 104d);
                    GreenOn.Location = new Point(45d, 8d);
                    YellowOn.Visible = false;
                    RedOn.Visible = false;
                    YellowOn.Visible = false;
                    GreenOn.Visible = false;

                    ProgressBar.Initialize();

                    // The first run happens before any question. TimesThru is 0, so the timer bar
                    // does not shrink and RunTime keeps its starting 7 seconds.
                    StateManager.GoToState(RunState);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 1

        #region State 2

        protected const int QuestionState = 2;

        [State(QuestionState)]
        public void Question_State2()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Pauses the run music while the question is up; Run_State3 interaction 4
                    // resumes it.
                    AudioManager.PauseSfx(BackgroundSong);
                    CameraObj.GetComponent<Camera>().enabled = true;
                    CurrentChoice = null;
                    CheckBox.Unhighlight();
                    CheckBox.Disable();

                    SetProgressBarLocation();

                    TimerBar.Location = new Point(11.5, 310);
                    TimerBg.Location = new Point(0, 250);
                    RedOn.Visible = false;
                    YellowOn.Visible = false;
                    GreenOn.Visible = false;
                    // Removes the handler for the after-two-misses button press, so it is not left
                    // on a button from an earlier question.
                    CorrectChoice.Pressed -= PressedRightAfterWrongs;

                    // The first question's choices were built in Intro_State1. Later questions
                    // rebuild them here, but only on a fresh visit: after a miss, the same choices
                    // stay up with the wrong one grayed.
                    if (TimesThru > 0 && TimesThru < NumOfQuestions && TimesIncorrect == 0)
                    {
                        TheChoices = SetUpChoices();
                        PlaceButtons();
                    }

                    // The panel slides in only when it is off-screen. On a return after a miss it
                    // is already at (0,0), so there is no slide and no sound.
                    if (QuestionBg.Location != new Point(0, 0))
                    {
                        DisableUserInput(true);
                        StateManager.WaitFor(AudioManager.PlaySfx(ScreenSfx, .50f),
                            QuestionBg.MoveTo(new Point(0, 0), 1000, EaseType.Linear));
                    }

                    break;

                case 1:
                    // The spoken question instruction is given only once per activity.
                    if (!GaveQuesInstruction)
                    {
                        PlayQuestionInstructionAudio();
                        GaveQuesInstruction = true;
                    }

                    break;

                case 2:
                    // Under two misses, every button that is not grayed is enabled again. Buttons
                    // grayed by Check_State4 after a miss stay disabled.
                    if (TimesIncorrect < 2)
                    {
                        SetLastInstructionAsQuestion();

                        foreach (var g in ChoiceButtons)
                        {
                            // Removing before interaction 3 adds it again keeps each button with a
                            // single PressedButton handler across repeat visits.
                            g.Pressed -= PressedButton;
                            if (!g.IsGrayed)
                            {
                                g.Enable();
                            }
                        }
                    }
                    else
                    {
                        // After two misses, only the correct button can be pressed, and the check
                        // box is turned off, so the player just confirms the shown answer.
                        GrayWrongTexts();
                        foreach (var g in ChoiceButtons)
                        {
                            if (g != CorrectChoice)
                                g.Disable(true);
                        }
                        CheckBox.Unhighlight();
                        CheckBox.Disable();
                        CorrectChoice.Enable();
                        PlayClickWordInstructionAudio();
                    }

                    break;

                case 3:
                    if (TimesIncorrect < 2)
                    {
                        foreach (var g in ChoiceButtons)
                        {
                            if (g.IsEnabled)
                            {
                                g.Pressed += PressedButton;
                            }
                        }
                        CheckBox.Pressed += (sender, args) => StateManager.GoToState(CheckState);
                        PlayAnotherQuestionInstructionAudio();
                        // The player's input is enabled.
                        EnableUserInput(15000, false);
                    }
                    else
                    {
                        // Pressing the correct button now goes straight to the reset step in
                        // Check_State4, with no new scoring.
                        CorrectChoice.Pressed += PressedRightAfterWrongs;
                        EnableUserInput(15000, false);
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 2

        #region State 3

        protected const int RunState = 3;

        [State(RunState)]
        public virtual void Run_State3()
        {
            // The question object is looked up again on every interaction, because the run spawns
            // and destroys it.
            var tempQuesObj = GameObject.FindWithTag("Question");
            var tempQuestionScript = (QuestionScript)null;

            if (tempQuesObj != null)
            {
                tempQuestionScript = (QuestionScript)tempQuesObj.GetComponent(typeof(QuestionScript));
            }

            switch (StateManager.Interaction)
            {
                case 0:
                    MyRunner.SetActive(true);
                    if (!Application.IsTouchScreen)
                    {
                        Keyboard.Enable();
                    }
                    else
                    {
                        EnableUserInput(15000, false);
                    }

                    // The pickup is labelled only after a question has been answered, because it
                    // shows the word from question TimesThru - 1.
                    if (TimesThru != 0)
                    {
                        SetVocabPickUpText();
                    }

                    MySpawner._needTime = true;
                    SplashScreen.Visible = false;
                    FruitCounter.Visible = true;

                    if (tempQuestionScript != null)
                    {
                        tempQuestionScript.needOpen = true;
                    }

                    // These clip handlers drive the tutorial visuals. Indexes 1 to 3 show the
                    // arrows one by one and hide all three when index 3 ends. Indexes 4 to 6
                    // switch the tutorial groups in turn: fruit, then vocab, then obstacles.
                    InstructAudios[1].Started += (sender, args) =>
                    {
                        ArrowL.Visible = true;
                    };

                    InstructAudios[2].Started += (sender, args) =>
                    {
                        ArrowR.Visible = true;
                    };

                    InstructAudios[3].Started += (sender, args) =>
                    {
                        ArrowU.Visible = true;
                    };

                    InstructAudios[3].Stopped += (sender, args) =>
                    {
                        ArrowL.Visible = false;
                        ArrowR.Visible = false;
                        ArrowU.Visible = false;
                    };

                    InstructAudios[4].Started += (sender, args) =>
                    {
                        ShowTutorialObjects(TutorialFruit, true);
                    };

                    InstructAudios[5].Started += (sender, args) =>
                    {
                        ShowTutorialObjects(TutorialFruit, false);
                        ShowTutorialObjects(TutorialVocab, true);
                    };

                    InstructAudios[6].Started += (sender, args) =>
                    {
                        ShowTutorialObjects(TutorialVocab, false);
                        ShowTutorialObjects(TutorialObstacles, true);
                    };

                    InstructAudios[6].Stopped += (sender, args) =>
                    {
                        ShowTutorialObjects(TutorialObstacles, false);
                    };

                    // While TimesThrough is below 4, the first run plays the full tutorial and
                    // later runs slide the question panel away with screen and door sounds. When
                    // TimesThrough is 4 or more, the tutorial is skipped and only the panel slide
                    // plays, after the first question.
                    if (TimesThrough < 4)
                    {
                        if (!GaveRunInstruction)
                        {
                            FruitCounter.Location = new Point(10, 5);
                            FruitCnt.FontSize = 28;
                            FruitCnt.Location = new Point(87, 15);
                            FruitCnt.SetColor(Colors.Orange);

                            StateManager.WaitFor(AudioManager.Play(new AudioSequence(new IAudio[] { InstructAudios[1],
                                InstructAudios[2], InstructAudios[3], InstructAudios[4], InstructAudios[5],
                                InstructAudios[6] }), false));
                        }
                        else
                        {
                            // The sound effects and the panel move are passed together to one
                            // WaitFor call.
                            StateManager.WaitFor(AudioManager.PlaySfx(ScreenSfx, .50f),
                                QuestionBg.MoveTo(new Point(0, -600d), 1000, EaseType.Linear), AudioManager.PlaySfx(DoorSfx, .50f));
                        }
                    }
                    else
                    {
                        FruitCounter.Location = new Point(10, 5);
                        FruitCnt.FontSize = 28;
                        FruitCnt.Location = new Point(87, 15);
                        FruitCnt.SetColor(Colors.Orange);
                        if (TimesThru != 0)
                        {
                            StateManager.WaitFor(AudioManager.PlaySfx(ScreenSfx, .50f),
                                QuestionBg.MoveTo(new Point(0, -600d), 1000, EaseType.Linear), AudioManager.PlaySfx(DoorSfx, .50f));
                        }
                    }
                    break;

                case 1:
                    // The question object from the previous stop is removed before the next run
                    // starts.
                    if (tempQuestionScript != null)
                        tempQuestionScript.DetroyMe();

                    // InstructAudios[7] is Instruct11 on both input types. Playing it marks the
                    // whole tutorial as given.
                    if (TimesThrough < 4 && !GaveRunInstruction)
                    {
                        StateManager.WaitFor(AudioManager.Play(InstructAudios[7], false));
                        GaveRunInstruction = true;
                    }
                    break;

                case 2:
                    // Shows one countdown graphic per pass, centred at x 400. Interaction 3 hides
                    // it and loops back here until all four, Three, Two, One and Go, have played.
                    // After that, GaveCountdown skips this for the rest of the activity.
                    if (!GaveCountdown)
                    {
                        CountdownGraphics[CountdownCount].Location = new Point(400d - CountdownGraphics[CountdownCount].Width / 2, 100);
                        var tempBeep = CountdownCount < 3 ? Beep : BeepGo;
                        StateManager.WaitFor(AudioManager.PlaySfx(tempBeep, .50f));
                        CountdownCount++;

                        if (CountdownCount >= 4)
                        {
                            GaveCountdown = true;
                        }
                    }
                    break;

                case 3:
                    // After the countdown, CountdownCount stays at 4, so later runs just hide the
                    // Go graphic again.
                    CountdownGraphics[CountdownCount - 1].Visible = false;

                    if (!GaveCountdown)
                    {
                        StateManager.GoToState(RunState, 2);
                    }
                    break;

                case 4:
                    // The vocab-hit flag is cleared here only once its pickup sound has been
                    // played.
                    if (!MyPlayer._needVocab && MyPlayer._vocabHit)
                        MyPlayer._vocabHit = false;

                    if (!PlayingBgSong)
                    {
                        AudioManager.PlaySfx(BackgroundSong, .6f, true);
                        PlayingBgSong = true;
                    }
                    else
                    {
                        AudioManager.ResumeSfx(BackgroundSong);
                    }

                    MySpawner._startGame = true;
                    MyPlayer._answeringQuestion = false;
                    // The run time grows with frame time only while not paused, so a pause does
                    // not eat into RunTime.
                    if (!Paused)
                    {
                        MyTimer += Time.deltaTime;
                    }

                    // The bar shrinks at BarDropRate units per second, with a floor of 0.1. For
                    // example, a first-try answer gives height 300, rate 16 and 15 seconds, ending
                    // at 300 - 16 x 15 = 60. One miss gives 205 - 15 x 10 = 55. Two misses give
                    // 110 - 12 x 5 = 50.
                    if (TimesThru != 0)
                    {
                        TimerBar.Height -= BarDropRate * Time.deltaTime;
                        if (TimerBar.Height <= 0.0)
                        {
                            TimerBar.Height = 0.1;
                        }
                    }

                    if (MyPlayer._needPickUp)
                    {
                        AudioManager.PlaySfx(GrabbedFruitAudio, 1f);
                        MyPlayer._needPickUp = false;
                    }

                    if (MyPlayer._needVocab)
                    {
                        AudioManager.PlaySfx(GrabbedVocabAudio, 1f);
                        MyPlayer._needVocab = false;
                    }

                    if (MyPlayer._areHit)
                    {
                        AudioManager.PlaySfx(HitObjectAudio, 1f);

                        if (!MyPlayer._isFlashing)
                            MyPlayer._isFlashing = true;

                        int num;
                        // A fruit is lost only if the shown count is above zero. The counter
                        // starts as empty text, which fails to parse, so num stays 0 and no fruit
                        // is taken.
                        int.TryParse(FruitCnt.GetText(), out num);
                        if (num > 0)
                            MyPlayer.LoseFruit();
                        MyPlayer._areHit = false;
                    }
                    FruitCnt.SetText(MyPlayer._fruit.ToString());

                    // Once the count reaches three digits, the text moves left from x 87 to x 70
                    // so it stays on the counter.
                    if (FruitCnt.GetText().Length > 2)
                    {
                        FruitCnt.Location = new Point(70, 15);
                    }

                    // This repeats every frame until MyTimer reaches RunTime. Interaction 5 then
                    // keeps running until the player reaches a question.
                    if (MyTimer < RunTime)
                    {
                        StateManager.RepeatInteraction();
                    }

                    break;

                case 5:
                    if (!MyPlayer._needVocab && MyPlayer._vocabHit)
                        MyPlayer._vocabHit = false;

                    if (MyPlayer._needPickUp)
                    {
                        AudioManager.PlaySfx(GrabbedFruitAudio, 1f);
                        MyPlayer._needPickUp = false;
                    }

                    if (MyPlayer._needVocab)
                    {
                        AudioManager.PlaySfx(GrabbedVocabAudio, 1f);
                        MyPlayer._needVocab = false;
                    }

                    if (MyPlayer._areHit)
                    {
                        AudioManager.PlaySfx(HitObjectAudio, 1f);

                        if (!MyPlayer._isFlashing)
                            MyPlayer._isFlashing = true;

                        int num;
                        int.TryParse(FruitCnt.GetText(), out num);
                        if (num > 0)
                            MyPlayer.LoseFruit();
                        MyPlayer._areHit = false;
                    }
                    FruitCnt.SetText(MyPlayer._fruit.ToString());

                    if (FruitCnt.GetText().Length > 2)
                    {
                        FruitCnt.Location = new Point(70, 15);
                    }

                    // The player reaching a question ends the run: input stops, the bar empties
                    // and the spawner halts. The next state is the question if any remain, or the
                    // finish once TimesThru equals NumOfQuestions.
                    if (MyPlayer._answeringQuestion)
                    {
                        if (!Application.IsTouchScreen)
                        {
                            Keyboard.Disable();
                        }
                        TimerBar.Height = 0.1;
                        MySpawner._startGame = false;
                        if (TimesThru < NumOfQuestions)
                        {
                            QuestionBg.Visible = true;
                            FruitCounter.Visible = false;
                        }
                        MyTimer = 0f;

                        StateManager.GoToState(TimesThru < NumOfQuestions ? QuestionState : FinState);
                    }
                    else
                    {
                        if (TimesThru != 0)
                        {
                            TimerBar.Height -= BarDropRate * Time.deltaTime;
                            if (TimerBar.Height <= 0.0)
                            {
                                TimerBar.Height = 0.1;
                            }
                        }

                        StateManager.RepeatInteraction();
                    }

                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 3

        #region State 4

        protected const int CheckState = 4;

        [State(CheckState)]
        public void Check_State4()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // The spark effect is created once and reused for every correct answer.
                    if (ChoiceSparks == null)
                    {
                        ChoiceSparks = InitializeParticleSystem("OrangeExplosion");
                    }

                    // Picks are recorded only for even DataSets, so odd DataSets send an empty
                    // responses list.
                    if (DataSet % 2 == 0 && TimesThru < NumOfQuestions)
                    {
                        AddChoiceOrder();
                    }

                    DisableUserInput(true);

                    // CorrectChoice is always ChoiceButtons[0], so the result is decided by
                    // comparing button references.
                    StateManager.GoToInteraction(CurrentChoice == CorrectChoice ? 1 : 3);
                    break;

                case 1: // Correct Choice

                    ChoiceSparks.Location = new Point(CorrectChoice.Location.X + CorrectChoice.Width / 2,
                        CorrectChoice.Location.Y + CorrectChoice.Height / 2);

                    // TimesThru counts finished questions. It is incremented before scoring, so
                    // the following code uses TimesThru - 1 for the current question.
                    TimesThru++;

                    // A first-try answer earns the longest next run (15 s), a green light, a full
                    // 300-high bar and a bright green dot.
                    if (TimesIncorrect <= 0)
                    {
                        SetSkillData(1, 1);
                        MySpawner._runTime = 15;
                        BarDropRate = 16f;
                        RunTime = 15f;
                        GreenOn.Visible = true;
                        RedOn.Visible = false;
                        YellowOn.Visible = false;
                        TimerBar.Height = 300.0;
                        AddBoosterBitsToThisActivity(BoosterBitColor.Green);
                        ProgressBar.SetStatus(ProgressDotStatus.BrightGreen, TimesThru - 1);
                    }

                    // One miss earns a 10 s run, a yellow light and a 205-high bar. TimesIncorrect
                    // never reaches 2 here, because the button pressed after two misses skips to
                    // interaction 2.
                    if (TimesIncorrect == 1)
                    {
                        SetSkillData(1, 2);
                        MySpawner._runTime = 10;
                        BarDropRate = 15f;
                        RunTime = 10f;
                        YellowOn.Visible = true;
                        GreenOn.Visible = false;
                        RedOn.Visible = false;
                        TimerBar.Height = 205.0;
                        AddBoosterBitsToThisActivity(BoosterBitColor.Yellow);
                        ProgressBar.SetStatus(ProgressDotStatus.Yellow, TimesThru - 1);
                    }

                    ChoiceOrder = new List<int>();
                    ChoiceSparks.Play();
                    SetChoiceText();
                    // The right-mark overlay is shown on the correct button while the feedback
                    // plays.
                    CorrectChoice.Children[2].Visible = true;
                    PlayCorrectAudioInstruction();
                    break;

                case 2: // Reset for next question
                    // Clears this question: its texts are disposed, every button is ungrayed, and
                    // the miss count is reset. Question_State2 must then rebuild the choices for
                    // the next question.
                    CorrectChoice.Children[2].Visible = false;
                    DisposeOfChoices();
                    foreach (var i in ChoiceButtons)
                    {
                        i.Ungray();
                        i.Unhighlight();
                    }

                    // Because TimesIncorrect is reset, interaction 4 always sends this path back
                    // to the run.
                    TimesIncorrect = 0;
                    StateManager.GoToInteraction(4);
                    break;

                case 3: // Incorrect Choice
                    // The wrong button is disabled and grayed. Question_State2 interaction 2
                    // leaves grayed buttons disabled, so it cannot be picked again.
                    CurrentChoice.Disable(true);
                    GrayChoiceText();
                    TimesIncorrect++;

                    // The dot for the current question, still TimesThru before any increment,
                    // turns orange at the first miss.
                    ProgressBar.SetStatus(ProgressDotStatus.Orange, TimesThru);

                    if (TimesIncorrect == 1)
                    {
                        PlayFirstIncorrectAudio();
                    }
                    else
                    {
                        // A second miss ends the question as not mastered and gives the shortest
                        // next run: 5 s, red light, 110-high bar.
                        TimesThru++;
                        SetSkillData(0, 2);
                        ChoiceOrder = new List<int>();
                        MySpawner._runTime = 5;
                        BarDropRate = 12f;
                        RunTime = 5f;
                        RedOn.Visible = true;
                        GreenOn.Visible = false;
                        YellowOn.Visible = false;
                        TimerBar.Height = 110.0;
                        AddBoosterBitsToThisActivity(BoosterBitColor.Red);
                        ProgressBar.SetStatus(ProgressDotStatus.Orange, TimesThru - 1);

                        PlaySecondIncorrectAudio();
                    }
                    break;

                case 4: // Check which State to move to
                    // Zero misses means the question is done, so play returns to the run. One miss
                    // returns to the question from the start, and two misses jump to
                    // Question_State2 interaction 2, where only the correct button can be pressed.
                    if (TimesIncorrect == 0)
                    {
                        CheckIfNeedsToBeReview();
                        StateManager.GoToState(RunState);
                    }
                    else if (TimesIncorrect < 2)
                    {
                        StateManager.GoToState(QuestionState);
                    }
                    else
                    {
                        StateManager.GoToState(QuestionState, 2);
                    }
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 4

        #region State 5

        protected const int FinState = 5;

        [State(FinState)]
        public void Fin_State5()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    DisableUserInput(true);

                    // The finish-line spawners must exist in the scene. Both take their counts
                    // from the fruit the player holds.
                    FruitSpawner = GameObject.Find("FruitSpawner").GetComponent<FinishLineSpawner>();
                    CoinSpawner = GameObject.Find("CoinSpawner").GetComponent<FinishLineSpawner>();
                    CoinsDropping = InitializeAudio("Coin_SFX", AudioType.Instruction, AudioRequirement.Required, true);
                    TorchFire = InitializeAudio("Fire_SFX", AudioType.Instruction, AudioRequirement.Required, true);

                    SetUpFruitConverter();

                    TimerBg.Visible = false;
                    QuestionBg.Visible = false;

                    // Coins are capped at 20 while all fruit are spawned. For example, 35 fruit
                    // give 35 fruit and 20 coins, and 12 fruit give 12 of each.
                    FruitSpawner.howManyToSpawn = MyPlayer._fruit; //Grab number of fruits from player
                    CoinSpawner.howManyToSpawn = MyPlayer._fruit < 20 ? MyPlayer._fruit : 20; //Can spawn up to 20 coins

                    FruitSpawner.canSpawn = true; //Start Spawning

                    ProgressBar.Hide();
                    break;

                case 1:
                    NavBar.EnableButton(NavBarButton.Next, false);

                    // The looping coin sound starts once more than three coins have dropped, and
                    // only once.
                    if (!PlayingCoins && CoinSpawner.spawnedCount > 3)
                    {
                        AudioManager.PlaySfx(CoinsDropping, 1f, true);
                        PlayingCoins = true;
                    }

                    // This interaction repeats until every fruit is spawned. Each pass counts down
                    // the fruit left and counts up the coins, so the two always sum to the fruit
                    // total.
                    if (FruitSpawner.spawnedCount < FruitSpawner.howManyToSpawn)
                    {
                        FruitCnt.SetText((FruitSpawner.howManyToSpawn - FruitSpawner.spawnedCount).ToString());
                        CoinCnt.SetText(FruitSpawner.spawnedCount.ToString());

                        if (CoinCnt.GetText().Length > 2)
                        {
                            CoinCnt.Location = new Point(70, 15);
                        }

                        StateManager.RepeatInteraction();
                    }
                    break;

                case 2:
                    FruitCnt.SetText((FruitSpawner.howManyToSpawn - FruitSpawner.spawnedCount).ToString());
                    CoinCnt.SetText(FruitSpawner.spawnedCount.ToString());

                    if (CoinCnt.GetText().Length > 2)
                    {
                        CoinCnt.Location = new Point(70, 15);
                    }

                    // Stops the looping coin sound before the final score is sent.
                    AudioManager.InterruptSfxChannel();
                    SetSkillDataToSend();
                    SetUpLetsGoAudio();
                    break;

                case 3:
                    // Called after the fruit spawning has finished.
                    AddOrangeBoosterBitsToThisActivity();
                    ProgressBar.Dispose();
                    NavBar.LegacyShow(false, false);
                    PlayLetsGoAudio();
                    EnableUserInput(15000, false);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        #endregion State 5

        #region Declarations

        #region General Declarations

        // Static, so every instance reads and writes the same rate. Check_State4 sets it for the
        // next run, and Run_State3 uses it to shrink TimerBar per second.
        protected static double BarDropRate = 16d;

        protected IKeyboard Keyboard;
        protected IProgressDotsFactory ProgressDotsFactory;
        protected IProgressDots ProgressBar;
        private IScene _scene;

        #endregion General Declarations

        #region Dynamic Data Declarations

        // One entry per question, read by TimesThru while a question is open and by TimesThru - 1
        // after it is scored. In each entry, WordList[0] is the correct word.
        private List<VocabDashQuestion> _leData;
        private VocabDashDataProvider _dynamicDataProvider;

        #endregion Dynamic Data Declarations

        #region Graphic Declarations

        protected IGraphic QuestionBg;
        protected IGraphic[] ChoiceButtons;
        protected IGraphic CheckBox;
        protected IGraphic SplashScreen;
        protected IGraphic CurrentChoice;
        protected IGraphic CorrectChoice;
        protected IGraphic FruitCounter;
        private IGraphic CoinCounter;
        private IGraphic CoinCounterCoin;
        private IGraphic TimerBg;
        protected IGraphic TimerBar;
        protected IGraphic RedOn;
        protected IGraphic YellowOn;
        protected IGraphic GreenOn;
        protected IGraphic ArrowR;
        protected IGraphic ArrowL;
        protected IGraphic ArrowU;
        protected IGraphic[] CountdownGraphics;

        #endregion Graphic Declarations

        #region Audio Declarations

        protected IAudio[] InstructAudios;
        protected IAudio[] WordAudios;
        protected IAudio[] PromptAudios;
        protected IAudio QuestionInstruct;
        private IAudio _letsGoAudio;
        protected IAudio GrabbedFruitAudio;
        protected IAudio GrabbedVocabAudio;
        protected IAudio HitObjectAudio;
        protected IAudio BackgroundSong;
        private IAudio CoinsDropping;
        private IAudio TorchFire;
        protected IAudio Beep;
        protected IAudio BeepGo;
        protected IAudio ScreenSfx;
        protected IAudio DoorSfx;

        #endregion Audio Declarations

        #region Text Declarations

        protected IText[] TheChoices;
        protected IText CurrentQues;
        protected IText ChoiceText;
        protected IText FruitCnt;
        private IText CoinCnt;
        protected IText CorrectTxt;

        #endregion Text Declarations

        #region Particle System Declarations

        protected IParticleSystem ChoiceSparks;

        #endregion Particle System Declarations

        #region Mini-Game and Logic Declarations

        // TimesThru counts questions finished, from 0 up to NumOfQuestions, and goes up after a
        // correct answer or a second miss.
        protected int TimesThru;
        // TimesIncorrect counts misses on the current question, from 0 to 2, and resets when the
        // question is cleared.
        protected int TimesIncorrect;
        // CountdownCount indexes CountdownGraphics, from 0 to 3 while counting down, and stays at
        // 4 afterwards.
        protected int CountdownCount;
        protected List<int> ChoiceOrder;
        protected int NumOfQuestions;
        // Seconds the next run lasts before a question can be reached. It starts at 7 for the
        // first run, and Check_State4 then sets 15, 10 or 5.
        protected float RunTime = 7f;
        // Seconds spent in the current run, not counted while paused, and reset when a question is
        // reached.
        protected float MyTimer;
        // This list object is never swapped, but its order is shuffled in place for every
        // question.
        private readonly List<Point> _buttonPlaceList;

        public GameObject MyRunner;
        public Spawner MySpawner;
        public Movement MyPlayer;

        private FinishLineSpawner CoinSpawner;
        private FinishLineSpawner FruitSpawner;

        protected GameObject TutorialFruit;
        protected GameObject TutorialObstacles;
        protected GameObject TutorialVocab;

        // These flags make the tutorial, the question instruction, the music start and the
        // countdown each happen once per activity.
        protected bool GaveRunInstruction;
        protected bool GaveQuesInstruction;
        protected bool PlayingBgSong;
        private bool PlayingCoins = false;
        protected bool GaveCountdown;
        // Set by the pause handlers. While true, Run_State3 does not advance MyTimer.
        protected bool Paused;

        private GameObject CameraObj;
        protected GameObject BlackScreen;

        protected Point StartPos;
        protected Point EndPos;

        // CameraPos frames the runs and is set in Intro_State1. CameraPoint frames the finish-line
        // coin count and is set in SetUpFruitConverter.
        private Vector3 CameraPoint = new Vector3(-0.2f, 3.5f, 37f);
        private Vector3 CameraPos = new Vector3(-.95f, 8, 2f);

        #endregion Mini-Game and Logic Declarations

        #endregion Declarations

        // One mastery record per question's skill, added by SetSkillData and sent once in
        // Fin_State5.
        protected Dictionary<string, ActivityMasteryData> SkillDict = new Dictionary<string, ActivityMasteryData>();
    }
}
