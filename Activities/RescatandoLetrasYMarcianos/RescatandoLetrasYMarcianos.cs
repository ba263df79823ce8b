/*
 * Adapts the alien-rescue activity it derives from to letter recognition with Spanish voiceover,
 * and reuses that activity's media set. During dataset setup it loads the target letter and the
 * distractors and builds the pool of letters that aliens carry, with the target filling half the
 * pool. Audio setup chooses the intro, reminder and outro sequences by dataset number, target
 * letter and final tally. State1Case4 sets a one-shot flag that AddSpanishAudio uses to play the
 * Instruct4 clip once the tick count passes 21.6. The lets-go clip drives the nav-bar highlight
 * while it plays.
 */
using System.Collections.Generic;
using Imagine.Activities.FreeTheAliens;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.RescatandoLetrasYMarcianos
{
    [ActivityVisibility(ReleaseLevel.Dev, ReleaseVisibility.Visible)]
    [ProductFeature(Product.Wonders)]
    public class RescatandoLetrasYMarcianos : FreeTheAliens.FreeTheAliens
    {
        /// <summary>
        /// Filled in InitializeDataSet and read by InitializeState1Audios, so dataset setup must
        /// run before audio setup.
        /// </summary>
        private RescatandoLetrasYMarcianosDatasetData _datasetData;
        /// <summary>
        /// Set in State1Case4 and cleared once AddSpanishAudio plays Instruct4, so the clip plays
        /// at most once each time the flag is set.
        /// </summary>
        private bool playAudio;
        /// <summary>
        /// Holds the size of _letters, 8 or 4, and is used as the random bound when an alien's
        /// letter is chosen.
        /// </summary>
        private int numLetters;
        /// <summary>
        /// Created during dataset setup so the intro sequences and AddSpanishAudio share one clip.
        /// </summary>
        private IAudio instruct4;

        public RescatandoLetrasYMarcianos(ActivityDependencies dependencies) : base(dependencies)
        {
            // Loads the base activity's media as well, and the state manager waits for that load
            // to finish.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("FreeTheAliens"));
        }

        protected override void InitializeDataSet()
        {
            _datasetData = new RescatandoLetrasYMarcianosDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            
            _correctLetter = _datasetData.TargetLetter;
            _distractorLetter1 = _datasetData.Distractor1;
            _distractorLetter2 = _datasetData.Distractor2;

            // With a non-empty Distractor3, the pool is the target four times plus four
            // distractors (8 entries). With an empty Distractor3, it is the target twice plus two
            // distractors (4 entries). In both cases the target is half the pool.
            if (_datasetData.Distractor3 != "")
            {
                _letters = new List<string>
                {
                    _datasetData.TargetLetter,
                    _datasetData.TargetLetter,
                    _datasetData.TargetLetter,
                    _datasetData.TargetLetter,
                    _datasetData.Distractor1,
                    _datasetData.Distractor2,
                    _datasetData.Distractor3,
                    _datasetData.Distractor4,
                };
            }
            else
            {
                _letters = new List<string>
                {
                    _datasetData.TargetLetter,
                    _datasetData.TargetLetter,
                    _datasetData.Distractor1,
                    _datasetData.Distractor2
                };
            }
            numLetters = _letters.Count;
            instruct4 = InitializeAudio("Instruct4", AudioType.Voiceover);
        }

        protected override void InitializeState1Audios()
        {
            // The target letter's own sound, reused in the intro, the reminder and some outros.
            _correct = InitializeAudio(_datasetData.TargetAudio, AudioType.Sfx);
            

            // Datasets below 50 use Instruct2 and RLYM_8_esp together with the target sound.
            // Datasets 53 and 54 use RLYM_10_esp and leave the target sound out. All other
            // datasets, for example 60, use RLYM_2_esp and RLYM_9_esp with the target sound.
            if (DataSet<50)
            {
                _intro = InitializeAudioSequence(new[]
                {
                InitializeAudio("Instruct1", AudioType.Voiceover),
                InitializeAudio("Instruct2", AudioType.Voiceover),
                _correct,
                InitializeAudio("Instruct3", AudioType.Voiceover),
                instruct4
                });
                _justClick = InitializeAudioSequence(
                    InitializeAudio("RLYM_8_esp", AudioType.Voiceover),
                    _correct
                    );
            }
            
            else if (DataSet == 53 || DataSet == 54)
            {
                _intro = InitializeAudioSequence(new []
                {
                InitializeAudio("Instruct1", AudioType.Voiceover),
                InitializeAudio("RLYM_10_esp", AudioType.Voiceover),
                InitializeAudio("Instruct3", AudioType.Voiceover),
                instruct4
                });
                _justClick = InitializeAudioSequence(
                    InitializeAudio("RLYM_10_esp", AudioType.Voiceover)
                    );
            }
            else
            {
                _intro = InitializeAudioSequence(new []
            {
                InitializeAudio("Instruct1", AudioType.Voiceover),
                InitializeAudio("RLYM_2_esp", AudioType.Voiceover),
                _correct,
                InitializeAudio("Instruct3", AudioType.Voiceover),
                instruct4
            });
                _justClick = InitializeAudioSequence(
                    InitializeAudio("RLYM_9_esp",AudioType.Voiceover),
                    _correct
                    );
            }
           
        }

        protected override void State1Case4()
        {
            // Sets the Instruct4 flag, makes _justClick the repeatable instruction, starts the
            // timeout with 10000, and hides the nav bar with its lets-go and help buttons
            // disabled.
            playAudio = true;
            AudioManager.SetLastInstruction(_justClick);
            TimeOutManager.Start(10000);
            NavBar.DisableButton(NavBarButton.LetsGo);
            NavBar.DisableButton(NavBarButton.Help);
            NavBar.LegacyShow(false);
        }

        protected override void InitializeState3Audios()
        {
            //end of dataset

            TimeOutManager.Stop();

            // A tally above 16 praises by letter: ch, rr and ll get RLYM_5_esp plus the sound, h
            // in either case gets RLYM_11_esp alone, and any other letter gets Instruct5 plus the
            // sound. A tally of 16 or less gets only Instruct8.
            if (_tally > 16)
            {
                if (_correctLetter == "ch" || _correctLetter == "rr" || _correctLetter == "ll")
                {

                    var FirstInstruct = InitializeAudio("RLYM_5_esp", AudioType.Voiceover);  // combine the instruction II with the letter
                    var instructions = new[] { FirstInstruct, _correct };
                    _outro = InitializeAudioSequence(instructions);
                }

                else if (_correctLetter.ToLower() == "h")
                {
                    var FirstInstruct = InitializeAudio("RLYM_11_esp", AudioType.Voiceover);
                    var instructions = new[] { FirstInstruct };
                    _outro = InitializeAudioSequence(instructions);
                }

                else
                {
                    var FirstInstruct = InitializeAudio("Instruct5", AudioType.Voiceover);
                    var instructions = new[] { FirstInstruct, _correct };

                    _outro = InitializeAudioSequence(instructions);
                }
            }
            else
            {
                var FirstInstruct = InitializeAudio("Instruct8", AudioType.Voiceover);
                var instructions = new[] { FirstInstruct };

                _outro = InitializeAudioSequence(instructions);
            }

            // The lets-go clip highlights its nav-bar button while playing and removes the
            // highlight when it stops, and it closes the play-again sequence.
            _letsGo = InitializeAudio("Instruct7", AudioType.Voiceover);
            _letsGo.Started += LetsGoOnStarted;
            _letsGo.Stopped += LetsGoOnStopped;
            _playAgain =
                InitializeAudioSequence(new [] {InitializeAudio("Instruct6", AudioType.Voiceover), _letsGo});
        }

        public override void OpenDoorAndShowAlien()
        {
            // Takes a door index with bound 12 and a letter index with bound numLetters. Because
            // the pool repeats the target, the target has more slots than any single distractor.
            var doorNum = RandomFactory.Next(12);
            var letterNum = RandomFactory.Next(numLetters);
            var curLetter = _letters[letterNum];
            _doors[doorNum].OpenDoorAndShowAlien(curLetter);   
        }

        protected override void AddSpanishAudio()
        {
            // Fires only after _ticks exceeds 21.6 while the flag is set, and clears the flag so
            // later calls do nothing.
            if (_ticks > 21.6  && playAudio)
            { 
                AudioManager.Play(instruct4, false);
                playAudio = false;
            }
        }

        private void LetsGoOnStopped(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Unhighlight(NavBarButton.LetsGo);
        }

        private void LetsGoOnStarted(object sender, AudioEventArgs audioEventArgs)
        {
            NavBar.Highlight(NavBarButton.LetsGo);
        }
    }
}
