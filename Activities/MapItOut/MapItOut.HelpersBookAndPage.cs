/*
 * Lays out the story text for two passages, builds graphics that have highlight and gray states,
 * and sets up word-by-word highlighting of a paragraph. It also provides show, hide, enable and
 * disable helpers for the question screen and the book cover, and removes event handlers with a
 * set that depends on whether DataSet is odd or even. MapItOutBook shows one Page at a time at a
 * shared location and size. Its _PageNum field records the current page, so the Location setter
 * moves a page only after readPage has chosen one. Page holds one page's background, audio, text
 * and number, and can rescale itself or slide.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Resolution;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MapItOut
{
    public partial class MapItOut : Activity
    {
        /// <summary>
        /// Seven audio slots, numbered 0 through 6 in declaration order.
        /// </summary>
        private enum TTC_AUDIO
        {
            QUESTION,
            ANSWER_A,
            ANSWER_B,
            ANSWER_C,
            INCORRECT_1,
            SHOW_ANSWER,
            CORRECT
        }

        /// <summary>
        /// Every element uses font size 21 at fixed coordinates. The paragraph Y values (88, 149,
        /// 236, 324, 359) leave gaps sized to each paragraph's length.
        /// </summary>
        private void PlaceFirstPlaceText()
        {
            _title = InitializeText( "First Place", 21 );
            _title.Location = new Point( 359, 55 );
            _title.Width = 505;

            _paragraph1 = InitializeText( "I quickly glanced behind me. I was in first place, but I still had to run two more laps. A few other runners were catching up.", 21 );
            _paragraph1.Location = new Point( 60, 88 );
            _paragraph1.Width = 660;

            _paragraph2 = InitializeText( "I tripped and fell, sprawling on the rubber surface of the track. Uncool! My shoelaces were untied, and I had stepped on one. I was just unlucky, I thought sadly.", 21 );
            _paragraph2.Location = new Point( 60, 149 );
            _paragraph2.Width = 660;

            _paragraph3 = InitializeText( "I retied my shoes and jumped up. I would have to really move if I wanted to retake the lead. I ran like the wind, passing one kid and then another.", 21 );
            _paragraph3.Location = new Point( 60, 236 );
            _paragraph3.Width = 660;

            _paragraph4 = InitializeText( "Just as I passed the lead runner, I fell again.", 21 );
            _paragraph4.Location = new Point( 60, 324 );
            _paragraph4.Width = 660;

            _paragraph5 = InitializeText( "But I fell over the finish line. And I was in first place. I had won!", 21 );
            _paragraph5.Location = new Point( 60, 359 );
            _paragraph5.Width = 660;
        }

        /// <summary>
        /// Only four paragraphs are assigned here, so _paragraph5 keeps whatever value it held
        /// before this call.
        /// </summary>
        private void PlaceOldDogText()
        {
            _title = InitializeText( "The Old Dog", 21 );
            _title.Location = new Point( 320, 55 );
            _title.Width = 505;

            _paragraph1 = InitializeText( "An old dog walked through a park, shivering with cold. The park was covered in snow. Flakes began to float down, and the wind howled.", 21 );
            _paragraph1.Location = new Point( 60, 90 );
            _paragraph1.Width = 660;

            _paragraph2 = InitializeText( "The cold made the old dog weak. He fell down a hill and bumped into a gate at the bottom. Would the old dog die in the snow?", 21 );
            _paragraph2.Location = new Point( 60, 171 );
            _paragraph2.Width = 660;

            _paragraph3 = InitializeText( "On the other side of the gate, a boy was playing.  He opened the gate and took the dog to his home, where there was a warm fireplace and a soft rug.", 21 );
            _paragraph3.Location = new Point( 60, 250 );
            _paragraph3.Width = 660;

            _paragraph4 = InitializeText( "The dog rested on the rug. The boy gave the dog some food and warm water. Soon the dog was well. The dog and the boy played as the snow fell.", 21 );
            _paragraph4.Location = new Point( 60, 330 );
            _paragraph4.Width = 660;
        }

        /// <summary>
        /// The highlight and gray sprites are created with the normal graphic passed as their
        /// parent. A null state name skips that sprite and leaves the property untouched.
        /// </summary>
        private IGraphic NewStateGraphic( string normalState, string highlightState = null, string grayState = null )
        {
            IGraphic graphic = InitializeGraphic( normalState );

            if ( highlightState != null )
            {
                graphic.HighlightSprite = InitializeGraphic( highlightState, graphic );
            }

            if ( grayState != null )
            {
                graphic.GraySprite = InitializeGraphic( grayState, graphic );
            }

            return graphic;
        }

        /// <summary>
        ///     Prepare to highlight the text progressively whenever a new paragraph is set
        /// </summary>
        /// <param name="textToHighlight">Text object to be highlighted</param>
        private void PrepareToHighlight( IText textToHighlight )
        {
            // The current paragraph is unhighlighted first, so the old highlight is cleared even
            // when the method returns early below.
            if ( _cuePointParagraph != null )
            {
                _cuePointParagraph.UnHighlightAllText();
            }

            // The comparison is by text content, not by object. Preparing a paragraph whose text
            // matches the current one keeps _cueIndex, _wordsInLine and _occurrenceTracker as they
            // are, so progress through that paragraph is not reset.
            if ( null != _cuePointParagraph && _cuePointParagraph.GetText() == textToHighlight.GetText() ) return;

            // place the text being highlighted
            _cuePointParagraph = textToHighlight;

            // Sets the highlight colour to pure blue in RGB.
            _cuePointParagraph.SetHighlightColor( 0, 0, 255 );

            // A value of -1 places the cue position before the first word of the new paragraph.
            _cueIndex = -1;
            // Split on single spaces keeps empty entries, so "playing.  He" yields "playing.", "",
            // "He", and the word array can hold blanks.
            _wordsInLine = _cuePointParagraph.GetText().Split( ' ' );

            // A new empty dictionary drops any entries recorded for the previous paragraph.
            _occurrenceTracker = new Dictionary<string, int>();
        }

        #region Helper Methods

        /// <summary>
        /// Only indices 0 through 4 are checked. Extra entries are ignored, and an array shorter
        /// than five throws IndexOutOfRangeException.
        /// </summary>
        private bool AnyPiecesExplained()
        {
            return _explained[0] || _explained[1] || _explained[2] || _explained[3] || _explained[4];
        }

        private bool AllPiecesExplained()
        {
            return _explained[0] && _explained[1] && _explained[2] && _explained[3] && _explained[4];
        }

        private bool AllAnswered()
        {
            return _answered[0] && _answered[1] && _answered[2] && _answered[3] && _answered[4];
        }

        /// <summary>
        /// The sprite is positioned but left hidden, so it stays invisible until Show is called on
        /// it.
        /// </summary>
        private void SetLocation( ISprite sprite, Point point )
        {
            sprite.Location = point;
            Hide( sprite );
        }

        /// <summary>
        /// Besides disabling input, the button stops flashing and turns gray. Enable reverses all
        /// three.
        /// </summary>
        private void Disable( IButtonSprite button )
        {
            button.Disable();
            button.StopFlashing();
            button.Gray();
        }

        /// <summary>
        /// The graphic always loses its highlight. Passing false for gray leaves it in its normal
        /// colours while still blocking input.
        /// </summary>
        private void Disable( IGraphic graphic, bool gray = true )
        {
            graphic.Disable();
            graphic.Unhighlight();
            if ( gray )
            {
                graphic.Gray();
            }
        }

        private void Enable( IButtonSprite button )
        {
            button.Enable();
            button.Ungray();
            button.StartFlashing();
        }

        /// <summary>
        /// The graphic is never highlighted unless asked for; calling this on a highlighted graphic
        /// leaves that highlight in place.
        /// </summary>
        private void Enable( IGraphic graphic, bool highlight = false )
        {
            graphic.Enable();
            graphic.Ungray();
            if ( highlight )
            {
                graphic.Highlight();
            }
        }

        /// <summary>
        /// Show and Hide differ only in the flag passed to HideOrShowChildWithParent.
        /// </summary>
        private void Hide( ISprite sprite )
        {
            sprite.HideOrShowChildWithParent( false );
        }

        private void Show( ISprite sprite )
        {
            sprite.HideOrShowChildWithParent( true );
        }

        /// <summary>
        /// The decision button appears only on request, but HideQuestionScreenTTC hides it in every
        /// case.
        /// </summary>
        private void ShowQuestionScreenTTC( bool includeDecisionButton )
        {
            Show( _questionBox );
            Show( _questionText );
            Show( _answerBubble1 );
            Show( _answerBubble2 );
            Show( _answerBubble3 );
            Show( _answerText1 );
            Show( _answerText2 );
            Show( _answerText3 );
            if ( includeDecisionButton )
            {
                Show( _decisionButton );
            }
            Show( _backgroundMask );
            Show( _arrowLeft );
            Show( _arrowRight );

            // Mini pages are laid out in a row from _miniPagesLoc, with page i shifted i ×
            // MINI_SLIDE_DISTANCE to the right. For example, page 2 sits at _miniPagesLoc.X + 2 ×
            // MINI_SLIDE_DISTANCE.
            for ( int i = 0; i < _miniPages.Length; i++ )
            {
                _miniPages[i].PageBackground.Location = new Point( _miniPagesLoc.X + ( i * MINI_SLIDE_DISTANCE ), _miniPagesLoc.Y );
            }
            // The row is reset to its first page before the visible set is recomputed, so the
            // strip always reopens at the start.
            _currentPageOnLeft = 0;
            UpdateVisibleMiniPages();
        }

        private void HideQuestionScreenTTC()
        {
            Hide( _questionBox );
            Hide( _questionText );
            Hide( _answerBubble1 );
            Hide( _answerBubble2 );
            Hide( _answerBubble3 );
            Hide( _answerText1 );
            Hide( _answerText2 );
            Hide( _answerText3 );
            Hide( _decisionButton );
            Hide( _backgroundMask );
            Hide( _arrowLeft );
            Hide( _arrowRight );

            // Mini pages are parked at the offscreen location instead of being hidden, and
            // ShowQuestionScreenTTC moves them back.
            for ( int i = 0; i < _miniPages.Length; i++ )
            {
                _miniPages[i].PageBackground.Location = SpriteConstants.OffscreenLocation;
            }
        }

        private void ShowBookCoverTTC()
        {
            Show( _cover );
            Show( _titleTtc );
            Show( _author );
            Show( _illustratorArt );
        }

        private void HideBookCoverTTC()
        {
            Hide( _cover );
            Hide( _titleTtc );
            Hide( _author );
            Hide( _illustratorArt );
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The decision button is unsubscribed in both branches. The remaining handlers depend on
        /// whether DataSet is odd or even.
        /// </summary>
        private void DisposeEventHandlers()
        {
            _decisionButton.Pressed -= DecisionButtonPressed;

            // For an odd DataSet the method returns at the end of this branch, so the close button
            // and mini page handlers below are removed only for an even DataSet.
            if ( DataSet % 2 != 0 )
            {
                _closeButton.Pressed -= CloseTestScreen;

                foreach ( IText text in _testText )
                {
                    text.PressBegan -= TestTextPressBegan;
                    text.Pressed -= TestTextPressed;
                }

                foreach ( IGraphic graphic in _testIllustrations )
                {
                    graphic.PressBegan -= TestIllustrationPressBegan;
                    graphic.Pressed -= TestIllustrationPressed;
                }

                _storyMapIcon.PressBegan -= StoryMapIconPressBegan;
                _storyMapIcon.Pressed -= StoryMapIconPressed;

                _questionBubble.Pressed -= AnotherTypePressed;
                _answerBubble1.Pressed -= AnotherTypePressed;
                _answerBubble2.Pressed -= AnotherTypePressed;
                _answerBubble3.Pressed -= AnotherTypePressed;

                foreach ( IGraphic smallPiece in _smallPieces )
                {
                    smallPiece.PressBegan -= ( s, e ) => smallPiece.Highlight();
                    smallPiece.PressEnded -= ( s, e ) => smallPiece.Unhighlight();
                }

                return;
            }
            else
            {
                _answerBubble1.Pressed -= AnswerPressedTTC;
                _answerBubble2.Pressed -= AnswerPressedTTC;
                _answerBubble3.Pressed -= AnswerPressedTTC;


                // Removes the cue point handler from each page of the book.
                foreach ( Page page in _ttc._pages )
                {
                    page.PageAudio.CuePointReached -= HighlightCuePoint;
                }
            }


            // Reached only on the even DataSet path.
            _closeButton.Pressed -= UnEnlargeMiniPage;
            foreach ( Page page in _miniPages )
            {
                page.PageBackground.Pressed -= EnlargeMiniPage;
            }
        }

        #endregion
    }

    /// <summary>
    /// Holds a sequence of Page objects and shows one at a time at the book's location and size,
    /// playing that page's audio.
    /// </summary>
    public class MapItOutBook
    {
        private Activity _activity;

        // data member that needs to be cached between method calls during __READPAGE__
        private int _PageNum = -1;

        public Page[] _pages { get; set; }

        private Point _Location;

        /// <summary>
        /// While no page has been read (_PageNum is -1), only the stored value changes. After that,
        /// the current page's background moves with the book.
        /// </summary>
        public Point Location
        {
            get{ return _Location; }
            set
            {
                _Location = value;

                if ( _PageNum >= 0 )
                {
                    _pages[_PageNum].PageBackground.Location = _Location;
                    // Here the page number goes to the book's outer corner. With Location (100,
                    // 50), Width 400 and Height 300, it lands at (500, 350). readPage instead
                    // places it inside the corner, offset by the number's own size.
                    _pages[_PageNum].PageNumber.Location = new Point( _Location.X + Width, _Location.Y + Height );
                }
            }
        }

        public int Width { get; set; }
        public int Height { get; set; }

        /// <summary>
        /// Z index given to the page text and page number when a page is read.
        /// </summary>
        public int _PageZindex { get; set; }

        /// <summary>
        /// Each page gets a black "n/total" label, such as "2/3" for the second of three pages.
        /// Location is assigned last, and because _PageNum is still -1 at that point, it is only
        /// stored.
        /// </summary>
        public MapItOutBook( Activity activity, Point Location, int Width, int Height, Page[] pages, int Zindex = 0 )
        {
            _activity = activity;
            _PageZindex = Zindex;

            // save graphics assets from book
            this._pages = pages;

            // save dimensions of the book
            this.Width = Width;
            this.Height = Height;

            for ( int num = 0 ; num < pages.Length ; ++num )
            {
                _pages[num].PageNumber = _activity.InitializeText( ( num + 1 ) + "/" + pages.Length );
                _pages[num].PageNumber.SetColor( 0, 0, 0 );
            }

            this.Location = Location;
        }

        /// <summary>
        /// Moves the previous page offscreen through Cleanup, then makes PageNum current. It sizes
        /// that page's background to the book, reparents and sizes its text, places its number, and
        /// returns the wait event from playing its audio. PageNum is not range-checked, so an
        /// invalid index throws.
        /// </summary>
        public AudioWaitEvent readPage( int PageNum )
        {
            // if first time to display a page
            if ( _PageNum >= 0 )
            {
                // hide other book pages
                _pages[_PageNum].Cleanup();
            }

            // record new page
            _PageNum = PageNum;

            #region setPageSize is within, but better if called externally

            // resize page
            _pages[PageNum].PageBackground.Location = Location;
            ( _pages[PageNum].PageBackground ).Width = Width;
            ( _pages[PageNum].PageBackground ).Height = Height;

            // put text onto the page
            _pages[PageNum].PageText.ChangeParentTo( _pages[PageNum].PageBackground, false );
            // The text and number share the book's Z index, so both stack the same way against
            // other sprites.
            _pages[PageNum].PageText.ZIndex = _PageZindex;
            ( _pages[PageNum].PageText ).Height = Height;
            ( _pages[PageNum].PageText ).Width = Width;
            // The text is parented to the background, so TextLocation is applied as an offset
            // within the page.
            _pages[PageNum].PageText.Location = _pages[PageNum].TextLocation;

            // put page number onto the page
            _pages[PageNum].PageNumber.ZIndex = _PageZindex;
            // Right-aligns and bottom-aligns the number inside the background. With Location (100,
            // 50), a 400×300 background and a 40×20 number, it lands at (460, 330).
            _pages[PageNum].PageNumber.Location = new Point( Location.X + _pages[PageNum].PageBackground.Width - _pages[PageNum].PageNumber.Width, Location.Y + _pages[PageNum].PageBackground.Height - _pages[PageNum].PageNumber.Height );

            #endregion

            // read page
            return _activity.AudioManager.Play( _pages[_PageNum].PageAudio );
        }

        /// <summary>
        /// Builds new pages from the media name, audio name and type, text and font size of each
        /// original, so no sprite or audio object is shared with this book. Each copy gets its own
        /// black "n/total" label.
        /// </summary>
        public Page[] returnCopyOfPages()
        {
            Page[] newPageGroup = new Page[_pages.Length];

            for ( int num = 0 ; num < _pages.Length ; ++num )
            {
                newPageGroup[num] = new Page( _activity.InitializeGraphic( _pages[num].PageBackground.MediaName, null, false, true ),
                                             _activity.InitializeAudio( _pages[num].PageAudio.AudioName, _pages[num].PageAudio.AudioType ),
                                             _activity.InitializeText( _pages[num].PageText.GetText(), _pages[num].PageText.FontSize ), _pages[num].TextLocation );
                newPageGroup[num].PageNumber = _activity.InitializeText( ( num + 1 ) + "/" + _pages.Length );
                ( newPageGroup[num].PageNumber ).SetColor( 0, 0, 0 );
            }

            return newPageGroup;
        }
    }

    /// <summary>
    /// One book page: background, reading audio, text placed on the background, and a page number
    /// label.
    /// </summary>
    public class Page
    {
        public IGraphic PageBackground { get; set; }

        public IAudio PageAudio { get; set; }

        public IText PageText { get; set; }

        public Point TextLocation { get; set; }

        public IText PageNumber { get; set; }

        /// <summary>
        /// isSliding and slideWaitEvent together stop a second slide from starting while one is
        /// still running.
        /// </summary>
        private bool isSliding;
        private WaitEvent slideWaitEvent;
        /// <summary>
        /// The base font size captured at construction, so setPageSize scales from it instead of
        /// compounding earlier scaling.
        /// </summary>
        private double FontSize;

        /// <summary>
        /// The text is reparented onto the background before its location is set, so TextLoc is
        /// relative to the background.
        /// </summary>
        public Page( IGraphic pageIllustration, IAudio readingAudio, IText textToRead, Point TextLoc )
        {
            isSliding = false;

            this.PageBackground = pageIllustration;
            this.PageAudio = readingAudio;
            this.PageText = textToRead;
            PageText.ChangeParentTo( PageBackground, false );
            PageText.Location = TextLoc;
            TextLocation = TextLoc;
            FontSize = textToRead.FontSize;
        }

        /// <summary>
        /// The page is moved far offscreen rather than hidden. PageNumber must already be assigned,
        /// or this throws.
        /// </summary>
        public void Cleanup()
        {
            PageBackground.Location = new Point( -20000, -20000 );
            PageNumber.Location = new Point( -20000, -20000 );
        }

        /// <summary>
        /// The scale factor comes only from the requested width over the natural width, so the
        /// aspect ratio is kept. For example, a natural size of 800×600 with Width 400 gives a
        /// ratio of 0.5 and a 400×300 background.
        /// </summary>
        public void setPageSize( double Width, double Height, double FontSize )
        {
            double ratio = Width / PageBackground.NaturalWidth;

            // resize background
            PageBackground.Width = PageBackground.NaturalWidth * ratio;
            // The height uses the same ratio as the width instead of the Height argument, which is
            // why the aspect ratio is preserved.
            PageBackground.Height = PageBackground.NaturalHeight * ratio;

            // move text within background
            PageText.ChangeParentTo( PageBackground, false );
            // Text position and font shrink or grow with the background. With a ratio of 0.5, a
            // text offset of (40, 60) becomes (20, 30).
            PageText.Location = TextLocation.Scale( ratio );

            // resize text
            PageText.FontSize = this.FontSize * ratio;
        }

        /// <summary>
        /// While an earlier slide is unfinished, this returns that slide's wait event and ignores
        /// the new target.
        /// </summary>
        public WaitEvent SlideTo( Point MoveTo, float milliseconds )
        {
            // Clears the flag once the previous slide's wait event reports that it has finished.
            if ( slideWaitEvent != null && isSliding == true && slideWaitEvent.IsFinished ==  true )
            {
                isSliding = false;
            }

            if ( isSliding == false )
            {
                // The background takes no input while moving.
                PageBackground.Disable();
                isSliding = true;
                slideWaitEvent = PageBackground.SlideTo( MoveTo, milliseconds, 0 );
                PageBackground.MoveCompleted += ( s, e ) =>
                    {
                        // When the move completes, the page accepts input again only if it ends
                        // with X between 75 and 525 inclusive; otherwise it stays disabled.
                        if ( MoveTo.X < 75 || MoveTo.X > 525 )
                        {
                            PageBackground.Disable();
                        }
                        else
                        {
                            PageBackground.Enable();
                        }
                    };
            }

            return slideWaitEvent;
        }
    }
}
