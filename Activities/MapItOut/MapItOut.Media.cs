/*
 * Loads and releases the audio, graphics and on-screen text for this activity's ISMQ and TTC
 * stages, picking asset names by DataSet or _setState. The load methods fill fields, four
 * five-slot arrays and entries of the shared _ismqAudios map through InitializeAudio,
 * InitializeGraphic, NewStateGraphic and InitializeText. The dispose methods walk the same fields
 * and hand them to DeepDisposeAudio, first detaching HighlightCuePoint where a clip raises cue
 * points. GetTTCAudio only reads back from _ismqAudios by _setState. Load and dispose branch on
 * the same DataSet or _setState value, so that value must stay unchanged between loading and
 * disposing a stage.
 */
using System;
using System.Linq;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Extensions;
using Imagine.Interface.Log;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MapItOut
{
    public partial class MapItOut : Activity
    {
        /// <summary>
        /// Releases the ISMQ stage 0 audio: the piece explanation and piece name clips, every
        /// _ismqAudios value except one, and the story-line clips of whichever DataSet is active.
        /// For each story-line clip, the cue-point handler is removed before the clip is disposed,
        /// so the event no longer calls HighlightCuePoint on this activity or keeps a reference to
        /// it.
        /// </summary>
        private void DisposeMediaISMQ0()
        {
            foreach (var pieceExplanation in _pieceExplanations)
            {
                DeepDisposeAudio(pieceExplanation);
            }
            foreach (var pieceName in _pieceNames)
            {
                DeepDisposeAudio(pieceName);
            }


            // DataSets 1 and 3 share the _ismqMice fields, while 5 and 7 each have their own block
            // below. Any other DataSet has no story-line clips to release here.
            if (DataSet == 1 || DataSet == 3)
            {
                _ismqMiceTitle.CuePointReached -= HighlightCuePoint;
                _ismqMiceLine1.CuePointReached -= HighlightCuePoint;
                _ismqMiceLine2.CuePointReached -= HighlightCuePoint;
                _ismqMiceLine3.CuePointReached -= HighlightCuePoint;
                _ismqMiceLine4.CuePointReached -= HighlightCuePoint;

                DeepDisposeAudio(_ismqMiceTitle);
                DeepDisposeAudio(_ismqMiceLine1);
                DeepDisposeAudio(_ismqMiceLine3);
                DeepDisposeAudio(_ismqMiceLine4);
            }

            // This runs for every DataSet. The entry whose AudioName is exactly "ISMQ_17"
            // (case-sensitive Equals) is kept loaded. All other _ismqAudios values, including the
            // two that LoadMediaTTC adds, are released.
            foreach (var audio in _ismqAudios.Values.Where(audio => !audio.AudioName.Equals("ISMQ_17")))
            {
                DeepDisposeAudio(audio);
            }
            
            // Only DataSet 5 uses the _ismqFirstPlace title and line clips.
            if (DataSet == 5)
            {
                _ismqFirstPlaceTitle.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine1.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine2.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine3.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine4.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine5.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine6.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine7.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine8.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine9.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine10.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine11.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine12.CuePointReached -= HighlightCuePoint;
                _ismqFirstPlaceLine13.CuePointReached -= HighlightCuePoint;

                DeepDisposeAudio(_ismqFirstPlaceTitle);
                DeepDisposeAudio(_ismqFirstPlaceLine1);
                DeepDisposeAudio(_ismqFirstPlaceLine2);
                DeepDisposeAudio(_ismqFirstPlaceLine3);
                DeepDisposeAudio(_ismqFirstPlaceLine4);
                DeepDisposeAudio(_ismqFirstPlaceLine5);
                DeepDisposeAudio(_ismqFirstPlaceLine6);
                DeepDisposeAudio(_ismqFirstPlaceLine10);
                DeepDisposeAudio(_ismqFirstPlaceLine11);
                DeepDisposeAudio(_ismqFirstPlaceLine12);
                DeepDisposeAudio(_ismqFirstPlaceLine13);

            }

            // Only DataSet 7 uses the _ismqOldDog title and line clips.
            if (DataSet == 7)
            {
                _ismqOldDogTitle.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine1.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine2.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine3.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine4.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine5.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine6.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine7.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine8.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine9.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine10.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine11.CuePointReached -= HighlightCuePoint;
                _ismqOldDogLine12.CuePointReached -= HighlightCuePoint;

                DeepDisposeAudio(_ismqOldDogTitle);
                DeepDisposeAudio(_ismqOldDogLine2);
                DeepDisposeAudio(_ismqOldDogLine3);
                DeepDisposeAudio(_ismqOldDogLine4);
                DeepDisposeAudio(_ismqOldDogLine5);
                DeepDisposeAudio(_ismqOldDogLine6);
                DeepDisposeAudio(_ismqOldDogLine9);
                DeepDisposeAudio(_ismqOldDogLine10);
                DeepDisposeAudio(_ismqOldDogLine11);
                DeepDisposeAudio(_ismqOldDogLine12);

            }

        }

        /// <summary>
        /// Releases everything LoadMediaISMQ1 created, plus every remaining _ismqAudios value with
        /// no exception kept, so the "ISMQ_17" entry that stage 0 spares goes here. No cue-point
        /// handlers are detached in this stage. LoadMediaISMQ1 must have run first: foreach over a
        /// null array field throws NullReferenceException.
        /// </summary>
        private void DisposeMediaISMQ1()
        {
            foreach (var audio in _ismqAudios.Values)
            {
                DeepDisposeAudio(audio);
            }

            foreach (var audio in _answerPiecePrompts)
            {
                DeepDisposeAudio(audio);
            }

            foreach (var audio in _answerReinforcers)
            {
                DeepDisposeAudio(audio);
            }
            foreach (var audio in _pieceHints)
            {
                DeepDisposeAudio(audio);
            }
            foreach (var audio in _illustrationCaptions)
            {
                DeepDisposeAudio(audio);
            }
        }

        /// <summary>
        /// Loads misc audio group 1, then builds four arrays of five clips indexed by piece
        /// position: prompts, reinforcers, hints and illustration captions. Each array starts as
        /// five nulls, which fixes its length. Every branch below sets each index 0 to 4 exactly
        /// once, even where the assignments are written out of order, so no slot is left null after
        /// loading.
        /// </summary>
        private void LoadMediaISMQ1()
        {
            LoadMiscAudio(GetMiscAudios(1));

            _answerPiecePrompts = new IAudio[]
            {
                null, null, null, null, null
            };
            // DataSets 3, 5 and 7 share one prompt set, and every other value takes the default.
            // For example, DataSet 5 puts "ISMQ_97" in slot 0 and "ISMQ_96" in slot 1.
            switch (DataSet)
            {
                case 3:
                case 5:
                case 7:
                    _answerPiecePrompts[0] = InitializeAudio("ISMQ_97");
                    _answerPiecePrompts[2] = InitializeAudio("ISMQ_98");
                    _answerPiecePrompts[1] = InitializeAudio("ISMQ_96");
                    _answerPiecePrompts[3] = InitializeAudio("ISMQ_99");
                    _answerPiecePrompts[4] = InitializeAudio("ISMQ_100");
                    break;
                default:
                    _answerPiecePrompts[0] = InitializeAudio("ISMQ_25");
                    _answerPiecePrompts[2] = InitializeAudio("ISMQ_27");
                    _answerPiecePrompts[1] = InitializeAudio("ISMQ_24");
                    _answerPiecePrompts[3] = InitializeAudio("ISMQ_26");
                    _answerPiecePrompts[4] = InitializeAudio("ISMQ_28");
                    break;
            }


            _answerReinforcers = new IAudio[]
            {
                null, null, null, null, null
            };
            // DataSets 3, 5 and 7 each have their own reinforcers, and anything else uses the
            // default. Some names repeat across branches: DataSet 3 reuses the default's slots 0
            // and 2, and DataSet 7 reuses the default's slot 3 name. Only one branch runs per
            // load.
            switch (DataSet)
            {
                case 7:
                    _answerReinforcers[1] = InitializeAudio("ISMQ_123");
                    _answerReinforcers[3] = InitializeAudio("ISMQ_32");
                    _answerReinforcers[4] = InitializeAudio("ISMQ_126");
                    _answerReinforcers[0] = InitializeAudio("ISMQ_124");
                    _answerReinforcers[2] = InitializeAudio("ISMQ_125");
                    break;
                case 5:
                    _answerReinforcers[1] = InitializeAudio("ISMQ_118");
                    _answerReinforcers[3] = InitializeAudio("ISMQ_121");
                    _answerReinforcers[4] = InitializeAudio("ISMQ_201");
                    _answerReinforcers[0] = InitializeAudio("ISMQ_119");
                    _answerReinforcers[2] = InitializeAudio("ISMQ_120");
                    break;
                case 3:
                    _answerReinforcers[1] = InitializeAudio("ISMQ_102");
                    _answerReinforcers[3] = InitializeAudio("ISMQ_101");
                    _answerReinforcers[4] = InitializeAudio("ISMQ_103");
                    _answerReinforcers[0] = InitializeAudio("ISMQ_31");
                    _answerReinforcers[2] = InitializeAudio("ISMQ_33");
                    break;
                default:
                    _answerReinforcers[1] = InitializeAudio("ISMQ_30");
                    _answerReinforcers[3] = InitializeAudio("ISMQ_32");
                    _answerReinforcers[4] = InitializeAudio("ISMQ_34");
                    _answerReinforcers[0] = InitializeAudio("ISMQ_31");
                    _answerReinforcers[2] = InitializeAudio("ISMQ_33");
                    break;
            }


            // Hints do not depend on DataSet. Each slot is assigned explicitly, so index order
            // need not follow name order.
            _pieceHints = new IAudio[]
            {
                null, null, null, null, null
            };
            _pieceHints[0] = InitializeAudio("ISMQ_69");
            _pieceHints[1] = InitializeAudio("ISMQ_68");
            _pieceHints[2] = InitializeAudio("ISMQ_71");
            _pieceHints[3] = InitializeAudio("ISMQ_70");
            _pieceHints[4] = InitializeAudio("ISMQ_72");


            _illustrationCaptions = new IAudio[]
            {
                null, null, null, null, null
            };

            // Captions are chosen per DataSet in the same way as the reinforcers, with 3, 5 and 7
            // each distinct and every other value falling to the default.
            switch (DataSet)
            {
                case 7:
                    _illustrationCaptions[0] = InitializeAudio("ISMQ_89");
                    _illustrationCaptions[1] = InitializeAudio("ISMQ_87");
                    _illustrationCaptions[2] = InitializeAudio("ISMQ_88");
                    _illustrationCaptions[3] = InitializeAudio("ISMQ_90");
                    _illustrationCaptions[4] = InitializeAudio("ISMQ_86");
                    break;
                case 5:
                    _illustrationCaptions[0] = InitializeAudio("ISMQ_95");
                    _illustrationCaptions[1] = InitializeAudio("ISMQ_93");
                    _illustrationCaptions[2] = InitializeAudio("ISMQ_94");
                    _illustrationCaptions[3] = InitializeAudio("ISMQ_91");
                    _illustrationCaptions[4] = InitializeAudio("ISMQ_92");
                    break;
                case 3:
                    _illustrationCaptions[0] = InitializeAudio("ISMQ_81");
                    _illustrationCaptions[1] = InitializeAudio("ISMQ_84");
                    _illustrationCaptions[2] = InitializeAudio("ISMQ_85");
                    _illustrationCaptions[3] = InitializeAudio("ISMQ_83");
                    _illustrationCaptions[4] = InitializeAudio("ISMQ_82");
                    break;
                default:
                    _illustrationCaptions[0] = InitializeAudio("ISMQ_20");
                    _illustrationCaptions[1] = InitializeAudio("ISMQ_19");
                    _illustrationCaptions[2] = InitializeAudio("ISMQ_22");
                    _illustrationCaptions[3] = InitializeAudio("ISMQ_21");
                    _illustrationCaptions[4] = InitializeAudio("ISMQ_23");
                    break;
            }
        }

        /// <summary>
        /// Loads the TTC stage: the shared graphics, the question box and navigation arrows, page
        /// images, page narration, cover and credit art with its audio, and the three answer
        /// bubbles with question and answer text. Two clips go into the shared _ismqAudios map, so
        /// the ISMQ dispose loops over its Values will release them. The bubble shape and the
        /// question set both come from _setState.
        /// </summary>
        private void LoadMediaTTC(int set = 0)
        {
            LoadCommonGraphics();

            _questionBox = InitializeGraphic("question_box");
            _backgroundMask = InitializeGraphic("main_background_mask");
            _arrowRight = NewStateGraphic("right_arrow", "right_arrow_hi", "right_arrow_gray");
            _arrowLeft = NewStateGraphic("left_arrow", "left_arrow_hi", "left_arrow_gray");


            // Field numbering starts at zero while asset names start at one, so _page0 holds
            // "page1". There are seven page images but six page narration clips.
            _page0 = InitializeGraphic("page1");
            _page1 = InitializeGraphic("page2");
            _page2 = InitializeGraphic("page3");
            _page3 = InitializeGraphic("page4");
            _page4 = InitializeGraphic("page5");
            _page5 = InitializeGraphic("page6");
            _page6 = InitializeGraphic("page7");

            _ttcPage1 = InitializeAudio("TTC_P1");
            _ttcPage2 = InitializeAudio("TTC_P2");
            _ttcPage3 = InitializeAudio("TTC_P3_1");
            _ttcPage4 = InitializeAudio("TTC_P4_1");
            _ttcPage5 = InitializeAudio("TTC_P5_1");
            _ttcPage6 = InitializeAudio("TTC_P6_1");

            _ismqAudios[51] = InitializeAudio("ISMQ_51");
            _ismqAudios[Z_LARGE_ILLUSTRATIONS] = InitializeAudio("ISMQ_52");


            _cover = InitializeGraphic("cover");
            _titleTtc = NewStateGraphic("title", "title_hi");
            _author = NewStateGraphic("author", "author_hi");
            _illustratorArt = NewStateGraphic("illustrator", "illustrator_hi");

            _trickingTheCrocodiles = InitializeAudio("Trickingthecrocodiles");
            _retoldByClydieWakeField = InitializeAudio("RetoldByJaneSample");
            _illustrator = InitializeAudio("Illustrator");



            // States 4 and 6 get the long bubble images. State 5 and every other value get the
            // thin ones, because case 5 shares the default branch. Each bubble is a separate
            // NewStateGraphic call with the same three image names.
            switch (_setState)
            {
                case 4:
                case 6:
                    _answerBubble1 = NewStateGraphic("AnswerBubbleLong", "AnswerBubbleLongHi", "AnswerBubbleLongDim");
                    _answerBubble2 = NewStateGraphic("AnswerBubbleLong", "AnswerBubbleLongHi", "AnswerBubbleLongDim");
                    _answerBubble3 = NewStateGraphic("AnswerBubbleLong", "AnswerBubbleLongHi", "AnswerBubbleLongDim");
                    break;
                case 5:
                default:
                    _answerBubble1 = NewStateGraphic("AnswerBubbleThin", "AnswerBubbleThinHi", "AnswerBubbleThinDim");
                    _answerBubble2 = NewStateGraphic("AnswerBubbleThin", "AnswerBubbleThinHi", "AnswerBubbleThinDim");
                    _answerBubble3 = NewStateGraphic("AnswerBubbleThin", "AnswerBubbleThinHi", "AnswerBubbleThinDim");
                    break;
            }

            // This switch must run after the bubble switch, because _correctAnswer is set to one
            // of the three bubble objects it created. That is bubble 3 for state 4, bubble 2 for
            // state 6, and bubble 1 for state 8 and every other value. The second InitializeText
            // argument differs per set and per line; for example, state 8 uses 21d for the
            // question and 18d for the answers.
            switch (_setState)
            {
                case 4:
                    _questionText =
                        InitializeText(
                            "What did Sang Kancil do to get the crocodiles to line up across the river?", 15d);
                    _answerText1 =
                        InitializeText(
                            "A. He told them he needed their help to get to his new home.", 16d);
                    _answerText2 =
                        InitializeText(
                            "B. He told them he was afraid that they would eat him.", 16d);
                    _answerText3 =
                        InitializeText(
                            "C. He told them that he needed to count them for the king’s feast.", 16d);
                    _correctAnswer = _answerBubble3;
                    break;
                case 6:
                    _questionText = InitializeText("Which detail from the story best supports the idea that Sang Kancil was clever?", 15d);
                    _answerText1 = InitializeText("A. Sang Kancil grew tired of eating the leaves along the river where he lived.", 14d);
                    _answerText2 = InitializeText("B. Sang Kancil thought and thought about his problem until – aha! – he had an idea.", 14d);
                    _answerText3 = InitializeText("C. Sang Kancil stepped on Sang Buoya’s head and counted one.", 14d);
                    _correctAnswer = _answerBubble2;
                    break;
                case 8:
                    _questionText = InitializeText("How are Sang Kancil and Sang Buoya similar?", 21d);
                    _answerText1 = InitializeText("A. They both want to get food to eat.", 18d);
                    _answerText2 = InitializeText("B. They both get tricked into doing something.", 18d);
                    _answerText3 = InitializeText("C. They both are invited to the king’s feast.", 18d);
                    _correctAnswer = _answerBubble1;
                    break;
                default:
                    _questionText = InitializeText("What is Sang Kancil's problem?", 21d);
                    _answerText1 = InitializeText("A. He wanted to get across the river.", 21d);
                    _answerText2 = InitializeText("B. He didn't trust the crocodiles.", 21d);
                    _answerText3 = InitializeText("C. He didn't want to go to the king's feast.", 21d);
                    _correctAnswer = _answerBubble1;
                    break;
            }
        }

        /// <summary>
        /// Releases the TTC page narration and the three credit clips, but keeps one page clip
        /// chosen by _setState. Worked cases: state 4 sets stateToSkip to 2 and keeps _ttcPage3;
        /// state 6 sets 1 and keeps _ttcPage2; state 8 sets 4 and keeps _ttcPage5. Any other state
        /// leaves 0 and keeps _ttcPage1. Only audio is handled in this method.
        /// </summary>
        private void DisposeMediaTTC()
        {
            var stateToSkip = 0;

            switch (_setState)
            {
                case 4:
                    stateToSkip = 2;
                    break;
                case 6:
                    stateToSkip = 1;
                    break;
                case 8:
                    stateToSkip = 4;
                    break;

            }

            // A skip value of N matches page field N+1. _ttcPage4 and _ttcPage6 have no guard and
            // are released in every state.
            if (stateToSkip != 0)
                DeepDisposeAudio(_ttcPage1);
            if (stateToSkip != 1)
                DeepDisposeAudio(_ttcPage2);
            if (stateToSkip != 2)
                DeepDisposeAudio(_ttcPage3);
            DeepDisposeAudio(_ttcPage4);
            if (stateToSkip != 4)
                DeepDisposeAudio(_ttcPage5);
            DeepDisposeAudio(_ttcPage6);
            DeepDisposeAudio(_trickingTheCrocodiles);
            DeepDisposeAudio(_retoldByClydieWakeField);
            DeepDisposeAudio(_illustrator);
        }

        /// <summary>
        /// Maps a TTC_AUDIO kind and the current _setState to a key in _ismqAudios and returns that
        /// clip. It only reads the map, so the entries must already be loaded. States 4, 6 and 8
        /// use keys 133 to 153, and any other state uses the lower keys in the default branches.
        /// Answers follow a block of three per state: state 4 uses 145 to 147, state 6 uses 148 to
        /// 150, and state 8 uses 151 to 153 for A, B and C. For example, ANSWER_B in state 6
        /// returns key 149.
        /// </summary>
        private IAudio GetTTCAudio(TTC_AUDIO type)
        {
            switch (type)
            {
                case TTC_AUDIO.QUESTION:
                    switch (_setState)
                    {
                        case 4:
                            return _ismqAudios[142];
                        case 6:
                            return _ismqAudios[143];
                        case 8:
                            return _ismqAudios[144];
                        default:
                            return _ismqAudios[53];
                    }

                case TTC_AUDIO.ANSWER_A:
                    switch (_setState)
                    {
                        case 4:
                            return _ismqAudios[145];
                        case 6:
                            return _ismqAudios[148];
                        case 8:
                            return _ismqAudios[151];
                        default:
                            return _ismqAudios[54];
                    }

                case TTC_AUDIO.ANSWER_B:
                    switch (_setState)
                    {
                        case 4:
                            return _ismqAudios[146];
                        case 6:
                            return _ismqAudios[149];
                        case 8:
                            return _ismqAudios[152];
                        default:
                            return _ismqAudios[55];
                    }

                case TTC_AUDIO.ANSWER_C:
                    switch (_setState)
                    {
                        case 4:
                            return _ismqAudios[147];
                        case 6:
                            return _ismqAudios[150];
                        case 8:
                            return _ismqAudios[153];
                        default:
                            return _ismqAudios[56];
                    }

                // The default state reads the entry under the Z_MENU_TITLES key rather than a
                // literal number.
                case TTC_AUDIO.INCORRECT_1:
                    switch (_setState)
                    {
                        case 4:
                            return _ismqAudios[133];
                        case 6:
                            return _ismqAudios[134];
                        case 8:
                            return _ismqAudios[135];
                        default:
                            return _ismqAudios[Z_MENU_TITLES];
                    }

                case TTC_AUDIO.SHOW_ANSWER:
                    switch (_setState)
                    {
                        case 4:
                            return _ismqAudios[136];
                        case 6:
                            return _ismqAudios[137];
                        case 8:
                            return _ismqAudios[138];
                        default:
                            return _ismqAudios[64];
                    }

                case TTC_AUDIO.CORRECT:
                    switch (_setState)
                    {
                        case 4:
                            return _ismqAudios[139];
                        case 6:
                            return _ismqAudios[140];
                        case 8:
                            return _ismqAudios[141];
                        default:
                            return _ismqAudios[66];
                    }

                // Any TTC_AUDIO value not handled above returns key 63, whatever the state.
                default:
                    return _ismqAudios[63];
            }
        }

        /// <summary>
        /// The common setup pairs the shared graphics with misc audio group 0. LoadMediaISMQ1 loads
        /// group 1, and LoadMediaTTC loads no misc group.
        /// </summary>
        private void LoadMediaCommon()
        {
            LoadCommonGraphics();

            LoadMiscAudio(GetMiscAudios(0));
        }

        /// <summary>
        /// Sets the shared background, decision button, close button and the correct and incorrect
        /// sounds. Both LoadMediaCommon and LoadMediaTTC call it, and each call assigns these
        /// fields anew. The two feedback sounds are loaded as AudioType.Effect, while other clips
        /// in this class use InitializeAudio's default type. The decision button is given the same
        /// highlighted image for its second and third states.
        /// </summary>
        private void LoadCommonGraphics()
        {
            _background = InitializeGraphic("main_background");

            _decisionButton = InitializeButtonSprite("DecisionButton", "DecisionButtonHi", "DecisionButtonHi");
            _closeButton = NewStateGraphic("storymap_menu_close", "storymap_menu_close_hi");
            _correctSound = InitializeAudio("correct", AudioType.Effect);
            _incorrectSound = InitializeAudio("incorrect", AudioType.Effect);
        }
    }
}
