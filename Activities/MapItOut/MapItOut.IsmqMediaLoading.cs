/*
 * Loads the graphics, texts and narration clips that the ISMQ mode of this activity uses, choosing
 * story text, answer bubbles and audio by the value of DataSet. LoadMediaISMQ first runs the
 * shared loader, then fills five-slot arrays whose index order is setting, characters, problem,
 * plot, solution, so one index addresses the same story element across pieces, icons, titles,
 * texts and audio. Each menu sentence in _testText is copied, usually without its final period,
 * into a centered _displayText entry, and both sets start hidden. Narration clips for the selected
 * story are wired to HighlightCuePoint, and clips for other stories are not assigned.
 */
#region

using QuaviTix;
using Imagine.Interface.Sprites;
using Point = QuaviTix.Point;
using TextAlignment = QuaviTix.TextAlignment;

#endregion

namespace Imagine.Activities.MapItOut {
    public partial class MapItOut : Activity {
        #region ISMQ specific graphics
        /// <summary>
        /// DataSet must be set before this call, because it is read but never changed here.
        /// _displayTextLocations must already hold at least five points, because the display texts
        /// are placed from it and it is not filled in this method.
        /// </summary>
        private void LoadMediaISMQ() {
            // Shared assets are loaded first, and everything below only adds the ISMQ-specific
            // ones.
            LoadMediaCommon();

            #region graphics code: ISMQ
            _storyMapButton = InitializeGraphic("storymap_button");
            _storyMapArrows = InitializeGraphic("arrows");

            // Each five-element array below uses the same index order: 0 setting, 1 characters, 2
            // problem, 3 plot, 4 solution.
            _largePieces = new IGraphic[5];
            _largePieces[0] = InitializeGraphic("settingbox_large");
            _largePieces[1] = InitializeGraphic("charactersbox_large");
            _largePieces[2] = InitializeGraphic("problembox_large");
            _largePieces[3] = InitializeGraphic("plotbox_large");
            _largePieces[4] = InitializeGraphic("solutionbox_large");

            _smallPieces = new IGraphic[5];
            // The small pieces have a normal and a highlighted image but no dimmed one, so null is
            // passed for the third state.
            _smallPieces[0] = NewStateGraphic("settingbox_small", "settingbox_small_hi", null);
            _smallPieces[1] = NewStateGraphic("charactersbox_small", "charactersbox_small_hi", null);
            _smallPieces[2] = NewStateGraphic("problembox_small", "problembox_small_hi", null);
            _smallPieces[3] = NewStateGraphic("plotbox_small", "plotbox_small_hi", null);
            _smallPieces[4] = NewStateGraphic("solutionbox_small", "solutionbox_small_hi", null);

            _testIllustrations = new IGraphic[5];
            // Menu icons get all three states: normal, highlighted and dimmed.
            _testIllustrations[0] = NewStateGraphic("menusetting_icon", "menusetting_icon_hi", "menusetting_icon_dim");
            _testIllustrations[1] = NewStateGraphic("menucharacters_icon", "menucharacters_icon_hi", "menucharacters_icon_dim");
            _testIllustrations[2] = NewStateGraphic("menuproblem_icon", "menuproblem_icon_hi", "menuproblem_icon_dim");
            _testIllustrations[3] = NewStateGraphic("menuplot_icon", "menuplot_icon_hi", "menuplot_icon_dim");
            _testIllustrations[4] = NewStateGraphic("menusolution_icon", "menusolution_icon_hi", "menusolution_icon_dim");

            _testText = new IText[5];
            _displayText = new IText[5];
            // Picks the five story sentences by data set, each ending in a period that the display
            // copies below usually strip. Any value other than 5 or 7, including 1, falls to
            // default, and case 3 loads the same five sentences as default.
            switch (DataSet) {
                case 7: {
                        _testText[0] = InitializeText("A park and the boy’s home.");
                        _testText[1] = InitializeText("The old dog and a boy.");
                        _testText[2] = InitializeText("The old dog is very weak from the cold.");
                        _testText[3] = InitializeText("The old dog falls into a gate, the boy takes the dog home, and the boy gives the dog food and water.");
                        _testText[4] = InitializeText("The boy helps the dog get well and they play together.");
                        break;
                    }
                case 5: {
                        _testText[0] = InitializeText("A rubber-surfaced running track.");
                        _testText[1] = InitializeText("A determined girl.");
                        _testText[2] = InitializeText("The girl falls while trying to win a race.");
                        _testText[3] = InitializeText("Other runners pass the girl, but she gets up after falling and tries hard to get back in first place.");
                        _testText[4] = InitializeText("The girl passes the other runners again and wins the race.");
                        break;
                    }
                default: {
                        _testText[0] = InitializeText("The prince's castle.");
                        _testText[1] = InitializeText("The prince and his wife, who dislike mice.");
                        _testText[2] = InitializeText("There are too many mice in the castle.");
                        _testText[3] = InitializeText("The prince asks his wife what to do about the mice. She suggests getting some cats.");
                        _testText[4] = InitializeText("The cats chase away the mice.");
                        break;
                    }
                case 3: {
                        _testText[0] = InitializeText("The prince's castle.");
                        _testText[1] = InitializeText("The prince and his wife, who dislike mice.");
                        _testText[2] = InitializeText("There are too many mice in the castle.");
                        _testText[3] = InitializeText("The prince asks his wife what to do about the mice. She suggests getting some cats.");
                        _testText[4] = InitializeText("The cats chase away the mice.");
                        break;
                    }
            }

            // Display copies drop the last character with Substring(0, Length - 1), so "A
            // determined girl." (18 characters) becomes "A determined girl" (17). An empty
            // sentence would give a length of -1 and throw, so every sentence above must be
            // non-empty. Data set 7 also moves the setting label 25 right, the problem label 10
            // left and the solution label 10 right of their stored locations.
            if (DataSet == 7) {
                _displayText[0] = InitializeText(_testText[0].GetText().Substring(0, _testText[0].GetText().Length - 1),
                159, 100, new Point(_displayTextLocations[0].X + 25, _displayTextLocations[0].Y));
                _displayText[1] = InitializeText(_testText[1].GetText().Substring(0, _testText[1].GetText().Length - 1),
                220, 100, _displayTextLocations[1]);
                _displayText[3] = InitializeText(_testText[3].GetText().Substring(0, _testText[3].GetText().Length - 1),
                600, 100, _displayTextLocations[3]);
                _displayText[2] = InitializeText(_testText[2].GetText().Substring(0, _testText[2].GetText().Length - 1),
                370, 100, new Point(_displayTextLocations[2].X - 10, _displayTextLocations[2].Y));
                _displayText[4] = InitializeText(_testText[4].GetText().Substring(0, _testText[4].GetText().Length - 1),
                360, 100, new Point(_displayTextLocations[4].X + 10, _displayTextLocations[4].Y));
            } else {
                // The setting, plot and solution labels use the same placement for every data set
                // except 7.
                _displayText[0] = InitializeText(_testText[0].GetText().Substring(0, _testText[0].GetText().Length - 1),
                200, 100, _displayTextLocations[0]);
                // Data sets 1 and 3 share the castle story. They shift the characters label 15
                // right and 10 up, and they keep the problem sentence whole, period included,
                // while moving it 15 left.
                if (DataSet == 3 || DataSet == 1) {
                    _displayText[1] = InitializeText(_testText[1].GetText().Substring(0, _testText[1].GetText().Length - 1),
                    200, 100, new Point(_displayTextLocations[1].X + 15, _displayTextLocations[1].Y - 10));
                    _displayText[2] = InitializeText(_testText[2].GetText(),
                    380, 100, new Point(_displayTextLocations[2].X - 15, _displayTextLocations[2].Y));
                } else {
                    // Data set 5 and any other value use the stored locations unchanged and strip
                    // the period from every label.
                    _displayText[1] = InitializeText(_testText[1].GetText().Substring(0, _testText[1].GetText().Length - 1),
                    200, 100, _displayTextLocations[1]);
                    _displayText[2] = InitializeText(_testText[2].GetText().Substring(0, _testText[2].GetText().Length - 1),
                    350, 100, _displayTextLocations[2]);
                }
                _displayText[3] = InitializeText(_testText[3].GetText().Substring(0, _testText[3].GetText().Length - 1),
                600, 100, _displayTextLocations[3]);
                _displayText[4] = InitializeText(_testText[4].GetText().Substring(0, _testText[4].GetText().Length - 1),
                380, 100, _displayTextLocations[4]);
            }
            // Both arrays have five entries, so the bound check always passes; it only matters if
            // _displayText were shorter than _testText. Every text is hidden here and has to be
            // shown explicitly later. Menu texts get a fixed width of 500 and BLUE as their
            // highlight color.
            for (int i = 0; i < _testText.Length; i++) {
                _testText[i].Width = 500;
                _testText[i].SetHighlightColor(BLUE);
                Hide(_testText[i]);
                if (i < _displayText.Length) {
                    _displayText[i].TextAlignment = TextAlignment.Center;
                    Hide(_displayText[i]);
                }
            }

            // Titles and the small and large illustrations are the same for every data set.
            _testTitles = new IGraphic[5];
            _testTitles[0] = InitializeGraphic("menutitle_setting");
            _testTitles[1] = InitializeGraphic("menutitle_characters");
            _testTitles[2] = InitializeGraphic("menutitle_problem");
            _testTitles[3] = InitializeGraphic("menutitle_plot");
            _testTitles[4] = InitializeGraphic("menutitle_solution");

            _smallIllustrations = new IGraphic[5];
            _smallIllustrations[0] = InitializeGraphic("setting_icon_small");
            _smallIllustrations[1] = InitializeGraphic("characters_icon_small");
            _smallIllustrations[2] = InitializeGraphic("problem_icon_small");
            _smallIllustrations[3] = InitializeGraphic("plot_icon_small");
            _smallIllustrations[4] = InitializeGraphic("solution_icon_small");

            _largeIllustrations = new IGraphic[5];
            _largeIllustrations[0] = InitializeGraphic("setting_icon_large");
            _largeIllustrations[1] = InitializeGraphic("characters_icon_large");
            _largeIllustrations[2] = InitializeGraphic("problem_icon_large");
            _largeIllustrations[3] = InitializeGraphic("plot_icon_large");
            _largeIllustrations[4] = InitializeGraphic("solution_icon_large");

            _dimScreen = InitializeGraphic("dim_screen");

            _storyBackground = InitializeGraphic("sorry_textbox");
            // All three story icons are loaded for every data set, not only for the story that
            // shows them.
            _notMiceIcon = InitializeGraphic("notmice_icon");
            _firstPlaceIcon = InitializeGraphic("firstplace_icon");
            _oldDogIcon = InitializeGraphic("olddog_icon");

            _storyMapIcon = NewStateGraphic("storymap_icon", "storymap_icon_hi", null);

            // Every branch loads the same menu background, so the result does not depend on
            // DataSet.
            switch (DataSet) {
                case 3:
                case 5:
                case 7: {
                        _testingBackground = InitializeGraphic("storymap_menu");
                        break;
                    }
                default: {
                        _testingBackground = InitializeGraphic("storymap_menu");
                        break;
                    }
            }
            // Bubble images come in one suffixed set per data set: _4 for 7, _3 for 5, _2 for 3,
            // and none otherwise. In each set the question bubble and exactly one answer bubble
            // get a null dimmed state. For 7 that answer bubble is number 3, for 5 and the default
            // it is number 1, and for 3 it is number 2.
            switch (DataSet) {
                case 7: {
                        _answerBubble1 = NewStateGraphic("answer1_bubble_4", "answer1_bubble_hi_4", "answer1_bubble_dim_4");
                        _answerBubble2 = NewStateGraphic("answer2_bubble_4", "answer2_bubble_hi_4", "answer2_bubble_dim_4");
                        _answerBubble3 = NewStateGraphic("answer3_bubble_4", "answer3_bubble_hi_4", null);
                        _questionBubble = NewStateGraphic("question_bubble_4", "question_bubble_hi_4", null);
                        break;
                    }
                case 5: {
                        _answerBubble1 = NewStateGraphic("answer1_bubble_3", "answer1_bubble_hi_3", null);
                        _answerBubble2 = NewStateGraphic("answer2_bubble_3", "answer2_bubble_hi_3", "answer2_bubble_dim_3");
                        _answerBubble3 = NewStateGraphic("answer3_bubble_3", "answer3_bubble_hi_3", "answer3_bubble_dim_3");
                        _questionBubble = NewStateGraphic("question_bubble_3", "question_bubble_hi_3", null);
                        break;
                    }
                case 3: {
                        _answerBubble1 = NewStateGraphic("answer1_bubble_2", "answer1_bubble_hi_2", "answer1_bubble_dim_2");
                        _answerBubble2 = NewStateGraphic("answer2_bubble_2", "answer2_bubble_hi_2", null);
                        _answerBubble3 = NewStateGraphic("answer3_bubble_2", "answer3_bubble_hi_2", "answer3_bubble_dim_2");
                        _questionBubble = NewStateGraphic("question_bubble_2", "question_bubble_hi_2", null);

                        break;
                    }
                default: {
                        _answerBubble1 = NewStateGraphic("answer1_bubble", "answer1_bubble_hi", null);
                        _answerBubble2 = NewStateGraphic("answer2_bubble", "answer2_bubble_hi", "answer2_bubble_dim");
                        _answerBubble3 = NewStateGraphic("answer3_bubble", "answer3_bubble_hi", "answer3_bubble_dim");
                        _questionBubble = NewStateGraphic("question_bubble", "question_bubble_hi", null);
                        break;
                    }
            }
            #endregion

            #region audios code: ISMQ
            // Castle narration is loaded only for data sets 1 and 3, matching the texts chosen
            // above. For other values these fields are not assigned here, so code that plays them
            // has to check DataSet first.
            if (DataSet == 1 || DataSet == 3) {
                _ismqMiceTitle = InitializeAudio("ISMQ_mice_title");
                _ismqMiceLine1 = InitializeAudio("ISMQ_mice_line1");
                _ismqMiceLine2 = InitializeAudio("ISMQ_mice_line2");
                _ismqMiceLine3 = InitializeAudio("ISMQ_mice_line3");
                _ismqMiceLine4 = InitializeAudio("ISMQ_mice_line4");
                // All five clips share one handler, HighlightCuePoint, which runs whenever a clip
                // raises CuePointReached during playback.
                _ismqMiceTitle.CuePointReached += HighlightCuePoint;
                _ismqMiceLine1.CuePointReached += HighlightCuePoint;
                _ismqMiceLine2.CuePointReached += HighlightCuePoint;
                _ismqMiceLine3.CuePointReached += HighlightCuePoint;
                _ismqMiceLine4.CuePointReached += HighlightCuePoint;
            }

            // Slots follow the index order of the graphic arrays rather than the numbers in the
            // clip names, so slot 0 holds ISMQ_3 and slot 1 holds ISMQ_2.
            _pieceNames = new IAudio[5];
            _pieceNames[0] = InitializeAudio("ISMQ_3");
            _pieceNames[1] = InitializeAudio("ISMQ_2");
            _pieceNames[2] = InitializeAudio("ISMQ_5");
            _pieceNames[3] = InitializeAudio("ISMQ_4");
            _pieceNames[4] = InitializeAudio("ISMQ_6");
            _pieceExplanations = new IAudio[5];
            // The problem explanation in slot 2 is the same clip for every data set; only the
            // other four slots depend on DataSet.
            _pieceExplanations[2] = InitializeAudio("ISMQ_9");
            // Data sets 3, 5 and 7 share one set of explanation clips, while 1 and any other value
            // take the default set.
            switch (DataSet) {
                case 3:
                case 5:
                case 7: {
                        _pieceExplanations[0] = InitializeAudio("ISMQ_80");
                        _pieceExplanations[1] = InitializeAudio("ISMQ_77");
                        _pieceExplanations[3] = InitializeAudio("ISMQ_78");
                        _pieceExplanations[4] = InitializeAudio("ISMQ_79");
                        break;
                    }
                default: {
                        _pieceExplanations[0] = InitializeAudio("ISMQ_8");
                        _pieceExplanations[1] = InitializeAudio("ISMQ_7");
                        _pieceExplanations[3] = InitializeAudio("ISMQ_10");
                        _pieceExplanations[4] = InitializeAudio("ISMQ_11");
                        break;
                    }
            }
            // The race narration, a title plus thirteen lines, is loaded only for data set 5, and
            // each of its clips is then wired to HighlightCuePoint.
            if (DataSet == 5) {
                _ismqFirstPlaceTitle = InitializeAudio("ISMQ_154");
                _ismqFirstPlaceLine1 = InitializeAudio("ISMQ_155");
                _ismqFirstPlaceLine2 = InitializeAudio("ISMQ_156");
                _ismqFirstPlaceLine3 = InitializeAudio("ISMQ_157");
                _ismqFirstPlaceLine4 = InitializeAudio("ISMQ_158");
                _ismqFirstPlaceLine5 = InitializeAudio("ISMQ_159");
                _ismqFirstPlaceLine6 = InitializeAudio("ISMQ_160");
                _ismqFirstPlaceLine7 = InitializeAudio("ISMQ_161");
                _ismqFirstPlaceLine8 = InitializeAudio("ISMQ_162");
                _ismqFirstPlaceLine9 = InitializeAudio("ISMQ_163");
                _ismqFirstPlaceLine10 = InitializeAudio("ISMQ_164");
                _ismqFirstPlaceLine11 = InitializeAudio("ISMQ_165");
                _ismqFirstPlaceLine12 = InitializeAudio("ISMQ_166");
                _ismqFirstPlaceLine13 = InitializeAudio("ISMQ_167");
                _ismqFirstPlaceTitle.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine1.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine2.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine3.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine4.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine5.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine6.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine7.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine8.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine9.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine10.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine11.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine12.CuePointReached += HighlightCuePoint;
                _ismqFirstPlaceLine13.CuePointReached += HighlightCuePoint;
            }

            // The dog narration, a title plus twelve lines, is loaded only for data set 7 and
            // wired the same way. For other data sets these fields are not assigned here.
            if (DataSet == 7) {
                _ismqOldDogTitle = InitializeAudio("ISMQ_168");
                _ismqOldDogLine1 = InitializeAudio("ISMQ_189");
                _ismqOldDogLine2 = InitializeAudio("ISMQ_190");
                _ismqOldDogLine3 = InitializeAudio("ISMQ_191");
                _ismqOldDogLine4 = InitializeAudio("ISMQ_192");
                _ismqOldDogLine5 = InitializeAudio("ISMQ_193");
                _ismqOldDogLine6 = InitializeAudio("ISMQ_194");
                _ismqOldDogLine7 = InitializeAudio("ISMQ_195");
                _ismqOldDogLine8 = InitializeAudio("ISMQ_196");
                _ismqOldDogLine9 = InitializeAudio("ISMQ_197");
                _ismqOldDogLine10 = InitializeAudio("ISMQ_198");
                _ismqOldDogLine11 = InitializeAudio("ISMQ_199");
                _ismqOldDogLine12 = InitializeAudio("ISMQ_200");
                _ismqOldDogTitle.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine1.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine2.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine3.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine4.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine5.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine6.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine7.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine8.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine9.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine10.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine11.CuePointReached += HighlightCuePoint;
                _ismqOldDogLine12.CuePointReached += HighlightCuePoint;
            }
            #endregion
        }
        #endregion
    }
}
