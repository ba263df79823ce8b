/*
 * Wraps one region of the story-circle diagram: a background graphic with a gray effect and a
 * highlight sprite, one or two icons, and two or three slots for buttons. The constructor reads a
 * positional data array from the data provider and creates the graphics, which Download then
 * fetches. Show places them with fixed z-order, and AddButton fills the slots one at a time in
 * order. Enabling and graying act only on the background graphic.
 */
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using QuaviTix.Effects;
using Imagine.Interface;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.StoryCircles
{
    public class DiagramRegion
    {
        /// <summary>
        /// Top-left of the region as read from the data; Show places the background here, and
        /// button offsets are added to it.
        /// </summary>
        private Point _location;
        private readonly Point _icon1Location;
        private readonly Point _icon2Location;
        /// <summary>
        /// Offsets from _location, one per button slot; there are two slots, or three when the data
        /// supplies a third.
        /// </summary>
        private readonly List<Point> _buttonLocations;
        private readonly IGraphic _icon1;
        private readonly IGraphic _icon2;
        private readonly IGraphic _region;
        /// <summary>
        /// Buttons already placed; its count is the index of the next free slot in
        /// _buttonLocations.
        /// </summary>
        private readonly List<Button> _buttonList;
        private readonly RegionLocation _regionLocation;
        /// <summary>
        /// Set only when the data supplies a second icon; guards every use of _icon2, which stays
        /// null otherwise.
        /// </summary>
        private readonly bool _hasIcon2;
        private readonly IGraphic _regionHi;

        /// <summary>
        /// Sides stay at 10 and the center at 11, so the center region draws over the side regions;
        /// both values are below the icons' 14.
        /// </summary>
        private const int DiagramZindex = 10;
        private const int CenterZindex = 11;
        private const int IconZindex = 14;

        public IGraphic Background { get { return _region; } }

        public RegionLocation Region { get { return _regionLocation; } }

        public DiagramRegion(RegionLocation location, IMediaSet mediaSet, IGraphicFactory graphicFactory, StoryCirclesDataProvider storyCirclesDataProvider)
        {
            _buttonList = new List<Button>();
            _hasIcon2 = false;
            _regionLocation = location;
            // Positional record: 0 region location, 1 highlight location, 3 icon location, 4
            // optional second icon location, 5 to 7 button offsets (7 optional), 8 and 9 icon
            // media names, 10 region media, 12 highlight media.
            var data = storyCirclesDataProvider.RegionInfo(location);
            _location = (Point)data[0];
            var hiLoc = (Point)data[1];
            _icon1Location = (Point) data[3];

            if (data[4] != null)
            {
                _hasIcon2 = true;
                _icon2Location = (Point) data[4];
                _icon2 = graphicFactory.Create(mediaSet, (string) data[9]);
            }

            _buttonLocations = new List<Point>();
            _buttonLocations.Add((Point)data[5]);
            _buttonLocations.Add((Point)data[6]);

            if (data[7] != null)
            {
                _buttonLocations.Add((Point)data[7]);
            }

            _icon1 = graphicFactory.Create(mediaSet, (string)data[8]);
            // The index 10 comes from the DiagramZindex constant, which holds the same number as
            // the position of the region media name.
            _region = graphicFactory.Create(mediaSet, (string)data[DiagramZindex]); //10
            // The highlight graphic is created with the background passed to the factory, and its
            // location comes from entry 1.
            _regionHi = graphicFactory.Create(mediaSet, (string)data[12], _region);
            _regionHi.Location = hiLoc;
            _region.HighlightSprite = _regionHi;
            // Gray at alpha 120 of 255, applied when the region is grayed.
            _region.GrayEffect = new TintEffect { TintColor = new Color(Colors.Gray.R, Colors.Gray.G, Colors.Gray.B, 120) };
        }

        /// <summary>
        /// Returns one wait event per graphic: three, or four when there is a second icon.
        /// </summary>
        public IEnumerable<WaitEvent> Download()
        {
            var list = new List<WaitEvent>();
            list.Add(_region.Download());
            list.Add(_icon1.Download());
            list.Add(_regionHi.Download());
            if (_hasIcon2)
            {
                list.Add(_icon2.Download());
            }
            return list;
        }

        public void Show()
        {
            _region.Location = _location;
            if (_regionLocation == RegionLocation.Center)
            {
                _region.ZIndex = CenterZindex;
            }
            else
            {
                _region.ZIndex = DiagramZindex;
            }

            _icon1.Location = _icon1Location;
            _icon1.ZIndex = IconZindex; //14

            if (_hasIcon2)
            {
                _icon2.Location = _icon2Location;
                _icon2.ZIndex = IconZindex; //14
            }
        }

        /// <summary>
        /// Does the same as Ungray.
        /// </summary>
        public void Enable()
        {
            this._region.Ungray();
            this._region.Enable();
        }

        /// <summary>
        /// Does the same as Gray.
        /// </summary>
        public void Disable()
        {
            this._region.Gray();
            this._region.Disable();
        }

        /// <summary>
        /// Each call takes the next free slot. A third call with only two slots, or a fourth with
        /// three, makes the list indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public void AddButton(Button button)
        {
            button.IsInDiagram = true;
            // SetLocation reads the graphic's Width and Height, so the registration point and the
            // 0.75 scale are set before it.
            button.ButtonGraphic.RegPoint = new Point(0, 0);
            button.Resize(0.75);
            SetLocation(button, _buttonLocations[_buttonList.Count()]);
            _buttonList.Add(button);
        }

        /// <summary>
        /// Centers the button on the slot point. Example: _location (100,50) and offset (40,30)
        /// give slot (140,80); a 20 by 10 button is placed at (130,75).
        /// </summary>
        private void SetLocation(Button button, Point offset)
        {
            var regionCoords = new Point(_location.X + offset.X, _location.Y + offset.Y);
            var buttonLoc = new Point(regionCoords.X - (button.ButtonGraphic.Width/2),
                                      regionCoords.Y - (button.ButtonGraphic.Height/2));
            button.Location = buttonLoc;
        }

        public void StartFlashing()
        {
            _region.StartFlashing();
        }

        public void StopFlashing()
        {
            _region.StopFlashing();
        }

        public void Gray()
        {
            this._region.Gray();
            this._region.Disable();
        }

        public void Ungray()
        {
            this._region.Ungray();
            this._region.Enable();
        }

        /// <summary>
        /// The test uses the background's screen rectangle only; icons and buttons outside it do
        /// not count.
        /// </summary>
        public bool IsPointOverDiagram(Point point)
        {
            return _region.ScreenRect.Contains(point);
        }
    }
}
