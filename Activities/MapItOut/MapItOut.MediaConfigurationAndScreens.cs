/*
 * Lays out, shows and hides the sprites of the MapItOut activity in two modes: a story-map mode
 * with a pop-up test screen, and a mode built around a paged book with a scrolling strip of page
 * thumbnails and a question with three answer bubbles. ConfigureMediaISMQ and ConfigureMediaTTC
 * each position sprites, set their z-order and attach press handlers, while the Show/Hide helpers
 * only toggle visibility and enabled state. The state they share includes _answered (per-option
 * flags read when opening and closing the test screen), _selectedIndex (which test title is
 * shown), _currentPageOnLeft and _miniSliding (the thumbnail strip's scroll position and running
 * slide). ConfigureMediaTTC must create _ttc before it calls ConfigureMiniPageBar, which copies
 * the book's pages.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using IAudio = Imagine.Interface.Sprites.IAudio;
using Imagine.Interface.Media;
using Imagine.Interface.Event;
using Imagine.Interface.Primitives;
using System.Linq;
using Language = QuaviTix.Language;

namespace Imagine.Activities.MapItOut
{
    public partial class MapItOut : Activity
    {
        

        /// <summary>
        /// For each number n, looks up "ISMQ_" + n (e.g. n = 3 gives "ISMQ_3") in MediaSet.Audios
        /// for English and Spanish. It loads the clip only when an English entry exists: as Music
        /// when both languages exist, otherwise as Dialog. Numbers with no English entry leave
        /// _ismqAudios unchanged, and a repeated number overwrites the earlier entry.
        /// </summary>
        private void LoadMiscAudio(IEnumerable<int> miscAudios)
        {
            foreach (var n in miscAudios)
            {
                var ismq_audio = "ISMQ_" + n;
                var english = MediaSet.Audios.ContainsKey(new AudioLookup(ismq_audio, Language.EN));
                var spanish = MediaSet.Audios.ContainsKey(new AudioLookup(ismq_audio, Language.ES));
                if (english)
                {
                    if (spanish) { _ismqAudios[n] = InitializeAudio(ismq_audio, AudioType.Music, AudioRequirement.Critical, true); }
                    else { _ismqAudios[n] = InitializeAudio(ismq_audio, AudioType.Dialog, AudioRequirement.Critical, true); }
                }
            }
        }

        /// <summary>
        /// Disposes the MediaElement of every downloader first and then the audio itself. A null
        /// AudioDownloaders collection is skipped, so only the audio is disposed.
        /// </summary>
        private void DeepDisposeAudio(IAudio audio)
        {
            if (audio.AudioDownloaders != null)
            {
                foreach (var downloader in audio.AudioDownloaders) { downloader.MediaElement.Dispose(); }
            }
            audio.Dispose();
        }

        
        /// <summary>
        /// Sets the position, z-order, enabled state and handlers of the story-map and test-map
        /// sprites. Handlers are attached with +=, so each call adds one more subscription to every
        /// event listed here.
        /// </summary>
        private void ConfigureMediaISMQ()
        {
            ////////////////////////
            /////     Main      ////
            ////////////////////////

            //Main Screen
            SetLocation(_background, Point.Origin);
            _background.ZIndex = 0;

            //Test Screens
            _testingBackground.ZIndex = Z_BACKGROUND_2;

            //Dim Screen
            SetLocation(_dimScreen, Point.Origin);
            _dimScreen.ZIndex = Z_DIM_SCREEN;

            //Story Screen
            SetLocation(_storyBackground, new Point(18, 25));

            //Set the illustration for the answer bubble
            switch (DataSet)
            {
                // Only the icon for the current data set gets a position. Not_Mice and any
                // unlisted DataSet value fall to the default branch.
                case (int)MapItOut_Data_Set.Pirate_Treasure:
                    SetLocation(_oldDogIcon, new Point(532, 375));
                    break;
                case (int)MapItOut_Data_Set.Race:
                    SetLocation(_firstPlaceIcon, new Point(530, 385));
                    break;
                default:
                    SetLocation(_notMiceIcon, new Point(475, 248));
                    break;
            }

            // The decision button starts disabled and hidden. Its registration point is the top
            // centre, so its location sets its horizontal middle; for example, a width of 200
            // gives a RegPoint of (100, 0).
            Disable(_decisionButton);
            _decisionButton.RegPoint = new Point(_decisionButton.Width / 2, 0);
            Hide(_decisionButton);
            _decisionButton.ZIndex = Z_VIDEO;
            _decisionButton.Pressed += DecisionButtonPressed;
            
            SetLocation(_storyMapArrows, new Point(255, 140));
            SetLocation(_storyMapButton, new Point(280, 6));
            ////////////////////////
            /////   Test Map    ////
            ////////////////////////

            //Test Map Screen
            SetLocation(_testingBackground, new Point(80, 33));

            //Close Button
            _closeButton.ZIndex = Z_VIDEO;
            SetLocation(_closeButton, new Point(672, 39));
            // In this mode the close button runs CloseTestScreen; ConfigureMediaTTC attaches
            // UnEnlargeMiniPage to the same button instead.
            _closeButton.Pressed += CloseTestScreen;

            //Store the index in the group strings that goes
            //with all the pieces
            for (int i = 0; i < 5; i++)
            {
                // The loop is fixed at five passes, so the piece, illustration, location, test and
                // title arrays each need at least five entries; _displayText is the only array
                // checked against its own length.
                MapPieceButton(_smallPieces[i], i);

                SetLocation(_smallPieces[i], _smallPieceLocations[i]);
                SetLocation(_largePieces[i], _largePieceLocations[i]);

                switch (DataSet)
                {
                    // Pirate_Treasure takes its illustration positions from the "2" location
                    // arrays; every other data set uses the unsuffixed ones.
                    case (int)MapItOut_Data_Set.Pirate_Treasure:    //Pirate Treasure
                        SetLocation(_smallIllustrations[i], _smallIllustrationLocations2[i]);
                        SetLocation(_largeIllustrations[i], _largeIllustrationLocations2[i]);
                        break;
                    default:                            //Not Mice and Race
                        SetLocation(_smallIllustrations[i], _smallIllustrationLocations[i]);
                        SetLocation(_largeIllustrations[i], _largeIllustrationLocations[i]);
                        break;
                }


                // Small pieces use a literal z-index of 20, unlike the other layers, which use
                // named constants.
                _smallPieces[i].ZIndex = 20;
                _largePieces[i].ZIndex = Z_LARGE_PIECES;

                _smallIllustrations[i].ZIndex = Z_SMALL_ILLUSTRATIONS;
                _largeIllustrations[i].ZIndex = Z_LARGE_ILLUSTRATIONS;

                // _displayText may hold fewer than five entries; the guard skips indexes past its
                // end.
                if (i < _displayText.Length) { _displayText[i].ZIndex = Z_SMALL_ILLUSTRATIONS; }

                switch (DataSet)
                {
                    
                    // The three text-based data sets are wired the same way and differ only in
                    // their location array (3, 5 or 7). Each entry gets a top-centre RegPoint, its
                    // own index i in Vars["index"], and the same pair of press handlers.
                    case (int)MapItOut_Data_Set.Not_Mice:
                        _testText[i].RegPoint = new Point(_testText[i].Width / 2, 0);

                        SetLocation(_testText[i], _testTextLocations3[i]);
                        _testText[i].ZIndex = Z_MENU_ILLUSTRATIONS;

                        _testText[i].Vars["index"] = i;
                        _testText[i].PressBegan += TestTextPressBegan;
                        _testText[i].Pressed += TestTextPressed;

                        _testText[i].Enable();

                        break;

                    
                    case (int)MapItOut_Data_Set.Race:
                        _testText[i].RegPoint = new Point(_testText[i].Width / 2, 0);

                        SetLocation(_testText[i], _testTextLocations5[i]);
                        _testText[i].ZIndex = Z_MENU_ILLUSTRATIONS;

                        _testText[i].Vars["index"] = i;
                        _testText[i].PressBegan += TestTextPressBegan;
                        _testText[i].Pressed += TestTextPressed;

                        _testText[i].Enable();

                        break;

                    case (int)MapItOut_Data_Set.Pirate_Treasure:
                        _testText[i].RegPoint = new Point(_testText[i].Width / 2, 0);

                        SetLocation(_testText[i], _testTextLocations7[i]);
                        _testText[i].ZIndex = Z_MENU_ILLUSTRATIONS;

                        _testText[i].Vars["index"] = i;
                        _testText[i].PressBegan += TestTextPressBegan;
                        _testText[i].Pressed += TestTextPressed;

                        _testText[i].Enable();

                        break;

                    // Data sets without text options use illustrations. Resize runs before
                    // RegPoint is computed, so the top-centre point uses the scaled width.
                    default:

                        _testIllustrations[i].Resize(_testIllustrationScaleFactors[i], true);
                        _testIllustrations[i].RegPoint = new Point(_testIllustrations[i].Width / 2, 0);

                        SetLocation(_testIllustrations[i], _testIllustrationLocations[i]);
                        _testIllustrations[i].ZIndex = Z_MENU_ILLUSTRATIONS;

                        _testIllustrations[i].Vars["index"] = i;
                        _testIllustrations[i].PressBegan += TestIllustrationPressBegan;
                        _testIllustrations[i].Pressed += TestIllustrationPressed;

                        _testIllustrations[i].Enable();

                        break;
                }
                // All five titles share one position; ShowTestPieceScreen shows only the one at
                // _selectedIndex.
                SetLocation(_testTitles[i], new Point(222, 0));
                _testTitles[i].ZIndex = Z_MENU_TITLES;
            }

            // The story map icon responds to both the start of a press and a completed press.
            _storyMapIcon.PressBegan += StoryMapIconPressBegan;
            _storyMapIcon.Pressed += StoryMapIconPressed;
            _storyMapIcon.Enable();

            // The question bubble and all three answer bubbles share one handler,
            // AnotherTypePressed.
            _questionBubble.Pressed += AnotherTypePressed;
            _answerBubble1.Pressed += AnotherTypePressed;
            _answerBubble2.Pressed += AnotherTypePressed;
            _answerBubble3.Pressed += AnotherTypePressed;

            _answerBubble1.Enable();
            _answerBubble2.Enable();
            _answerBubble3.Enable();
            _questionBubble.Enable();
        }

        /// <summary>
        /// Sets up the question box, the six-page book with cue-point highlighting, its cover, the
        /// close and decision buttons, and finally the thumbnail strip. The strip is built last
        /// because it copies pages from _ttc.
        /// </summary>
        private void ConfigureMediaTTC()
        {
            ////////////////////////
            /////     Main      ////
            ////////////////////////

            //TTC SPECIFIC THINGS
            _background.Location = Point.Origin;

            // Answer text lines sit 50 px apart (y = 280, 330, 380). Each bubble sits 15 px left
            // of and 2 px above its text.
            SetLocation(_questionBox, new Point(59,211));
            SetLocation(_questionText, new Point(100, 230));
            SetLocation(_answerText1, new Point(125, 280));
            SetLocation(_answerText2, new Point(125, 330));
            SetLocation(_answerText3, new Point(125, 380));
            SetLocation(_answerBubble1, new Point(110, 278));
            SetLocation(_answerBubble2, new Point(110, 328));
            SetLocation(_answerBubble3, new Point(110, 378));
            
            _questionText.SetHighlightColor(BLUE);
            
            // Any audio still playing is stopped before the question audio starts, so repeated
            // presses restart the question instead of layering copies of it.
            _questionText.Pressed += (s, e) =>
                {
                    AudioManager.InterruptAllAudio();
                    AudioManager.Play(GetTTCAudio(TTC_AUDIO.QUESTION), false);
                };
            _answerBubble1.Pressed += AnswerPressedTTC;
            _answerBubble2.Pressed += AnswerPressedTTC;
            _answerBubble3.Pressed += AnswerPressedTTC;

            _questionText.Enable();
            _answerBubble1.Enable();
            _answerBubble2.Enable();
            _answerBubble3.Enable();

            
            ////////////////////////
            ///     Main TTC     ///
            ////////////////////////

            //Background Mask
            SetLocation(_backgroundMask, Point.Origin);
            // The mask is placed at the origin on the Z_VIDEO layer, the same layer used for the
            // arrows and, in the other mode, the close and decision buttons.
            _backgroundMask.ZIndex = Z_VIDEO;

            //Arrows
            SetLocation(_arrowLeft, new Point(10d,48d));
            // Both arrows share y = 48, at opposite sides of the screen (x = 10 and x = 735).
            SetLocation(_arrowRight, new Point(735d, 48d));
            _arrowLeft.ZIndex = Z_VIDEO;
            _arrowRight.ZIndex = Z_VIDEO;

            //Make the book
            var pages = new Page[]
            {
                new Page(_page1, _ttcPage1,
                         InitializeText("Many animals live in \n" +
"Malaysia, including the \n" +
"small mouse deer. The \n" +
"people of Malaysia like \n" +
"to tell stories about one \n" +
"clever mouse deer \n" +
"named Sang Kancil and \n" +
"how he tricked some \n" +
"crocodiles. \n" +
"\n" +
"One day, Sang Kancil \n" +
"grew tired of eating the \n" +
"leaves along the river \n" +
"where he lived. He could \n" +
"see some tasty fruit in the \n" +
"trees across the river. He \n" +
"wanted to eat it! \n" +
"\n" +
"But now he had a problem.\n" +
"He couldn't get across the \n" +
"river because it was full \n" +
"of crocodiles.  ", 16), new Point(50d,30d)),
                new Page(_page2, _ttcPage2,
                InitializeText("Sang Kancil thought and \n" +
"thought about his problem \n" +
"until - aha! - he had an idea.  \n" +
"He called out to Sang \n" +
"Buaya, the biggest, \n" +
"meanest crocodile. \n" +
"\"Sang Buaya! Sang Buaya!\" \n" +
"he called. Slowly, Sang \n" +
"Buaya lifted his \n" +
"head out of the water.", 16), new Point(50d,30d)),
                new Page(_page3, _ttcPage3,
                InitializeText("\"Why are you calling my name?\" Sang Buaya asked. \n" +
"\"Aren't you afraid that I will eat you?\" \n" +
"\"Of course I am afraid of you,\" Sang Kancil answered. \n" +
"\"But I have a message from the king. He is \n" +
"inviting all of the crocodiles to a big \n" +
"feast and asked me to find out how \n" +
"many of you would like to come. \n" +
"Could you please line up across the \n" +
"river? I will walk across all of your \n" +
"heads and count you.\"", 16), new Point(50d,30d)),
                new Page(_page4, _ttcPage4,
                InitializeText("Sang Buaya told all \n" +
"the crocodiles about \n" +
"the king's invitation. \n" +
"The crocodiles lined \n" +
"up quickly. They \n" +
"promised not to eat \n" +
"Sang Kancil because \n" +
"they wanted to be \n" +
"counted. Sang Kancil \n" +
"stepped on Sang \n" +
"Buaya's head and \n" +
"counted one. Then he \n" +
"stepped on to the next \n" +
"crocodile's head and \n" +
"counted two. Then he \n" +
"stepped on to the next \n" +
"crocodile, then the \n" +
"next one, counting \n" +
"each one.", 16), new Point(50d,30d)),
                new Page(_page5, _ttcPage5,
                InitializeText("Finally, Sang Kancil \n" +
"reached the other side \n" +
"of the river and \n" +
"jumped safely on to \n" +
"the shore. \"Thank \n" +
"you for helping me \n" +
"get to my new home!\" \n" +
"he called back to \n" +
"Sang Buaya. Sang Buaya \n" +
"realized he had \n" +
"been tricked. He \n" +
"was not happy. \n" +
"\"You tricked me!\" \n" +
"he said. \"There \n" +
"is no feast, is \n" +
"there?\"", 16), new Point(50d,30d)),
                new Page(_page6, _ttcPage6,
                InitializeText("All the other crocodiles \n" +
"were angry that they had \n" +
"been tricked too. They \n" +
"were so mad at Sang \n" +
"Buaya that they decided \n" +
"to never speak to him \n" +
"again. \n" +
"\n" +
"But Sang Kancil was very \n" +
"happy. He enjoyed his \n" +
"new home. The fruit turned \n" +
"out to be just as tasty as \n" +
"he had imagined.", 16), new Point(50d,30d))
            };

            // Each of the six pages pairs a page sprite, a book page graphic and font-size-16 text
            // placed at (50, 30). The book is placed at (39, 15) with size 739×579.
            _ttc = new MapItOutBook(this, new Point(39,15), 739, 579, pages, 100);
            // Handlers are attached through the book's own _pages collection rather than the local
            // array, so every page's audio cue points call HighlightCuePoint.
            foreach (Page p in _ttc._pages)
            { p.PageAudio.CuePointReached += HighlightCuePoint; }

            //Set cover location
            _cover.Resize(_ttc.Width, _ttc.Height);
            // The cover takes the book's width, height and location, so it lies exactly over the
            // book.
            SetLocation(_cover, _ttc.Location);

            //Cover locations
            SetLocation(_titleTtc, new Point(9, 18));
            // The author and illustrator sprites use the same offset, (19, 8).
            SetLocation(_author, new Point(19, 8));
            SetLocation(_illustratorArt, new Point(19, 8));


            // In this mode the close button runs UnEnlargeMiniPage. It sits at a literal z-index
            // of 1099 and is enabled at once.
            _closeButton.Pressed += UnEnlargeMiniPage;
            SetLocation(_closeButton, new Point(680, 35));
            _closeButton.ZIndex = 1099;
            _closeButton.Enable();

            // The decision button stays disabled here. Its position depends on _setState: 4 or 6
            // put it at (620, 490), and any other value puts it at (590, 317).
            Disable(_decisionButton);
            switch (_setState)
            {
                case 4:
                case 6:
                    SetLocation(_decisionButton, new Point(620, 490));
                    break;
                default:
                    SetLocation(_decisionButton, new Point(590, 317));
                    break;
            }
            _decisionButton.ZIndex = Z_LARGE_PIECES;
            _decisionButton.Pressed += DecisionButtonPressed;

            //Configure the bar at the bottom to appear nice
            //And also be clickable and alive
            ConfigureMiniPageBar();

        }

        private void ConfigureMiniPageBar()
        {
            // Starts from the copy of the book's pages returned by returnCopyOfPages; _miniPages
            // is then reassigned to the padded array built below.
            _miniPages = _ttc.returnCopyOfPages();

            // The array is one longer so a blank page can go first. With six book pages, _tmpPages
            // has seven entries: the blank page at 0 and book page k at index k.
            Page[] _tmpPages = new Page[_miniPages.Length + 1];

            _tmpPages[0] =
                 new Page(_page0, _ttcPage1,
                         InitializeText(" "), Point.Origin);

            for (int i = 0; i < _miniPages.Length; i++)
            { _tmpPages[i + 1] = _miniPages[i]; }

            _miniPages = _tmpPages;

            foreach (Page p in _miniPages)
            {
                // Each thumbnail gets a new background and text initialized from the same media
                // name, text and font size. They share z-index 5 and are resized through
                // setPageSize(200, 200, 4).
                p.PageBackground = InitializeGraphic(p.PageBackground.MediaName);
                p.PageText = InitializeText(p.PageText.GetText(), p.PageText.FontSize);
                p.PageBackground.ZIndex = 5;
                p.setPageSize(200d, 200d, 4d);
                p.PageText.ZIndex = p.PageBackground.ZIndex;
            }

            // _currentPageOnLeft is the index of the leftmost of the three enabled thumbnails.
            _currentPageOnLeft = 0;

            // Presses are ignored while the last-started slide is still running. Otherwise the
            // window moves back one page and every thumbnail slides 225 px right over 400 ms along
            // the _miniPagesLoc.Y row. _miniSliding ends up holding only the final page's slide,
            // and that slide is what later presses check.
            _arrowLeft.Pressed += (s, e) =>
                {
                    if (_miniSliding == null || _miniSliding.IsFinished)
                    {
                        if (_currentPageOnLeft > 0)
                        {
                            _currentPageOnLeft--;
                            UpdateVisibleMiniPages();
                            foreach (Page p in _miniPages)
                            {
                                _miniSliding = p.SlideTo(new Point(p.PageBackground.Location.X + 225, _miniPagesLoc.Y), 400f);
                                StateManager.WaitFor(_miniSliding);
                            }
                        }
                    }
                };
            // Moves the window forward only while at least three pages remain from the new left
            // edge. With 7 pages, _currentPageOnLeft can reach 4 (7 − 3), showing pages 4, 5 and
            // 6; every thumbnail then slides 225 px left.
            _arrowRight.Pressed += (s, e) =>
                {
                    if (_miniSliding == null || _miniSliding.IsFinished)
                    {
                        if (_currentPageOnLeft < _miniPages.Length - 3)
                        {
                            _currentPageOnLeft++;
                            UpdateVisibleMiniPages();
                            foreach (Page p in _miniPages)
                            {
                                _miniSliding = p.SlideTo(new Point(p.PageBackground.Location.X - 225, _miniPagesLoc.Y), 400f);
                                StateManager.WaitFor(_miniSliding);
                            }
                        }
                    }
                };

            // Each background records its index, its current width, height and z-index, and
            // HasEnlarged = false, and gets EnlargeMiniPage as its press handler. Only indexes 0–2
            // start enabled, matching the window at _currentPageOnLeft = 0.
            for (int i = 0; i < _miniPages.Length; i++)
            {
                _miniPages[i].PageBackground.Vars["Index"] = i;
                _miniPages[i].PageText.SetHighlightColor(BLUE);
                _miniPages[i].PageBackground.Vars["OrigWidth"] = _miniPages[i].PageBackground.Width;
                _miniPages[i].PageBackground.Vars["OrigHeight"] = _miniPages[i].PageBackground.Height;
                _miniPages[i].PageBackground.Vars["OrigZIndex"] = _miniPages[i].PageBackground.ZIndex;
                _miniPages[i].PageBackground.Vars["HasEnlarged"] = false;
                _miniPages[i].PageBackground.Pressed += EnlargeMiniPage;
                if (i < 3) { _miniPages[i].PageBackground.Enable(); }
            }

        }

        /// <summary>
        /// Enables only the thumbnails whose index lies in [_currentPageOnLeft, _currentPageOnLeft
        /// + 3) and disables all others. For example, a left edge of 2 enables 2, 3 and 4. The
        /// arrow handlers call this before the slides start.
        /// </summary>
        private void UpdateVisibleMiniPages()
        {
            for (int j = 0; j < _miniPages.Length; j++)
            {
                if (j >= _currentPageOnLeft && j < _currentPageOnLeft + 3) { _miniPages[j].PageBackground.Enable(); }
                else { _miniPages[j].PageBackground.Disable(); }
            }
        }

        /// <summary>
        /// Hides the map button, arrows and every small piece with its illustration. The loop is
        /// bounded by _smallPieces.Length, so _smallIllustrations must be at least as long; display
        /// text is hidden only up to its own length.
        /// </summary>
        private void HideExplainScreen()
        {
            Hide(_storyMapButton);

            for (int i = 0; i < _smallPieces.Length; i++)
            {
                Hide(_smallPieces[i]);
                Hide(_smallIllustrations[i]);
                if (i < _displayText.Length) { Hide(_displayText[i]); }

                Hide(_storyMapArrows);
            }
        }

        /// <summary>
        /// Clears the story screen. The icon is unhighlighted before it is hidden, and all three
        /// answer icons are hidden whatever the data set. _paragraph5 is touched only for Race.
        /// </summary>
        private void HideStoryScreen()
        {
            HideIllustrations();

            _storyMapIcon.Unhighlight();
            Hide(_storyMapIcon);

            Hide(_notMiceIcon);
            Hide(_firstPlaceIcon);
            Hide(_oldDogIcon);
            Hide(_storyBackground);

            Hide(_title);

            Hide(_paragraph1);
            Hide(_paragraph2);
            Hide(_paragraph3);
            Hide(_paragraph4);

            if (DataSet == (int)MapItOut_Data_Set.Race)
            {
                Hide(_paragraph5);
            }
        }

        private void HideIllustrations()
        {
            foreach (IGraphic illustration in _smallIllustrations)
            {
                Hide(illustration);
            }
        }

        /// <summary>
        /// Hides the map arrows and button, all small illustrations, all display text and every
        /// small piece.
        /// </summary>
        private void HideChoosePieceToAnswerScreen()
        {
            Hide(_storyMapArrows);
            Hide(_storyMapButton);
            HideIllustrations();
            HideDisplayText();

            foreach (IGraphic piece in _smallPieces)
            {
                Hide(piece);
            }
        }

        private void HideDisplayText()
        {
            foreach (IText t in _displayText)
            {
                Hide(t);
            }

        }

        /// <summary>
        /// Shows the shared story background with the Not Mice icon, then builds and places that
        /// story's text.
        /// </summary>
        private void ShowNotMiceStory()
        {
            Show(_storyBackground);
            Show(_notMiceIcon);

            PlaceNotMiceText();
        }

        /// <summary>
        /// Same as ShowNotMiceStory but with the first-place icon and PlaceFirstPlaceText.
        /// </summary>
        private void ShowFirstPlaceStory()
        {
            Show(_storyBackground);
            Show(_firstPlaceIcon);

            PlaceFirstPlaceText();
            
        }

        /// <summary>
        /// Same as ShowNotMiceStory but with the old dog icon and PlaceOldDogText.
        /// </summary>
        private void ShowOldDogStory()
        {
            Show(_storyBackground);
            Show(_oldDogIcon);

            PlaceOldDogText();
        }


        /// <summary>
        /// Opens the test overlay. The map pieces are disabled so they cannot be pressed under the
        /// dim screen. The decision button is moved to (400, 510) and shown, but not enabled here.
        /// Each option's state comes from _answered at the same index, so _answered must cover
        /// every option.
        /// </summary>
        private void ShowTestPieceScreen()
        {
            foreach (IGraphic g in _smallPieces)
            { g.Disable(); }

            //Show background
            Show(_dimScreen);
            Show(_testingBackground);

            //Show Close button
            Show(_closeButton);
            Enable(_closeButton, false);

            //Show decision button
            _decisionButton.Location = new Point(400, 510);
            Show(_decisionButton);

            switch (DataSet)
            {
                case (int)MapItOut_Data_Set.Race:
                    //Show text
                    for (int i = 0; i < _testText.Length; i++)
                    {
                        Show(_testText[i]);

                        // Removing a handler that is not attached does nothing in C#, so removing
                        // and then re-adding leaves exactly one subscription even though
                        // ConfigureMediaISMQ already attached these. Answered options lose their
                        // handlers and are grayed and disabled, so they cannot be chosen again.
                        if (!_answered[i])
                        {
                            _testText[i].PressBegan -= TestTextPressBegan;
                            _testText[i].Pressed -= TestTextPressed;
                            _testText[i].PressBegan += TestTextPressBegan;
                            _testText[i].Pressed += TestTextPressed;
                            _testText[i]._Ungray();
                            _testText[i].Enable();
                        }
                        else
                        {
                            _testText[i].PressBegan -= TestTextPressBegan;
                            _testText[i].Pressed -= TestTextPressed;
                            _testText[i]._Gray();
                            _testText[i].Disable();
                        }
                    }
                    break;

                case (int)MapItOut_Data_Set.Not_Mice:
                    //Show text
                    for (int i = 0; i < _testText.Length; i++)
                    {
                        Show(_testText[i]);

                        if (!_answered[i])
                        {
                            _testText[i].PressBegan -= TestTextPressBegan;
                            _testText[i].Pressed -= TestTextPressed;
                            _testText[i].PressBegan += TestTextPressBegan;
                            _testText[i].Pressed += TestTextPressed;
                            _testText[i]._Ungray();
                            _testText[i].Enable();
                        }
                        else
                        {
                            _testText[i].PressBegan -= TestTextPressBegan;
                            _testText[i].Pressed -= TestTextPressed;
                            _testText[i]._Gray();
                            _testText[i].Disable();
                        }
                    }
                    break;

                case (int)MapItOut_Data_Set.Pirate_Treasure:
                    //Show text
                    for (int i = 0; i < _testText.Length; i++)
                    {
                        Show(_testText[i]);

                        if (!_answered[i])
                        {
                            _testText[i].PressBegan -= TestTextPressBegan;
                            _testText[i].Pressed -= TestTextPressed;
                            _testText[i].PressBegan += TestTextPressBegan;
                            _testText[i].Pressed += TestTextPressed;
                            _testText[i]._Ungray();
                            _testText[i].Enable();
                        }
                        else
                        {
                            _testText[i].PressBegan -= TestTextPressBegan;
                            _testText[i].Pressed -= TestTextPressed;
                            _testText[i]._Gray();
                            _testText[i].Disable();
                        }
                    }
                    break;

                default:
                    //Show illustrations
                    for (int i = 0; i < _testIllustrations.Length; i++)
                    {
                        Show(_testIllustrations[i]);

                        //Grey out the ones that the user already got right
                        //And don't allow them to press that one again
                        if (!_answered[i])
                        {
                            // Illustration options use the Enable/Disable helpers with a flag
                            // instead of handler juggling; their handlers stay attached from
                            // configuration.
                            Enable(_testIllustrations[i], false);
                        }
                        else
                        {
                            Disable(_testIllustrations[i], true);
                        }
                    }
                    break;
            }

            //Show title
            Show(_testTitles[_selectedIndex]);
        }

        private void HideTestPieceScreen()
        {
            // Closing the overlay resets _incorrectCount to zero, so the count starts over each
            // time the test screen opens.
            _incorrectCount = 0;

            for (int i = 0; i < _smallPieces.Length; i++)
            {
                // Re-enables only the pieces not yet answered, undoing the blanket disable in
                // ShowTestPieceScreen; answered pieces stay disabled.
                if (!_answered[i])
                {
                    _smallPieces[i].Enable();
                }
            }
            
            Hide(_dimScreen);
            Hide(_testingBackground);
            Hide(_closeButton);

            Disable(_decisionButton);
            Hide(_decisionButton);
            switch (DataSet)
            {
                // Options are unhighlighted before being hidden, so none appear highlighted when
                // the overlay opens again.
                case (int)MapItOut_Data_Set.Race:
                    for (int i = 0; i < _testText.Length; i++)
                    {
                        _testText[i].Unhighlight();
                        Hide(_testText[i]);
                    }
                    break;
                case (int)MapItOut_Data_Set.Not_Mice:
                    for (int i = 0; i < _testText.Length; i++)
                    {
                        _testText[i].Unhighlight();
                        Hide(_testText[i]);
                    }
                    break;
                case (int)MapItOut_Data_Set.Pirate_Treasure:
                    for (int i = 0; i < _testText.Length; i++)
                    {
                        _testText[i].Unhighlight();
                        Hide(_testText[i]);
                    }
                    break;
                default:
                    for (int i = 0; i < _testIllustrations.Length; i++)
                    {
                        _testIllustrations[i].Unhighlight();
                        Hide(_testIllustrations[i]);
                    }
                    break;
            }
            // Hides the title at the current _selectedIndex, so the index must still be the one
            // used when the screen was shown, or the shown title stays visible.
            Hide(_testTitles[_selectedIndex]);
        }

        /// <summary>
        /// Makes the map arrows, map button and all small pieces visible without changing whether
        /// they are enabled.
        /// </summary>
        private void PlacePieces()
        {
            Show(_storyMapArrows);
            Show(_storyMapButton);

            foreach (IGraphic piece in _smallPieces)
            {
                Show(piece);
            }
        }

        /// <summary>
        /// Each call creates new title and paragraph text objects at font size 21 and stores them
        /// in the shared fields, which HideStoryScreen later hides. Paragraphs start at x = 60 and
        /// step down about 65 px (93, 158, 224, 288). The first three are 700 wide, while the title
        /// and the last paragraph are 505 wide.
        /// </summary>
        private void PlaceNotMiceText()
        {
            _title = InitializeText("Not Mice!", 21);
            _title.Location = new Point(359, 55);
            _title.Width = 505;

            _paragraph1 = InitializeText("The prince sat on his throne. He was not happy. Everywhere he looked, he saw mice.", 21);
            _paragraph1.Location = new Point(60, 93);
            _paragraph1.Width = 700;

            _paragraph2 = InitializeText("\"What can I do about these mice?\" he asked his wife. \"We should find some cats to live with us. They will get rid of the mice,\" she said.", 21);
            _paragraph2.Location = new Point(60, 158);
            _paragraph2.Width = 700;

            _paragraph3 = InitializeText("So they invited a family of cats to live in the castle. The cats worked fast, chasing and catching as many mice as they could.", 21);
            _paragraph3.Location = new Point(60, 224);
            _paragraph3.Width = 700;

            _paragraph4 = InitializeText("Within a few weeks, the mice were gone. The prince was very happy and all was peaceful . . . except for the sound of meowing kittens!", 21);
            _paragraph4.Location = new Point(60, 288);
            _paragraph4.Width = 505;
        }
    }
}
