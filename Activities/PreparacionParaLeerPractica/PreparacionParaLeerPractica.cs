/*
 * Specialises the MegaMazels word-choosing activity for a Spanish reading practice. Each State
 * method switches on StateManager.Interaction, handles chosen steps itself and passes the others
 * to the matching base state. Several of them redirect the flow into ReadyState, which plays a
 * ready prompt, shows the progress text and then moves on to ChooseTheMazelState. Audio is loaded
 * with a Clear or Prime type picked from the data set number, and progress is shown as a numbered
 * text instead of dots. Per-skill scores are gathered in _percentageData and sent through
 * SetPercentageScoresData, using skill names from the data provider created in GetDataProvider.
 */
using System.Collections.Generic;
using Imagine.Activities.MegaMazels;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using StateAttribute = Imagine.Interface.Attributes.StateAttribute;

namespace Imagine.Activities.PreparacionParaLeerPractica
{
    [ActivityVisibility(releaseLevel: ReleaseLevel.Soon, releaseVisibility: ReleaseVisibility.Demo)]
    [ProductFeature(Product.imagine4Kids)]
    public class PreparacionParaLeerPractica : MegaMazels.MegaMazels
    {
        /// <summary>
        /// Delay after which UnhighlightWord runs once ReadyState has highlighted the word.
        /// </summary>
        private const int ActivityTimerTimeInMillis = 3000;

        /// <summary>
        /// State number used by the State attribute on SpanishReadyState; the full and partial
        /// tutorial states end by jumping here.
        /// </summary>
        protected const int ReadyState = 34;
        private PreparacionParaLeerPracticaDataProvider _dataProvider;

        //06.11.14 -(RQ-00667) Changed from instruct3 to instruct3A, added instruct3C instructs
        private IAudio _instruct3A;
        private IAudio _instruct3C;

        private IAudio _readyInstruct;
        private IAudio _instruct6;
        private IAudio _instruct15;//added

        private IAudio _wordStretch;//added

        /// <summary>
        /// Created in ReadyState's interaction 0 and started in its interaction 2, so ReadyState
        /// must reach interaction 0 before the timer is used.
        /// </summary>
        private IActivityTimer _unhighlightTimer;
        private IText _progressText;
        /// <summary>
        /// Character index into the progress text; the digits of "1 2 3 4" sit at indices 0, 2, 4
        /// and 6, which is why it advances in steps of 2.
        /// </summary>
        private int _progressIndex;

        /// <summary>
        /// Maps a skill name to a pair of values built in UpdateScore and sent in SendScores; a
        /// later word with the same skill name replaces the earlier entry.
        /// </summary>
        private readonly Dictionary<string, short[]> _percentageData;

        public PreparacionParaLeerPractica(ActivityDependencies dependencies,
                                                          IProgressDotsFactory progressDotsFactory)
            : base(dependencies, progressDotsFactory)
        {
            _percentageData = new Dictionary<string, short[]>();

            // Audio and images are shared with the MegaMazels media set, and the state manager
            // waits for that load before continuing.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("MegaMazels"));

            //activity uses translation
            _activityUsesTranslation = false;

            //do we need to highlight the syllables?
            _highlightSllyablesAtBeginning = false;

            //the activityUsesTutorial flag is set to 'true' in order to override what is set here:
            _activityUsesTutorial = true;

            WaitTime = 5000;
        }

        private AudioType DetermineAudioType()
        {
            // Data sets 1 to 4 use the Clear recordings and any higher number uses Prime; for
            // example, DataSet 4 gives Clear and DataSet 5 gives Prime.
            return DataSet <= 4 ? AudioType.Clear : AudioType.Prime;
        }

        [State(2)]
        public void State2_SpanishBlending()
        {
            var interaction = StateManager.Interaction;
            // Only interactions 3 and 4 are handled here; every other interaction runs
            // base.State2_Blending.
            switch (interaction)
            {
                case 3:
                    //06.18.14 - the highlighting and un-highlighting of the word is handled at the beginning of the first audio played and the end of the final audio played.
                    _generalInstructAudio.Started -= GeneralInstructAudioOnStarted;
                    // The base Started and Stopped handlers are swapped for lambdas that only
                    // flash _word while the general instruction plays.
                    _generalInstructAudio.Started += (sender, args) => _word.StartFlashing();

                    _generalInstructAudio.Stopped -= GeneralInstructAudioOnStopped;
                    _generalInstructAudio.Stopped += (sender, args) => _word.StopFlashing();

                    _readWordAudio.Started += (sender, args) => _word.StartFlashing();
                    _readWordAudio.Stopped += (sender, args) => _word.StopFlashing();
                    // The read-word audio plays only from the second word on; for the first word
                    // nothing plays at this interaction.
                    if (_wordCounter > 1)
                    {
                        AudioManager.PlayInstruction(_readWordAudio);
                    }
                    break;
                case 4:
                    //no blending, only handle blending if there is more than one blend-able word in the set
                    if (_wordCounter > 1)
                    {
                        //input timeout begins after first replay of the current sentence
                        EnableUserInput(15000, false);
                        // With more than one word, control returns to state 3 with input open; for
                        // the first word the state waits one second instead.
                        StateManager.GoToState(3);
                    }
                    else
                    {
                        StateManager.WaitFor(Delay(1000));
                    }
                    break;
                default:
                    base.State2_Blending();
                    break;
            }
        }

        [State(30)]
        public void State30_SpanishFullTutorialState() 
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    //06.11.14 (RQ-00667) - Changed from instruct3 to instruct3A, added instruct3C instructs
                    _instruct3A = InitializeAudio("instruct2a", DetermineAudioType(), AudioRequirement.Mandatory);
                    // Audio names and fields do not match letter for letter: instruct2a goes to
                    // _instruct3A, instruct2b to the inherited _instruct3 and instruct2c to
                    // _instruct3C.
                    _instruct3 = InitializeAudio("instruct2b", DetermineAudioType(), AudioRequirement.Mandatory);
                    _instruct3C = InitializeAudio("instruct2c", DetermineAudioType(), AudioRequirement.Mandatory);

                    foreach (var choice in _mazelChoices)
                    {
                        // Each choice's blink toggles an orange tint: a true blink sets the
                        // TintEffect and a false one sets the effect to null, so the blinking
                        // started in interaction 4 alternates the tint.
                        choice.ButtonNormal.BlinkAction = (blink) => choice.ButtonNormal.Effect = (blink ? new TintEffect { TintColor = _orangeHighlightColor } : null);
                    }
                    break;
                case 1:
                    break;
                case 2:
                    // These handlers flash _word for exactly the length of _instruct3A, and the
                    // state waits until that audio finishes.
                    _instruct3A.Started += Instruct3AOnStarted;
                    _instruct3A.Stopped += Instruct3AOnStopped;

                    StateManager.WaitFor(AudioManager.Play(_instruct3A));
                    break;
                case 3:
                    //06.12.14 (RQ-00667) - add the target highlight before the wind machine instruct ("Instruct3c")
                    _instruct3C.Started += Instruct3COnStarted;
                    _instruct3C.Stopped += Instruct3COnStopped;

                    // The _instruct3C handlers are attached here, ahead of its playback at
                    // interaction 6, so the target highlight is in place before that audio starts.
                    StateManager.WaitFor(Delay(750));
                    break;
                case 4:
                    foreach (var choice in _mazelChoices)
                    {
                        // All choices blink while _instruct3 plays, and interaction 5 stops them.
                        choice.ButtonNormal.StartBlinking();
                    }
                        
                    StateManager.WaitFor(AudioManager.Play(_instruct3));
                    break;
                case 5:
                    foreach (var choice in _mazelChoices)
                    {
                        choice.ButtonNormal.StopBlinking();
                    }
                    
                    StateManager.WaitFor(Delay(750));
                    break;
                case 6:                    
                    //06.11.14 (RQ-00667) - added instruct3C instructs
                    StateManager.WaitFor(AudioManager.Play(_instruct3C));
                    break;
                case 7:
                    StateManager.WaitFor(Delay(750));
                    break;
                case 8:
                    // The full tutorial ends by jumping to ReadyState rather than continuing
                    // through the base tutorial; interactions above 8 fall back to the base
                    // method.
                    StateManager.GoToState(PreparacionParaLeerPractica.ReadyState);
                    break;
                default:
                    base.State30_FullTutorialForChoosingTheMazel();
                    break;
            }
        }

        [State(31)]
        public void State31_SpanishPartialTutorialState() 
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 1:
                    // _activityUsesTutorial is set true in the constructor, so instruct19 plays
                    // with _word flashing; when it is false, this interaction ends without
                    // waiting.
                    if (_activityUsesTutorial)
                    {
                        _word.StartFlashing();
                        StateManager.WaitFor(AudioManager.Play(_instruct19));
                    }
                    break;
                case 2:
                    // The flashing started in interaction 1 stops here, input opens with a 15000
                    // timeout value, and the state waits for the tutorial instruction.
                    _word.StopFlashing();
                    EnableUserInput(15000, false);
                    StateManager.WaitFor(AudioManager.Play(_tutorialInstructAudio));
                    break;
                case 3:
                    StateManager.GoToState(PreparacionParaLeerPractica.ReadyState);//for Spanish, need to go to '-ready' state
                    break;
                default:
                    base.State31_PartialTutorialForChoosingTheMazel();
                    break;
            }
        }

        [State(6)]
        public void State6_Spanish1stIncorrect()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 2:                                                         
                    // Only interaction 2 is replaced, playing _firstIncorrectAudioSequence with
                    // PlayInstruction's second argument false; all other interactions go to
                    // State6_1stIncorrect.
                    StateManager.WaitFor(AudioManager.PlayInstruction(_firstIncorrectAudioSequence, false));
                    break;
                default:
                    State6_1stIncorrect();
                    break;
            }
        }

        [State(7)]
        public void State7_SpanishSecondIncorrect()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                // Interaction 0 only loads Instruct7 with the data set's audio type, so the base
                // state's own interaction 0 is not run.
                case 0:
                    //"Compara las misma partes:"
                    _instruct7 = InitializeAudio("Instruct7", DetermineAudioType(), AudioRequirement.Mandatory);
                    break;
                default:
                    base.State7_2ndIncorrect();
                    break;
            }            
        }

        [State(11)]
        public void State11_SpanishAnimateNewMazels()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 2:
                    // Interaction 2 jumps straight to state 13, so the base animation's later
                    // interactions do not run.
                    StateManager.GoToState(13);
                    break;
                default:
                    base.State11_AnimateNewMazels();
                    break;
            }
        }

        [State(13)]
        public void State13_SpanishLetsGo()
        {
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                // Interaction 2 only opens input; the base State13_LetsGo handles every other
                // interaction.
                case 2:
                    //input timeout begins after first replay of the current sentence
                    EnableUserInput(15000, false);
                    break;
                default:
                    base.State13_LetsGo(); //->new state 34: 34-1st time should be a 'ready' sound automatically played (lasts about 1.5s); we will then start showing the progress dots; etc.
                    break;
            }
        }
        
        //modeled from Mazel State4_TapAnswer
        [State(ReadyState)]
        public void SpanishReadyState()
        {
            // Interaction 0 loads the audio and timer, 1 plays the ready prompt and waits, and 2
            // shows progress, highlights the word and moves to ChooseTheMazelState; any other
            // interaction calls RepeatInteraction.
            var interaction = StateManager.Interaction;
            switch (interaction)
            {
                case 0:
                    //the ready/listo
                    _readyInstruct = InitializeAudio("instruct23", AudioType.Prime, AudioRequirement.Mandatory);

                    _unhighlightTimer = InitializeActivityTimer(ActivityTimerTimeInMillis, UnhighlightWord);
                    break;
                case 1:
                    StateManager.WaitFor(AudioManager.Play(_readyInstruct));
                    break;
                case 2:
                    _progressText.Visible = true;

                    // The timer runs UnhighlightWord after 3000 ms, so the word stays flashing and
                    // highlighted for about that long into the choose state.
                    _unhighlightTimer.Start();

                    _word.StartFlashing();
                    _word.HighlightAllText();

                    StateManager.GoToState(ChooseTheMazelState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        private void UnhighlightWord(object sender, ActivityTimerEventArgs e)
        {
            // Flashing may already have stopped, so StopFlashing runs only while the word is still
            // flashing.
            if (_word.IsFlashing)
            {
                _word.StopFlashing();
            }
            _word.UnHighlightAllText(); //method itself checks to see if anything is highlighted before un-highlighting
        }
        
        protected override MegaMazelsDataProvider GetDataProvider()
        {
            // The instance is kept in _dataProvider because GetSkillName reads scoring strings
            // from it, so this method must run before any score is recorded.
            _dataProvider = new PreparacionParaLeerPracticaDataProvider(DynamicDataProvider);
            return _dataProvider;
        }

        protected override bool RequiresTutorial
        {
            // True only while TimesThrough is below 3 and the current word is the first; for
            // example, TimesThrough 2 with _wordCounter 1 gives true, while TimesThrough 3 or
            // _wordCounter 2 gives false.
            get 
            {
                //requires tutorial on first pass through, as long as there are more than one blend-word in the set
                return (TimesThrough < 3 && _wordCounter == 1);
            }
        }

        protected override void InitializeProgressDots()
        {
            // Progress is a plain text of four digits in grey (128, 128, 128); only the digit at
            // _progressIndex is highlighted.
            _progressText = InitializeText("1 2 3 4", 35);
            _progressText.FontFamily = FontFamily.Default;
            _progressText.SetColor(128, 128, 128, 255);

            _progressText.HighlightSubstring(_progressIndex, 1);

            // Kept hidden until ReadyState makes it visible.
            _progressText.Visible = false;
        }

        protected override void HideProgressDots()
        {
            _progressText.Visible = false;
        }

        protected override void PlaceProgressDots()
        {
            _progressText.Location = new Point(435, 540);
        }

        protected override void UpdateScore(string word, int incorrectCount)
        {
            // Scores are keyed by skill name, not by word: no misses gives 100, one miss gives 60
            // and two or more give 0, each paired with 100.
            if (incorrectCount == 0)
            {
                _percentageData[GetSkillName(word)] = new short[] { 100, 100 };
            }
            else if (incorrectCount == 1)
            {
                _percentageData[GetSkillName(word)] = new short[] { 60, 100 };
            }
            else
            {
                _percentageData[GetSkillName(word)] = new short[] { 0, 100 };
            }

            // The highlight moves two characters per scored word, for example from '1' at index 0
            // to '2' at index 2; once the index reaches 8 it no longer advances.
            if (_progressIndex < 8)
            {
                _progressIndex += 2;

                _progressText.UnHighlightAllText();
                _progressText.HighlightSubstring(_progressIndex, 1);
            }
        }

        protected override void DisposeProgressDots()
        {
            _progressText.Dispose();
        }

        protected override string GetSkillName(string word)
        {
            // Returns null for a word that is not in the last data set read by GetWordsForDataSet.
            return _dataProvider.GetScoringString(word);
        }

        protected override void SendScores()
        {
            // Passes every skill entry collected by UpdateScore.
            SetPercentageScoresData(_percentageData);
        }

        protected override void SetProgressDotStatusToRed()
        {
            //noop
        }
        
        protected override void AddBoosterBit()
        {
            //noop
        }

        protected override void AddRewardAudio(ReviewState reviewState, AudioSequence sequence)
        {
            IAudio audio = null;

            switch (reviewState)
            {
                case ReviewState.MultipleQuestionsOneOrMoreIncorrect:
                case ReviewState.SingleQuestionIncorrect:
                case ReviewState.MultipleQuestionsOneIncorrect:
                case ReviewState.MultipleQeustionsAllIncorrect:
                    break;
            }

            if (audio != null)
            {
                sequence.Audios.Add(audio);
            }
        }
       
        //for the incorrect reviewStates
        protected override void AddCorrectAudio(ReviewState reviewState, AudioSequence sequence)
        {
            IAudio audio = null;

            // instruct13 is added for the listed review states, including those with one or more
            // incorrect answers; any other state leaves the sequence unchanged.
            switch (reviewState)
            {
                case ReviewState.SingleQuestionCorrect:
                case ReviewState.MutlipleQuestionsAllCorrect:
                case ReviewState.MultipleQuestionsOneIncorrect:
                case ReviewState.MultipleQuestionsOneOrMoreIncorrect:
                    audio = InitializeAudio("instruct13", DetermineAudioType(), AudioRequirement.Mandatory);
                    break;
            }

            if(audio != null)
            {
                sequence.Audios.Add(audio);
            } 
        }

        //for the correct reviewStates
        protected override void AddIncorrectAudio(ReviewState reviewState, AudioSequence sequence)
        {
            IAudio audio = null;

            // instruct10 is added for the four listed states; any other state leaves the sequence
            // unchanged.
            switch (reviewState)
            {
                case ReviewState.SingleQuestionIncorrect:
                case ReviewState.MultipleQuestionsOneIncorrect:
                case ReviewState.MultipleQeustionsAllIncorrect:
                case ReviewState.MultipleQuestionsOneOrMoreIncorrect:
                    audio = InitializeAudio("instruct10", DetermineAudioType(), AudioRequirement.Mandatory);
                    break;
            }

            if (audio != null)
            {
                sequence.Audios.Add(audio);
            }
        }

        protected override void InitializeLevelUpAudio()
        {
            //noop
        }

        protected override void InitializeReadWordAudio()
        {
            // Used in State2_SpanishBlending, where its handlers flash the word while it plays.
            _readWordAudio = InitializeAudio("instruct12", DetermineAudioType(), AudioRequirement.Mandatory);
        }

        protected override void SetUpMazelsForTutorial()
        {
            //noop for Spanish modules
        }

        protected override void InitializeIntroAudios()
        {
            // The longer instruct1a is chosen only when RequiresTutorial and _activityUsesTutorial
            // both hold; otherwise instruct1 is loaded.
            if (RequiresTutorial && _activityUsesTutorial)
            {
                //regular intro audio when the activity requires a full tutorial
                _instruct1 = InitializeAudio("instruct1a", DetermineAudioType(), AudioRequirement.Mandatory);
            }
            else
            {
                //reduced intro audio when the activity requires no tutorial or a partial tutorial (second time through)
                _instruct1 = InitializeAudio("instruct1", DetermineAudioType(), AudioRequirement.Mandatory);
            }

            _generalInstructAudio = InitializeAudio(_generalInstructAudioName, DetermineAudioType(), AudioRequirement.Mandatory);
        }

        protected override void InitializeTutorialInstruct(string tutorialInstructAudioName)
        {
            _tutorialInstructAudio = InitializeAudio(tutorialInstructAudioName, DetermineAudioType(), AudioRequirement.Mandatory);
        }

        protected override void InitializeInstruct19()
        {
            _instruct19 = InitializeAudio("instruct19", DetermineAudioType(), AudioRequirement.Mandatory);
        }

        protected override AudioSequence GetFirstAudioSequenceIncorrect()
        {
            // 05.15.14 - Changing to simple Stretched word... It just makes have more sense for Spanish.
            _instruct15 = InitializeAudio("Instruct15", DetermineAudioType(), AudioRequirement.Mandatory);

            //second audio in sequence is the word again, albeit slow enough for the child to make the necessary blending formations...
            //06.11.14 (RQ-00667) - Replacing "Instruct16" with "WordStretch" audio and highlighting the word while playing
            _wordStretch = InitializeAudio(string.Format("Word{0}_Stretch", _wordCounter), AudioType.Prime, AudioRequirement.Mandatory);
            // The word is highlighted only while the stretched audio plays.
            _wordStretch.Started += (sender, args) => _word.HighlightAllText();
            _wordStretch.Stopped += (sender, args) => _word.UnHighlightAllText();

            // Instruct15 plays first, then the stretched word.
            return InitializeAudioSequence(new[] { _instruct15, _wordStretch });
        }

        // 06.12.14 (RQ-00667) -  replace sparkle effect with tint for flashing and add the target highlight before the wind machine instruct ("Instruct3c");
        private void Instruct3COnStopped(object sender, AudioEventArgs e)
        {
            _target.StopFlashing();
        }

        private void Instruct3COnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            // The white fill effect is set before flashing starts, so the target flashes with it.
            _target.HighlightEffect = _whiteFillEffect;
            _target.StartFlashing();
        }

        private void Instruct3AOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            _word.StartFlashing();
        }

        private void Instruct3AOnStopped(object sender, AudioEventArgs e)
        {
            _word.StopFlashing();
        }
    }
}
