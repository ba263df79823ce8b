/*
 * Builds a right-hand book page that shows a title, a fixed subtitle and one row per section, each
 * row pairing a left-aligned heading with a right-aligned page number. The constructor creates
 * every text sprite through Activity.InitializeText and lays the rows out top to bottom. It also
 * forwards each sprite's PressBegan, PressEnded and Pressed into typed events that callers
 * subscribe to through the public event accessors. SectionHeadings and PageNumbers are filled in
 * step, so the same index (section number minus one) addresses one row in both lists. Each heading
 * and page number also point at each other through their Vars entries. The enable, disable, flash
 * and play helpers all work off these lists, and Dispose releases the text sprites.
 */
#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuaviTix.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

#endregion

namespace Imagine.Activities.InformationalText
{
    using QuaviTix;

    public class TableOfContentsPage : TextBookPage, IDisposable
    {
        private const int TITLE_FONT_SIZE = 36;
        private const int SUBTITLE_FONT_SIZE = 24;
        private const int SECTION_FONT_SIZE = 18;
        private const double FONT_TO_PIXEL_RATIO = 1.6666666666666667;
        private const string SUBTITLE = "Table Of Contents";
        /// <summary>
        /// Applied only to the title; the subtitle and the section rows keep whatever font
        /// InitializeText gives them.
        /// </summary>
        private const FontFamily BOLD_ITALIC_FONT = FontFamily.ComicSansMsBoldItalic;

        /// <summary>
        /// Each pair holds the on-screen text and its narration audio; the constructor stores null
        /// as the audio for the title, the subtitle and every row.
        /// </summary>
        internal Tuple<IText, IAudio> Title;
        internal Tuple<IText, IAudio> SubTitle;

        /// <summary>
        /// Parallel to PageNumbers: entry k of each list belongs to the same section row, added in
        /// the order sections.Keys is enumerated. The index helpers below take a 1-based section
        /// number, so section 1 is entry 0; 0 or a number above the row count throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public List<Tuple<IText, IAudio>> SectionHeadings;
        public List<Tuple<IText, IAudio>> PageNumbers;

        /// <summary>
        /// Backing delegates for the public events below; the constructor's sprite handlers pass
        /// them to RaiseEvent whenever the matching sprite reports a press phase.
        /// </summary>
        private EventHandler<TitleEventArgs> _TitlePressBegan;
        private EventHandler<TitleEventArgs> _TitlePressEnded;
        private EventHandler<TitleEventArgs> _TitlePressed;
        private EventHandler<SubTitleEventArgs> _SubTitlePressBegan;
        private EventHandler<SubTitleEventArgs> _SubTitlePressEnded;
        private EventHandler<SubTitleEventArgs> _SubTitlePressed;
        private EventHandler<SectionHeadingEventArgs> _SectionHeadingPressBegan;
        private EventHandler<SectionHeadingEventArgs> _SectionHeadingPressEnded;
        private EventHandler<SectionHeadingEventArgs> _SectionHeadingPressed;
        private EventHandler<PageNumberEventArgs> _PageNumberPressBegan;
        private EventHandler<PageNumberEventArgs> _PageNumberPressEnded;
        private EventHandler<PageNumberEventArgs> _PageNumberPressed;

        /// <summary>
        /// Explicit accessors store subscribers in the matching private delegate, which is what the
        /// sprite handlers raise.
        /// </summary>
        public event EventHandler<TitleEventArgs> TitlePressBegan
        {
            add { _TitlePressBegan += value; }
            remove { _TitlePressBegan -= value; }
        }

        public event EventHandler<TitleEventArgs> TitlePressEnded
        {
            add { _TitlePressEnded += value; }
            remove { _TitlePressEnded -= value; }
        }

        public event EventHandler<TitleEventArgs> TitlePressed
        {
            add { _TitlePressed += value; }
            remove { _TitlePressed -= value; }
        }

        public event EventHandler<SubTitleEventArgs> SubTitlePressBegan
        {
            add { _SubTitlePressBegan += value; }
            remove { _SubTitlePressBegan -= value; }
        }

        public event EventHandler<SubTitleEventArgs> SubTitlePressEnded
        {
            add { _SubTitlePressEnded += value; }
            remove { _SubTitlePressEnded -= value; }
        }

        public event EventHandler<SubTitleEventArgs> SubTitlePressed
        {
            add { _SubTitlePressed += value; }
            remove { _SubTitlePressed -= value; }
        }

        public event EventHandler<SectionHeadingEventArgs> SectionHeadingPressBegan
        {
            add { _SectionHeadingPressBegan += value; }
            remove { _SectionHeadingPressBegan -= value; }
        }

        public event EventHandler<SectionHeadingEventArgs> SectionHeadingPressEnded
        {
            add { _SectionHeadingPressEnded += value; }
            remove { _SectionHeadingPressEnded -= value; }
        }

        public event EventHandler<SectionHeadingEventArgs> SectionHeadingPressed
        {
            add { _SectionHeadingPressed += value; }
            remove { _SectionHeadingPressed -= value; }
        }

        public event EventHandler<PageNumberEventArgs> PageNumberPressBegan
        {
            add { _PageNumberPressBegan += value; }
            remove { _PageNumberPressBegan -= value; }
        }

        public event EventHandler<PageNumberEventArgs> PageNumberPressEnded
        {
            add { _PageNumberPressEnded += value; }
            remove { _PageNumberPressEnded -= value; }
        }

        public event EventHandler<PageNumberEventArgs> PageNumberPressed
        {
            add { _PageNumberPressed += value; }
            remove { _PageNumberPressed -= value; }
        }

        /// <summary>
        /// width and height go straight to the base page along with Side.Right; sections maps each
        /// heading string to the page number shown beside it.
        /// </summary>
        internal TableOfContentsPage(Activity activity,
                                     TextBook parentBook,
                                     string title,
                                     Dictionary<string, int> sections,
                                     double width = 355d,
                                     double height = 547d)
            : base(activity, parentBook, Side.Right, null, width, height)
        {
            Type = ContentType.TableOfContents;

            // Title 
            Title = new Tuple<IText, IAudio>(Activity.InitializeText(title,
                                                                     Background.Width,
                                                                     60.0,
                                                                     new Point(0,37),
                                                                     Background,
                                                                     TITLE_FONT_SIZE),
                                                                     null);
            Title.Item1.FontFamily = BOLD_ITALIC_FONT;
            // The constructor argument captured here is what TitleEventArgs carries, not the
            // sprite's current text.
            Title.Item1.PressBegan += (s, e) =>
                {
                    _TitlePressBegan.RaiseEvent(s, new TitleEventArgs { Title = title });
                };

            Title.Item1.PressEnded += (s, e) =>
                {
                    _TitlePressEnded.RaiseEvent(s, new TitleEventArgs { Title = title });
                };

            Title.Item1.Pressed += (s, e) =>
                {
                    _TitlePressed.RaiseEvent(s, new TitleEventArgs { Title = title });
                };

            // Centring spans the whole page because the title was sized to the full
            // Background.Width at x 0 (y 37, height 60); the subtitle below uses the same width at
            // y 130.
            Title.Item1.TextAlignment = TextAlignment.Center;
            Title.Item1.SetHighlightColor(PageDefaults.TEXT_COLOR);

            // SubTitle
            SubTitle = new Tuple<IText, IAudio>(Activity.InitializeText(SUBTITLE,
                                                                        Background.Width,
                                                                        40.0,
                                                                        new Point(0,130),
                                                                        Background,
                                                                        SUBTITLE_FONT_SIZE),
                                                                        null);
            // Subtitle events always report the SUBTITLE constant.
            SubTitle.Item1.PressBegan += (s, e) =>
                {
                    _SubTitlePressBegan.RaiseEvent(s, new SubTitleEventArgs { SubTitle = SUBTITLE });
                };

            SubTitle.Item1.PressEnded += (s, e) =>
                {
                    _SubTitlePressEnded.RaiseEvent(s, new SubTitleEventArgs { SubTitle = SUBTITLE });
                };

            SubTitle.Item1.Pressed += (s, e) =>
                {
                    _SubTitlePressed.RaiseEvent(s, new SubTitleEventArgs { SubTitle = SUBTITLE });
                };

            SubTitle.Item1.TextAlignment = TextAlignment.Center;
            SubTitle.Item1.SetHighlightColor(PageDefaults.TEXT_COLOR);

            // Sections
            var i = 0;
            // i counts rows and indexes the two lists; j counts 30-pixel line slots and advances
            // by two for a wrapped heading, so the two drift apart after the first long heading.
            var j = 0;
            // Right edge for the rows, 12 pixels in from the background edge: page numbers end
            // here and headings stop 20 pixels short of it.
            var pageNumberWidth = Background.Width - 12;

            // Filled with one entry per dictionary key; an empty sections dictionary leaves both
            // lists empty, so every per-section helper then throws.
            SectionHeadings = new List<Tuple<IText, IAudio>>();
            PageNumbers = new List<Tuple<IText, IAudio>>(); 

            foreach (var section in sections.Keys)
            {
                // Rows start at y 185 and step 30 per slot; slots 0, 1 and 2 give y 185, 215 and
                // 245.
                var nextHeight = 185 + j*30;

                PageNumbers.Add(new Tuple<IText, IAudio>(Activity.InitializeText((sections[section]).ToString(CultureInfo.InvariantCulture),
                    SECTION_FONT_SIZE,Background), null));

                var currentPageNumber = PageNumbers[i].Item1;
                var currentSection = section;

                // The handlers hooked here read the dictionary only when a press happens, so
                // moving or resizing the sprite afterwards does not affect them.
                SetupPageNumberEvents(sections, currentPageNumber, currentSection);
               
                // Positioned with the sprite's natural width so its right edge lands on
                // pageNumberWidth; with a 355-wide background and a 20-wide number, x is 343 - 20
                // = 323. The width is multiplied by four only afterwards, so the left edge stays
                // at 323 and the box becomes 80 wide.
                currentPageNumber.Location = new Point(pageNumberWidth - currentPageNumber.Width, nextHeight);
                currentPageNumber.Width = currentPageNumber.Width*4;

                currentPageNumber.SetHighlightColor(PageDefaults.TEXT_COLOR);

                SectionHeadings.Add(new Tuple<IText, IAudio>(Activity.InitializeText(section,
                                                                                     pageNumberWidth - 20,
                                                                                     30,
                                                                                     new Point(0, nextHeight),
                                                                                     Background,
                                                                                     SECTION_FONT_SIZE),
                                                                                     null));
                // SectionHeadings[i] was added in this same pass as PageNumbers[i], which keeps
                // the two lists aligned.
                var currentHeadingText = SectionHeadings[i].Item1;

                SetupSectionHeadingEvents(currentHeadingText);
                
                currentHeadingText.TextAlignment = TextAlignment.Left;
                currentHeadingText.SetHighlightColor(PageDefaults.TEXT_COLOR);

                // These cross-links are what GetSectionHeadingByPageNumberText and
                // GetPageNumberBySectionHeadingText read back; the key strings must match those
                // lookups exactly.
                currentPageNumber.Vars["SectionHeading"] = currentHeadingText;
                currentHeadingText.Vars["PageNumber"] = currentPageNumber;

                var headingWord = currentHeadingText.GetText();

                // Headings longer than 34 characters get word wrap and double height, as does
                // their page number, and they take two line slots. If the first heading has 40
                // characters, j goes from 0 to 2 and the next row sits at 185 + 2*30 = 245 instead
                // of 215.
                if (headingWord.Length > 34)
                {
                    currentHeadingText.WordWrap = true;
                    currentHeadingText.Height = currentHeadingText.Height*2;
                    currentPageNumber.Height = currentPageNumber.Height*2;
                    j++;
                }
                j++;
                i++;
            }
        }

        private void SetupSectionHeadingEvents(IText sectionHeadingText)
        {
            sectionHeadingText.PressBegan += (s, e) =>
                {
                    // The heading text is read when the press happens, so any later change to the
                    // sprite's text is what the event reports.
                    _SectionHeadingPressBegan.RaiseEvent(s, new SectionHeadingEventArgs { SectionHeading = sectionHeadingText.GetText() });
                };

            sectionHeadingText.PressEnded += (s, e) =>
                {
                    _SectionHeadingPressEnded.RaiseEvent(s, new SectionHeadingEventArgs { SectionHeading = sectionHeadingText.GetText() });
                };

            sectionHeadingText.Pressed += (s, e) =>
                {
                    _SectionHeadingPressed.RaiseEvent(s as IText, new SectionHeadingEventArgs { SectionHeading = sectionHeadingText.GetText() });
                };
        }

        private void SetupPageNumberEvents(Dictionary<string, int> sections, IText pageNumberText, string sectionClosure)
        {
            pageNumberText.PressBegan += (s, e) =>
                {
                    // The page number is looked up in the captured sections dictionary at press
                    // time, keyed by this row's heading string. Changing that dictionary after
                    // construction changes what the event reports but not the text on screen.
                    _PageNumberPressBegan.RaiseEvent(s, new PageNumberEventArgs { PageNumber = sections[sectionClosure] });
                };

            pageNumberText.PressEnded += (s, e) =>
                {
                    _PageNumberPressEnded.RaiseEvent(s, new PageNumberEventArgs { PageNumber = sections[sectionClosure] });
                };

            pageNumberText.Pressed += (s, e) =>
                {
                    _PageNumberPressed.RaiseEvent(s, new PageNumberEventArgs { PageNumber = sections[sectionClosure] });
                };
        }
       
        /// <summary>
        /// Matches the displayed text against the invariant-culture string of pageNumber. Single
        /// throws InvalidOperationException when no row shows that number or when two sections
        /// share it.
        /// </summary>
        public IText GetTextByPageNumber(int pageNumber)
        {
            return PageNumbers.Single(tuple => tuple.Item1.GetText() == pageNumber.ToString(CultureInfo.InvariantCulture)).Item1;
        }

        /// <summary>
        /// Same match as GetTextByPageNumber but returns the audio half, which the constructor
        /// leaves null.
        /// </summary>
        public IAudio GetAudioByPageNumber(int pageNumber)
        {
            return PageNumbers.Single(tuple => tuple.Item1.GetText() == pageNumber.ToString(CultureInfo.InvariantCulture)).Item2;
        }

        /// <summary>
        /// Reads the Vars link written in the constructor, so the argument should be a page-number
        /// sprite created by this page.
        /// </summary>
        public IText GetSectionHeadingByPageNumberText(IText pageNumberText)
        {
            return (IText)pageNumberText.Vars["SectionHeading"];
        }

        public IText GetPageNumberBySectionHeadingText(IText sectionHeadingText)
        {
            return (IText)sectionHeadingText.Vars["PageNumber"];
        }

        /// <summary>
        /// Enables the title and subtitle, then every heading, then every page number; Disable
        /// follows the same order.
        /// </summary>
        public override void Enable()
        {
            EnableTitle();
            EnableSectionTitles();
            EnablePageNumbers();
        }

        public override void Disable()
        {
            DisableTitle();
            DisableSectionTitles();
            DisablePageNumbers();
        }

        public void EnableTitle()
        {
            Title.Item1.Enable();
            SubTitle.Item1.Enable();
        }

        public void DisableTitle()
        {
            Title.Item1.Disable();
            SubTitle.Item1.Disable();
        }

        public void EnableSectionTitles()
        {
            SectionHeadings.ForEach(tuple => tuple.Item1.Enable());
        }

        public void DisableSectionTitles()
        {
            SectionHeadings.ForEach(tuple => tuple.Item1.Disable());
        }

        /// <summary>
        /// sectionNumber is 1-based and follows the row order of the sections dictionary.
        /// </summary>
        public void EnableSectionTitle(int sectionNumber)
        {
            SectionHeadings[sectionNumber - 1].Item1.Enable();
        }

        public void DisableSectionTitle(int sectionNumber)
        {
            SectionHeadings[sectionNumber - 1].Item1.Disable();
        }

        public void EnablePageNumber(int sectionNumber)
        {
            PageNumbers[sectionNumber - 1].Item1.Enable();
        }

        public void DisablePageNumber(int sectionNumber)
        {
            PageNumbers[sectionNumber - 1].Item1.Disable();
        }

        public void EnablePageNumbers()
        {
            PageNumbers.ForEach(tuple => tuple.Item1.Enable());
        }

        public void DisablePageNumbers()
        {
            PageNumbers.ForEach(tuple => tuple.Item1.Disable());   
        }

        public void PlayTitle()
        {
            Activity.AudioManager.Play(Title.Item2);
        }
        
        public void PlaySubTitle()
        {
            Activity.AudioManager.Play(SubTitle.Item2);
        }

        /// <summary>
        /// Finds the row by reference equality with the given sprite; Single throws if the sprite
        /// is not one of this page's headings.
        /// </summary>
        public void PlaySectionHeading(IText sectionHeading)
        {
            Activity.AudioManager.Play(SectionHeadings.Single(tuple => tuple.Item1 == sectionHeading).Item2);
        }

        public void PlayPageNumber(int pageNumber)
        {
            Activity.AudioManager.Play(GetAudioByPageNumber(pageNumber));
        }

        /// <summary>
        /// Flashes both halves of the row so the heading and its page number blink together; the
        /// page-number variants below touch only the number.
        /// </summary>
        public void StartFlashingSectionHeading(int sectionNumber)
        {
            SectionHeadings[sectionNumber - 1].Item1.StartFlashing();
            PageNumbers[sectionNumber - 1].Item1.StartFlashing();
        }

        public void StopFlashingSectionHeading(int sectionNumber)
        {
            SectionHeadings[sectionNumber - 1].Item1.StopFlashing();
            PageNumbers[sectionNumber - 1].Item1.StopFlashing();
        }

        public void StartFlashingPageNumber(int sectionNumber)
        {
            PageNumbers[sectionNumber - 1].Item1.StartFlashing();
        }

        public void StopFlashingPageNumber(int sectionNumber)
        {
            PageNumbers[sectionNumber - 1].Item1.StopFlashing();
        }

        /// <summary>
        /// Disposes the text sprites of the title, the subtitle and every row; the audio halves are
        /// not touched here.
        /// </summary>
        public void Dispose()
        {
            Title.Item1.Dispose();
            SubTitle.Item1.Dispose();

            foreach (var tuple in SectionHeadings)
            {
                tuple.Item1.Dispose();
            }

            foreach (var tuple in PageNumbers)
            {
                tuple.Item1.Dispose();
            }
        }
    }

    /// <summary>
    /// Carries the title string the page was constructed with.
    /// </summary>
    public class TitleEventArgs : EventArgs
    {
        public String Title { get; set; }
    }

    /// <summary>
    /// This page sets it only to the SUBTITLE constant.
    /// </summary>
    public class SubTitleEventArgs : EventArgs
    {
        public String SubTitle { get; set; }
    }

    /// <summary>
    /// Holds the sections dictionary value for the pressed row at the moment of the press.
    /// </summary>
    public class PageNumberEventArgs : EventArgs
    {
        public int PageNumber { get; set; }
    }
}
