using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.QuitandoSilabasPractica;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;
using Imagine.Interface.Attributes;

namespace Imagine.Activities.QuitandoSonidosPractica
{
    /// <summary>
    /// The base syllable activity supplies the flow; this subclass swaps syllables for four
    /// phonemes per word and reuses its media set.
    /// </summary>
    [ActivityVisibility(ReleaseLevel.Human, ReleaseVisibility.Internal)]
    [ProductFeature(Product.U3)]
    public class QuitandoSonidosPractica : QuitandoSilabasPractica.QuitandoSilabasPractica
    {

        #region Fields
        private QuitandoSonidosPracticaDatasetData _SonidosData;
        #endregion

        public QuitandoSonidosPractica(ActivityDependencies dependencies, IRandomFactory _randomFactory)
            : base(dependencies, _randomFactory)
        {
            // Reuse the media of the syllable version of this activity
            StateManager.WaitFor(new WaitEvent[] { AddMediaFromAnotherMediaSet("QuitandoSilabasPractica", true) });
            // Loaded after the wait on the syllable media is queued, so both the shared media and
            // this dataset are ready before any question uses _currQuestionNum.
            _SonidosData = new QuitandoSonidosPracticaDataProvider(DynamicDataProvider).GetDatasetData(DataSet);
            _xLocForTextQuestion = new Point(-25, 0);
        }

        #region Initialization

        /// <summary>
        /// Initializes and creates the audio of the current question
        /// </summary>
        protected override void InitQuestionAudio()
        {
            // Dispose the previous question's audio if there is any
            if (_initialWordAudio != null)
            {
                _initialWordAudio.Dispose();
                _initialWordAudioHi.Dispose();
            }

            if (_firstDistractorAudio != null)
            {
                _shortenedWordAudio.Dispose();
                _firstDistractorAudio.Dispose();
                _secondDistractorAudio.Dispose();
                _wordPartAudios[0].Dispose();
                _wordPartAudios[1].Dispose();
                _wordPartAudios[2].Dispose();
            }

            // The "_low" and plain variants of the whole word are loaded as a pair and are
            // disposed as a pair above.
            _initialWordAudio = InitializeAudio("QSP_wordinitialphoneme_" + _SonidosData.Data[_currQuestionNum].InitialWord + "_low_esp");
            _initialWordAudioHi = InitializeAudio("QSP_wordinitialphoneme_" + _SonidosData.Data[_currQuestionNum].InitialWord + "_esp");
            _shortenedWordAudio = InitializeAudio("QSP_wordshortphoneme_" + _SonidosData.Data[_currQuestionNum].ShortenedWord + "_esp");
            _firstDistractorAudio = InitializeAudio("QSP_distract1phoneme_" + _SonidosData.Data[_currQuestionNum].FirstDistractor + "_esp");
            _secondDistractorAudio = InitializeAudio("QSP_distract2phoneme_" + _SonidosData.Data[_currQuestionNum].SecondDistractor + "_esp");

            // Get the names list of the phonemes
            String[] phonemes = GetAudioNameList();

            // Built from the numbered names (for example "o1", "o2") so repeated vowels map to
            // distinct recordings, unlike the raw phoneme fields.
            _wordPartAudios = new List<IAudio>
            {
                InitializeAudio("QSP_phoneme_" + phonemes[0] + "_esp"),
                InitializeAudio("QSP_phoneme_" + phonemes[1] + "_esp"),
                InitializeAudio("QSP_phoneme_" + phonemes[2] + "_esp"),
                InitializeAudio("QSP_phoneme_" + phonemes[3] + "_esp")
            };

            // The removed phoneme is either the first or the last one
            if (IsFirst())
            {
                // The dropped sound uses the raw phoneme field, not the numbered name from
                // GetAudioNameList.
                _wordPartLow = InitializeAudio("QSP_phoneme_" + _SonidosData.Data[_currQuestionNum].FirstPhoneme + "_esp");
            }
            else
            {
                _wordPartLow = InitializeAudio("QSP_phoneme_" + _SonidosData.Data[_currQuestionNum].FourthPhoneme + "_esp");
            }
        }

        /// <summary>
        /// Initializes and creates the audio used in the demo activity
        /// </summary>
        protected override void InitDemoActivityAudio()
        {
            // Shared audio is set up first; the instructions below then overwrite or add the
            // demo-specific clips.
            InitBasicActivityAudio();

            // The demo word text is larger (70 versus 55), so it gets its own offset.
            _xLocForTextDemo = new Point(-33, 5);

            // Spanish version, US english, use L2 instructions
            if (Student.L1 == Language.English_US && DataSet <= 2)
            {
                _instruct1 = InitializeAudio("QSP_instruct_18_esp", AudioType.L2, AudioRequirement.Mandatory);
                _instruct2 = InitializeAudio("QSP_instruct_19_esp", AudioType.L2, AudioRequirement.Mandatory);
                _instruct3 = InitializeAudio("QSP_instruct_3_esp", AudioType.L2, AudioRequirement.Mandatory);
                _instruct9 = InitializeAudio("QSP_instruct_9_esp", AudioType.L2, AudioRequirement.Mandatory);
            }
            else
            {
                _instruct1 = InitializeAudio("QSP_instruct_18_esp");
                _instruct2 = InitializeAudio("QSP_instruct_19_esp");
                _instruct3 = InitializeAudio("QSP_instruct_3_esp");
                _instruct9 = InitializeAudio("QSP_instruct_9_esp");
            }

            // The demo always drops the first sound of "loro", so the removed-sound clip is fixed
            // to "l".
            _wordPartLow = InitializeAudio("QSP_phoneme_l_esp");
        }

        /// <summary>
        /// Whether the removed phoneme is the first one of the word
        /// </summary>
        protected override bool IsFirst()
        {
            // Ordinal, case-sensitive match: "First" or "FIRST" would be treated as a last-phoneme
            // question.
            return _SonidosData.Data[_currQuestionNum].PhonemeLocation.Equals("first");
        }

        /// <summary>
        /// Initializes and creates the word part texts
        /// </summary>
        protected override void InitWordPartText()
        {
            // Every word in this activity has exactly four phonemes; stars, texts, audios and
            // positions all assume this count.
            int size = 4;

            _wordPartTexts = new List<IText>();

            string[] phonemes =
            {
                _SonidosData.Data[_currQuestionNum].FirstPhoneme,
                _SonidosData.Data[_currQuestionNum].SecondPhoneme,
                _SonidosData.Data[_currQuestionNum].ThirdPhoneme,
                _SonidosData.Data[_currQuestionNum].FourthPhoneme
            };

            for (int i = 0; i < size; i++)
            {
                IText w = InitializeText(phonemes[i], 55);
                w.FontFamily = FontFamily.LucidaSansRegular;
                _wordPartTexts.Add(w);
            }
        }

        /// <summary>
        /// Initializes and creates the new word text
        /// </summary>
        protected override void InitNewWordText()
        {
            _newWordText = InitializeText(_SonidosData.Data[_currQuestionNum].ShortenedWord, 55);
            _newWordText.FontFamily = FontFamily.LucidaSansRegular;
        }

        /// <summary>
        /// Places the stars of the demo
        /// </summary>
        protected override void PositionDemoStars()
        {
            // Demo stars sit at y 60; question stars use the same x values at y 20.
            _stars[0].Graphic.Location = new Point(175, 60);
            _stars[1].Graphic.Location = new Point(295, 60);
            _stars[2].Graphic.Location = new Point(410, 60);
            _stars[3].Graphic.Location = new Point(530, 60);
        }

        /// <summary>
        /// Places the stars of the question
        /// </summary>
        protected override void PlaceQuestionStars()
        {
            _stars[0].Graphic.Location = new Point(175, 20);
            _stars[1].Graphic.Location = new Point(295, 20);
            _stars[2].Graphic.Location = new Point(410, 20);
            _stars[3].Graphic.Location = new Point(530, 20);
        }

        /// <summary>
        /// Moves the first demo star away and the rest together
        /// </summary>
        protected override WaitEvent[] MoveDemoStars()
        {
            // The demo always removes the first star. It rises off screen to y -100 while the
            // other three close up to x 205, 340 and 475 after a 1300 delay.
            return new WaitEvent[]
            {
                _stars[0].Graphic.MoveTo(new Point(_stars[0].Graphic.X, -100), 300f, EaseType.Linear, 1000),
                _stars[1].Graphic.MoveTo(new Point(205, 60), 500f, EaseType.Linear, 1300),
                _stars[2].Graphic.MoveTo(new Point(340, 60), 500f, EaseType.Linear, 1300),
                _stars[3].Graphic.MoveTo(new Point(475, 60), 500f, EaseType.Linear, 1300)
            };
        }

        /// <summary>
        /// Moves the removed star away and the rest together
        /// </summary>
        protected override WaitEvent[] MoveQuestionStars()
        {
            // The slot order of the returned waits does not match star indices: slot 0 is always
            // the star that leaves.
            WaitEvent[] waits = new WaitEvent[4];

            if (IsFirst())
            {
                waits[0] = _stars[0].Graphic.MoveTo(new Point(_stars[0].Graphic.X, -100), 300f, EaseType.Linear, 1000);
                waits[1] = _stars[1].Graphic.MoveTo(new Point(205, 20), 500f, EaseType.Linear, 1300);
                waits[2] = _stars[2].Graphic.MoveTo(new Point(340, 20), 500f, EaseType.Linear, 1300);
                waits[3] = _stars[3].Graphic.MoveTo(new Point(475, 20), 500f, EaseType.Linear, 1300);
            }
            else
            {
                // For a last-phoneme removal, the fourth star leaves and stars 0 to 2 slide into
                // the same three closed-up x positions used when the first is removed.
                waits[0] = _stars[_stars.Count - 1].Graphic.MoveTo(new Point(_stars[_stars.Count - 1].Graphic.X, -100), 300f, EaseType.Linear, 1000);
                waits[1] = _stars[0].Graphic.MoveTo(new Point(205, 20), 500f, EaseType.Linear, 1300);
                waits[2] = _stars[1].Graphic.MoveTo(new Point(340, 20), 500f, EaseType.Linear, 1300);
                waits[3] = _stars[2].Graphic.MoveTo(new Point(475, 20), 500f, EaseType.Linear, 1300);
            }

            return waits;
        }

        /// <summary>
        /// The audio sequence of the remaining phonemes in the demo
        /// </summary>
        protected override AudioSequence DemoNewWordPartAudioSequence()
        {
            // The demo removes the first sound, so only phonemes 1 to 3 of "loro" are replayed.
            return new AudioSequence(new IAudio[] { _wordPartAudios[1], _wordPartAudios[2], _wordPartAudios[3] });
        }

        /// <summary>
        /// The audio sequence of the remaining phonemes
        /// </summary>
        protected override AudioSequence NewWordPartAudioSequence()
        {
            // Plays the three remaining sounds in order, skipping index 0 when the first is
            // removed and index 3 otherwise.
            if (IsFirst())
            {
                return new AudioSequence(new IAudio[] { _wordPartAudios[1], _wordPartAudios[2], _wordPartAudios[3] });
            }

            return new AudioSequence(new IAudio[] { _wordPartAudios[0], _wordPartAudios[1], _wordPartAudios[2] });
        }

        protected override string CurrentInitialWord()
        {
            return _SonidosData.Data[_currQuestionNum].InitialWord;
        }

        protected override string CurrentShortenedWord()
        {
            return _SonidosData.Data[_currQuestionNum].ShortenedWord;
        }

        /// <summary>
        /// Initializes and creates the stars of the demo
        /// </summary>
        protected override void CreateDemoStars()
        {
            // The demo word is fixed to "loro", independent of the dataset and _currQuestionNum.
            _initialWordAudio = InitializeAudio("QSP_wordinitialphoneme_loro_low_esp");
            _initialWordAudioHi = InitializeAudio("QSP_wordinitialphoneme_loro_esp");

            int numStars = 4;
            _stars = new List<Star>();

            // The two "o" sounds are numbered to match the naming GetAudioNameList produces for
            // dataset words.
            string[] allPhonemes = { "l", "o1", "r", "o2" };

            for (int i = 0; i < numStars; i++)
            {
                Star s = new Star();
                s.Graphic = InitializeGraphic("QSP_star");

                s.Graphic.HighlightSprite = InitializeGraphic("QSP_star_hi");
                s.Graphic.GraySprite = InitializeGraphic("QSP_star_dark");
                s.Graphic.GraySprite.Visible = false;

                s.Audio = InitializeAudio("QSP_phoneme_" + allPhonemes[i] + "_esp");

                _stars.Add(s);
            }

            // A separate list is kept because DemoNewWordPartAudioSequence reads _wordPartAudios,
            // not the star audios.
            _wordPartAudios = new List<IAudio>
            {

                InitializeAudio("QSP_phoneme_" + allPhonemes[0] + "_esp"),
                InitializeAudio("QSP_phoneme_" + allPhonemes[1] + "_esp"),
                InitializeAudio("QSP_phoneme_" + allPhonemes[2] + "_esp"),
                InitializeAudio("QSP_phoneme_" + allPhonemes[3] + "_esp")
            };
        }

        /// <summary>
        /// Initializes and creates the stars
        /// </summary>
        protected override void CreateStars()
        {
            _stars = new List<Star>();

            // Get the names list of the stars
            String[] phonemes = GetAudioNameList();

            // Phoneme i is spoken when star i is used, so star order must follow phoneme order in
            // the word.
            for (int i = 0; i < 4; i++)
            {
                Star s = new Star();
                s.Graphic = InitializeGraphic("QSP_star");
                s.Graphic.HighlightSprite = InitializeGraphic("QSP_star_hi");
                s.Graphic.GraySprite = InitializeGraphic("QSP_star_dark");
                s.Graphic.GraySprite.Visible = false;
                s.Audio = InitializeAudio("QSP_phoneme_" + phonemes[i] + "_esp");

                _stars.Add(s);
            }
        }

        /// <summary>
        /// Initializes and creates the spinning animation
        /// </summary>
        protected override void InitSpinningAnimation()
        {
            // The asset name joins both words, for example "QSonidos_spinning_loro_oro"; every
            // word pair in the dataset needs a matching animation.
            _spinningAnimation = InitializeAnimation("QSonidos_spinning_" + CurrentInitialWord() + "_" + CurrentShortenedWord());
        }

        /// <summary>
        /// Initializes and creates the icon graphic
        /// </summary>
        protected override void InitQuestionGraphics()
        {
            // Dispose previous icon graphic if there is one
            if (_targetGraphic != null)
            {
                // The previous icon is disabled before the reference is replaced, so it does not
                // stay on screen beside the new one.
                _targetGraphic.Disable();
            }

            _targetGraphic = InitializeGraphic("QSonidos_icon_" + CurrentInitialWord(), null, false, true);
        }

        /// <summary>
        /// Group similar phonemes that are in the same generic question
        /// </summary>
        /// <returns></returns>
        private string[] GetAudioNameList()
        {
            // Shorten the initial words variables
            String initialWord = _SonidosData.Data[_currQuestionNum].InitialWord;

            // Variable that holds the updated names list
            String[] phonemes =
            {
                _SonidosData.Data[_currQuestionNum].FirstPhoneme,
                _SonidosData.Data[_currQuestionNum].SecondPhoneme, _SonidosData.Data[_currQuestionNum].ThirdPhoneme,
                _SonidosData.Data[_currQuestionNum].FourthPhoneme
            };

            #region First Phonemes

            // Get all instances of "a" in the current initial word
            List<int> positions = CountLetters("a", initialWord);

            // Letter indices are used directly as phoneme indices. This holds only when each
            // letter is one phoneme, as in four-letter, four-phoneme words. For "casa", "a" sits
            // at 1 and 3, giving "c","a1","s","a2".
            if (positions.Count >= 2)
            {
                // add an "a" to the name according to the position in the word
                phonemes[positions[0]] = "a1";
                // Only the first two occurrences are numbered; a third "a" keeps its raw name.
                phonemes[positions[1]] = "a2";
            }

            #endregion

            #region Second Phonemes

            // Get all instances of "o" in the current initial word
            positions = CountLetters("o", initialWord);

            // The same renaming for "o": "loro" becomes "l","o1","r","o2". A word with both
            // repeated "a" and "o" gets both renamings.
            if (positions.Count >= 2)
            {
                // add an "o" to the name according to the position in the word
                phonemes[positions[0]] = "o1";
                phonemes[positions[1]] = "o2";
            }

            #endregion

            return phonemes;


        }

        /// <summary>
        /// Initializes and creates the word part texts (The Demo specific one)
        /// </summary>
        protected override void InitDemoWordPartText()
        {
            int size = 4;

            _wordPartTexts = new List<IText>();

            // The display shows plain "o" twice; the numbered names are only used for audio
            // lookup.
            string[] fillerPhonemes = {"l", "o", "r", "o"};

            for (int i = 0; i < size; i++)
            {
                IText w = InitializeText(fillerPhonemes[i], 65);
                w.FontFamily = FontFamily.LucidaSansRegular;
                _wordPartTexts.Add(w);
            }
        }

        /// <summary>
        /// Gets a list of the position of a specific letter
        /// </summary>
        /// <param name="letterToCount">the letter to find</param>
        /// <param name="word">the word the letter is in</param>
        /// <returns>A list of position</returns>
        private List<int> CountLetters(String letterToCount, String word)
        {
            List<int> numberList = new List<int>();


            // Each comparison is a single-character, case-sensitive ordinal match, so "A" is not
            // counted as "a". An empty word returns an empty list.
            for (int i = 0; i < word.Count(); i++)
            {
                if (word[i].ToString().Equals(letterToCount))
                {
                    numberList.Add(i);
                }
            }

            return numberList;
        }

        /// <summary>
        /// Places the word part texts (The Demo specific one)
        /// </summary>
        protected override void PlaceDemoWordPartText()
        {
            Point[] locs = new[]
            {
                new Point(233, 210), 
                new Point(348, 210), 
                new Point(465, 210), 
                new Point(585, 210)
            };

            int count = 0;
            foreach (IText w in _wordPartTexts)
            {
                // Centring the registration point makes each location below the centre of its
                // text, so phonemes of different widths line up under the stars.
                w.RegPoint = new Point(w.Width / 2, w.Height / 2);
                // Exactly four texts are expected; a fifth would run past the end of locs.
                w.Location = locs[count++];
            }
        }

        /// <summary>
        /// Places the word part texts
        /// </summary>
        protected override void PlaceWordPartText()
        {
            Point[] locs = new[]
            {
                new Point(225, 165),
                new Point(350, 165),
                new Point(465, 165),
                new Point(585, 165)
            };

            int count = 0;
            foreach (IText w in _wordPartTexts)
            {
                w.RegPoint = new Point(w.Width / 2, w.Height / 2);
                w.Location = locs[count++];
            }
        }

        /// <summary>
        /// Initializes and creates the answer choices for the activity
        /// </summary>
        protected override void CreateAnswerChoices()
        {
            int numButtons = 3;
            _answerChoices = new List<AnswerChoice>();

            // Index 0 is always the correct shortened word, followed by the two distractors. Any
            // reordering for display has to keep track of which one is correct.
            string[] answerAudioNames = new[] {"QSP_wordshortphoneme_" + _SonidosData.Data[_currQuestionNum].ShortenedWord + "_esp",
					"QSP_distract1phoneme_" + _SonidosData.Data[_currQuestionNum].FirstDistractor + "_esp",
					"QSP_distract2phoneme_" + _SonidosData.Data[_currQuestionNum].SecondDistractor + "_esp"};

            for (int i = 0; i < numButtons; i++)
            {
                AnswerChoice b = new AnswerChoice();
                b.Audio = InitializeAudio(answerAudioNames[i]);
                b.Button = InitializeButtonSprite("QSP_speaker_button");
                b.Button.ButtonDepressed = InitializeGraphic("QSP_speaker_button_hi");
                b.Button.ButtonHighlight = InitializeGraphic("QSP_speaker_button_hi");
                b.Button.GraySprite = InitializeGraphic("QSP_speaker_button_dark");
                // The highlight, depressed and gray sprites are parented to the button so they
                // move and show with it.
                b.Button.ButtonHighlight.ChangeParentTo(b.Button, false);
                b.Button.ButtonDepressed.ChangeParentTo(b.Button, false);
                b.Button.GraySprite.ChangeParentTo(b.Button, false);

                _answerChoices.Add(b);
            }
        }

        /// <summary>
        /// Initializes and creates the graphics used in the demo activity
        /// </summary>
        protected override void InitDemoActivityGraphics()
        {
            // Initialize the arrow
            _demoArrowGraphic = InitializeGraphic("QSP_arrow");
            // Initialize the block graphic
            _newWordGraphic = InitializeGraphic("QSonidos_icon_oro");
            // Initialize the spinning animation
            _spinningAnimation = InitializeAnimation("QSonidos_spinning_loro_oro");
            // Initialize the new word text
            _newWordText = InitializeText("oro", 70);
            _newWordText.FontFamily = FontFamily.LucidaSansRegular;
            // Initialize the new word audio
            _shortenedWordAudio = InitializeAudio("QSP_wordshortphoneme_oro_esp");
        }

        protected override void InitializeActivityQuestion()
        {
            // Spanish version, US english, use L2 "How about you?" audio
            if (Student.L1 == Language.English_US && DataSet <= 2)
            {
                _instruct10 = InitializeAudio("QSP_instruct_11_esp", AudioType.L2, AudioRequirement.Mandatory);
            }
            else
            {
                _instruct10 = InitializeAudio("QSP_instruct_11_esp");
            }
        }

        protected override void InitInstruct4()
        {
            // Spanish version, US english, use L2 "How about you?" audio
            if (Student.L1 == Language.English_US && DataSet <= 2)
            {
                _instruct4 = InitializeAudio("QSP_instruct_20_esp", AudioType.L2, AudioRequirement.Mandatory);
            }
            else
            {
                _instruct4 = InitializeAudio("QSP_instruct_20_esp");
            }
        }

        #endregion

        #region Framework functions

        /// <summary>
        /// Submits a score for the proper question.
        /// </summary>
        protected override void SendScores()
        {

            // Sends the whole per-skill dictionary built by AddScore at once.
            SetPercentageScoresData(_scoring);
        }

        /// <summary>
        /// Adds the score attempt to the dictionary along with the skill.
        /// </summary>
        /// <param name="chosenAnswer">The attempt score (>=0).</param>
        protected override void AddScore(int chosenAnswer)
        {
            // Scores are grouped by skill, so several questions with one skill share a single
            // entry.
            string skillName = _SonidosData.Data[_currQuestionNum].SkillName;

            // Add the attempt and skill to the dictionary.
            // If it hasn't already been added.
            if (!_scoring.ContainsKey(skillName))
            {
                // The first question of a skill creates the entry; every question counts
                // toward NumPossible only on its first attempt, so retries never add possible
                // points.
                _scoring.Add(skillName, new ActivityPercentageData());
            }

            if (_attempt == 1)
            {
                _scoring[skillName].NumPossible += 1;
            }

            // First time got it right on first attempt?
            if (_incorrectCount == 0)
            {
                // A question counts as correct only while no wrong answer has been given. Each
                // attempt still logs a response below.
                _scoring[skillName].NumCorrect += 1;
            }

            // The question number is stored 1-based; the answer, question number and attempt are
            // narrowed to short.
            _scoring[skillName].Responses.Add(
                new ActivityQuestionInfo() { Response = (short)(chosenAnswer), QuestionNumber = (short)(_currQuestionNum + 1), AttemptNumber = _attempt });
        }
        #endregion
    }
}
