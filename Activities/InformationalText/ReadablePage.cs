/*
 * Lays out one textbook page from an ordered list of heading and body strings, then handles press
 * events and visual emphasis on the result. The constructor attaches the images, optional chart
 * and optional sidebar under Background and re-raises their press events through the page's own
 * events. PopulateParagraphs builds the page heading, section headings and body paragraphs from a
 * start index until the text nears the page bottom. It keeps each subscribed handler in a per-text
 * dictionary so the handler can later be detached or reattached. The other methods enable,
 * disable, bold, highlight, flash, gray and dispose these pieces, and most of them read
 * SectionHeadings or Paragraphs, which this class assigns only in PopulateParagraphs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface;
using Imagine.Interface.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;


namespace Imagine.Activities.InformationalText
{
    /// <summary>
    /// Every page-level event below has a private backing delegate with explicit add/remove
    /// accessors, so the class itself can call RaiseEvent on the field from the lambdas it
    /// subscribes to child elements.
    /// </summary>
    public class ReadablePage : TextBookPage, IDisposable
    {
        /// <summary>
        /// Source strings in reading order. The index of a string here is the paragraph number
        /// passed to TextBookParagraph and the value stored in StartingParagraph and
        /// EndingParagraph.
        /// </summary>
        private readonly List<string> _headingsAndText;

        /// <summary>
        /// Page heading text locations recorded when a press begins and restored by position when
        /// it ends. This relies on PageHeading.Texts keeping the same count and order between the
        /// two events.
        /// </summary>
        private List<Point> _oldLocs;

        /// <summary>
        /// Index into _headingsAndText at which the last completed PopulateParagraphs call started
        /// laying out text.
        /// </summary>
        public int StartingParagraph { get; private set; }

        /// <summary>
        /// Assigned only when layout overflows the page, as the index of the string that crossed
        /// the limit. If every remaining string fits, it keeps its previous value, which is 0
        /// before any overflow.
        /// </summary>
        public int EndingParagraph { get; private set; }

        /// <summary>
        /// Set by BoldGlossaryWords to the text where the correct glossary word was bolded. It
        /// keeps an earlier value when a later call does not find that word.
        /// </summary>
        public IText CorrectGlossaryText { get; private set; }

        /// <summary>
        /// Exact full heading strings treated as chart headings: they get no section heading
        /// handlers and are skipped by enabling, flashing and highlighting of section headings.
        /// </summary>
        private string[] _chartHeadings { get; set; }

        /// <summary>
        /// Exact heading strings that DisableSectionHeadings disables when called with
        /// hiddenHeadingsOnly set. Nothing else in this class reads it.
        /// </summary>
        private string[] _disableHeadings { get; set; }

        // PageHeading
        public TextBookParagraph PageHeading { get; set; }

        /// <summary>
        /// Page heading events report the word found under the press point of the pressed heading
        /// text.
        /// </summary>
        private EventHandler<PageHeadingEventArgs> _pageHeadingPressBegan;
        public event EventHandler<PageHeadingEventArgs> PageHeadingPressBegan
        {
            add { _pageHeadingPressBegan += value; }
            remove { _pageHeadingPressBegan -= value; }
        }

        private EventHandler<PageHeadingEventArgs> _pageHeadingPressEnded;
        public event EventHandler<PageHeadingEventArgs> PageHeadingPressEnded
        {
            add { _pageHeadingPressEnded += value; }
            remove { _pageHeadingPressEnded -= value; }
        }

        private EventHandler<PageHeadingEventArgs> _pageHeadingPressed;
        public event EventHandler<PageHeadingEventArgs> PageHeadingPressed
        {
            add { _pageHeadingPressed += value; }
            remove { _pageHeadingPressed -= value; }
        }


        // SectionHeadings
        public List<TextBookParagraph> SectionHeadings { get; set; }

        /// <summary>
        /// Section heading events carry the heading string captured when the handler was set up,
        /// plus the press point.
        /// </summary>
        private EventHandler<SectionHeadingEventArgs> _sectionHeadingPressBegan;
        public event EventHandler<SectionHeadingEventArgs> SectionHeadingPressBegan
        {
            add { _sectionHeadingPressBegan += value; }
            remove { _sectionHeadingPressBegan -= value; }
        }

        private EventHandler<SectionHeadingEventArgs> _sectionHeadingPressEnded;
        public event EventHandler<SectionHeadingEventArgs> SectionHeadingPressEnded
        {
            add { _sectionHeadingPressEnded += value; }
            remove { _sectionHeadingPressEnded -= value; }
        }

        private EventHandler<SectionHeadingEventArgs> _sectionHeadingPressed;
        public event EventHandler<SectionHeadingEventArgs> SectionHeadingPressed
        {
            add { _sectionHeadingPressed += value; }
            remove { _sectionHeadingPressed -= value; }
        }

        // Paragraphs
        public List<TextBookParagraph> Paragraphs { get; set; }

        /// <summary>
        /// Paragraph events carry the word under the press point; began and pressed fire only for
        /// bolded words, ended for any non-empty word.
        /// </summary>
        private EventHandler<ParagraphEventArgs> _paragraphPressBegan;
        public event EventHandler<ParagraphEventArgs> ParagraphPressBegan
        {
            add { _paragraphPressBegan += value; }
            remove { _paragraphPressBegan -= value; }
        }

        private EventHandler<ParagraphEventArgs> _paragraphPressEnded;
        public event EventHandler<ParagraphEventArgs> ParagraphPressEnded
        {
            add { _paragraphPressEnded += value; }
            remove { _paragraphPressEnded -= value; }
        }

        private EventHandler<ParagraphEventArgs> _paragraphPressed;
        public event EventHandler<ParagraphEventArgs> ParagraphPressed
        {
            add { _paragraphPressed += value; }
            remove { _paragraphPressed -= value; }
        }

        // Sidebar
        public Sidebar Sidebar { get; private set; }

        /// <summary>
        /// Sidebar events pass through the sidebar's own sender with a new SidebarEventArgs that
        /// this class fills with nothing.
        /// </summary>
        private EventHandler<SidebarEventArgs> _sidebarPressBegan;
        public event EventHandler<SidebarEventArgs> SidebarPressBegan
        {
            add { _sidebarPressBegan += value; }
            remove { _sidebarPressBegan -= value; }
        }

        private EventHandler<SidebarEventArgs> _sidebarPressEnded;
        public event EventHandler<SidebarEventArgs> SidebarPressEnded
        {
            add { _sidebarPressEnded += value; }
            remove { _sidebarPressEnded -= value; }
        }

        private EventHandler<SidebarEventArgs> _sidebarPressed;
        public event EventHandler<SidebarEventArgs> SidebarPressed
        {
            add { _sidebarPressed += value; }
            remove { _sidebarPressed -= value; }
        }

        // Captions
        private EventHandler<CaptionEventArgs> _captionPressBegan;
        /// <summary>
        /// Caption events are forwarded from every image that had a caption at construction time.
        /// </summary>
        public event EventHandler<CaptionEventArgs> CaptionPressBegan
        {
            add { _captionPressBegan += value; }
            remove { _captionPressBegan -= value; }
        }

        private EventHandler<CaptionEventArgs> _captionPressEnded;
        public event EventHandler<CaptionEventArgs> CaptionPressEnded
        {
            add { _captionPressEnded += value; }
            remove { _captionPressEnded -= value; }
        }

        private EventHandler<CaptionEventArgs> _captionPressed;
        public event EventHandler<CaptionEventArgs> CaptionPressed
        {
            add { _captionPressed += value; }
            remove { _captionPressed -= value; }
        }

        // Images
        public List<TextBookImage> Images { get; private set; }

        /// <summary>
        /// Photo events are shared by the images and the chart, so a listener can tell them apart
        /// only by the sender.
        /// </summary>
        private EventHandler<PhotoEventArgs> _photoPressBegan;
        public event EventHandler<PhotoEventArgs> PhotoPressBegan
        {
            add { _photoPressBegan += value; }
            remove { _photoPressBegan -= value; }
        }

        private EventHandler<PhotoEventArgs> _photoPressEnded;
        public event EventHandler<PhotoEventArgs> PhotoPressEnded
        {
            add { _photoPressEnded += value; }
            remove { _photoPressEnded -= value; }
        }

        private EventHandler<PhotoEventArgs> _photoPressed;
        public event EventHandler<PhotoEventArgs> PhotoPressed
        {
            add { _photoPressed += value; }
            remove { _photoPressed -= value; }
        }


        


        // Chart
        public TextBookImage Chart { get; private set; }



        /// <summary>
        /// Each dictionary maps a text to the exact delegate instance subscribed to it. Lambdas
        /// cannot be unsubscribed by writing a new lambda, so these stored references are what the
        /// Disable and Enable event methods add and remove.
        /// </summary>
        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _pageHeadingPressBeganEventHandler;
        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _pageHeadingPressMovedEventHandler;
        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _pageHeadingPressEndedEventHandler;
        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _pageHeadingPressedEventHandler;

        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _sectionHeadingPressBeganEventHandler;
        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _sectionHeadingPressEndedEventHandler;
        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _sectionHeadingPressedEventHandler;

        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _paragraphPressBeganEventHandler;
        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _paragraphPressEndedEventHandler;
        private readonly Dictionary<IText, EventHandler<PressEventArgs>> _paragraphPressedEventHandler;

        /// <summary>
        /// Width and height default to 355 by 547, and Background.Height is what PopulateParagraphs
        /// measures overflow against. Text layout is deferred to PopulateParagraphs; the
        /// constructor only wires the non-text elements.
        /// </summary>
        public ReadablePage(Activity activity, TextBook parentBook, Side side,
            List<TextBookImage> images, List<string> headingsAndText, TextBookImage chart = null, Sidebar sidebar = null, double width = 355, double height = 547, string[] chartHeadings = null, string[] disableHeadings = null)
            : base(activity, parentBook, side, null, width, height)
        {
            Type = ContentType.Section;

            Images = images;
            Chart = chart;
            Sidebar = sidebar;
            // The list is stored by reference, so changes made to it by the caller are seen by
            // later PopulateParagraphs calls.
            _headingsAndText = headingsAndText;

            _chartHeadings = chartHeadings;
            _disableHeadings = disableHeadings;

            _pageHeadingPressBeganEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();
            _pageHeadingPressMovedEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();
            _pageHeadingPressEndedEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();
            _pageHeadingPressedEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();

            _sectionHeadingPressBeganEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();
            _sectionHeadingPressEndedEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();
            _sectionHeadingPressedEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();

            _paragraphPressBeganEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();
            _paragraphPressEndedEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();
            _paragraphPressedEventHandler = new Dictionary<IText, EventHandler<PressEventArgs>>();

            // Images
            foreach (var image in Images)
            {
                // Images are placed under Background and made visible here, so they appear even
                // before any text is laid out.
                image.ChangeParentTo(Background);
                image.Visible = true;

                // Caption handlers are attached only when a caption exists, matching the null
                // checks in EnableCaptions and DisableCaptions. Each forwarding lambda keeps the
                // original sender s and drops the image's own event args.
                if (image.Caption != null)
                {
                    image.CaptionPressBegan += (s, e) => _captionPressBegan.RaiseEvent(s, new CaptionEventArgs());
                    image.CaptionPressEnded += (s, e) => _captionPressEnded.RaiseEvent(s, new CaptionEventArgs());
                    image.CaptionPressed += (s, e) => _captionPressed.RaiseEvent(s, new CaptionEventArgs());
                }

                // Photo forwarding is likewise conditional on Graphic, although EnablePhotos,
                // DisablePhotos and GrayPhotosAndCaptions dereference Graphic without checking.
                if (image.Graphic != null)
                {
                    image.PhotoPressBegan += (s, e) => _photoPressBegan.RaiseEvent(s, new PhotoEventArgs());
                    image.PhotoPressEnded += (s, e) => _photoPressEnded.RaiseEvent(s, new PhotoEventArgs());
                    image.PhotoPressed += (s, e) => _photoPressed.RaiseEvent(s, new PhotoEventArgs());
                }
            }

            // Chart
            if (Chart != null)
            {
                Chart.ChangeParentTo(Background);
                Chart.Visible = true;

                // The chart raises the same photo events as the images rather than events of its
                // own.
                Chart.PhotoPressBegan += (s, e) => _photoPressBegan.RaiseEvent(s, new PhotoEventArgs());
                Chart.PhotoPressEnded += (s, e) => _photoPressEnded.RaiseEvent(s, new PhotoEventArgs());
                Chart.PhotoPressed += (s, e) => _photoPressed.RaiseEvent(s, new PhotoEventArgs());
            }

            // Sidebar
            if (Sidebar != null)
            {
                Sidebar.ChangeParentTo(Background);
                Sidebar.Visible = true;
                // The sidebar's heading and content have their own Visible flags, so each is set
                // alongside the sidebar itself.
                Sidebar.Heading.Visible = true;
                Sidebar.Content.Visible = true;

                Sidebar.PressBegan += (s, e) => _sidebarPressBegan.RaiseEvent(s, new SidebarEventArgs());
                Sidebar.PressEnded += (s, e) => _sidebarPressEnded.RaiseEvent(s, new SidebarEventArgs());
                Sidebar.Pressed += (s, e) => _sidebarPressed.RaiseEvent(s, new SidebarEventArgs());
            }

            
            // Starts empty; the page heading press handlers fill it on press began and clear it on
            // press ended.
            _oldLocs = new List<Point>();
        }

        

        /// <summary>
        /// Lays out text starting at startingParagraph and stops at the first string whose bottom
        /// edge comes within 43 units of Background.Height, counting the 35 and 8 below.
        /// </summary>
        public void PopulateParagraphs(int startingParagraph)
        {
            // Does nothing unless Background is visible and its screen origin lies within 0..800
            // by 0..600. For example, ScreenX = -10 returns at once and leaves StartingParagraph
            // and the old lists unchanged. Only the origin is tested, not the far corner.
            if (Background.ScreenX < 0 || Background.ScreenX > 800 || Background.ScreenY < 0 || Background.ScreenY > 600 || !Background.Visible)
                return;


            // Reset
            StartingParagraph = startingParagraph;

            // Fresh lists replace the previous ones on each call. PageHeading is not reset, so it
            // keeps its old value when the new range has no page heading.
            SectionHeadings = new List<TextBookParagraph>();
            Paragraphs = new List<TextBookParagraph>();

            // Start position
            double y = 4;

            // y is the top of the next block; after each block it becomes that block's bottom edge
            // (Location.Y + Height), so blocks stack with no added gap.
            for (var i = StartingParagraph; i < _headingsAndText.Count; i++)
            {
                // Create the paragraph and add it to the instance
                var paragraph = new TextBookParagraph(Activity, this, _headingsAndText[i], ParentBook.Data.ParaFontSize, i, y);

                // The page heading test runs before the section heading test, so a string matching
                // both becomes the page heading.
                if (_headingsAndText[i].IsPageHeading())
                {
                    PageHeading = paragraph;

                    // Subscribes handlers to every text of the heading just assigned; a second
                    // page heading in the range replaces PageHeading while the first one's texts
                    // stay subscribed.
                    SetupPageHeadingEvents();

                    y = PageHeading.Location.Y + PageHeading.Height;
                }
                else if (_headingsAndText[i].IsSectionHeading())
                {
                    SectionHeadings.Add(paragraph);
                    // Only the first text of a section heading gets press handlers;
                    // StartFlashingSectionHeading and GraySectionHeadings also act on that first
                    // text only.
                    SetupSectionHeadingEvents(SectionHeadings.Last().Texts.First());


                    y = SectionHeadings.Last().Location.Y + SectionHeadings.Last().Height;
                }
                else
                {
                    Paragraphs.Add(paragraph);
                    // Every text of a body paragraph gets its own handlers, because a paragraph
                    // can span several texts.
                    Paragraphs.Last().Texts.ForEach(SetupParagraphEvents);

                    y = Paragraphs.Last().Location.Y + Paragraphs.Last().Height;
                }

                // If the text is going past the bounds of the page, don't add the text
                const double bottom = 35;
                // With the default height 547, bottom 35 and margin 8, layout stops once y exceeds
                // 504. If paragraph 7 ends at y = 510, then 510 + 43 = 553 > 547, so
                // EndingParagraph = 7 and paragraph 7 is still in its list, having been added
                // before this check.
                const double margin = 8;
                if (y + bottom + margin > Background.Height)
                {
                    EndingParagraph = i;
                    break;
                }
            }
        }

        /// <summary>
        /// Creates one set of three handlers shared by all page heading texts and records the same
        /// delegates against each text, so DisablePageHeadingEvents can detach them one text at a
        /// time.
        /// </summary>
        private void SetupPageHeadingEvents()
        {
            // Press Began
            EventHandler<PressEventArgs> handleBegan = (s, e) =>
            {
                foreach (var text in PageHeading.Texts)
                {
                    // Records the location of every heading text, not just the pressed one, so a
                    // drag of any text can be undone for all of them.
                    _oldLocs.Add(text.Location);
                }

                // The reported Heading is the word under the press point of the pressed text,
                // found by hit testing, not the whole heading string.
                _pageHeadingPressBegan.RaiseEvent(s, new PageHeadingEventArgs
                {
                    Heading = (s as IText).GetTextInstanceAtPoint(e.Point).Text
                });
            };

            // Press Ended
            EventHandler<PressEventArgs> handleEnded = (s, e) =>
            {
                // The ended event is raised before the snap back, so listeners still see the
                // dragged positions.
                _pageHeadingPressEnded.RaiseEvent(s, new PageHeadingEventArgs
                {
                    Heading = (s as IText).GetTextInstanceAtPoint(e.Point).Text
                });

                // Snap back
                for (var i = 0; i < PageHeading.Texts.Count; i++)
                {
                    // Restores by index, so _oldLocs[i] must belong to PageHeading.Texts[i]; this
                    // holds as long as the texts list was not changed during the press.
                    var text = PageHeading.Texts[i];
                    text.Location = _oldLocs[i];
                }
                // Clearing makes the next press record locations from an empty list; without it,
                // indexes would point at stale locations from an earlier press.
                _oldLocs.Clear();
            };

            // Pressed
            EventHandler<PressEventArgs> handlePressed = (s, e) =>
            {
                _pageHeadingPressed.RaiseEvent(s, new PageHeadingEventArgs
                {
                    Heading = (s as IText).GetTextInstanceAtPoint(e.Point).Text
                });
            };

            // Add the events
            foreach (var text in PageHeading.Texts)
            {
                // The heading texts are new objects on each PopulateParagraphs call, so the
                // dictionary Add below does not meet an existing key for them.
                text.PressBegan += handleBegan;
                text.PressEnded += handleEnded;
                text.Pressed += handlePressed;

                _pageHeadingPressBeganEventHandler.Add(text, handleBegan);
                _pageHeadingPressEndedEventHandler.Add(text, handleEnded);
                _pageHeadingPressedEventHandler.Add(text, handlePressed);
            }
        }

        /// <summary>
        /// Dragging works together with the snap back in the ended handler: a heading can be moved
        /// while pressed and returns to its place on release. Requires PageHeading to be set.
        /// </summary>
        public void EnablePageHeadingMoveEvent()
        {
            foreach (var text in PageHeading.Texts)
            {
                text.Dragging.IsEnabled = true;
            }
        }

        /// <summary>
        /// Turns dragging off on every page heading text; requires PageHeading to be set.
        /// </summary>
        public void DisablePageHeadingMoveEvent()
        {
            foreach (var text in PageHeading.Texts)
            {
                text.Dragging.IsEnabled = false;
            }
        }

        /// <summary>
        /// Detaches only the delegates stored for this text; a text with no stored handlers is left
        /// unchanged. The entries stay in the dictionaries afterward.
        /// </summary>
        public void DisablePageHeadingEvents(IText pageHeading)
        {
            if (_pageHeadingPressBeganEventHandler.ContainsKey(pageHeading))
            {
                pageHeading.PressBegan -= _pageHeadingPressBeganEventHandler[pageHeading];
            }
            if (_pageHeadingPressMovedEventHandler.ContainsKey(pageHeading))
            {
                pageHeading.PressMoved -= _pageHeadingPressMovedEventHandler[pageHeading];
            }
            if (_pageHeadingPressEndedEventHandler.ContainsKey(pageHeading))
            {
                pageHeading.PressEnded -= _pageHeadingPressEndedEventHandler[pageHeading];
            }
            if (_pageHeadingPressedEventHandler.ContainsKey(pageHeading))
            {
                pageHeading.Pressed -= _pageHeadingPressedEventHandler[pageHeading];
            }
        }

        

        /// <summary>
        /// Chart headings return before anything is subscribed or stored, so
        /// DisableSectionHeadingEvents finds no entry for them and changes nothing.
        /// </summary>
        private void SetupSectionHeadingEvents(IText sectionHeading)
        {
            // Ignore chart headings
            if (IsChartHeading(sectionHeading))
                return;

            // The heading string is read once here, so every event from this heading reports this
            // value even if the text's contents change later.
            var sh = sectionHeading.GetText();

            // Press Began
            EventHandler<PressEventArgs> handleBegan = (s, e) =>
            {
                // The section events include the press point, which the page heading and paragraph
                // events do not.
                _sectionHeadingPressBegan.RaiseEvent(s, new SectionHeadingEventArgs
                {
                    SectionHeading = sh,
                    Point = e.Point
                });
            };

            // Press Ended
            EventHandler<PressEventArgs> handleEnded = (s, e) =>
            {
                _sectionHeadingPressEnded.RaiseEvent(s, new SectionHeadingEventArgs
                {
                    SectionHeading = sh,
                    Point = e.Point
                });
            };

            // Pressed
            EventHandler<PressEventArgs> handlePressed = (s, e) =>
            {
                _sectionHeadingPressed.RaiseEvent(s, new SectionHeadingEventArgs
                {
                    SectionHeading = sh,
                    Point = e.Point
                });
            };

            // Add the event
            sectionHeading.PressBegan += handleBegan;
            // Each section heading text has one set of stored handlers, matching the single first
            // text subscribed by PopulateParagraphs.
            sectionHeading.PressEnded += handleEnded;
            sectionHeading.Pressed += handlePressed;


            // Stored so DisableSectionHeadingEvents can remove these exact delegates later.
            _sectionHeadingPressBeganEventHandler.Add(sectionHeading, handleBegan);
            _sectionHeadingPressEndedEventHandler.Add(sectionHeading, handleEnded);
            _sectionHeadingPressedEventHandler.Add(sectionHeading, handlePressed);
        }

        /// <summary>
        /// Detaches whichever of the three stored handlers exist for the text; texts never set up,
        /// such as chart headings, are left unchanged.
        /// </summary>
        public void DisableSectionHeadingEvents(IText sectionHeading)
        {
            if (_sectionHeadingPressBeganEventHandler.ContainsKey(sectionHeading))
            {
                sectionHeading.PressBegan -= _sectionHeadingPressBeganEventHandler[sectionHeading];
            }
            if (_sectionHeadingPressEndedEventHandler.ContainsKey(sectionHeading))
            {
                sectionHeading.PressEnded -= _sectionHeadingPressEndedEventHandler[sectionHeading];
            }
            if (_sectionHeadingPressedEventHandler.ContainsKey(sectionHeading))
            {
                sectionHeading.Pressed -= _sectionHeadingPressedEventHandler[sectionHeading];
            }
        }

        /// <summary>
        /// Subscribes three handlers to one paragraph text and stores them. The word reported is
        /// found by hit testing sender s at the press point, while the bold test runs on the
        /// captured text.
        /// </summary>
        private void SetupParagraphEvents(IText text)
        {
            // Press Began
            EventHandler<PressEventArgs> handleBegan = (s, e) =>
            {
                // Hit testing finds the word under the press point; pressing blank space gives an
                // empty or null word and nothing is raised.
                var paraText = (s as IText).GetTextInstanceAtPoint(e.Point).Text;

                // Only bolded words start a paragraph press, so ordinary words in the paragraph
                // raise no began event.
                if (!string.IsNullOrEmpty(paraText) && text.IsBolded(paraText, 1))
                {
                    _paragraphPressBegan.RaiseEvent(s, new ParagraphEventArgs {Word = paraText });
                }
            };

            // Press Ended
            EventHandler<PressEventArgs> handleEnded = (s, e) =>
            {
                // The ended handler has no bold check, so listeners can receive an ended event for
                // a word that raised no began event.
                var paraText = (s as IText).GetTextInstanceAtPoint(e.Point).Text;

                if (!string.IsNullOrEmpty(paraText))
                {
                    _paragraphPressEnded.RaiseEvent(s, new ParagraphEventArgs {Word = paraText});
                }
            };

            // Pressed
            EventHandler<PressEventArgs> handlePressed = (s, e) =>
            {
                var paraText = (s as IText).GetTextInstanceAtPoint(e.Point).Text;

                // Same bold rule as press began, so a completed press is reported only for bolded
                // words.
                if (!string.IsNullOrEmpty(paraText) && text.IsBolded(paraText, 1))
                {
                    _paragraphPressed.RaiseEvent(s, new ParagraphEventArgs {Word = paraText });
                }
            };

            // Add the events
            text.PressBegan += handleBegan;
            // All three handlers are attached together so the later Disable and Enable calls can
            // treat them as one set.
            text.PressEnded += handleEnded;
            text.Pressed += handlePressed;

            // The dictionaries use Add, which throws if the same text is set up twice; each
            // PopulateParagraphs call creates new texts, so this does not arise there.
            _paragraphPressBeganEventHandler.Add(text, handleBegan);
            _paragraphPressEndedEventHandler.Add(text, handleEnded);
            _paragraphPressedEventHandler.Add(text, handlePressed);
        }

        /// <summary>
        /// Detaches the stored handlers from every paragraph text whose full string does not
        /// contain except. Texts containing it keep their handlers, so only that passage stays
        /// pressable. A null except throws inside string.Contains.
        /// </summary>
        public void DisableParagraphPressEvents(string except)
        {
            // The filter looks at the whole text string, so except = "lava" also spares a text
            // containing "lavalike".
            foreach (var text in Paragraphs.SelectMany(paragraph => paragraph.Texts.Where(text => !text.GetText().Contains(except))))
            {
                if (_paragraphPressBeganEventHandler.ContainsKey(text))
                {
                    text.PressBegan -= _paragraphPressBeganEventHandler[text];
                }
                if (_paragraphPressEndedEventHandler.ContainsKey(text))
                {
                    text.PressEnded -= _paragraphPressEndedEventHandler[text];
                }
                if (_paragraphPressedEventHandler.ContainsKey(text))
                {
                    text.Pressed -= _paragraphPressedEventHandler[text];
                }
            }
        }

        /// <summary>
        /// Reattaches with the same filter. C# events allow the same delegate to be added twice, so
        /// calling this without a matching DisableParagraphPressEvents call, using the same except
        /// value, makes each event fire twice.
        /// </summary>
        public void EnableParagraphPressEvents(string except)
        {
            foreach (var text in Paragraphs.SelectMany(paragraph => paragraph.Texts.Where(text => !text.GetText().Contains(except))))
            {
                if (_paragraphPressBeganEventHandler.ContainsKey(text))
                {
                    text.PressBegan += _paragraphPressBeganEventHandler[text];
                }
                if (_paragraphPressEndedEventHandler.ContainsKey(text))
                {
                    text.PressEnded += _paragraphPressEndedEventHandler[text];
                }
                if (_paragraphPressedEventHandler.ContainsKey(text))
                {
                    text.Pressed += _paragraphPressedEventHandler[text];
                }
            }
        }

        


        /// <summary>
        /// For each word, scans paragraphs in order and stops at the first paragraph where BoldText
        /// succeeds on at least one text. The word is added to the result once per text it was
        /// bolded in.
        /// </summary>
        internal List<string> BoldGlossaryWords(List<string> glossaryWords, string correctGlossaryWord)
        {
            // Example: for ["lava", "magma"], if lava is bolded in two texts of paragraph 2, the
            // result starts "lava", "lava", and paragraphs after 2 are not searched for lava.
            var boldedGlossaryWords = new List<string>();
            foreach (var w in glossaryWords)
            {
                // Reset for each word so finding one word does not stop the search for the next.
                var found = false;
                foreach (var p in Paragraphs)
                {
                    // A fresh local for each word gives the lambda below its own copy rather than
                    // the loop variable.
                    var glossaryWordClosure = w;
                    // BoldText is both the filter and the action. Where is lazy, so it runs once
                    // per text during the foreach below and bolds as it filters.
                    var textsWithWord = p.Texts.Where(text => text.BoldText(glossaryWordClosure, 1));
                    
                    // Every text in which the word was bolded is counted, not just the first.
                    foreach(var text in textsWithWord)
                    {
                        // With several matches, CorrectGlossaryText ends up as the last matching
                        // text within the first matching paragraph.
                        if (correctGlossaryWord == w)
                        {
                            CorrectGlossaryText = text;
                        }
                        found = true;
                        boldedGlossaryWords.Add(w);
                    }

                    // Move onto the next word...
                    if (found)
                        break;
                }
            }

            // Words never found are absent from the result, so comparing its contents with
            // glossaryWords shows which words are missing.
            return boldedGlossaryWords;
        }

        /// <summary>
        /// Exact match of the heading's full text against _disableHeadings; a null list means
        /// nothing is disabled.
        /// </summary>
        private bool IsHeadingDisabled(IText heading)
        {
            return _disableHeadings != null && _disableHeadings.Any(disableHeading => heading.GetText() == disableHeading);
        }

        /// <summary>
        /// Exact match against _chartHeadings; a null list means no heading counts as a chart
        /// heading.
        /// </summary>
        private bool IsChartHeading(IText heading)
        {
            return _chartHeadings != null && _chartHeadings.Any(chartHeading => heading.GetText() == chartHeading);
        }

        /// <summary>
        /// Returns one string per text of the page heading, in order, or an empty list when there
        /// is no page heading.
        /// </summary>
        public List<string> GetPageHeadingTexts()
        {
            var headings = new List<string>();

            if (PageHeading == null)
                return headings;

            headings.AddRange(PageHeading.Texts.Select(text => text.GetText()));

            return headings;
        }

        /// <summary>
        /// Only changes visibility; the press handlers and enabled state of the heading texts are
        /// left as they are.
        /// </summary>
        public void ShowPageHeading(bool show = true)
        {
            if (PageHeading == null)
                return;

            foreach (var pageHeading in PageHeading.Texts)
            {
                pageHeading.Visible = show;
            }
        }

        // Enable - Make sure pressing/clicking is ok
        public override void Enable()
        {
            // Each part handles its own absence: PageHeading, Sidebar and Chart are null-checked,
            // while SectionHeadings, Paragraphs and Images must be non-null, so this needs
            // PopulateParagraphs to have run.
            EnablePageHeading();
            EnableSectionHeadings();
            EnableParagraphs();
            EnablePhotos();
            EnableCaptions();
            EnableSidebar();
            EnableChart();
        }

        /// <summary>
        /// Mirrors Enable with the same preconditions, but DisableSectionHeadings also disables
        /// chart headings, which EnableSectionHeadings skips.
        /// </summary>
        public override void Disable()
        {
            DisablePageHeading();
            DisableSectionHeadings();
            DisableParagraphs();
            DisablePhotos();
            DisableCaptions();
            DisableSidebar();
            DisableChart();
        }

        /// <summary>
        /// Enables every page heading text; does nothing when there is no page heading.
        /// </summary>
        public void EnablePageHeading()
        {
            if (PageHeading == null)
                return;

            PageHeading.Texts.ForEach(text => text.Enable());
        }

        public void DisablePageHeading()
        {
            if (PageHeading == null)
                return;

            PageHeading.Texts.ForEach(text => text.Disable());
        }

        /// <summary>
        /// Enables section heading texts, skipping chart headings and grayed texts, so a grayed
        /// heading stays disabled until UngrayAllText clears the gray.
        /// </summary>
        public void EnableSectionHeadings()
        {
            // Returning from the inner lambda skips only the current text, not the remaining
            // headings.
            SectionHeadings.ForEach(sectionHeading => sectionHeading.Texts.ForEach(text =>
                                                              {
                                                                  if (IsChartHeading(text))
                                                                      return;

                                                                  if (!text.IsGrayed)
                                                                      text.Enable();
                                                              }));
        }

        /// <summary>
        /// With hiddenHeadingsOnly, disables just the headings listed in _disableHeadings;
        /// otherwise disables every section heading text, chart headings included.
        /// </summary>
        public void DisableSectionHeadings(bool hiddenHeadingsOnly = false)
        {
            SectionHeadings.ForEach(sectionHeading => sectionHeading.Texts.ForEach(text =>
            {
                if (hiddenHeadingsOnly)
                {
                    // Only disable if the heading is on the disable list
                    if (IsHeadingDisabled(text))
                        text.Disable();
                }
                else
                {
                    // Disable everything
                    text.Disable();
                }
            }));
        }

        /// <summary>
        /// Enables only the section headings whose texts, joined with no separator, equal
        /// correctHeading. Texts "Rock " and "Cycle" match "Rock Cycle" but not "Rock  Cycle".
        /// Chart and grayed texts are not skipped here.
        /// </summary>
        public void EnableCorrectSectionHeading(string correctHeading)
        {
            SectionHeadings.ForEach(delegate(TextBookParagraph sectionHeading)
            {
                // Rebuilt for each heading so texts from different headings are never joined
                // together.
                var concatHeading = string.Empty;
                sectionHeading.Texts.ForEach(delegate(IText text)
                {
                    concatHeading += text.GetText();
                });

                // Returning from the delegate skips this heading only; the ForEach goes on to the
                // next.
                if (concatHeading != correctHeading)
                    return;

                sectionHeading.Texts.ForEach(text => text.Enable());
            });
        }

        /// <summary>
        /// Disables the section headings that match correctHeading by the same joined-text test as
        /// EnableCorrectSectionHeading.
        /// </summary>
        public void DisableCorrectSectionHeading(string correctHeading)
        {
            SectionHeadings.ForEach(delegate(TextBookParagraph sectionHeading)
            {
                var concatHeading = string.Empty;
                sectionHeading.Texts.ForEach(delegate(IText text)
                {
                    concatHeading += text.GetText();
                });

                if (concatHeading != correctHeading)
                    return;

                sectionHeading.Texts.ForEach(text => text.Disable());
            });
        }

        /// <summary>
        /// Enables every text of every body paragraph, without regard to press handlers detached by
        /// DisableParagraphPressEvents.
        /// </summary>
        public void EnableParagraphs()
        {
            Paragraphs.ForEach(paragraph => paragraph.Texts.ForEach(text => text.Enable()));
        }

        /// <summary>
        /// Disables every body paragraph text; the stored press handlers stay attached.
        /// </summary>
        public void DisableParagraphs()
        {
            Paragraphs.ForEach(paragraph => paragraph.Texts.ForEach(text => text.Disable()));
        }

        /// <summary>
        /// Heading, content and background are enabled separately because each receives presses on
        /// its own.
        /// </summary>
        public void EnableSidebar()
        {
            if (Sidebar == null)
                return;

            Sidebar.Heading.Enable();
            Sidebar.Content.Enable();
            Sidebar.Background.Enable();
        }

        public void DisableSidebar()
        {
            if (Sidebar == null)
                return;

            Sidebar.Heading.Disable();
            Sidebar.Content.Disable();
            Sidebar.Background.Disable();
        }

        /// <summary>
        /// Only images with captions are touched, matching the constructor's check.
        /// </summary>
        public void EnableCaptions()
        {
            // Captions
            Images.ForEach(image =>
            {
                if (image.Caption != null)
                {
                    image.Caption.Enable();
                }
            });
        }

        public void DisableCaptions()
        {
            // Captions
            Images.ForEach(image =>
            {
                if (image.Caption != null)
                {
                    image.Caption.Disable();
                }
            });
        }

        public void EnablePhotos()
        {
            Images.ForEach(image =>
            {
                // Graphic is dereferenced without a null check, unlike in the constructor.
                image.Graphic.Enable();
            });
        }

        public void DisablePhotos()
        {
            Images.ForEach(image =>
            {
                image.Graphic.Disable();
            });
        }

        /// <summary>
        /// Enables only the chart graphic; the chart's caption is not touched.
        /// </summary>
        public void EnableChart()
        {
            if (Chart == null)
                return;

            Chart.Graphic.Enable();
        }

        public void DisableChart()
        {
            if (Chart == null)
                return;

            Chart.Graphic.Disable();
        }
        

        // Highlight/Flash
        public List<string> HighlightGlossaryWords(List<string> glossaryWords)
        {
            // Uses the same scan-and-stop pattern as BoldGlossaryWords, but it only highlights
            // words already bolded at level 1, for example by BoldGlossaryWords; unbolded
            // occurrences are ignored.
            var highlightedGlossaryWords = new List<string>();
            foreach (var w in glossaryWords)
            {
                var found = false;
                foreach (var p in Paragraphs)
                {
                    var glossaryWordClosure = w;
                    // The Contains test comes first, so IsBolded runs only on texts whose string
                    // contains the word.
                    var textsWithWord = p.Texts.Select(text => new {text, str = text.GetText()})
                        .Where(@t => @t.str.Contains(glossaryWordClosure) && @t.text.IsBolded(glossaryWordClosure, 1))
                        .Select(@t => @t.text);
                    
                    foreach(var text in textsWithWord)
                    {
                        highlightedGlossaryWords.Add(w);
                        found = true;
                        // Highlighting is delegated to HighlightText, which uses the same level 1
                        // as the bold check.
                        HighlightText(text, w);
                    }

                    // Move onto the next word...
                    if (found)
                        break;
                }
            }

            // As with bolding, a word appears once per highlighted text and is missing if never
            // found.
            return highlightedGlossaryWords;
        }

        /// <summary>
        /// Does no search: every input word is unhighlighted and added, so the result always lists
        /// the same words as the input.
        /// </summary>
        public List<string> UnhighlightGlossaryWords(List<string> glossaryWords)
        {
            var unhighlightedGlossaryWords = new List<string>();
            foreach (var w in glossaryWords)
            {
                unhighlightedGlossaryWords.Add(w);
                UnhighlightText(w);
            }

            return unhighlightedGlossaryWords;
        }
        /// <summary>
        /// Highlights the given word within one text at level 1.
        /// </summary>
        public void HighlightText(IText text, string word)
        {
            text.HighlightText(word, 1);
        }

        /// <summary>
        /// Clears the word from every paragraph text at levels 1 through 5, more than the level 1
        /// used by HighlightText and FlashWord.
        /// </summary>
        public void UnhighlightText(string word)
        {
            // Go through the paragraphs and unhighlight any remaining text...
            for (var i = 1; i < 6; i++)
            {
                // ForEach runs immediately, so each pass uses the current i.
                Paragraphs.ForEach(paragraph => paragraph.Texts.ForEach(text => text.UnHighlightText(word, i)));
            }
        }
        
        /// <summary>
        /// Selects the same texts as HighlightGlossaryWords and puts each one into the blink
        /// manager through FlashWord, stopping at the first paragraph holding the word.
        /// </summary>
        public List<string> StartFlashingGlossaryWords(List<string> glossaryWords)
        {
            var glossaryWordsFlashing = new List<string>();
            foreach (var w in glossaryWords)
            {
                var found = false;
                foreach (var p in Paragraphs)
                {
                    var glossaryWordClosure = w;
                    var textsWithWord = p.Texts.Select(text => new { text, str = text.GetText() })
                        .Where(@t => @t.str.Contains(glossaryWordClosure) && @t.text.IsBolded(glossaryWordClosure, 1))
                        .Select(@t => @t.text);

                    foreach (var text in textsWithWord)
                    {
                        glossaryWordsFlashing.Add(w);
                        found = true;
                        // FlashWord replaces the text's BlinkAction, so if two words flash in one
                        // text, only the last word set blinks.
                        FlashWord(text, w);
                    }

                    // Move onto the next word...
                    if (found)
                        break;
                }
            }

            return glossaryWordsFlashing;
        }
        /// <summary>
        /// Unlike the start method, this scans every paragraph without stopping, so it reaches all
        /// bolded occurrences. The result always lists every input word.
        /// </summary>
        public List<string> StopFlashingGlossaryWords(List<string> glossaryWords)
        {
            var glossaryWordsStoppedFlashing = new List<string>();
            foreach (var w in glossaryWords)
            {
                // Added before any search, so the word is reported even when no text contains it.
                glossaryWordsStoppedFlashing.Add(w);
                foreach (var p in Paragraphs)
                {
                    var glossaryWordClosure = w;
                    var textsWithWord = p.Texts.Select(text => new {text, str = text.GetText()})
                        .Where(@t => @t.str.Contains(glossaryWordClosure) && @t.text.IsBolded(glossaryWordClosure, 1))
                        .Select(@t => @t.text);

                    foreach (var text in textsWithWord)
                    {
                        // Removes the whole text from the blink manager, which stops every word
                        // flashing in it, not just w.
                        text.RemoveFromBlinkManager();
                    }
                }
            }

            return glossaryWordsStoppedFlashing;
        }

        /// <summary>
        /// Flashes one word in a given text, with the same rules as FlashWord.
        /// </summary>
        public void StartFlashingGlossaryWord(IText paragraph, string glossaryWord)
        {
            FlashWord(paragraph, glossaryWord);
        }

        /// <summary>
        /// Removes the whole text from blinking; glossaryWord does not affect what is stopped.
        /// </summary>
        public void StopFlashingGlossaryWord(IText paragraph, string glossaryWord)
        {
            paragraph.RemoveFromBlinkManager();
        }

        /// <summary>
        /// Flashes the first text of each section heading whose string equals heading exactly,
        /// skipping disabled and chart headings.
        /// </summary>
        public void StartFlashingSectionHeading(string heading)
        {
            foreach (var sectionText in SectionHeadings.Select(sectionHeading => sectionHeading.Texts.First()).Where(sectionText => sectionText.IsEnabled && sectionText.GetText().Equals(heading) && !IsChartHeading(sectionText)))
            {
                sectionText.StartFlashing();
            }
        }

        /// <summary>
        /// Uses the same filter as StartFlashingSectionHeading, so a heading disabled after it
        /// began flashing is not stopped here.
        /// </summary>
        public void StopFlashingSectionHeading(string heading)
        {
            foreach (var sectionText in SectionHeadings.Select(sectionHeading => sectionHeading.Texts.First()).Where(sectionText => sectionText.IsEnabled && sectionText.GetText().Equals(heading) && !IsChartHeading(sectionText)))
            {
                sectionText.StopFlashing();
            }
        }

        /// <summary>
        /// Blinks a word by toggling its level-1 highlight: the blink manager's bool picks
        /// highlight or unhighlight.
        /// </summary>
        private void FlashWord(IText text, string word)
        {
            // Assigning replaces any earlier BlinkAction on this text.
            text.BlinkAction = delegate(bool b)
            {
                if (b)
                {
                    text.HighlightText(word, 1);
                }
                else
                {
                    text.UnHighlightText(word, 1);
                }
            };

            // The action is set before the text joins the blink manager, so the first blink
            // already uses it.
            text.AddToBlinkManager();
        }

        /// <summary>
        /// Flashes only enabled page heading texts; does nothing when there is no page heading.
        /// </summary>
        public void StartFlashingPageHeading()
        {
            if (PageHeading == null)
                return;

            foreach (var text in PageHeading.Texts.Where(text => text.IsEnabled))
            {
                text.StartFlashing();
            }
        }

        /// <summary>
        /// Uses the same enabled filter, so a text disabled while flashing is not stopped by this
        /// call.
        /// </summary>
        public void StopFlashingPageHeading()
        {
            if (PageHeading == null)
                return;

            foreach (var text in PageHeading.Texts.Where(text => text.IsEnabled))
            {
                text.StopFlashing();
            }
        }

        /// <summary>
        /// Unlike StartFlashingSectionHeading, this flashes every text of every heading. exceptText
        /// is compared by reference, chart headings are skipped, and disabled texts are included
        /// only when overrideDisable is true.
        /// </summary>
        public void StartFlashingSectionHeadings(IText exceptText = null, bool overrideDisable = false)
        {
            foreach (
                var text in
                    from sectionText in SectionHeadings.SelectMany(sectionHeading => sectionHeading.Texts)
                    where (exceptText == null || exceptText != sectionText)
                    where !IsChartHeading(sectionText)
                    where (sectionText.IsEnabled || overrideDisable)
                    select sectionText)
            {
                text.StartFlashing();
            }
        }

        /// <summary>
        /// Pass the same exceptText and overrideDisable as the matching start call, or some texts
        /// that started flashing are not stopped.
        /// </summary>
        public void StopFlashingSectionHeadings(IText exceptText = null, bool overrideDisable = false)
        {
            foreach (
                var text in
                    from sectionText in SectionHeadings.SelectMany(sectionHeading => sectionHeading.Texts)
                    where (exceptText == null || exceptText != sectionText)
                    where !IsChartHeading(sectionText)
                    where (sectionText.IsEnabled || overrideDisable)
                    select sectionText)
            {
                text.StopFlashing();
            }
        }

        /// <summary>
        /// Highlights every section heading text except chart headings.
        /// </summary>
        public void HighlightSectionHeadings()
        {
            foreach (var sectionHeading in SectionHeadings)
            {
                sectionHeading.Texts.ForEach(text =>
                {
                    if (IsChartHeading(text))
                        return;

                    text.Highlight();
                });
            }
        }

        /// <summary>
        /// Chart headings are skipped, as in HighlightSectionHeadings.
        /// </summary>
        public void UnhighlightSectionHeadings()
        {
            foreach (var sectionHeading in SectionHeadings)
            {
                sectionHeading.Texts.ForEach(text =>
                {
                    if (IsChartHeading(text))
                        return;

                    text.Unhighlight();
                });
            }
        }

        /// <summary>
        /// Highlights all page heading texts; does nothing without a page heading.
        /// </summary>
        public void HighlightPageHeading()
        {
            if (PageHeading == null)
                return;

            PageHeading.Texts.ForEach(text => text.Highlight());
        }

        public void UnhighlightPageHeading()
        {
            if (PageHeading == null)
                return;

            PageHeading.Texts.ForEach(text => text.Unhighlight());
        }

        /// <summary>
        /// Acts on each image's graphic; captions have their own methods below.
        /// </summary>
        public void HighlightImages()
        {
            foreach (var image in Images)
            {
                image.HighlightGraphic();
            }
        }

        public void UnhighlightImages()
        {
            foreach (var image in Images)
            {
                image.UnhighlightGraphic();
            }
        }

        public void StartFlashingImages()
        {
            foreach (var image in Images)
            {
                image.StartFlashingGraphic();
            }
        }

        public void StopFlashingImages()
        {
            foreach (var image in Images)
            {
                image.StopFlashingGraphic();
            }
        }

        public void HighlightCaptions()
        {
            foreach (var image in Images)
            {
                image.HighlightCaption();
            }
        }

        public void UnhighlightCaptions()
        {
            foreach (var image in Images)
            {
                image.UnhighlightCaption();
            }
        }

        public void StartFlashingCaptions()
        {
            foreach (var image in Images)
            {
                image.StartFlashingCaption();
            }
        }

        public void StopFlashingCaptions()
        {
            foreach (var image in Images)
            {
                image.StopFlashingCaption();
            }
        }

        /// <summary>
        /// Each chart method returns quietly when the page has no chart.
        /// </summary>
        public void HighlightChart()
        {
            if (Chart == null)
                return;

            Chart.HighlightGraphic();
        }

        public void UnhighlightChart()
        {
            if (Chart == null)
                return;

            Chart.UnhighlightGraphic();
        }

        public void StartFlashingChart()
        {
            if (Chart == null)
                return;

            Chart.StartFlashingGraphic();
        }

        public void StopFlashingChart()
        {
            if (Chart == null)
                return;

            Chart.StopFlashingGraphic();
        }

        /// <summary>
        /// headingOnly highlights just the heading text; otherwise the sidebar's graphic is
        /// highlighted instead, not the heading text.
        /// </summary>
        public void HighlightSidebar(bool headingOnly = false)
        {
            if (Sidebar == null)
                return;


            if (headingOnly)
            {
                Sidebar.Heading.HighlightAllText();
            }
            else
            {
                Sidebar.HighlightGraphic();
            }
        }

        /// <summary>
        /// The full unhighlight also clears the heading and content text, so it undoes either mode
        /// of HighlightSidebar.
        /// </summary>
        public void UnhighlightSidebar(bool headingOnly = false)
        {
            if (Sidebar == null)
                return;


            if (headingOnly)
            {
                Sidebar.Heading.UnHighlightAllText();
            }
            else
            {
                Sidebar.UnhighlightGraphic();
                Sidebar.Heading.UnHighlightAllText();
                Sidebar.Content.UnHighlightAllText();
            }
        }

        /// <summary>
        /// headingOnly flashes only the heading; otherwise the sidebar graphic flashes.
        /// </summary>
        public void StartFlashingSidebar(bool headingOnly = false)
        {
            if (Sidebar == null)
                return;

            if (headingOnly)
            {
                Sidebar.Heading.StartFlashing();
            }
            else
            {
                Sidebar.StartFlashingGraphic();
            }
        }

        /// <summary>
        /// The full stop also stops the heading and content, so it ends either mode of
        /// StartFlashingSidebar.
        /// </summary>
        public void StopFlashingSidebar(bool headingOnly = false)
        {
            if (Sidebar == null)
                return;

            if (headingOnly)
            {
                Sidebar.Heading.StopFlashing();
            }
            else
            {
                Sidebar.StopFlashingGraphic();
                Sidebar.Heading.StopFlashing();
                Sidebar.Content.StopFlashing();
            }
        }

        // Gray
        public void GrayAndDisablePageHeading()
        {
            // Requires PageHeading to be set. Each text stops flashing if it was, then is
            // unhighlighted and disabled; the flashing check avoids calling StopFlashing on a text
            // that is not flashing.
            PageHeading.Texts.ForEach(text =>
                                          {
                                              if (text.IsFlashing)
                                                  text.StopFlashing();

                                              text.Unhighlight();
                                              text.Disable();
                                          });
        }

        /// <summary>
        /// Unhighlights only the first text of each section heading and leaves all of them enabled.
        /// </summary>
        public void GraySectionHeadings()
        {
            SectionHeadings.ForEach(heading => heading.Texts.First().Unhighlight());
        }

        /// <summary>
        /// Stops flashing, unhighlights and disables every section heading text, chart headings
        /// included.
        /// </summary>
        public void GrayAndDisableSectionHeadings()
        {
            SectionHeadings.ForEach(sectionHeading =>
                                        {
                                            sectionHeading.Texts.ForEach(text =>
                                                                             {
                                                                                 if (text.IsFlashing)
                                                                                     text.StopFlashing();
                                                                                 text.Unhighlight();
                                                                                 text.Disable();
                                                                             });
                                        });
        }

        /// <summary>
        /// Unhighlights every image graphic and, where present, its caption; nothing is disabled.
        /// </summary>
        public void GrayPhotosAndCaptions()
        {
            foreach (var image in Images)
            {
                image.Graphic.Unhighlight();

                if (image.Caption != null)
                    image.Caption.Unhighlight();
            }
        }

        /// <summary>
        /// Unhighlights the chart graphic if there is a chart.
        /// </summary>
        public void GrayChart()
        {
            if (Chart != null)
                Chart.Graphic.Unhighlight();
        }

        /// <summary>
        /// Unhighlights every text of every body paragraph.
        /// </summary>
        public void GrayParagraphs()
        {
            foreach (var text in Paragraphs.SelectMany(paragraph => paragraph.Texts))
                text.Unhighlight();
        }

        /// <summary>
        /// Clears the sidebar graphic and content but not its heading.
        /// </summary>
        public void GraySidebar()
        {
            if (Sidebar == null)
                return;

            Sidebar.UnhighlightGraphic();
            Sidebar.Content.Unhighlight();
        }

        /// <summary>
        /// Ungrays the page heading, section headings, sidebar content and body paragraphs; images
        /// and the chart are not touched. Paragraphs is not null-checked, so PopulateParagraphs
        /// must have run.
        /// </summary>
        public void UngrayAllText()
        {
            if (PageHeading != null)
            {
                PageHeading.Texts.ForEach(text => text.Ungray());
            }

            if (SectionHeadings != null)
            {
                SectionHeadings.ForEach(sectionHeading => sectionHeading.Texts.ForEach(text => text.Ungray()));
            }

            if (Sidebar != null)
            {
                Sidebar.Content.Ungray();
            }

            Paragraphs.ForEach(paragraph => paragraph.Texts.ForEach(text => text.Ungray()));
        }

        /// <summary>
        /// Disposes section headings, paragraphs, images, page heading, chart and sidebar in that
        /// order. SectionHeadings and Paragraphs must be non-null; the others are checked or come
        /// from the constructor.
        /// </summary>
        public void Dispose()
        {
            foreach (var heading in SectionHeadings)
            {
                heading.Dispose();
            }

            foreach (var paragraph in Paragraphs)
            {
                paragraph.Dispose();
            }

            foreach (var image in Images)
            {
                image.Dispose();
            }

            if (PageHeading != null)
            {
                PageHeading.Dispose();
            }

            if (Chart != null)
            {
                Chart.Dispose();
            }

            if (Sidebar != null)
            {
                Sidebar.Dispose();
            }
        }
    }
}
