/*
 * Drives a passage book shown as a single opening page followed by two-page spreads, tracked by
 * the index of the right-hand page, which this class moves in steps of two. The constructor builds
 * one page object per PageInfo entry and loads the question, title and paragraph audio. The corner
 * curls turn pages, and each turn sends the activity's state manager to a state chosen by whether
 * the new spread was already visited. Each page wires its text boxes so that hovering over a
 * bolded glossary word highlights it and pressing it opens the book's shared glossary. Blinkable
 * wrappers make those words flash through the activity's blink manager.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Passage
{
    public class ReadablePassageBook : PassageBook
    {
        // Instance variables
        private const int BOOK_ZINDEX = 1;
        /// <summary>
        /// Layering order: book backgrounds (1) sit under the corner curls (2), which sit under
        /// page text and graphics (10).
        /// </summary>
        private const int CORNER_ZINDEX = 2;
        private const int TEXT_AND_GRAPHICS_ZINDEX = 10;
        private readonly Point ZERO_ZERO = new Point(0.0, 0.0);
        private readonly ReadablePassageGraphics _graphics;
        public List<ParsablePassagePage> Pages { get; set; }
        private readonly IAudio _questionAudio;
        public bool IsOnFirstPage
        {
            get
            {
                // The count check keeps this false, rather than throwing, when the right-page
                // index has moved past the last page.
                return Pages.Count > CurrentRightPage && Pages[CurrentRightPage].IsFirstPage;
            }
        }

        public ReadablePassageGraphics PageGraphics
        {
            get
            {
                return _graphics;
            }
        }

        // Instance variables made public
        public PassageData Data;
        public ReadablePassageGlossary Glossary;

        public ReadablePassageBook(Activity activity, ReadablePassageGraphics graphics, GlossaryBoxPassageGraphics glossaryGraphics, PassageData data, AudioSequence firstTimeOutAudio,
                                   AudioSequence timeOutAudio) : base(activity)
        {
            Glossary = new ReadablePassageGlossary(activity, this, data, glossaryGraphics);
            Pages = new List<ParsablePassagePage>();
            _graphics = graphics;
            Data = data;
            CurrentRightPage = 0;
            // The running title starts from FooterTitle1 and is carried forward to every later
            // page until a page's info contains a title tag.
            string title = ExtractTitle(data.FooterTitle1.Trim());
            for (int i = 0; i < data.PageInfo.Count; i++)
            {
                if (data.PageInfo[i].Contains("<title>"))
                {
                    // When FooterTitle2 is empty, the title is taken from this page's own info
                    // text, which ExtractTitle expects to begin with the tag.
                    title = ExtractTitle(string.IsNullOrEmpty(data.FooterTitle2) ? data.PageInfo[i] : data.FooterTitle2.Trim());
                }
                string realTitle = title;
                // For these two data sets only, the page at index 2 gets an empty title; other
                // pages keep the running title.
                if (data.DataSet == 1006 || data.DataSet == 1007)
                    if (i == 2)
                        realTitle = "";
                // Index i becomes page number i+1, index 0 is the single first page, and odd
                // indices are left pages, so spreads pair indices 1–2, 3–4 and so on.
                Pages.Add(new ReadablePassagePage(activity, timeOutAudio, this, realTitle, i + 1, i == 0, i % 2 == 1, data.PageHasText[i], data.PageInfo[i], TEXT_AND_GRAPHICS_ZINDEX));
                // Each page is set up right after it is added, so SetUpPage on a text page wires
                // its text events before Initialize runs.
                Pages[i].SetUpPage();
            }
            // The question audio is loaded for every data set, while the title and paragraph audio
            // below are loaded only when DataSet is below 1000.
            _questionAudio = activity.InitializeAudio("questionAudio", AudioType.TEXTMOVIE, AudioRequirement.NONE);
            if (Data.DataSet < 1000 && !Data.OmitTitle)
                TitleAudio = activity.InitializeAudio("titleAudio", AudioType.TEXTMOVIE, AudioRequirement.NONE);
            if (Data.DataSet < 1000)
            {
                ParagraphAudios = new List<IAudio>();
                // Files are named from "paragraph1" to "paragraphN", but they are stored at list
                // indices 0 to N-1, the indices that PlayParagraphs reads.
                for (int i = 1; i <= Data.NumParagraphAudios; i++)
                    ParagraphAudios.Add(activity.InitializeAudio("paragraph" + i, AudioType.TEXTMOVIE, AudioRequirement.NONE));
            }
        }

        public override void Initialize()
        {
            // The book opens on the single-page background with both curls hidden;
            // UpdateBackground switches to the two-page background on the first forward turn.
            _graphics.FirstPageBkgd.Location = ZERO_ZERO;
            _graphics.FirstPageBkgd.ZIndex = BOOK_ZINDEX;
            _graphics.FirstPageBkgd.Visible = true;
            _graphics.LeftCornerCurl.Location = new Point(17, 7);
            _graphics.LeftCornerCurl.ZIndex = CORNER_ZINDEX;
            _graphics.LeftCornerCurl.Visible = false;
            _graphics.RightCornerCurl.Location = new Point(711, 3);
            _graphics.RightCornerCurl.ZIndex = CORNER_ZINDEX;
            _graphics.RightCornerCurl.Visible = false;
            _graphics.TwoPageBkgd.Location = ZERO_ZERO;
            _graphics.TwoPageBkgd.ZIndex = BOOK_ZINDEX;
            _graphics.TwoPageBkgd.Visible = false;
            foreach (ParsablePassagePage pg in Pages)
                pg.Initialize();
            Glossary.Initialize();
        }

        public override void SetUpEvents()
        {
            _graphics.LeftCornerCurl.HighlightSprite = _graphics.LeftCornerHighlight;
            // The left curl gets its press handlers here, but it stays hidden until
            // UpdateBackground shows it on leaving the first page.
            InitializeCornerMouseEvents(_graphics.LeftCornerCurl, false);
            _graphics.RightCornerCurl.HighlightSprite = _graphics.RightCornerHighlight;
            InitializeCornerMouseEvents(_graphics.RightCornerCurl, true);
            _graphics.RightCornerCurl.Visible = true;
            // This extra handler is attached only to the right curl, so the first press on it both
            // turns the page and runs GoToCorrectState.
            _graphics.RightCornerCurl.Pressed += new System.EventHandler<PressEventArgs>(GoToCorrectState);
            Glossary.SetUpEvents();
        }

        /// <summary>
        /// Hooks highlight feedback to press begin and end, and makes a completed press stop both
        /// curls flashing and then turn the page in the given direction.
        /// </summary>
        private void InitializeCornerMouseEvents(IGraphic corner, bool forward)
        {
            corner.PressBegan += (sender, args) => corner.Highlight();

            corner.PressEnded += (sender, args) => corner.Unhighlight();

            corner.Pressed += (sender, args) =>
                              {
                                  _graphics.LeftCornerCurl.StopFlashing();
                                  _graphics.RightCornerCurl.StopFlashing();
                                  PageTurn(forward);
                              };
        }

        /// <summary>
        /// A one-shot handler: it removes itself after sending the state manager to state 5.
        /// Removal works with a fresh delegate because C# delegates compare equal when they share
        /// the same target and method.
        /// </summary>
        private void GoToCorrectState(object sender, PressEventArgs e)
        {
            Activity.StateManager.GoToState(5);
            _graphics.RightCornerCurl.Pressed -= new System.EventHandler<PressEventArgs>(GoToCorrectState);
        }

        public override void Enable()
        {
            base.Enable();
            Activity.EnableUserInput();
            EnablePageCurls();
        }

        public override void Disable()
        {
            base.Disable();
            Activity.DisableUserInput();
            DisablePageCurls();
        }

        public void EnablePageCurls()
        {
            // On the single first page (index 0) nothing lies behind it, so only the right curl is
            // enabled.
            if (CurrentRightPage > 0)
                _graphics.LeftCornerCurl.Enable();
            _graphics.RightCornerCurl.Enable();
        }

        public void DisablePageCurls()
        {
            _graphics.RightCornerCurl.Disable();
            _graphics.LeftCornerCurl.Disable();
        }

        /// <summary>
        /// Adds the right page and the left page of the visible spread, with each index checked.
        /// Example: at index 0 only page 0 counts; with 6 pages at index 6, only page 5 counts.
        /// </summary>
        public int GetCurrentPageWordCount()
        {
            int count = 0;
            if (CurrentRightPage < Pages.Count)
                count += Pages[CurrentRightPage].GetWordCount();
            if (CurrentRightPage - 1 >= 0)
                count += Pages[CurrentRightPage - 1].GetWordCount();
            return count;
        }

        /// <summary>
        /// Precondition: the text must start with the seven-character "&lt;title&gt;" tag and
        /// contain "&lt;/title&gt;". The trimmed text between them is returned, and without a
        /// closing tag Substring throws.
        /// </summary>
        private string ExtractTitle(string title)
        {
            int endIndex = title.IndexOf("</title>");
            title = title.Substring(7, endIndex - 7);
            title = title.Trim();
            return title;
        }

        public void PlayQuestionAudio()
        {
            // The question is highlighted on page 0 while its audio plays, and the state manager
            // waits for playback to end.
            _questionAudio.Started += (sender, args) => HighlightQuestion();
            _questionAudio.Stopped += (sender, args) => UnhighlightQuestion();
            Activity.StateManager.WaitFor(new WaitEvent[] { Activity.AudioManager.Play(_questionAudio) });
        }

        public void HighlightQuestion()
        {
            ((ReadablePassagePage)Pages[0]).HighlightQuestion();
        }

        public void UnhighlightQuestion()
        {
            ((ReadablePassagePage)Pages[0]).UnhighlightQuestion();
        }

        public void StartFlashingRightCorner()
        {
            _graphics.RightCornerCurl.StartFlashing();
        }

        public void StartFlashingLeftCorner()
        {
            _graphics.LeftCornerCurl.StartFlashing();
        }

        public void StartFlashingEnabledCorners()
        {
            // Only enabled curls flash, so on the first page the disabled left curl stays still.
            if (_graphics.LeftCornerCurl.IsEnabled)
                _graphics.LeftCornerCurl.StartFlashing();

            if (_graphics.RightCornerCurl.IsEnabled)
                _graphics.RightCornerCurl.StartFlashing();
        }

        public void StopFlashingRightCorner()
        {
            _graphics.RightCornerCurl.StopFlashing();
        }

        public void StopFlashingLeftCorner()
        {
            _graphics.LeftCornerCurl.StopFlashing();
        }

        public void StopFlashingEnabledCorners()
        {
            if (_graphics.LeftCornerCurl.IsEnabled)
                _graphics.LeftCornerCurl.StopFlashing();

            if (_graphics.RightCornerCurl.IsEnabled)
                _graphics.RightCornerCurl.StopFlashing();
        }

        public void StartFlashingBoldWords()
        {
            // Acts only on the first spread (indices 1 and 2), so the book needs at least three
            // pages or the indexer throws. Page 2 is skipped when it has no text.
            if (Pages[1] != null)
                ((ReadablePassagePage)Pages[1]).StartBlinkingGlossWord();
            if (Pages[2] != null && Pages[2].HasText)
                ((ReadablePassagePage)Pages[2]).StartBlinkingGlossWord();
        }

        public void StopFlashingBoldWords()
        {
            if (Pages[1] != null)
                ((ReadablePassagePage)Pages[1]).StopBlinkingGlossWords();
            if (Pages[2] != null && Pages[2].HasText)
                ((ReadablePassagePage)Pages[2]).StopBlinkingGlossWords();
        }

        // Delegate method for when you are leaving a simple page and switching to either the overview screen
        // (last page) or to another simple page
        public override void PageTurn(bool forward)
        {
            // Any audio sequence that is playing is cut off before the turn, whichever way the
            // book goes.
            Activity.AudioManager.InterruptAudioSequence();

            // If on last two pages, end activity
            if (forward && CurrentRightPage + 2 >= Pages.Count + 1)   // Removed overview page and added one for emphasis
                Activity.StateManager.GoToState(9);

            // Otherwise, page turn
            else
            {
                StopFlashingEnabledCorners();
                base.PageTurn(forward);

                // If we are showing a text page, visit it and disable arrows until complete audio
                if (CurrentRightPage > 2 && !UpdateCurrentPageVisited())
                    Activity.StateManager.GoToState(10);

                // Otherwise, enable both corners and wait for another click or for timeout
                else
                    Activity.StateManager.GoToState(12);

                // The first spread is marked visited only after state 12 is chosen, so it never
                // takes the state 10 path.
                if (CurrentRightPage == 2)
                    UpdateCurrentPageVisited();
            }
        }

        // Determines whether or not we can move on or should disable the arrows
        protected override bool UpdateCurrentPageVisited()
        {
            // The default is to only visit the current page when you turn pages.
            if (Pages.Count > CurrentRightPage && Pages[CurrentRightPage] != null
                && Pages[CurrentRightPage - 1] != null && !Pages[CurrentRightPage].Visited)
            {
                Pages[CurrentRightPage].Visited = true;
                Pages[CurrentRightPage - 1].Visited = true;
                return false;
            }
            if (Pages.Count > CurrentRightPage && Pages[CurrentRightPage] != null && !Pages[CurrentRightPage].Visited)
            {
                Pages[CurrentRightPage].Visited = true;
                return false;
            }
            // This branch covers a last spread whose right index is past the end, so only its left
            // page exists.
            if (Pages.Count > CurrentRightPage - 1 && Pages[CurrentRightPage - 1] != null
                && !Pages[CurrentRightPage - 1].Visited)
            {
                Pages[CurrentRightPage - 1].Visited = true;
                return false;
            }
            return true;
        }

        protected override void HidePreviousPages(int previousPage)
        {
            // Hide the previous page
            if (previousPage >= 0 && previousPage < Pages.Count)
                Pages[previousPage].Hide();
            // Hide the page next to the previous page(sometimes)
            if (previousPage - 1 >= 0 && previousPage - 1 < Pages.Count)
                Pages[previousPage - 1].Hide();
        }

        protected override void UpdateCurrentRightPageIndex(bool forward)
        {
            // Updates which page is on the right
            if (forward)
                CurrentRightPage += 2;
            else
            {
                // Backward turns clamp at 0, but forward turns have no upper clamp; the show, hide
                // and visit code checks bounds for an index past the end.
                CurrentRightPage -= 2;
                if (CurrentRightPage < 0)
                    CurrentRightPage = 0;
            }
        }

        protected override void ShowCurrentPages(int currentPage)
        {
            // Show the current page
            if (currentPage >= 0 && currentPage < Pages.Count)
                Pages[currentPage].Show();
            // Show the page next to it(sometimes)
            if (currentPage - 1 >= 0 && currentPage - 1 < Pages.Count)
                Pages[currentPage - 1].Show();
        }

        protected override void UpdateBackground(int previousPage, bool forward)
        {
            // If going from the first to the second pages
            if (previousPage == 0)
            {
                _graphics.FirstPageBkgd.Visible = false;
                _graphics.TwoPageBkgd.Visible = true;
                _graphics.LeftCornerCurl.Visible = true;
                _graphics.LeftCornerCurl.Enable();
            }
            // If coming back to the first page
            if (previousPage == 2 && !forward)
            {
                _graphics.FirstPageBkgd.Visible = true;
                _graphics.TwoPageBkgd.Visible = false;
                _graphics.LeftCornerCurl.Visible = false;
                _graphics.LeftCornerCurl.Disable();
            }
        }

        public override AudioWaitEvent PlayTitleAudio()
        {
            // Uses the same condition that loaded TitleAudio in the constructor. Callers receive
            // null when there is no title to play.
            if (Data.DataSet < 1000 && !Data.OmitTitle)
                return Activity.AudioManager.Play(TitleAudio, false);
            return null;
        }

        public override AudioWaitEvent PlayParagraphs()
        {
            // This check reads the activity's DataSet, while the constructor uses Data.DataSet to
            // decide whether ParagraphAudios exists.
            if (Activity.DataSet < 1000)
            {
                // Spreads map to paragraph ranges by their order. Example: index 2 gives range 0,
                // and index 4 gives range 1. On the first page (index 0) this is -1, so the array
                // lookups would throw.
                int pageNum = (CurrentRightPage / 2) - 1;
                int start = Data.StartingParagraphNums[pageNum];
                int end = Data.EndingParagraphNums[pageNum];
                // The end number is exclusive. Example: start 2 and end 5 play
                // ParagraphAudios[2..4] in order, and equal numbers give an empty sequence.
                IAudio[] audios = new IAudio[end - start];
                for (int i = start; i < end; i++)
                    audios[i - start] = ParagraphAudios[i];
                return Activity.AudioManager.Play(new AudioSequence(audios), false);
            }
            return null;
        }
    }

    /// <summary>
    /// A page that adds glossary interaction to its parsed text boxes: hovering highlights bolded
    /// glossary words, pressing one opens the book's glossary, and the book can make them blink.
    /// </summary>
    public class ReadablePassagePage : ParsablePassagePage
    {
        private readonly ReadablePassageBook _readableBook;
        private readonly AudioSequence _timeOutAudio;
        private readonly List<BlinkableGlossaryWord> _blinkingGlossaryWords;
        /// <summary>
        /// The text box that has a highlighted word; the word itself is stored under "Word" in that
        /// box's Vars dictionary.
        /// </summary>
        private IText _highlightedWord;
        private readonly List<string> _glossWords;

        public ReadablePassagePage(Activity activity, AudioSequence timeOutAudio, ReadablePassageBook book, string passageTitle, int pageNumber, bool isFirstPage,
                                   bool isLeftPage, bool hasText, string info, int textAndGraphicZindex) : base(activity, book.Data, passageTitle, pageNumber, isFirstPage, isLeftPage, hasText,
                                                                                                                info, textAndGraphicZindex)
        {
            _readableBook = book;
            _timeOutAudio = timeOutAudio;
            _blinkingGlossaryWords = new List<BlinkableGlossaryWord>();
            _glossWords = _data.GetGlossaryWords();
        }

        public override void Show()
        {
            base.Show();
            // Every time this page is shown it sets the time-out audio as the last instruction.
            _activity.AudioManager.SetLastInstruction(_timeOutAudio);
        }

        public override void SetUpPage()
        {
            base.SetUpPage();
            if (HasText)
                SetUpTextEvents();
        }

        public void HighlightQuestion()
        {
            TextBoxes[TextBoxes.Count - 1].Highlight();
        }

        public void UnhighlightQuestion()
        {
            TextBoxes[TextBoxes.Count - 1].Unhighlight();
        }

        private void SetUpTextEvents()
        {
            if (TextBoxes != null)
            {
                foreach (IText paragraph in TextBoxes)
                {
                    paragraph.Pressed += TextButtonClick;
                    paragraph.PressMoved += TextMouseMove;
                    paragraph.Enable();
                }
            }
        }

        /// <summary>
        /// Opens the glossary only for a bolded instance of a glossary word and then clears any
        /// hover highlight. It does nothing while the book is disabled.
        /// </summary>
        protected void TextButtonClick(object sender, PressEventArgs args)
        {
            if (!_readableBook.IsEnabled)
                return;
            var paragraph = (IText)sender;
            // A null sender passes the cast and reaches this throw, while a sender that is not
            // IText fails at the cast itself.
            if (paragraph == null)
                throw new NullReferenceException("MouseLeftButtonHandler called from sender not of type IText");
            // The handler is detached while the glossary opens and reattached at the end, so an
            // exception in between leaves this box without its press handler.
            paragraph.Pressed -= TextButtonClick;
            TextInstance currentText = paragraph.GetTextInstanceAtPoint(args.Point);
            string curWord = currentText.Text.ToLower();
            // Unlike hovering, a press checks the boldness of the exact instance under the point,
            // not just any occurrence of the word.
            if (paragraph.IsBolded(curWord, currentText.Instance) && _data.ContainsGlossaryWord(curWord))
            {
                // The lowered word is mapped to the glossary's own key, and an empty result leaves
                // the glossary closed.
                string tempword = _readableBook.Glossary.GetCorrectGlossaryWord(curWord);
                if (!string.IsNullOrEmpty(tempword))
                {
                    var tempVar = new PassageGlossaryWord
                                  {
                                      Word = tempword, 
                                      Definition = _readableBook.Data.GetGlossaryObject(tempword).DefString, 
                                      WordAudio = null, 
                                      DefinitionAudio = null
                                  };
                    _readableBook.Glossary.GlossaryWord = tempVar;
                    _readableBook.Glossary.Open();
                }
            }
            if (_highlightedWord != null)
            {
                _highlightedWord.UnHighlightText((string)((Dictionary<string, object>)_highlightedWord.Vars)["Word"]);
                _highlightedWord = null;
            }
            paragraph.Pressed += TextButtonClick;
        }

        protected void TextMouseMove(object sender, PressEventArgs args)
        {
            if (!_readableBook.IsEnabled)
                return;
            var paragraph = (IText)sender;
            if (paragraph == null)
                throw new NullReferenceException("MouseLeftButtonHandler called from sender not of type IText");
            // The word is lowercased before both checks, so glossary matching here does not depend
            // on letter case.
            string curWord = paragraph.GetTextInstanceAtPoint(args.Point).Text.ToLower();
            if (paragraph.IsBolded(curWord) && _data.ContainsGlossaryWord(curWord))
            {
                if (!string.IsNullOrEmpty(curWord))
                {
                    // Moving onto a different glossary word calls UnderlineText on the old one
                    // rather than UnHighlightText, and then the new word takes over the stored
                    // slot.
                    if (_highlightedWord != null && (string)((Dictionary<string, object>)_highlightedWord.Vars)["Word"] != curWord)
                    {
                        _highlightedWord.UnderlineText((string)((Dictionary<string, object>)_highlightedWord.Vars)["Word"], 1);
                    }
                    _highlightedWord = paragraph;
                    ((Dictionary<string, object>)_highlightedWord.Vars)["Word"] = curWord;
                    paragraph.HighlightText(curWord);
                }
            }
            else if (_highlightedWord != null)
            {
                _highlightedWord.UnHighlightText((string)((Dictionary<string, object>)_highlightedWord.Vars)["Word"]);
                _highlightedWord = null;
            }
        }

        /// <summary>
        /// One blinker is created for each pair of text box and glossary word whose text contains
        /// the word as a case-sensitive substring and whose word is bolded and not grayed.
        /// </summary>
        public void StartBlinkingGlossWord()
        {
            foreach (IText paragraph in TextBoxes)
            {
                foreach (string glossWord in _glossWords)
                {
                    if (paragraph.GetText().Contains(glossWord) && !paragraph.IsTextGrayed(glossWord) && paragraph.IsBolded(glossWord))
                    {
                        // The word is copied into a local so that each lambda captures its own
                        // word for highlighting on the blink-on phase and un-highlighting on the
                        // blink-off phase.
                        string wordClosure = glossWord;
                        var blinkingGlossaryWord = new BlinkableGlossaryWord(_activity, paragraph, glossWord);
                        blinkingGlossaryWord.BlinkAction = (b) =>
                                                           {
                                                               if (b)
                                                                   blinkingGlossaryWord.Paragraph.HighlightText(wordClosure);
                                                               else
                                                                   blinkingGlossaryWord.Paragraph.UnHighlightText(wordClosure);
                                                           };
                        blinkingGlossaryWord.StartBlinking();
                        _blinkingGlossaryWords.Add(blinkingGlossaryWord);
                    }
                }
            }
        }

        public void StopBlinkingGlossWords()
        {
            // Stopped blinkers stay in the list, so each call reaches every blinker made since the
            // page was built.
            foreach (BlinkableGlossaryWord blinkingGlossaryWord in _blinkingGlossaryWords)
            {
                blinkingGlossaryWord.StopBlinking();
            }
        }
    }

    /// <summary>
    /// Wraps one glossary word in one text box so the activity's blink manager can toggle it;
    /// BlinkAction is called with the on or off phase.
    /// </summary>
    public class BlinkableGlossaryWord : IBlinkable
    {
        public IText Paragraph { get; set; }
        public string GlossaryWord { get; set; }
        private IBlinkManager BlinkManager { get; set; }

        public BlinkableGlossaryWord(Activity activity, IText paragraph, string glossaryWord)
        {
            Paragraph = paragraph;
            GlossaryWord = glossaryWord;
            BlinkManager = activity.BlinkManager;
        }

        public bool IsBlinking { get; set; }

        public bool IsOnBlink { get; set; }

        public Action<bool> BlinkAction { get; set; }

        public void AddToBlinkManager()
        {
            // Registers this word with the blink manager from the activity given to the
            // constructor.
            BlinkManager.StartBlinking(this);
        }

        public void RemoveFromBlinkManager()
        {
            BlinkManager.StopBlinking(this);
        }
    }
}
