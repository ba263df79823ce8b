/*
 * Builds a rectangular frame out of small tiled graphics and switches it among three looks: a
 * normal layer, a highlight layer that replaces the normal edges and corners, and a dim layer that
 * replaces every normal piece, fill included. The constructors create one template graphic per
 * piece from a media set. Init then trims Width and Height to whole tiles, places the corners,
 * tiles copies of each edge template between them, fills the interior and adds an invisible base
 * rectangle that catches presses. The visibility methods toggle Visible on the tile lists Init
 * built, and the Is... checks read those flags back. Init must run before any member that touches
 * those lists or BaseRectGraphic, because they stay null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    /// <summary>
    /// Each of the 26 template graphics is created once in a constructor, and the lists below are
    /// built from them in Init. In each edge list the template itself is the first tile. The fill
    /// templates are not in any list; they only supply size and media name for the fill tiles.
    /// </summary>
    public class ResizableBox: IDisposable, IDownloadable, IResizableBox
    {
        #region Private Fields
        /// <summary>
        /// Creates every template and tile, and the base rectangle, always with the same media set
        /// from the field below.
        /// </summary>
        private readonly IGraphicFactory _graphicFactory;
        private readonly IMediaSet _mediaSet;

        /// <summary>
        /// After Init these hold the top-left position of each corner graphic, not the box's outer
        /// corners. Only _upperLeft equals the outer corner, because the other three are pulled
        /// inward by the matching corner's width and/or height.
        /// </summary>
        private Point _upperLeft;
        private Point _upperRight;
        private Point _lowerRight;
        private Point _lowerLeft;

        /// <summary>
        /// Normal-look corner templates; their Width and Height decide where the edges start and
        /// how much of the box is left for tiles.
        /// </summary>
        private readonly IGraphic _topLeftCorner;
        private readonly IGraphic _topRightCorner;
        private readonly IGraphic _bottomRightCorner;
        private readonly IGraphic _bottomLeftCorner;

        private readonly IGraphic _fill;

        /// <summary>
        /// Edge templates: _top.Width is the horizontal tile step and _left.Height the vertical
        /// tile step used when trimming and tiling.
        /// </summary>
        private readonly IGraphic _top;
        private readonly IGraphic _right;
        private readonly IGraphic _bottom;
        private readonly IGraphic _left;

        /// <summary>
        /// Highlight corners are placed on exactly the same points as the normal corners, so
        /// showing one layer and hiding the other swaps the look in place.
        /// </summary>
        private readonly IGraphic _topLeftCornerHi;
        private readonly IGraphic _topRightCornerHi;
        private readonly IGraphic _bottomLeftCornerHi;
        private readonly IGraphic _bottomRightCornerHi;

        private readonly IGraphic _topHi;
        private readonly IGraphic _rightHi;
        private readonly IGraphic _leftHi;
        private readonly IGraphic _bottomHi;

        /// <summary>
        /// Dim corners also share the normal corner positions.
        /// </summary>
        private readonly IGraphic _topLeftCornerDim;
        private readonly IGraphic _topRightCornerDim;
        private readonly IGraphic _bottomLeftCornerDim;
        private readonly IGraphic _bottomRightCornerDim;

        private readonly IGraphic _topDim;
        private readonly IGraphic _rightDim;
        private readonly IGraphic _leftDim;
        private readonly IGraphic _bottomDim;

        /// <summary>
        /// Dim fill template; like _fill it is never placed itself, and only its MediaName is used
        /// for the dim fill tiles.
        /// </summary>
        private readonly IGraphic _fillDim;

        /// <summary>
        /// Per-side tile lists for the normal look, filled by the Add... methods during Init; the
        /// first entry of each edge list is the template graphic.
        /// </summary>
        private List<IGraphic> _topOfBoxGraphics;
        private List<IGraphic> _rightOfBoxGraphics;
        private List<IGraphic> _bottomOfBoxGraphics;
        private List<IGraphic> _leftOfBoxGraphics;
        private List<IGraphic> _fillGraphics;
        private List<IGraphic> _cornersOfBoxGraphics;

        /// <summary>
        /// Highlight tiles, index-aligned with the normal edge lists: the tile at index n sits on
        /// the same point as normal tile n. There is no highlight fill list, so the normal fill
        /// stays as it is during a highlight.
        /// </summary>
        private List<IGraphic> _topHighlightGraphics;
        private List<IGraphic> _rightHighlightGraphics;
        private List<IGraphic> _leftHighlightGraphics;
        private List<IGraphic> _bottomHighlightGraphics;
        private List<IGraphic> _cornerHighlightGraphics;

        /// <summary>
        /// Dim tiles, index-aligned with the normal lists in the same way.
        /// </summary>
        private List<IGraphic> _topDimGraphics;
        private List<IGraphic> _rightDimGraphics;
        private List<IGraphic> _leftDimGraphics;
        private List<IGraphic> _bottomDimGraphics;
        private List<IGraphic> _cornerDimGraphics;

        /// <summary>
        /// One dim tile for each normal fill tile, at the same position.
        /// </summary>
        private List<IGraphic> _fillDimGraphics;

        /// <summary>
        /// Hit area used by HitTest, built in Init from the trimmed Width and Height, so it can be
        /// smaller than the size passed to the constructor.
        /// </summary>
        private Rect _baseRect;

        /// <summary>
        /// Subscriber lists behind the public events; the handlers near the end of the class raise
        /// them after reacting to presses on BaseRectGraphic.
        /// </summary>
        private EventHandler<PressEventArgs> _pressBegan;
        private EventHandler<PressEventArgs> _pressEnded;
        protected EventHandler<PressEventArgs> _pressed;
        #endregion
        
        #region Constructors
        /// <summary>
        /// Takes a media name for each of the 26 pieces, in the same order that CompareMediaNames
        /// expects them. Width and Height are stored untrimmed; Init trims them down to whole
        /// tiles.
        /// </summary>
        public ResizableBox(IMediaSet mediaSet, IGraphicFactory graphicFactory, double width, double height, Point location, string topLeftCornerLine, string topLine, string topRightCornerLine, string rightLine, string bottomRightCornerLine, string bottomLine, string bottomLeftCornerLine, string leftLine, string middleFill,
                                     string topLeftCornerHi, string topHi, string topRightCornerHi, string rightHi, string bottomRightCornerHi, string bottomHi, string bottomLeftCornerHi, string leftHi,
                                     string topLeftCornerGray, string topGray, string topRightCornerGray, string rightGray, string bottomRightCornerGray, string bottomGray, string bottomLeftCornerGray, string leftGray, string middleFillGray)
        {
            _mediaSet = mediaSet;
            _graphicFactory = graphicFactory;

            // The location becomes the box's outer top-left point and the anchor for every
            // position computed in Init.
            _upperLeft = location;
            Width = width;
            Height = height;

            // Each factory call makes a single template graphic. No tiling happens here, because
            // the tile counts depend on template sizes that are only read in Init.
            _topLeftCorner = _graphicFactory.Create(_mediaSet, topLeftCornerLine, null);
            _topRightCorner = _graphicFactory.Create(_mediaSet, topRightCornerLine, null);
            _bottomRightCorner = _graphicFactory.Create(_mediaSet, bottomRightCornerLine, null);
            _bottomLeftCorner = _graphicFactory.Create(_mediaSet, bottomLeftCornerLine, null);

            _top = _graphicFactory.Create(_mediaSet, topLine, null);
            _right = _graphicFactory.Create(_mediaSet, rightLine, null);
            _bottom = _graphicFactory.Create(_mediaSet, bottomLine, null);
            _left = _graphicFactory.Create(_mediaSet, leftLine, null);

            _fill = _graphicFactory.Create(_mediaSet, middleFill, null);

            // Highlight templates; there is no highlight fill parameter.
            _topLeftCornerHi = _graphicFactory.Create(_mediaSet, topLeftCornerHi, null);
            _topRightCornerHi = _graphicFactory.Create(_mediaSet, topRightCornerHi, null);
            _bottomLeftCornerHi = _graphicFactory.Create(_mediaSet, bottomLeftCornerHi, null);
            _bottomRightCornerHi = _graphicFactory.Create(_mediaSet, bottomRightCornerHi, null);

            _topHi = _graphicFactory.Create(_mediaSet, topHi, null);
            _rightHi = _graphicFactory.Create(_mediaSet, rightHi, null);
            _leftHi = _graphicFactory.Create(_mediaSet, leftHi, null);
            _bottomHi = _graphicFactory.Create(_mediaSet, bottomHi, null);

            // The "Gray" parameters feed the dim templates.
            _topLeftCornerDim = _graphicFactory.Create(_mediaSet, topLeftCornerGray, null);
            _topRightCornerDim = _graphicFactory.Create(_mediaSet, topRightCornerGray, null);
            _bottomLeftCornerDim = _graphicFactory.Create(_mediaSet, bottomLeftCornerGray, null);
            _bottomRightCornerDim = _graphicFactory.Create(_mediaSet, bottomRightCornerGray, null);

            _topDim = _graphicFactory.Create(_mediaSet, topGray, null);
            _rightDim = _graphicFactory.Create(_mediaSet, rightGray, null);
            _leftDim = _graphicFactory.Create(_mediaSet, leftGray, null);
            _bottomDim = _graphicFactory.Create(_mediaSet, bottomGray, null);

            // The dim fill template is the only dim graphic without a highlight counterpart.
            _fillDim = _graphicFactory.Create(_mediaSet, middleFillGray, null);
        }

        /// <summary>
        /// Default media names for the shorter constructor. FillDefault is also the media of the
        /// invisible base rectangle that Init creates.
        /// </summary>
        private const string TopLeftCornerDefault = "TopLeftCorner";
        private const string TopRightCornerDefault = "TopRightCorner";
        private const string BottomLeftCornerDefault = "BottomLeftCorner";
        private const string BottomRightCornerDefault = "BottomRightCorner";

        /// <summary>
        /// The default highlight names all carry the same "HiYellow" suffix.
        /// </summary>
        private const string TopLeftCornerHiDefault = "TopLeftCornerHiYellow";
        private const string TopRightCornerHiDefault = "TopRightCornerHiYellow";
        private const string BottomLeftCornerHiDefault = "BottomLeftCornerHiYellow";
        private const string BottomRightCornerHiDefault = "BottomRightCornerHiYellow";

        private const string TopLeftCornerDimDefault = "TopLeftCornerDim";
        private const string TopRightCornerDimDefault = "TopRightCornerDim";
        private const string BottomLeftCornerDimDefault = "BottomLeftCornerDim";
        private const string BottomRightCornerDimDefault = "BottomRightCornerDim";

        private const string TopDefault = "Top";
        private const string RightDefault = "Right";
        private const string LeftDefault = "Left";
        private const string BottomDefault = "Bottom";

        private const string TopHiDefault = "TopHiYellow";
        private const string LeftHiDefault = "LeftHiYellow";
        private const string RightHiDefault = "RightHiYellow";
        private const string BottomHiDefault = "BottomHiYellow";

        private const string TopDimDefault = "TopDim";
        private const string LeftDimDefault = "LeftDim";
        private const string RightDimDefault = "RightDim";
        private const string BottomDimDefault = "BottomDim";

        /// <summary>
        /// Both fill defaults apply to the tiled interior only, not to the edges.
        /// </summary>
        private const string FillDefault = "Middle";
        private const string FillDimDefault = "MiddleDim";

        /// <summary>
        /// Same as the longer constructor, but every piece takes its media name from the defaults
        /// above.
        /// </summary>
        public ResizableBox(IMediaSet mediaSet, IGraphicFactory graphicFactory, double width, double height, Point location)
        {
            _mediaSet = mediaSet;
            _graphicFactory = graphicFactory;

            _upperLeft = location;
            Width = width;
            Height = height;

            _topLeftCorner = _graphicFactory.Create(_mediaSet, TopLeftCornerDefault, null);
            _topRightCorner = _graphicFactory.Create(_mediaSet, TopRightCornerDefault, null);
            _bottomRightCorner = _graphicFactory.Create(_mediaSet, BottomRightCornerDefault, null);
            _bottomLeftCorner = _graphicFactory.Create(_mediaSet, BottomLeftCornerDefault, null);

            _top = _graphicFactory.Create(_mediaSet, TopDefault, null);
            _right = _graphicFactory.Create(_mediaSet, RightDefault, null);
            _bottom = _graphicFactory.Create(_mediaSet, BottomDefault, null);
            _left = _graphicFactory.Create(_mediaSet, LeftDefault, null);

            _fill = _graphicFactory.Create(_mediaSet, FillDefault, null);

            _topLeftCornerHi = _graphicFactory.Create(_mediaSet, TopLeftCornerHiDefault, null);
            _topRightCornerHi = _graphicFactory.Create(_mediaSet, TopRightCornerHiDefault, null);
            _bottomLeftCornerHi = _graphicFactory.Create(_mediaSet, BottomLeftCornerHiDefault, null);
            _bottomRightCornerHi = _graphicFactory.Create(_mediaSet, BottomRightCornerHiDefault, null);

            _topHi = _graphicFactory.Create(_mediaSet, TopHiDefault, null);
            _rightHi = _graphicFactory.Create(_mediaSet, RightHiDefault, null);
            _leftHi = _graphicFactory.Create(_mediaSet, LeftHiDefault, null);
            _bottomHi = _graphicFactory.Create(_mediaSet, BottomHiDefault, null);

            _topLeftCornerDim = _graphicFactory.Create(_mediaSet, TopLeftCornerDimDefault, null);
            _topRightCornerDim = _graphicFactory.Create(_mediaSet, TopRightCornerDimDefault, null);
            _bottomLeftCornerDim = _graphicFactory.Create(_mediaSet, BottomLeftCornerDimDefault, null);
            _bottomRightCornerDim = _graphicFactory.Create(_mediaSet, BottomRightCornerDimDefault, null);

            _topDim = _graphicFactory.Create(_mediaSet, TopDimDefault, null);
            _rightDim = _graphicFactory.Create(_mediaSet, RightDimDefault, null);
            _leftDim = _graphicFactory.Create(_mediaSet, LeftDimDefault, null);
            _bottomDim = _graphicFactory.Create(_mediaSet, BottomDimDefault, null);

            _fillDim = _graphicFactory.Create(_mediaSet, FillDimDefault, null);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Holds the constructor value until Init runs; after Init it is trimmed so that the space
        /// between the corners is a whole number of top tiles.
        /// </summary>
        public double Width { get; private set; }

        /// <summary>
        /// Trimmed in Init the same way, against the height of the left edge tile.
        /// </summary>
        public double Height { get; private set; }

        /// <summary>
        /// Invisible press target covering the whole trimmed box. It is null until Init runs, so
        /// Enable and Dispose depend on Init having run first.
        /// </summary>
        public IGraphic BaseRectGraphic { get; private set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// call any time after you have set the x and y for boxes location properties.
        /// </summary>
        public void Init()
        {
            // Must come first: the base rectangle and every corner position below use the trimmed
            // Width and Height.
            EditWidthAndHeight();

            // Example: upper-left (100,50) with a trimmed size of 44 by 44 gives a hit area from
            // (100,50) to (144,94).
            _baseRect = new Rect(_upperLeft.X, _upperLeft.Y, Width, Height);
            
            // The base rectangle uses the fill media, then gets opacity 0 and the full box size.
            // It stays invisible but still receives the presses that drive highlighting and the
            // public events.
            BaseRectGraphic = _graphicFactory.Create(_mediaSet, FillDefault, null);
            BaseRectGraphic.Download();
            BaseRectGraphic.Opacity = 0;
            BaseRectGraphic.Resize(Width, Height);
            // Only this graphic is downloaded here; the templates and tiles are not.
            BaseRectGraphic.Location = _upperLeft;

            // These handlers are removed again in Dispose.
            BaseRectGraphic.PressBegan += BaseRectPressBegan;
            BaseRectGraphic.PressEnded += BaseRectPressEnded;
            BaseRectGraphic.Pressed += BaseRectPressed;

            // Using upperLeft, figure out all the other coordinates
            _upperRight = new Point(_upperLeft.X + Width, _upperLeft.Y);
            // Example: upper-left (100,50), size 44 by 44 gives upper-right (144,50), lower-right
            // (144,94) and lower-left (100,94) as the outer corners.
            _lowerRight = new Point(_upperRight.X, _upperRight.Y + Height);
            _lowerLeft = new Point(_upperLeft.X, _lowerRight.Y);
            
            
            // edit these points to be properly sized for the boxes corners
            _upperRight = new Point(_upperRight.X - _topRightCorner.Width, _upperRight.Y);
            // With 10 by 10 corners the points from the example become (134,50), (134,84) and
            // (100,84). Each point is now where that corner graphic's own top-left must go so that
            // its outer edge lands on the box edge.
            _lowerRight = new Point(_lowerRight.X - _bottomRightCorner.Width, _lowerRight.Y - _bottomRightCorner.Height);
            _lowerLeft = new Point(_lowerLeft.X, _lowerLeft.Y - _bottomLeftCorner.Height);

            // set the corners equal to these locations
            _topLeftCorner.Location = _upperLeft;
            // The corner locations must be set before CreateBox, because AddFill reads
            // _bottomLeftCorner.Location to measure the fill height.
            _topRightCorner.Location = _upperRight;
            _bottomRightCorner.Location = _lowerRight;
            _bottomLeftCorner.Location = _lowerLeft;

            // All three corner layers share the same four points.
            _topLeftCornerHi.Location = _upperLeft;
            _topRightCornerHi.Location = _upperRight;
            _bottomRightCornerHi.Location = _lowerRight;
            _bottomLeftCornerHi.Location = _lowerLeft;

            _topLeftCornerDim.Location = _upperLeft;
            _topRightCornerDim.Location = _upperRight;
            _bottomRightCornerDim.Location = _lowerRight;
            _bottomLeftCornerDim.Location = _lowerLeft;

            #region Corners
            // Corner lists hold exactly four entries, in clockwise order starting at the top-left.
            _cornersOfBoxGraphics = new List<IGraphic>
                                        {
                                            _topLeftCorner,
                                            _topRightCorner,
                                            _bottomRightCorner,
                                            _bottomLeftCorner
                                        };

            _cornerHighlightGraphics = new List<IGraphic>
                                            {
                                                _topLeftCornerHi,
                                                _topRightCornerHi,
                                                _bottomRightCornerHi,
                                                _bottomLeftCornerHi
                                            };

            _cornerDimGraphics = new List<IGraphic>
                                        {
                                            _topLeftCornerDim,
                                            _topRightCornerDim,
                                            _bottomRightCornerDim,
                                            _bottomLeftCornerDim
                                        };
            #endregion
            #region Stretch the lineMerges
            // Builds every edge and fill list. The SetInvisible calls below depend on these lists
            // already existing.
            CreateBox();
            #endregion

            // initially hide the highlight and dim graphics
            SetInvisible(_cornerHighlightGraphics);
            // Only the highlight and dim layers are hidden; the normal layer's visibility is left
            // as the factory created it.
            SetInvisible(_cornerDimGraphics);
            
            SetInvisible(_topHighlightGraphics);
            SetInvisible(_topDimGraphics);
            
            SetInvisible(_rightHighlightGraphics);
            SetInvisible(_rightDimGraphics);

            SetInvisible(_leftHighlightGraphics);
            SetInvisible(_leftDimGraphics);
            
            SetInvisible(_bottomHighlightGraphics);
            SetInvisible(_bottomDimGraphics);

            SetInvisible(_fillDimGraphics);
        }

        /// <summary>
        /// Shrinks Width and Height so that the space between the corners divides evenly by one
        /// edge tile, dropping the leftover. Example: corners 10 wide, top tile 8 wide, Width 50
        /// gives a span of 30, a remainder of 6, and Width becomes 10+10+24 = 44. A span that
        /// already divides evenly leaves Width unchanged.
        /// </summary>
        private void EditWidthAndHeight()
        {
            #region width
            // Width and position cancel out here: the span is just Width minus the two top corner
            // widths.
            var left = _upperLeft.X + _topLeftCorner.Width;
            var right = _upperLeft.X + Width - _topRightCorner.Width;
            var fullArea = right - left;

            // Floating-point remainder against one top tile width, so sizes that are not whole
            // numbers are trimmed the same way.
            var partial = fullArea % _top.Width;
            if (partial != 0)
            {
                // Only ever shrinks: the remainder is dropped, never padded up to a full tile.
                fullArea = fullArea - partial;
                Width = _topLeftCorner.Width + _topRightCorner.Width + fullArea;
            }
            #endregion
            #region height
            // The variables are reused for the vertical span, which uses the top-left and
            // bottom-left corner heights and the left tile height.
            left = _upperLeft.Y + _topLeftCorner.Height;
            right = _upperLeft.Y + Height - _bottomLeftCorner.Height;
            fullArea = right - left;
            // The left edge tile height is the vertical step. Example: corners 10 high, left tile
            // 8 high, Height 50 gives a span of 30, a remainder of 6 and Height 44.
            partial = fullArea % _left.Height;

            if (partial != 0)
            {
                fullArea = fullArea - partial;
                Height = _topLeftCorner.Height + _bottomLeftCorner.Height + fullArea;
            }
            #endregion
        }

        /// <summary>
        /// Passes each template's media name, so every added tile shows the same media as its
        /// side's template, whatever the default parameter values say.
        /// </summary>
        private void CreateBox()
        {
            AddTopOfBox(_top.MediaName);
            AddBottomOfBox(_bottom.MediaName);
            AddRightOfBox(_right.MediaName);
            AddLeftOfBox(_left.MediaName);
            AddFill(_fill.MediaName);
        }

        /// <summary>
        /// Lays the top edge from the right edge of the top-left corner up to the top-right
        /// corner's position. The template is the first tile, and copies follow one tile width
        /// apart. Highlight and dim copies are made alongside, at the same points.
        /// </summary>
        private void AddTopOfBox(string topMediaName = "Top")
        {
            // Example: upper-left x 100 with a 10-wide corner puts the first top tile at x 110.
            var left = _upperLeft.X + _topLeftCorner.Width;
            _top.Location = new Point(left, _upperLeft.Y);
            _topHi.Location = _top.Location;
            _topDim.Location = _top.Location;

            // After Init's adjustment, _upperRight.X is where the top-right corner starts, so that
            // is where the tiles must stop.
            var right = _upperRight.X;
            var fullArea = right - left;

            // Example: span 134-110 = 24 with 8-wide tiles gives 3 tiles. Thanks to the trimming
            // in EditWidthAndHeight this is a whole number.
            var numberOfLines = (fullArea/_top.Width);

            // The template starts each list, so a side always has at least one tile, even when the
            // span is zero or negative.
            _topOfBoxGraphics = new List<IGraphic> { _top };
            _topHighlightGraphics = new List<IGraphic> { _topHi };
            _topDimGraphics = new List<IGraphic> { _topDim };

            // A zero-width template gives an infinite count, or NaN for a zero span; both fail
            // this test, so only the template tile stays.
            if (numberOfLines < double.PositiveInfinity)
            {
                // Starts at 1 because the template is tile 0. A fractional count rounds up: 2.5
                // still adds tiles 1 and 2, for three in all.
                for (var i = 1; i < numberOfLines; i++)
                {
                    // Each new tile uses the media of the first tile of its layer.
                    var newLine = _graphicFactory.Create(_mediaSet, topMediaName, null);

                    // Highlight and dim copies use their own templates' media and the same
                    // position as the normal tile, which keeps the three lists index-aligned.
                    var newLineHi = _graphicFactory.Create(_mediaSet, _topHi.MediaName, null);
                    var newLineDim = _graphicFactory.Create(_mediaSet, _topDim.MediaName, null);
                    
                    // Each tile is placed one template width to the right of the previous one, so
                    // with 8-wide tiles starting at 110 they go at 110, 118 and 126.
                    var lastLine = _topOfBoxGraphics.Last();

                    newLine.Location = new Point(lastLine.Location.X + _top.Width, lastLine.Location.Y);
                    newLineHi.Location = newLine.Location;
                    newLineDim.Location = newLine.Location;

                    _topOfBoxGraphics.Add(newLine);
                    _topHighlightGraphics.Add(newLineHi);
                    _topDimGraphics.Add(newLineDim);
                }
            } 
        }

        /// <summary>
        /// Mirrors AddTopOfBox along the bottom edge. The span runs from the bottom-left corner's
        /// right edge to the bottom-right corner's position, so its count is whole when the bottom
        /// corners are as wide as the top ones.
        /// </summary>
        private void AddBottomOfBox(string bottomMediaName = "Bottom")
        {
            // _lowerLeft.Y is already the bottom corners' top, so the bottom tiles share that row.
            var left = _lowerLeft.X + _bottomLeftCorner.Width;
            _bottom.Location = new Point(left, _lowerLeft.Y);
            _bottomHi.Location = _bottom.Location;
            _bottomDim.Location = _bottom.Location;

            var right = _lowerRight.X;
            var fullArea = right - left;

            // The step is the bottom template's width, not the top's.
            var numberOfLines = (fullArea / _bottom.Width);

            _bottomOfBoxGraphics = new List<IGraphic> { _bottom };
            _bottomHighlightGraphics = new List<IGraphic> { _bottomHi };
            _bottomDimGraphics = new List<IGraphic> { _bottomDim };

            // Same guard as on the top edge: an infinite or NaN count leaves only the template
            // tile.
            if (numberOfLines < double.PositiveInfinity)
            {
                // Tile 0 is the template; each pass adds a copy one bottom-tile width to the right
                // of the last one.
                for (var i = 1; i < numberOfLines; i++)
                {
                    var newLine = _graphicFactory.Create(_mediaSet, bottomMediaName, null);
                    var newLineHi = _graphicFactory.Create(_mediaSet, _bottomHi.MediaName, null);
                    var newLineDim = _graphicFactory.Create(_mediaSet, _bottomDim.MediaName, null);
                    // The previous tile is read from the normal list, and the highlight and dim
                    // copies simply reuse the new tile's location.
                    var lastLine = _bottomOfBoxGraphics.Last();
                    newLine.Location = new Point(lastLine.Location.X + _bottom.Width, lastLine.Location.Y);
                    newLineHi.Location = newLine.Location;
                    newLineDim.Location = newLine.Location;
                    _bottomOfBoxGraphics.Add(newLine);
                    _bottomHighlightGraphics.Add(newLineHi);
                    _bottomDimGraphics.Add(newLineDim);
                }
            } 
        }

        /// <summary>
        /// Tiles the right edge downward from below the top-right corner to the bottom-right
        /// corner's position, stepping by the right template's height.
        /// </summary>
        private void AddRightOfBox(string rightMediaName = "Right")
        {
            // Example: upper-right corner at (134,50) with height 10 puts the first right tile at
            // (134,60), in the same column as the corner.
            var top = _upperRight.Y + _topRightCorner.Height;
            _right.Location = new Point(_upperRight.X, top);
            _rightHi.Location = _right.Location;
            _rightDim.Location = _right.Location;

            // _lowerRight.Y is the top of the bottom-right corner, so the tiles stop there.
            var bottom = _lowerRight.Y;
            var fullArea = bottom - top;

            // Example: span 84-60 = 24 with 8-high tiles gives 3 tiles at y 60, 68 and 76.
            var numberOfLines = (fullArea / _right.Height);

            _rightOfBoxGraphics = new List<IGraphic> { _right };
            _rightHighlightGraphics = new List<IGraphic> { _rightHi };
            _rightDimGraphics = new List<IGraphic> { _rightDim };

            // An infinite or NaN count skips the loop and keeps only the template tile.
            if (numberOfLines < double.PositiveInfinity)
            {
                // The count rounds up the same way as on the top edge, and X stays fixed while Y
                // grows.
                for (var i = 1; i < numberOfLines; i++)
                {
                    var newLine = _graphicFactory.Create(_mediaSet, rightMediaName, null);
                    var newLineHi = _graphicFactory.Create(_mediaSet, _rightHi.MediaName, null);
                    var newLineDim = _graphicFactory.Create(_mediaSet, _rightDim.MediaName, null);
                    var lastLine = _rightOfBoxGraphics.Last();
                    newLine.Location = new Point(lastLine.Location.X, lastLine.Location.Y + _right.Height);
                    newLineHi.Location = newLine.Location;
                    newLineDim.Location = newLine.Location;
                    _rightOfBoxGraphics.Add(newLine);
                    _rightHighlightGraphics.Add(newLineHi);
                    _rightDimGraphics.Add(newLineDim);
                }
            } 
        }

        /// <summary>
        /// Tiles the left edge downward between the top-left and bottom-left corners. Its step, the
        /// left tile height, is the one EditWidthAndHeight used for trimming, so the count here is
        /// whole.
        /// </summary>
        private void AddLeftOfBox(string leftMediaName = "Left")
        {
            // The first left tile sits right below the top-left corner, in the box's outer column.
            var top = _upperLeft.Y + _topLeftCorner.Height;
            _left.Location = new Point(_upperLeft.X, top);
            _leftHi.Location = _left.Location;
            _leftDim.Location = _left.Location;
            
            var bottom = _lowerLeft.Y;
            var fullArea = bottom - top;

            // Example: span 84-60 = 24 with 8-high tiles gives 3 tiles.
            var numberOfLines = (fullArea / _left.Height);

            _leftOfBoxGraphics = new List<IGraphic> { _left };
            _leftHighlightGraphics = new List<IGraphic> { _leftHi };
            _leftDimGraphics = new List<IGraphic> { _leftDim };


            // Same guard as the other edges, against an infinite or NaN count.
            if (numberOfLines < double.PositiveInfinity)
            {
                for (var i = 1; i < numberOfLines; i++)
                {
                    var newLine = _graphicFactory.Create(_mediaSet, leftMediaName, null);
                    var newLineHi = _graphicFactory.Create(_mediaSet, _leftHi.MediaName, null);
                    var newLineDim = _graphicFactory.Create(_mediaSet, _leftDim.MediaName, null);
                    var lastLine = _leftOfBoxGraphics.Last();
                    // Each copy goes one left-tile height below the previous one.
                    newLine.Location = new Point(lastLine.Location.X, lastLine.Location.Y + _left.Height);
                    newLineHi.Location = newLine.Location;
                    newLineDim.Location = newLine.Location;
                    _leftOfBoxGraphics.Add(newLine);
                    _leftHighlightGraphics.Add(newLineHi);
                    _leftDimGraphics.Add(newLineDim);
                }
            } 
        }

        /// <summary>
        /// Covers the interior with a grid of fill tiles and a matching grid of dim tiles. Unlike
        /// the edges, the template is not part of the grid and the loops start at 0.
        /// </summary>
        private void AddFill(string fillMediaName = "Middle")
        {
            // The interior starts just inside the top-left corner. Example: (100,50) with a 10 by
            // 10 corner gives (110,60).
            var upperLeftFill = new Point(_upperLeft.X + _topLeftCorner.Width, _upperLeft.Y + _topLeftCorner.Height);
            // Reads the bottom-left corner's location, which Init sets before CreateBox. Example:
            // (100,84) minus (110,60) gives a vertical span of 24.
            var vertical = _bottomLeftCorner.Location - upperLeftFill;
            // Example: a span of 24 with 8-high fill tiles gives 3 rows. A fractional count rounds
            // up to one more row.
            var verticalTiles = vertical.Y/_fill.Height;
            // Measures from the interior's left edge to the top-right corner's x. Example: 134
            // minus 110 gives 24, and with 8-wide tiles 3 columns.
            var differenceX = new Point(_upperRight.X, _upperRight.Y + _topLeftCorner.Height) - upperLeftFill;
            var horizontalTiles = differenceX.X/_fill.Width;

            // Both lists start empty, so a span of zero or less leaves the box with no fill tiles
            // at all.
            _fillGraphics = new List<IGraphic>();
            _fillDimGraphics = new List<IGraphic>();

            // Builds the grid row by row, left to right, so 3 rows by 3 columns make 9 tiles, and
            // the dim tile at each index matches the fill tile at that index.
            for (var i = 0; i < verticalTiles; i++)
            {
                for (var j = 0; j < horizontalTiles; j++)
                {
                    var fillTile = _graphicFactory.Create(_mediaSet,fillMediaName, null);
                    var fillDim = _graphicFactory.Create(_mediaSet, _fillDim.MediaName, null);

                    // Example: row 1, column 2 with 8 by 8 tiles lands at (110+16, 60+8) =
                    // (126,68).
                    fillTile.Location = new Point(upperLeftFill.X + (_fill.Width*j), upperLeftFill.Y + (_fill.Height*i));
                    fillDim.Location = fillTile.Location;

                    _fillGraphics.Add(fillTile);
                    _fillDimGraphics.Add(fillDim);
                }
            }
        }

        /// <summary>
        /// Returns true only when all 26 names equal the media names of the templates this box
        /// holds, compared as ordinal strings. The parameter order is the same as in the longer
        /// constructor.
        /// </summary>
        public bool CompareMediaNames(string topLeftCornerLine, string topLine, string topRightCornerLine,
                                             string rightLine, string bottomRightCornerLine, string bottomLine,
                                             string bottomLeftCornerLine, string leftLine, string middleFill,
                                             string topLeftCornerHi, string topHi, string topRightCornerHi, string rightHi,
                                             string bottomRightCornerHi, string bottomHi, string bottomLeftCornerHi, string leftHi,
                                             string topLeftCornerGray, string topGray, string topRightCornerGray,
                                             string rightGray, string bottomRightCornerGray, string bottomGray,
                                             string bottomLeftCornerGray, string leftGray, string middleFillGray)
        {
            // Stops at the first mismatch. Only templates are compared, and since every tile
            // copies its template's media name, this also covers the tiles.
            return topLeftCornerLine == _topLeftCorner.MediaName
                && topLine == _top.MediaName
                && topRightCornerLine == _topRightCorner.MediaName
                && rightLine == _right.MediaName
                && bottomRightCornerLine == _bottomRightCorner.MediaName
                && bottomLine == _bottom.MediaName
                && bottomLeftCornerLine == _bottomLeftCorner.MediaName
                && leftLine == _left.MediaName
                && middleFill == _fill.MediaName
                && topLeftCornerHi == _topLeftCornerHi.MediaName
                && topHi == _topHi.MediaName
                && topRightCornerHi == _topRightCornerHi.MediaName
                && rightHi == _rightHi.MediaName
                && bottomRightCornerHi == _bottomRightCornerHi.MediaName
                && bottomHi == _bottomHi.MediaName
                && bottomLeftCornerHi == _bottomLeftCornerHi.MediaName
                && leftHi == _leftHi.MediaName
                && topLeftCornerGray == _topLeftCornerDim.MediaName
                && topGray == _topDim.MediaName
                && topRightCornerGray == _topRightCornerDim.MediaName
                && rightGray == _rightDim.MediaName
                && bottomRightCornerGray == _bottomRightCornerDim.MediaName
                && bottomGray == _bottomDim.MediaName
                && bottomLeftCornerGray == _bottomLeftCornerDim.MediaName
                && leftGray == _leftDim.MediaName
                && middleFillGray == _fillDim.MediaName;
        }

        /// <summary>
        /// Used by the state checks (IsGray, IsHighlighted, IsDefault, IsVisible).
        /// </summary>
        private IEnumerable<IGraphic> GetAllNormalGraphics(bool includingFill = true)
        {
            // Builds a fresh list on each call, so callers can enumerate it while visibility
            // changes. Throws if Init has not run, since the lists are still null.
            var l = new List<IGraphic>();
            l.AddRange(_topOfBoxGraphics);
            l.AddRange(_rightOfBoxGraphics);
            l.AddRange(_bottomOfBoxGraphics);
            l.AddRange(_leftOfBoxGraphics);
            // IsHighlighted passes false because Highlight leaves the fill visible, so the fill
            // must not count as a visible normal graphic there.
            if(includingFill)l.AddRange(_fillGraphics);
            // The corners come last, but order does not matter to the Any/All checks that use this
            // list.
            l.AddRange(_cornersOfBoxGraphics);
            return l;
        }

        /// <summary>
        /// Highlight edges and corners only; there is no highlight fill layer.
        /// </summary>
        private IEnumerable<IGraphic> GetAllHighlightGraphics()
        {
            var l = new List<IGraphic>();
            l.AddRange(_topHighlightGraphics);
            l.AddRange(_rightHighlightGraphics);
            l.AddRange(_bottomHighlightGraphics);
            l.AddRange(_leftHighlightGraphics);
            l.AddRange(_cornerHighlightGraphics);
            return l;
        }

        /// <summary>
        /// Includes the dim fill tiles, because Gray replaces the fill too.
        /// </summary>
        private IEnumerable<IGraphic> GetAllGrayGraphics()
        {
            var l = new List<IGraphic>();
            l.AddRange(_topDimGraphics);
            l.AddRange(_rightDimGraphics);
            l.AddRange(_bottomDimGraphics);
            l.AddRange(_leftDimGraphics);
            l.AddRange(_fillDimGraphics);
            l.AddRange(_cornerDimGraphics);
            return l;
        }

        /// <summary>
        /// Returns the live list rather than a copy.
        /// </summary>
        private IEnumerable<IGraphic> GetFillGraphics()
        {
            return _fillGraphics;
        }

        /// <summary>
        /// True only in the state Gray produces: every normal piece hidden, every dim piece
        /// visible, and no highlight piece visible. Gray itself does not hide highlights, so
        /// graying while highlighted leaves this false.
        /// </summary>
        public bool IsGray()
        {
            var normalGraphics = GetAllNormalGraphics();
            var highlightGraphics = GetAllHighlightGraphics();
            var grayGraphics = GetAllGrayGraphics();

            // Each check returns false on the first piece that breaks the state; true comes only
            // after all three checks pass.
            if (normalGraphics.Any(normalGraphic => normalGraphic.Visible == true))
            {
                return false;
            }
            // Highlight tiles count too, because a visible highlight edge means the box is not
            // purely gray.
            if (highlightGraphics.Any(highlightGraphic => highlightGraphic.Visible == true))
            {
                return false;
            }
            // Every dim piece must be showing, fill tiles included.
            if (grayGraphics.Any(grayGraphic => grayGraphic.Visible == false))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only in the state Highlight produces from the normal look: normal edges and corners
        /// hidden, every normal fill tile visible, every highlight piece visible and every dim
        /// piece hidden.
        /// </summary>
        public bool IsHighlighted()
        {
            // Fill is left out here and checked separately below, where it must be visible rather
            // than hidden.
            var normalGraphics = GetAllNormalGraphics(false);
            var highlightGraphics = GetAllHighlightGraphics();
            var grayGraphics = GetAllGrayGraphics();
            // A box with no fill tiles passes the fill check, because Any over an empty list is
            // false.
            var fillGraphics = GetFillGraphics();

            if (normalGraphics.Any(normalGraphic => normalGraphic.Visible == true))
            {
                return false;
            }
            // Highlight does not touch the fill, so a hidden fill means the box is gray or hidden,
            // not highlighted.
            if (fillGraphics.Any(fillGraphic => fillGraphic.Visible == false))
            {
                return false;
            }
            if(highlightGraphics.Any(highlightGraphic => highlightGraphic.Visible == false))
            {
                return false;
            }
            if (grayGraphics.Any(grayGraphic => grayGraphic.Visible == true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True only in the state ShowBox produces: every normal piece visible, fill included, and
        /// every highlight and dim piece hidden.
        /// </summary>
        public bool IsDefault()
        {
            var normalGraphics = GetAllNormalGraphics();
            var highlightGraphics = GetAllHighlightGraphics();
            var grayGraphics = GetAllGrayGraphics();

            // One hidden normal tile is enough to fail, so a partial state counts as not default.
            if (normalGraphics.Any(normalGraphic => normalGraphic.Visible == false))
            {
                return false;
            }
            if (highlightGraphics.Any(highlightGraphic => highlightGraphic.Visible == true))
            {
                return false;
            }
            if (grayGraphics.Any(grayGraphic => grayGraphic.Visible == true))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when at least one whole layer is fully shown: all normal pieces, all highlight
        /// pieces or all dim pieces. Mixed or partly shown layers give false, as does HideBox.
        /// </summary>
        public bool IsVisible()
        {
            var normalGraphics = GetAllNormalGraphics();
            var highlightGraphics = GetAllHighlightGraphics();
            var grayGraphics = GetAllGrayGraphics();

            // The normal layer includes the fill, so the usual highlighted state (normal edges
            // hidden) fails this check and relies on the highlight check below.
            if (normalGraphics.All(normalGraphic => normalGraphic.Visible == true))
            {
                return true;
            }
            // The highlight layer is checked on its own, whatever the fill shows.
            if (highlightGraphics.All(highlightGraphic => highlightGraphic.Visible == true))
            {
                return true;
            }
            if (grayGraphics.All(grayGraphic => grayGraphic.Visible == true))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns true if the point given is inside the frame and false otherwise.
        /// </summary>
        public bool HitTest(Point point)
        {
            // Tests against the rectangle built in Init, which covers the whole trimmed box, edges
            // included.
            return _baseRect.Contains(point);
        }

        /// <summary>
        /// Forwards to the base rectangle, the only graphic that takes presses; throws before Init,
        /// while BaseRectGraphic is still null.
        /// </summary>
        public void Enable()
        {
            BaseRectGraphic.Enable();
        }

        #region visible modifiers
        /// <summary>
        /// private method to reduce redundancy
        /// </summary>
        private void SetInvisible(IEnumerable<IGraphic> list)
        {
            // Sets the flag on each tile in turn and stops there; the tiles are not removed or
            // disposed.
            foreach (var item in list)
            {
                item.Visible = false;
            }
        }

        /// <summary>
        /// private method to reduce redundancy
        /// </summary>
        private void SetVisible(IEnumerable<IGraphic> list)
        {
            foreach (var item in list)
            {
                item.Visible = true;
            }
        }

        /// <summary>
        /// Hides every piece of all three layers, which makes IsVisible, IsDefault, IsGray and
        /// IsHighlighted all false.
        /// </summary>
        public void HideBox()
        {
            SetInvisible(_topOfBoxGraphics);
            SetInvisible(_rightOfBoxGraphics);
            SetInvisible(_bottomOfBoxGraphics);
            SetInvisible(_leftOfBoxGraphics);
            SetInvisible(_fillGraphics);
            SetInvisible(_cornersOfBoxGraphics);

            SetInvisible(_topHighlightGraphics);
            SetInvisible(_rightHighlightGraphics);
            SetInvisible(_leftHighlightGraphics);
            SetInvisible(_bottomHighlightGraphics);
            SetInvisible(_cornerHighlightGraphics);

            SetInvisible(_topDimGraphics);
            SetInvisible(_rightDimGraphics);
            SetInvisible(_leftDimGraphics);
            SetInvisible(_bottomDimGraphics);
            SetInvisible(_cornerDimGraphics);
            SetInvisible(_fillDimGraphics);
        }

        /// <summary>
        /// Brings back the normal look from any state: every normal piece, fill included, is shown
        /// and every highlight and dim piece is hidden. Afterwards IsDefault is true.
        /// </summary>
        public void ShowBox()
        {
            SetVisible(_topOfBoxGraphics);
            SetVisible(_rightOfBoxGraphics);
            SetVisible(_bottomOfBoxGraphics);
            SetVisible(_leftOfBoxGraphics);
            SetVisible(_fillGraphics);
            SetVisible(_cornersOfBoxGraphics);

            // Highlight and dim tiles share the normal tiles' positions, so they must be hidden
            // for the normal layer to show through cleanly.
            SetInvisible(_topHighlightGraphics);
            SetInvisible(_rightHighlightGraphics);
            SetInvisible(_leftHighlightGraphics);
            SetInvisible(_bottomHighlightGraphics);
            SetInvisible(_cornerHighlightGraphics);

            SetInvisible(_topDimGraphics);
            SetInvisible(_rightDimGraphics);
            SetInvisible(_leftDimGraphics);
            SetInvisible(_bottomDimGraphics);
            SetInvisible(_cornerDimGraphics);
            SetInvisible(_fillDimGraphics);
        }

        /// <summary>
        /// Swaps the normal edges and corners for the highlight ones. Fill and dim tiles are left
        /// as they are, so calling this on the normal look gives the state IsHighlighted checks
        /// for. It runs on every press start.
        /// </summary>
        public void Highlight()
        {
            SetVisible(_cornerHighlightGraphics);
            SetVisible(_topHighlightGraphics);
            SetVisible(_rightHighlightGraphics);
            SetVisible(_leftHighlightGraphics);
            SetVisible(_bottomHighlightGraphics);

            // Normal edges and corners are hidden after the highlight layer is shown.
            SetInvisible(_cornersOfBoxGraphics);
            SetInvisible(_topOfBoxGraphics);
            SetInvisible(_rightOfBoxGraphics);
            SetInvisible(_leftOfBoxGraphics);
            SetInvisible(_bottomOfBoxGraphics);
        }

        /// <summary>
        /// Undoes Highlight: the highlight edges and corners are hidden and the normal ones shown,
        /// and the fill and dim layers are left as they are. It runs on every press end.
        /// </summary>
        public void Unhighlight()
        {
            SetInvisible(_cornerHighlightGraphics);
            SetInvisible(_topHighlightGraphics);
            SetInvisible(_rightHighlightGraphics);
            SetInvisible(_leftHighlightGraphics);
            SetInvisible(_bottomHighlightGraphics);

            SetVisible(_cornersOfBoxGraphics);
            SetVisible(_topOfBoxGraphics);
            SetVisible(_rightOfBoxGraphics);
            SetVisible(_leftOfBoxGraphics);
            SetVisible(_bottomOfBoxGraphics);
        }

        /// <summary>
        /// Shows the whole dim layer, fill included, and hides the whole normal layer. Highlight
        /// tiles are left as they are, so IsGray only becomes true if they were already hidden.
        /// </summary>
        public void Gray()
        {
            SetVisible(_cornerDimGraphics);
            SetVisible(_topDimGraphics);
            SetVisible(_rightDimGraphics);
            SetVisible(_leftDimGraphics);
            SetVisible(_bottomDimGraphics);
            // The dim fill replaces the normal fill, unlike Highlight, which keeps the normal
            // fill.
            SetVisible(_fillDimGraphics);
            SetInvisible(_cornersOfBoxGraphics);
            SetInvisible(_topOfBoxGraphics);
            SetInvisible(_rightOfBoxGraphics);
            SetInvisible(_leftOfBoxGraphics);
            SetInvisible(_bottomOfBoxGraphics);
            SetInvisible(_fillGraphics);
        }

        /// <summary>
        /// Undoes Gray by hiding the dim layer and showing the whole normal layer, fill included;
        /// highlight tiles are left as they are.
        /// </summary>
        public void Ungray()
        {
            SetInvisible(_cornerDimGraphics);
            SetInvisible(_topDimGraphics);
            SetInvisible(_rightDimGraphics);
            SetInvisible(_leftDimGraphics);
            SetInvisible(_bottomDimGraphics);
            SetInvisible(_fillDimGraphics);
            SetVisible(_cornersOfBoxGraphics);
            SetVisible(_topOfBoxGraphics);
            SetVisible(_rightOfBoxGraphics);
            SetVisible(_leftOfBoxGraphics);
            SetVisible(_bottomOfBoxGraphics);
            SetVisible(_fillGraphics);
        }

        #endregion

        /// <summary>
        /// Disposes every tile in every list, then the two fill templates, which no list holds,
        /// then detaches the base rectangle handlers. The edge templates and corners are disposed
        /// through their lists. Init must have run first, since the lists are null until then.
        /// </summary>
        public void Dispose()
        {
            // Each normal edge list starts with its template, so the edge templates are disposed
            // here too.
            foreach (var line in _topOfBoxGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _rightOfBoxGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _bottomOfBoxGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _leftOfBoxGraphics)
            {
                line.Dispose();
            }
            foreach (var corner in _cornersOfBoxGraphics)
            {
                corner.Dispose();
            }
            foreach (var fillTile in _fillGraphics)
            {
                fillTile.Dispose();
            }
            // The fill template is never in _fillGraphics, so it needs its own Dispose call.
            _fill.Dispose();
            foreach (var line in _topHighlightGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _topDimGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _rightHighlightGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _rightDimGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _leftHighlightGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _leftDimGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _bottomHighlightGraphics)
            {
                line.Dispose();
            }
            foreach (var line in _bottomDimGraphics)
            {
                line.Dispose();
            }
            foreach (var corner in _cornerHighlightGraphics)
            {
                corner.Dispose();
            }
            foreach (var corner in _cornerDimGraphics)
            {
                corner.Dispose();
            }

            // Dim fill tiles, which match the normal fill grid one for one.
            foreach (var fillDim in _fillDimGraphics)
            {
                fillDim.Dispose();
            }
            // Like _fill, the dim fill template sits outside every list.
            _fillDim.Dispose();

            // Detaching stops later presses on the base rectangle from reaching this box's
            // handlers.
            BaseRectGraphic.PressBegan -= BaseRectPressBegan;
            BaseRectGraphic.PressEnded -= BaseRectPressEnded;
            BaseRectGraphic.Pressed -= BaseRectPressed;
        }
        #endregion

        #region Downloadable Properties

        public IMediaElementLoader MediaElementLoader { get; private set; }
        #endregion
        #region Events
        /// <summary>
        /// A user has pressed down on this object.
        /// </summary>
        public event EventHandler<PressEventArgs> PressBegan
        {
            add
            {
                _pressBegan += value;
            }
            remove
            {
                _pressBegan -= value;
            }
        }
        /// <summary>
        /// Runs when BaseRectGraphic reports a press start. It switches to the highlight look
        /// first, then raises PressBegan with this box as sender and a new, empty PressEventArgs
        /// instead of the incoming one.
        /// </summary>
        private void BaseRectPressBegan(object sender, PressEventArgs args)
        {
            Highlight();
            _pressBegan.RaiseEvent(this, new PressEventArgs());
        }

        /// <summary>
        /// A user has released the press on this object.
        /// </summary>
        public event EventHandler<PressEventArgs> PressEnded
        {
            add
            {
                _pressEnded += value;
            }
            remove
            {
                _pressEnded -= value;
            }
        }
        /// <summary>
        /// Press end restores the normal edges and corners, then raises PressEnded the same way,
        /// with this box as sender and new arguments.
        /// </summary>
        private void BaseRectPressEnded(object sender, PressEventArgs args)
        {
            Unhighlight();
            _pressEnded.RaiseEvent(this, new PressEventArgs());
        }

        /// <summary>
        /// A user has done a full press on this object.
        /// </summary>
        public event EventHandler<PressEventArgs> Pressed
        {
            add
            {
                _pressed += value;
            }
            remove
            {
                _pressed -= value;
            }
        }
        /// <summary>
        /// A full press changes no visibility; it only re-raises Pressed with this box as sender
        /// and new arguments.
        /// </summary>
        private void BaseRectPressed(object sender, PressEventArgs args)
        {
            _pressed.RaiseEvent(this, new PressEventArgs());
        }
        #endregion

        /// <summary>
        /// True only when all 26 templates report downloaded. The tile copies and BaseRectGraphic
        /// are not part of this check.
        /// </summary>
        public bool IsDownloaded
        {
            get
            {
                // Short-circuits at the first template that is not yet downloaded.
                return _topLeftCorner.IsDownloaded
                    && _topRightCorner.IsDownloaded
                    && _bottomLeftCorner.IsDownloaded
                    && _bottomRightCorner.IsDownloaded
                    && _top.IsDownloaded
                    && _right.IsDownloaded
                    && _left.IsDownloaded
                    && _bottom.IsDownloaded
                    && _fill.IsDownloaded
                    && _topLeftCornerHi.IsDownloaded
                    && _topRightCornerHi.IsDownloaded
                    && _bottomLeftCornerHi.IsDownloaded
                    && _bottomRightCornerHi.IsDownloaded
                    && _topHi.IsDownloaded
                    && _rightHi.IsDownloaded
                    && _leftHi.IsDownloaded
                    && _bottomHi.IsDownloaded
                    && _topLeftCornerDim.IsDownloaded
                    && _topRightCornerDim.IsDownloaded
                    && _bottomLeftCornerDim.IsDownloaded
                    && _bottomRightCornerDim.IsDownloaded
                    && _topDim.IsDownloaded
                    && _rightDim.IsDownloaded
                    && _leftDim.IsDownloaded
                    && _bottomDim.IsDownloaded
                    && _fillDim.IsDownloaded;
            }
        }

        /// <summary>
        /// Returns a new DownloadWaitEvent for this box on every call.
        /// </summary>
        public DownloadWaitEvent Download()
        {
            return new DownloadWaitEvent(this);
        }
    }
}
