/*
 * Runs the glossary-box states, builds page models, flippable page views and cover pages, animates
 * a finger-swipe hint, and turns clicked words into audio media names and skill names. The two
 * state methods read StateManager.Interaction and do one step per value, handing blocking work to
 * StateManager.WaitFor. Glossary media is preloaded in one interaction and the box is filled in
 * the next, both from the same glossary entry. InitPageModelAndBackground sets the shared
 * _pageSprite field, and InitPageView, the cover builders and ScaleFlippablePage all read it
 * later. Word click handlers share _page, _lastClickedWord and _lastClickedInstance to move the
 * text highlight.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities.Book;
using Imagine.Activities.Book.Models;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.AvatarComponents;
using Imagine.Interface.Entities;
using Imagine.Interface.Avatar;
using Imagine.Interface.Context;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Personalization;
using Imagine.Interface.Primitives;
using Imagine.Interface.Enum;
using Imagine.Interface.Interfaces;
using Imagine.Interface.Media;
using Imagine.Interface.Media.Swf.Native;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;

namespace Imagine.Activities.DecodableBooks
{
    public partial class DecodableBooks : Activity
    {
        /// <summary>
        /// Tutorial state: interaction 0 preloads the intro entry, 1 builds the box and its
        /// instruction audio, 2 to 4 read the word and play instructions, and 5 hands control to
        /// the student. Interaction 6 has no case, so the default repeats it until the Closed
        /// handler jumps to 7.
        /// </summary>
        [State(DB_STATE_GLOSSARY_BOX_TUTORIAL)]
        public void GlossaryBoxTutorialReadable()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    PreloadGlossaryBoxMedia(DECODABLE_FTW_STATE_INTRO, "entrance");
                    break;
                case 1:
                    SetUpGlossaryBox(DECODABLE_FTW_STATE_INTRO, "entrance");
                    // Closing the box locks input and stops the timeout before jumping to
                    // interaction 7, so the student cannot act while the closing instruction
                    // plays.
                    _glossaryBox.Closed += (sender, args) =>
                                           {
                                               UserInput.Disable();
                                               NavBar.LegacyHide();
                                               TimeOutManager.Stop();
                                               StateManager.GoToInteraction(7);
                                           };
                    // The translate-button instruction is only registered when L1 is not Chinese,
                    // and interaction 3 checks the same condition, so AUDIO["DBS103"] is never
                    // looked up when it was not added.
                    if (Student.L1 != Language.Chinese)
                    {
                        AUDIO.Add("DBS103", "DBS_103", AudioType.Instruction);
                        // The translate button stays highlighted only while this instruction is
                        // playing.
                        AUDIO["DBS103"].Started += (_, __) => _glossaryBox.TranslateButton.Highlight();
                        AUDIO["DBS103"].Stopped += (_, __) => _glossaryBox.TranslateButton.Unhighlight();
                    }
                    AUDIO.Add("DBS104", "DBS_104", AudioType.Instruction);
                    AUDIO["DBS104"].Started += (_, __) => _glossaryBox.CloseButton.Highlight();
                    AUDIO["DBS104"].Stopped += (_, __) => _glossaryBox.CloseButton.Unhighlight();

                    AUDIO.Add("DBS118", "DBS_118", AudioType.Instruction);
                    break;
                case 2:
                    _glossaryBox.Show();
                    StateManager.WaitFor(_glossaryBox.Read());
                    break;
                case 3:
                    if (Student.L1 != Language.Chinese)
                    {
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS103"]));
                    }
                    break;
                case 4:
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS104"]));
                    break;
                case 5:
                    NavBar.LegacyShow();
                    // Uses the same 15000 timeout value as EnableInput.
                    TimeOutManager.Start(15000);
                    UserInput.Enable();
                    _glossaryBox.Enable();
                    break;
                case 7:
                    StateManager.WaitFor(AudioManager.PlayInstruction(AUDIO["DBS118"]));
                    break;
                case 8:
                    // The page is disposed before leaving for _returnToState.
                    _page.Dispose();
                    StateManager.GoToState(_returnToState);
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Shows the glossary entry for the word the student clicked. The steps are: pick the entry
        /// key, preload, fill the box, register audio, show, optionally play the booster, read,
        /// then enable input.
        /// </summary>
        [State(DB_STATE_READ_GLOSSARY_BOX)]
        public void ReadGlossaryBoxReadables()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    // Book 2022 has two "french" entries chosen by page: page 3 uses "FrenchAdj"
                    // and page 9 uses "FrenchNoun". Any other page keeps the clicked word. The
                    // match ignores case, but the replacement keys are used exactly as written for
                    // the later lookups.
                    if (_glossaryWord.ToLower() == "french" && _bookNumber == 2022)
                    {
                        if (_currentPage == 3)
                        {
                            _glossaryWord = "FrenchAdj";
                        }
                        else if (_currentPage == 9)
                        {
                            _glossaryWord = "FrenchNoun";
                        }
                    }
                    PreloadGlossaryBoxMedia(_bookNumber, _glossaryWord);
                    break;
                case 1:
                    SetUpGlossaryBox(_bookNumber, _glossaryWord);
                    break;
                case 2:
                    // DBS104 may already exist from the tutorial state, so it is only added, with
                    // its close-button highlight handlers, when missing.
                    if (!AUDIO.ContainsKey("DBS104"))
                    {
                        AUDIO.Add("DBS104", "DBS_104", AudioType.Instruction);
                        AUDIO["DBS104"].Started += (_, __) => _glossaryBox.CloseButton.Highlight();
                        AUDIO["DBS104"].Stopped += (_, __) => _glossaryBox.CloseButton.Unhighlight();
                    }
                    // The booster clip is only added when the entry's "root" flag is true.
                    // Interaction 4 tests the same flag, so the clip is never played without
                    // having been added.
                    if ((bool)((Dictionary<string, object>)_glossaryWords[_glossaryWord])["root"])
                    {
                        AUDIO.Add("DBS101Booster", "DBS_101_booster", AudioType.Instruction);
                    }
                    break;
                case 3:
                    _glossaryBox.Show();
                    break;
                case 4:
                    if ((bool)((Dictionary<string, object>)_glossaryWords[_glossaryWord])["root"])
                    {
                        StateManager.WaitFor(AudioManager.Play(AUDIO["DBS101Booster"]));
                    }
                    break;
                case 5:
                    StateManager.WaitFor(_glossaryBox.Read());
                    break;
                case 6:
                    // DBS104 is recorded as the last instruction rather than played here.
                    AudioManager.SetLastInstruction(AUDIO["DBS104"]);
                    _glossaryBox.Enable();
                    NavBar.LegacyShow();
                    TimeOutManager.Start(15000);
                    UserInput.Enable();
                    break;
                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        /// <summary>
        /// Plays a swipe hint twice: the finger starts at the page's right edge, vertically
        /// centred, and eases left to three quarters of the page width. For an 800-wide page and a
        /// 100-wide finger it moves from x 700 to x 600. The _fingerIsSwiping guard stops repeat
        /// calls from stacking handlers mid-animation.
        /// </summary>
        protected void SlideFingerIcon()
        {
            if (!_fingerIsSwiping)
            {
                GRAPH["fingerSwipe"].Location = new Point(_page.Width - GRAPH["fingerSwipe"].Width, (_page.Height - GRAPH["fingerSwipe"].Height) / 2);
                // Places the finger one layer above the page so it is drawn over it.
                GRAPH["fingerSwipe"].ZIndex = _page.ZIndex + 1;
                GRAPH["fingerSwipe"].MoveCompleted += FirstFingerMoveCompleted;
                GRAPH["fingerSwipe"].MoveTo(new Point(_page.Width * .75, GRAPH["fingerSwipe"].Y), 1500f, EaseType.QuadraticBoth);
                _fingerIsSwiping = true;
            }
        }

        private void FirstFingerMoveCompleted(object sender, EventArgs e)
        {
            // The handler is swapped before the second move starts, so that move's completion
            // reaches SecondFingerMoveCompleted.
            GRAPH["fingerSwipe"].MoveCompleted -= FirstFingerMoveCompleted;
            GRAPH["fingerSwipe"].MoveCompleted += SecondFingerMoveCompleted;
            GRAPH["fingerSwipe"].Location = new Point(_page.Width - GRAPH["fingerSwipe"].Width, (_page.Height - GRAPH["fingerSwipe"].Height) / 2);
            GRAPH["fingerSwipe"].MoveTo(new Point(_page.Width * .75, GRAPH["fingerSwipe"].Y), 1500f, EaseType.QuadraticBoth);
        }

        private void SecondFingerMoveCompleted(object sender, EventArgs e)
        {
            // Parks the finger just off the left edge and clears the flag, so SlideFingerIcon can
            // run again.
            GRAPH["fingerSwipe"].Location = new Point(-GRAPH["fingerSwipe"].Width, 0);
            GRAPH["fingerSwipe"].MoveCompleted -= SecondFingerMoveCompleted;
            _fingerIsSwiping = false;
        }

        /// <summary>
        /// Removes both completion handlers before stopping, so no pending completion restarts the
        /// animation, then parks the finger off-screen and clears the flag.
        /// </summary>
        protected void StopFingerSlide()
        {
            GRAPH["fingerSwipe"].MoveCompleted -= FirstFingerMoveCompleted;
            GRAPH["fingerSwipe"].MoveCompleted -= SecondFingerMoveCompleted;
            GRAPH["fingerSwipe"].StopMovement();
            GRAPH["fingerSwipe"].Location = new Point(-GRAPH["fingerSwipe"].Width, 0);
            _fingerIsSwiping = false;
        }

        /// <summary>
        /// Both corner-curl graphics default to (554, 24). In FindWord, ListenToStory and ReadStory
        /// modes they are pinned to the top-right of the 800-wide area instead, at x = 800 minus
        /// their width. They end at layer 8 and hidden.
        /// </summary>
        protected void SetUpCornerCurl()
        {
            GRAPH["cornerCurl"].SetDefaultBlinkAction();
            GRAPH["cornerCurl"].Location = new Point(554, 24);
            GRAPH["cornerCurlMask"].SetDefaultBlinkAction();
            GRAPH["cornerCurlMask"].Location = new Point(554, 24);
            switch (_bookMode)
            {
                case BookMode.FindWord:
                case BookMode.ListenToStory:
                case BookMode.ReadStory:
                    GRAPH["cornerCurl"].Location = new Point(800 - GRAPH["cornerCurl"].Width,
                                                             0);
                    GRAPH["cornerCurlMask"].Location = new Point(800 - GRAPH["cornerCurlMask"].Width,
                                                                 0);
                    break;
            }
            GRAPH["cornerCurlMask"].ZIndex = 8;
            GRAPH["cornerCurl"].ZIndex = 8;
            GRAPH["cornerCurl"].Visible = false;
            GRAPH["cornerCurlMask"].Visible = false;
        }

        /// <summary>
        /// Builds "page/count" text, for example "3/12", at 14 point in the given colour. Page 10
        /// of the DECODABLE_FTW_STATE_INCORRECT2 data set sits at y 564 instead of 570.
        /// </summary>
        protected IText GetDecodablePageNumber(int pageNumber, int pageCount, Color pageNumberColor)
        {
            IText text = InitializeText(string.Format("{0}/{1}", pageNumber, pageCount));
            if (pageNumber == 10 && DataSet == DECODABLE_FTW_STATE_INCORRECT2)
            {
                text.Location = new Point(384, 564);
            }
            else
            {
                text.Location = new Point(384, 570);
            }
            text.FontSize = 14;
            text.SetColor(pageNumberColor);
            return text;
        }

        /// <summary>
        /// Removes spaces, apostrophes and double quotes, lower-cases, and turns ñ into n. Commas
        /// survive, so "Lights, Camera, and Action" becomes "lights,camera,andaction" and needs the
        /// special case below. "an-tiem" maps to "an_tiem".
        /// </summary>
        private string TrimTarget(string target)
        {
            target = Regex.Replace(target, "[ '\"]", "").ToLower();
            target = Regex.Replace(target, "ñ", "n").ToLower();
            if (target == "lights,camera,andaction")
                target = "lightscameraandaction";

            else if (target == "an-tiem")
                target = "an_tiem";
            return target;
        }

        /// <summary>
        /// Produces names like "BookName[4]". SetUpMidBookResumeIfNeeded parses this bracketed page
        /// number back out of the last saved recording name.
        /// </summary>
        private string GetRecordingName(int pageNumber)
        {
            return string.Format("{0}[{1}]", _bookData.GetBookName(_bookNumber), pageNumber);
        }

        private string GetRecordingAttemptName(int pageNumber)
        {
            return string.Format("RecordingPage{0}", pageNumber);
        }

        /// <summary>
        /// A bookNumber of 0 means the current book. With removeBold, every "&lt;b&gt;" and
        /// "&lt;/b&gt;" is cut from the page XML before parsing, so "&lt;b&gt;cat&lt;/b&gt; sat"
        /// becomes "cat sat". The method also sets _pageSprite as a side effect, which InitPageView
        /// relies on.
        /// </summary>
        protected virtual PageModel InitPageModelAndBackground(int pageNumber, bool removeBold = false, int bookNumber = 0, IPageSprite background = null)
        {
            if (bookNumber == 0)
                bookNumber = _bookNumber;
            var pageModel = new PageModel(this);
            if (removeBold)
            {
                string xml = _bookData.GetPageTextPropertiesXML(bookNumber, pageNumber);
                // Each pass removes the first opening and the first closing tag. The loop runs
                // until neither remains.
                while (xml.Contains("<b>") || xml.Contains("</b>"))
                {
                    if (xml.Contains("<b>"))
                    {
                        int index = xml.IndexOf("<b>");
                        string firstPart = xml.Substring(0, index);
                        string lastPart = xml.Substring(index + 3);

                        xml = firstPart + lastPart;
                    }

                    if (xml.Contains("</b>"))
                    {
                        int index = xml.IndexOf("</b>");
                        string firstPart = xml.Substring(0, index);
                        string lastPart = xml.Substring(index + 4);

                        xml = firstPart + lastPart;
                    }
                }
                pageModel.CreateFromXML(xml);
            }
            else
            {
                pageModel.CreateFromXML(_bookData.GetPageTextPropertiesXML(bookNumber, pageNumber));
            }
            // A caller-supplied background replaces the one the model would pick.
            if (background == null)
            {
                _pageSprite = pageModel.GetPageBackground(_mediaSet);
            }
            else
            {
                _pageSprite = background;
            }
            return pageModel;
        }

        /// <summary>
        /// Must run after InitPageModelAndBackground, because the view is built on _pageSprite. The
        /// model's elements become the page's readables, and the page count comes from the book
        /// data.
        /// </summary>
        protected virtual FlippablePage InitPageView(PageModel pageModel)
        {
            var page = new FlippablePage(this, _dateTime, pageModel.Number, _pageSprite, pageModel.GetPageElements(_bookNumber, _mediaSet).Cast<IReadable>().ToList());
            IText pageNumber = GetDecodablePageNumber(pageModel.Number, _bookData.GetPageCount(_bookNumber), pageModel.PageNumberColor);
            page.SetPageNumberTextElement(new TextPageElement(this, pageNumber));
            ScaleFlippablePage(page);
            return page;
        }

        protected virtual void SetUpCoverDecodables()
        {
            // The scale maps the sprite width onto 800 units, so a 1600-wide sprite gives 0.5. It
            // is taken before ScaleFlippablePage resizes the sprite.
            var scale = 800d / _pageSprite.Width;
            GRAPH["title"].Location = _bookData.GetTitleLoc(DataSet);

            var titlePageElement = new ReadableGraphicPageElement(this, InitializeAudioSequence(AUDIO["title"]), GRAPH["title"], scale, GRAPH["titleHighlight"]);
            // The cover is page 0, with the title as its only readable element.
            _page = new FlippablePage(this, _dateTime, 0, _pageSprite, new List<IReadable> { titlePageElement });
            ScaleFlippablePage(_page);
            _page.IsInFront = true;
        }

        /// <summary>
        /// Builds the readable cover with title and author elements. The illustrator element is
        /// added only when _bookNumber is not in _dataSetsWithoutIllustrators. Element positions
        /// come from DataSet.
        /// </summary>
        private void SetUpCoverReadables()
        {
            var elements = new List<IReadable>();

            // Uses NaturalWidth, the sprite's unresized width, for the 800-unit scale.
            var scale = 800d / _pageSprite.NaturalWidth;
            //title audio
            GRAPH["title"].Location = _bookData.GetTitleLoc(DataSet);
            elements.Add(new ReadableGraphicPageElement(this, InitializeAudioSequence(AUDIO["title"]), GRAPH["title"], scale, GRAPH["titleHighlight"]));

            //author audio
            GRAPH["author"].Location = _bookData.GetAuthorLoc(DataSet);
            elements.Add(new ReadableGraphicPageElement(this, InitializeAudioSequence(AUDIO["author"]), GRAPH["author"], scale, GRAPH["authorHighlight"]));

            //illustrator audio
            if (!_dataSetsWithoutIllustrators.Contains(_bookNumber))
            {
                GRAPH["illustrator"].Location = _bookData.GetIllustratorLoc(DataSet);
                elements.Add(new ReadableGraphicPageElement(this, InitializeAudioSequence(AUDIO["illustrator"]), GRAPH["illustrator"], scale, GRAPH["illustratorHighlight"]));
            }
            _page = new FlippablePage(this, _dateTime, 0, _pageSprite, elements);
            ScaleFlippablePage(_page);
            _page.IsInFront = true;
        }

        /// <summary>
        /// Does nothing when _pageSprite is null. Otherwise it stretches the sprite to _pageWidth
        /// by _pageHeight and scales the page by _pageWidth / 800, so a width of 600 gives 0.75.
        /// </summary>
        protected void ScaleFlippablePage(FlippablePage page)
        {
            if (_pageSprite != null)
            {
                _pageSprite.Width = _pageWidth;
                _pageSprite.Height = _pageHeight;
                page.Scale(_pageWidth / 800d);
            }
        }

        private void SetUpButtonPanel()
        {
            // The last argument is true only for Decodable books. The panel starts hidden.
            _buttonPanel = new RecordButtonPanel(this,
                _mediaSet,
                Book.Book.GetType(_bookNumber) == BookType.Decodable);
            _buttonPanel.Visible = false;
        }

        /// <summary>
        /// Looks up the word's glossary entry, passing true as the second argument in FindWord
        /// mode. The "part" value is parsed case-insensitively, so "noun" and "Noun" give the same
        /// WordType, and an unknown part makes Enum.Parse throw. The extra type and detail are
        /// passed only when "extra" is present and non-null.
        /// </summary>
        private void PreloadGlossaryBoxMedia(int bookNumber, string word)
        {
            var glossaryData = (Dictionary<string, object>)GlossaryData.GetGlossaryWords(bookNumber, _bookMode == BookMode.FindWord)[word];
            var wordType = (WordType)Enum.Parse(typeof(WordType), (string)glossaryData["part"], true);

            if (glossaryData.ContainsKey("extra") && glossaryData["extra"] != null)
            {
                _glossaryBox.PreloadGlossaryMedia((string)glossaryData["display"],
                    (string)glossaryData["definition"],
                    wordType,
                    (string)glossaryData["file"],
                    (bool)glossaryData["icon"],
                    (string)((Dictionary<string, object>)glossaryData["extra"])["type"],
                    (string)((Dictionary<string, object>)glossaryData["extra"])["detail"]);
            }
            else
            {
                _glossaryBox.PreloadGlossaryMedia((string)glossaryData["display"],
                    (string)glossaryData["definition"],
                    wordType,
                    (string)glossaryData["file"],
                    (bool)glossaryData["icon"]);
            }
        }

        /// <summary>
        /// Reads the same entry in the same way as PreloadGlossaryBoxMedia but fills the box, so
        /// both must be given the same book and word.
        /// </summary>
        private void SetUpGlossaryBox(int bookNumber, string word)
        {
            var glossaryData = (Dictionary<string, object>)GlossaryData.GetGlossaryWords(bookNumber, _bookMode == BookMode.FindWord)[word];
            var wordType = (WordType)Enum.Parse(typeof(WordType), (string)glossaryData["part"], true);

            if (glossaryData.ContainsKey("extra") && glossaryData["extra"] != null)
            {
                _glossaryBox.SetGlossaryWord((string)glossaryData["display"],
                    (string)glossaryData["definition"],
                    wordType,
                    (string)glossaryData["file"],
                    (bool)glossaryData["icon"],
                    (string)((Dictionary<string, object>)glossaryData["extra"])["type"],
                    (string)((Dictionary<string, object>)glossaryData["extra"])["detail"]);
            }
            else
            {
                _glossaryBox.SetGlossaryWord((string)glossaryData["display"],
                    (string)glossaryData["definition"],
                    wordType,
                    (string)glossaryData["file"],
                    (bool)glossaryData["icon"]);
            }
        }

        /// <summary>
        /// Stops navigation and the timeout, then disposes the canvas objects. _page is disposed
        /// without a null check, so it must exist. The glossary box is also cleared so later null
        /// checks treat it as gone.
        /// </summary>
        private void CleanUpCanvas()
        {
            NavBar.LegacyHide();
            TimeOutManager.Stop();
            if (GRAPH["activityBackground"] != null)
            {
                GRAPH["activityBackground"].Dispose();
            }
            if (_buttonPanel != null)
            {
                _buttonPanel.Dispose();
            }
            _page.Dispose();
            if (_nextPage != null)
            {
                _nextPage.Dispose();
            }
            if (_glossaryBox != null)
            {
                _glossaryBox.Dispose();
                _glossaryBox = null;
            }
        }

        private string GetSkillName(string targetWord)
        {
            targetWord = targetWord.ToLower();
            string skill;
            switch (targetWord)
            {
                case "?":
                    return "question_mark_punctuation";
                case "!":
                    return "exclamation_mark_punctuation";
                case "\"":
                    return "quotation_marks_punctuation";
                case ",":
                    return "comma_punctuation";
                case "'":
                    return "apostrophe_punctuation";
                case "bob":
                    skill = "Bob";
                    break;
                case "brent":
                    skill = "Brent";
                    break;
                case "cris's":
                    skill = "Criss";
                    break;
                case "fran":
                    skill = "Fran";
                    break;
                case "i":
                    skill = "I";
                    break;
                case "i'd":
                    skill = "Id";
                    break;
                case "i'm":
                    skill = "Im";
                    break;
                case "kim":
                    skill = "Kim";
                    break;
                case "mat":
                    skill = "Mat";
                    break;
                case "pam":
                    skill = "Pam";
                    break;
                case "piñata":
                    skill = "pinata";
                    break;
                case "roy":
                    skill = "Roy";
                    break;
                case "sam":
                    skill = "Sam";
                    break;
                case "saturday":
                    skill = "Saturday";
                    break;
                case "shane":
                    skill = "Shane";
                    break;
                case "sue":
                    skill = "Sue";
                    break;
                case "tom":
                    skill = "Tom";
                    break;
                case "mars":
                    skill = "Mars";
                    break;
                case "wright":
                    skill = "Wright";
                    break;
                case "river":
                    skill = "River";
                    break;
                case "california":
                    skill = "California";
                    break;
                case "pluto":
                    skill = "Pluto";
                    break;
                case "an-tiem":
                    skill = "An-Tiem";
                    break;
                default:
                    skill = targetWord;
                    break;
            }
            skill = skill.Replace("'", "");
            skill = skill.Replace(",", "");
            skill = skill.Replace(" ", "_");

            // The lower-cased target word, not the rewritten skill, is what the book's word lists
            // are checked against.
            skill += GetSkillType(skill, targetWord, DataSet);


            return skill;
        }

        /// <summary>
        /// Non-Decodable books always get "_gloss". Decodable books get "_decodable" or "_sight"
        /// depending on IsDecodableSkillType.
        /// </summary>
        internal string GetSkillType(string skill, string targetWord, int dataset)
        {
            string type = "_gloss";
            if (_bookType == BookType.Decodable)
            {
                if (IsDecodableSkillType(skill, targetWord, dataset))
                    type = "_decodable";
                else
                    type = "_sight";
            }
            return type;
        }

        /// <summary>
        /// From data set 49 on, a word is decodable unless it is on the book's sight-word list.
        /// Below 49 it is decodable only if it is on the stretch-word list. For data set 50, a word
        /// missing from the sight list returns true.
        /// </summary>
        internal bool IsDecodableSkillType(string skill, string targetWord, int dataset)
        {
            if (dataset >= 49)
                return !_bookData.GetSightWords(_bookNumber).Contains(targetWord);
            return _bookData.GetStretchWords(_bookNumber).Contains(targetWord);
        }

        /// <summary>
        /// The mirror of EnableInput: the same four systems are switched off.
        /// </summary>
        protected void DisableInput()
        {
            _page.Disable();
            UserInput.Disable();
            NavBar.LegacyHide();
            TimeOutManager.Stop();
        }

        protected virtual void EnableInput()
        {
            _page.Enable();
            UserInput.Enable();
            NavBar.LegacyShow();
            TimeOutManager.Start(15000);
        }

        /// <summary>
        /// One leading minus is dropped before the check, so "-5" is tested as "5". The text counts
        /// as a number when it starts with any entry of DIGITS.
        /// </summary>
        private bool IsNumber(string text)
        {

            string temp = text.StartsWith("-") ? text.Substring(1) : text;

            return DIGITS.Any(digit => temp.StartsWith(digit));
        }

        /// <summary>
        /// The time pattern is tried first, so "10:30" gives "num10". Then a decimal such as "3.5"
        /// gives "num3", and then a plain number. The patterns are unanchored, so "at 3:15pm" also
        /// gives "num3". Hyphens then become underscores, so "-7" ends as "num_7". Apostrophes are
        /// dropped for Decodable books, become "_" for Readable books, and are kept otherwise.
        /// </summary>
        protected string GetAudioMediaName(string text)
        {
            Match mtime = Regex.Match(text, @"(\d\d?)\:\d\d");
            Match mdecimal = Regex.Match(text, @"([\d]+)\.[\d]+");
            if (mtime.Success)
            {
                text = string.Format("num{0}", mtime.Groups[1]);
            }
            else if (mdecimal.Success)
            {
                text = string.Format("num{0}", mdecimal.Groups[1]);
            }
            else if (IsNumber(text))
            {
                text = string.Format("num{0}", text);
            }
            text = text.Replace("-", "_");
            text = text.Replace(",", "");
            text = text.Replace('ø', '°');
            if (_bookType == BookType.Decodable)
            {
                return text.Replace("'", "");
            }
            if (_bookType == BookType.Readable)
            {
                return text.Replace("'", "_");
            }
            return text;
        }

        private bool StringIsPunctuation(string s)
        {
            // Only a single character counts, so "?!" is false. Symbols such as "+" are not in the
            // punctuation category either.
            return s.Length == 1 && char.IsPunctuation(s[0]);
        }

        /// <summary>
        /// Record mode only. It resets to page 1, then clears every saved recording's raw audio and
        /// keeps the name of the last one. A name like "Title[4]" yields page 4: with an end page
        /// of 8, recording resumes at page 5, and if page 8 was already recorded, LetsGo runs. With
        /// no recordings, the empty name fails to match and only a debug line is logged.
        /// </summary>
        private void SetUpMidBookResumeIfNeeded()
        {
            if (_bookMode == BookMode.Record)
            {
                _firstRecordedPage = 1;
                _resumingFromSave = false;
                if (_previousActivityData != null && _previousActivityData.PreviousRecordings != null)
                {
                    string previousRecordingName = "";
                    foreach (RecordingInfo info in _previousActivityData.PreviousRecordings)
                    {
                        previousRecordingName = info.RecordingName;
                        info.RawAudioData = null;
                    }
                    Match m = Regex.Match(previousRecordingName, @"(.[^\[]*)\[(\d*)\]$");
                    if (m.Success)
                    {
                        _resumingFromSave = true;
                        int lastRecordedPage = int.Parse(m.Groups[2].Value);
                        // Data sets above 1000 use MAX_RECORDED_PAGES as the last page instead of
                        // _endPage.
                        int endPage = DataSet > 1000 ? MAX_RECORDED_PAGES : _endPage;
                        if (lastRecordedPage < endPage)
                        {
                            _currentPage = lastRecordedPage + 1;
                            _firstRecordedPage = _currentPage;
                        }
                        else if (lastRecordedPage == endPage)
                        {
                            LetsGo();
                        }
                        // Recomputed from _currentPage, which only changes when the last recorded
                        // page is before the end page.
                        _isFirstPage = _currentPage == 1;
                    }
                    else
                    {
                        LoggingManager.Debug("Cannot parse page from last recording name. Defaulting to page 1");

                    }
                }
            }
        }

        /// <summary>
        /// Rewrites "read" to a past-tense or present-tense key by book, page and instance. Book
        /// 1019 is always past tense, book 2019 is past tense only on pages 1 and 9, and books 2022
        /// and 1022 only for the first instance on page 1, so book 2019 page 2 gives
        /// "read_asin_reed". "forty" on book 54 page 4 becomes "forty_niners".
        /// </summary>
        private void GetCorrectTenseOfWord(int book, int page, int instance)
        {
            if (_lastClickedWordLower == "read")
            {
                if ((book == 2022 || book == 1022) && (page == 1 && instance == 1))
                {
                    _lastClickedWordLower = "read_asin_red";
                }
                else if (book == 1019 ||
                         (book == 2019 && (page == 1 || page == 9)) ||
                         (book == 1030 && page == 5) ||
                         (book == 3014 && page == 5))
                {
                    _lastClickedWordLower = "read_asin_red";
                }
                else
                {
                    _lastClickedWordLower = "read_asin_reed";
                }
            }
            else if (_lastClickedWordLower == "forty" && book == 54 && page == 4)
            {
                _lastClickedWordLower = "forty_niners";
            }
        }

        /// <summary>
        /// Clears the word highlight when the clicked word's audio ends.
        /// </summary>
        private void wordClickedAudio_Stopped(object sender, AudioEventArgs e)
        {
            if (_page != null)
            {
                _page.Unhighlight();
            }
            IAudio audio = e.Audio;

            if (audio != null)
            {
                // Detaches from the audio that raised the event, so the handler runs once for each
                // click.
                audio.Stopped -= wordClickedAudio_Stopped;
                audio.Stopped -= wordClickedAudio_Started;
            }
        }

        private void wordClickedAudio_Started(object sender, AudioEventArgs e)
        {
            HighlightLastClickedWord();
        }

        /// <summary>
        /// Does the same job as wordClickedAudio_Stopped for clicks that play an audio sequence
        /// instead of a single clip.
        /// </summary>
        private void wordClickedSequence_Stopped(object sender, AudioSequenceEventArgs e)
        {
            if (_page != null)
            {
                _page.Unhighlight();
            }
            AudioSequence audioSequence = e.AudioSequence;

            if (audioSequence != null)
            {
                audioSequence.Stopped -= wordClickedSequence_Stopped;
                audioSequence.Stopped -= wordClickedSequence_Started;
            }
        }

        private void wordClickedSequence_Started(object sender, AudioSequenceEventArgs e)
        {
            HighlightLastClickedWord();
        }

        /// <summary>
        /// Clears any earlier highlight first, so only the given instance of the last clicked word
        /// is lit. Nothing happens when no page exists.
        /// </summary>
        private void HighlightLastClickedWord()
        {
            if (_page != null)
            {
                _page.Unhighlight();
                _page.HighlightText(_lastClickedWord, _lastClickedInstance);
            }
        }
    }
}
