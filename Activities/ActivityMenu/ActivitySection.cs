/*
 * Lays out one menu section as a grid of LessonItem tiles inside a container rectangle. Setting
 * DisplayItem runs ProcessChildren, which creates a tile for each child, picks its button shape
 * from the section colour and the child's Type and Style, and adds its labels. Initialize then
 * sizes the section's own texts, measures the header and calls LayoutChildren, which places the
 * tiles with a SimpleGridLayout and sizes the container to fit. Location, size and hit tests refer
 * to the container rather than Background, and FindActivityPressed maps a press to the tapped
 * tile's display item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using QuaviTix.Extensions;

namespace Imagine.Activities.ActivityMenu
{
    public class ActivitySection : ActivityMenuItem
    {
        /// <summary>
        /// Horizontal gap between tiles; also used as the font size of order-number labels.
        /// </summary>
        private const int XSpacing = 18;
        private const int YSpacing = 20;
        /// <summary>
        /// Fixed size every tile is initialized and laid out with.
        /// </summary>
        private const int ActivityTileWidth = 151;
        private const int ActivityTileHeight = 168;
        private readonly IFactory _factory;
        private readonly IMediaSet _mediaSet;
        private readonly string _sectionColor;
        public List<LessonItem> Activities { get; private set; }
        /// <summary>
        /// Extra top offset added to the header height where the grid begins.
        /// </summary>
        public int StartY { get; set; }
        private bool _visible;
        public Color NumberColor { get; set; }
        /// <summary>
        /// Parent of Background and of every tile, so moving it moves the whole section; its extent
        /// is the section's reported size.
        /// </summary>
        private readonly IRectangleSprite _activityIconsContainer;
        /// <summary>
        /// Pulls a font size out of a Style string, e.g. "Outline FontSize=18" gives 18.
        /// </summary>
        private readonly System.Text.RegularExpressions.Regex _fontSizeStyle = new System.Text.RegularExpressions.Regex("FontSize=(\\d+)");


        public ActivitySection(IFactory factory, IMediaSet mediaSet, string sectionColor, ISprite parent = null)
            : base(factory.TextFactory)
        {
            _factory = factory;
            _mediaSet = mediaSet;
            _sectionColor = sectionColor;

            _activityIconsContainer = _factory.RectangleFactory.Create(parent);
            _activityIconsContainer.Location = new Point(10, 0);

            // Background sits at the container's origin, so it moves with the container.
            Background = factory.RectangleFactory.Create(_activityIconsContainer);
            Background.Location = new Point(0, 0);

            Activities = new List<LessonItem>();
        }

        /// <summary>
        /// Shows or hides each tile and Background; the section's own texts are not toggled here.
        /// </summary>
        public override bool Visible
        {
            get
            {
                return _visible;
            }
            set
            {
                _visible = value;
                Activities.ForEach(x => x.Visible = _visible);
                Background.Visible = _visible;
            }
        }

        /// <summary>
        /// Unlike the base, this resizes Background first, so text widths are computed against the
        /// section's size.
        /// </summary>
        public override void Initialize(int width, int height)
        {
            Background.Width = width;
            Background.Height = height;

            double headerHeight = 0;

            foreach (var text in Texts)
            {
                text.Width = text.ParentSprite.Width - text.Location.X * 2 - text.ParentSprite.Width * TextShadingCompensationRate;
                text.Location = new Point(text.X + text.ParentSprite.Width * TextShadingCompensationRate / 2, text.Y);

                if (text.VerticalContentAlignment == VerticalContentAlignment.Bottom)
                {
                    text.Height = text.ParentSprite.Height - text.Location.Y;
                    text.VerticalContentAlignment = VerticalContentAlignment.Bottom;
                }

                // The lowest text with positive Y sets HeaderHeight to Y plus its natural height,
                // e.g. Y 10 and height 30 give 40; texts at Y 0 or above leave HeaderHeight as it
                // was.
                if (text.Y > headerHeight) //title is on the bottom
                {
                    headerHeight = text.Y;
                    HeaderHeight = text.NaturalHeight + text.Y;
                }
            }

            LayoutChildren();
        }

        private void LayoutChildren()
        {
            // The grid starts at StartY plus the header height, with XSpacing between tiles.
            SimpleGridLayout layout = new SimpleGridLayout(XSpacing, 0, StartY + (int)HeaderHeight);

            for (int i = 0; i < Activities.Count; i++)
            {
                var activity = Activities[i].DisplayItem as ActivityMenu_ActivityInstance;

                // Activity tiles with a type get an upper-case type label 20 above the tile, which
                // through AddText sets that tile's HeaderHeight to 20 before it is placed.
                if (activity != null && activity.ActivityType != null)
                {
                    Activities[i].AddText(new Point(8, -20), activity.ActivityType.ToUpper(), ActivityMenu.ItemFontColor, fontSize: ActivityMenu.ActivityTileTypeFontSize);
                }
                Activities[i].Initialize(ActivityTileWidth, ActivityTileHeight);
                // Each slot reserves the tile's header, then the tile is shifted down by that
                // header so the label above it stays inside the slot; e.g. a header of 20 makes a
                // 188-high slot with the tile drawn 20 below its top.
                Activities[i].Location = layout.GetNextPosition(ActivityTileWidth, (ActivityTileHeight + Activities[i].HeaderHeight));
				Activities[i].Location = new Point(Activities[i].Location.X, Activities[i].Location.Y + Activities[i].HeaderHeight);
            }
            // The container grows to the grid's extent so Height, Width and HitTest cover all
            // tiles.
            _activityIconsContainer.Height = layout.MaxHeight;
            _activityIconsContainer.Width = layout.MaxWidth;
        }

        /// <summary>
        /// Returns the colour encoded in the first text that has one, or the default Color when
        /// none does.
        /// </summary>
        private Color GetFirstTextColor()
        {
            foreach (var textItem in Texts)
            {
                var color = textItem.GetText().GetColorFromText();
                if (textItem.GetText().GetColorFromText() != default(Color))
                {
                    return color;
                }
            }
            return default(Color);
        }

        /// <summary>
        /// Height and Width read the container, while their setters resize Background, so a set
        /// value is not what the getter then returns.
        /// </summary>
        public override double Height
        {
            get
            {
                return _activityIconsContainer.Height;
            }
            set
            {
                base.Height = value;
            }
        }

        public override double Width
        {
            get
            {
                return _activityIconsContainer.Width;
            }

            set
            {
                base.Width = value;
            }
        }

        public override Point Location
        {
            get
            {
                return _activityIconsContainer.Location;
            }

            set
            {
                _activityIconsContainer.Location = value;
            }
        }

        public override bool HitTest(Point pressPoint)
        {
            return _activityIconsContainer.HitTest(pressPoint);
        }

        /// <summary>
        /// Lets callers ignore a press that ended a drag of the container.
        /// </summary>
        public bool DraggedTooFarToFirePressEvent
        {
            get { return _activityIconsContainer.Dragging.WasDraggedTooFarToFirePressedEvent; }
        }

        public override void Gray()
        {
            ((IGrayable)(Background as IGraphic)).Gray();
        }

        /// <summary>
        /// Builds one LessonItem per child, each parented to the container, and gathers its wait
        /// events. Children whose Type contains "Tile" use a shape named colour + suffix +
        /// "_button"; all others use colour + "_mask_button".
        /// </summary>
        protected override void ProcessChildren()
        {
            _activityIconsContainer.Location = new Point(10, 0);
            int orderNumber = 0;

            foreach (var activity in DisplayItem.Children)
            {
                var mediaName = activity.MediaName ?? "";
                LessonItem lessonItem = null;

                if (activity.Type.Contains("Tile"))
                {
                    string style = activity.Style;

                    string suffix;
                    int titleFontSize = 22;

                    // "Activity" in Style beats "Outline", which beats the default "_solid"; with
                    // no Style, only a BookTile uses "_mask". E.g. section "blue" with Style
                    // "Outline" gives "blue_outline_button".
                    suffix = "_solid";
                    if (style != null && style.Contains("Outline"))
                        suffix = "_outline";

                    if (style != null && style.Contains("Activity"))
                        suffix = "_mask";

                    if (style != null)
                    {
                        var matched = _fontSizeStyle.Match(style);
                        if (matched.Success)
                        {
                            titleFontSize = int.Parse(matched.Groups[1].ToString());
                        }
                    }
                    else
                        if (activity.Type == "BookTile")
                            suffix = "_mask";


					var shape = _sectionColor + suffix + "_button";
					lessonItem = new LessonItem(_factory, _mediaSet, shape, activity.MediaName, null, _activityIconsContainer)
                    {
                        DisplayItem = activity,
                        TextShadingCompensationRate = 0,
                    };

                    // BookTile and PassageBlankTitlePage tiles show the title in a 14-point Lato
                    // label near the bottom, and the passage tile also writes DisplayText onto its
                    // icon. Other tiles show DisplayText when present, else the title, at the
                    // Style font size or 22.
                    if (activity.Type == "BookTile")
                    {
                        if (activity.Title != null)
                            lessonItem.AddText(new Point(8, 103), activity.Title, new Color(56, 145, 201), fontSize: 14, horizontalAlignment: TextAlignment.Center, verticalContentAlignment: VerticalContentAlignment.Bottom, fontFamily: FontFamily.Lato);
                    }
                    else if (activity.MediaName == "PassageBlankTitlePage")
                    {
                        lessonItem.AddTextAsChildOfIcon(new Point(80, 5), activity.DisplayText, Colors.Black, 9, TextAlignment.Center, VerticalContentAlignment.Top, 40);
                        if (activity.Title != null)
                            lessonItem.AddText(new Point(8, 103), activity.Title, new Color(56, 145, 201), fontSize: 14, horizontalAlignment: TextAlignment.Center, verticalContentAlignment: VerticalContentAlignment.Bottom, fontFamily: FontFamily.Lato);
                    }
                    else
                    {
                        if (activity.Title != null && activity.DisplayText == null)
                            lessonItem.AddText(new Point(10, 0), activity.Title, new Color(56, 145, 201), titleFontSize, horizontalAlignment: TextAlignment.Center, verticalContentAlignment: VerticalContentAlignment.Bottom);
                        if (activity.DisplayText != null)
                            lessonItem.AddText(new Point(10, 0), activity.DisplayText, new Color(56, 145, 201), titleFontSize, horizontalAlignment: TextAlignment.Center, verticalContentAlignment: VerticalContentAlignment.Bottom);
                    }

                }
                else
                {
                    var activityInstance = activity as ActivityMenu_ActivityInstance;
                    if (activityInstance != null)
                    {
                        string levelIconName = null;
                        // Sections whose own Key contains "pa_position" or "blending" get a corner
                        // icon and numbered tiles; Key must be non-null on this path.
                        if (DisplayItem.Key.Contains("pa_position") || DisplayItem.Key.Contains("blending"))
                            levelIconName = "blue_lesson_corner";

                        lessonItem = new LessonItem(_factory, _mediaSet, _sectionColor + "_mask_button", mediaName, levelIconName, _activityIconsContainer)
                        {
                            DisplayItem = activity,
                            TextShadingCompensationRate = 0,
                        };

                        // The name label prefers non-empty DisplayText but is added only when
                        // Title is set.
                        if (activity.Title != null)
                        {
                            if (!String.IsNullOrEmpty(activity.DisplayText))
                                lessonItem.AddText(new Point(8, 103), activity.DisplayText, ActivityMenu.ItemFontColor, fontSize: ActivityMenu.ActivityTileNameFontSize, horizontalAlignment: TextAlignment.Center, verticalContentAlignment: VerticalContentAlignment.Bottom, fontFamily: FontFamily.Lato);
                            else
                                lessonItem.AddText(new Point(8, 103), activity.Title, ActivityMenu.ItemFontColor, fontSize: ActivityMenu.ActivityTileNameFontSize, horizontalAlignment: TextAlignment.Center, verticalContentAlignment: VerticalContentAlignment.Bottom, fontFamily: FontFamily.Lato);
                        }

                        if (levelIconName != null)
                        {
                            // Numbers count only the numbered activity tiles in this section,
                            // starting at 1; two-digit numbers start at X 4 instead of 9 to fit
                            // the corner.
                            orderNumber += 1;
                            var text = orderNumber + "";

                            var startPoint = new Point(9, 5);

                            if (text.Length > 1) //Text is greater than 9
                                startPoint = new Point(4, 5);

                            lessonItem.AddText(startPoint, text, Colors.White, XSpacing, horizontalAlignment: TextAlignment.Left);
                        }
                    }
                    else
                    {
                        // Children that are neither tiles nor activities, such as nested submenus,
                        // get a plain tile with no labels.
                        lessonItem = new LessonItem(_factory, _mediaSet, _sectionColor + "_mask_button", mediaName, null, _activityIconsContainer)
                        {
                            DisplayItem = activity,
                            TextShadingCompensationRate = 0,
                        };
                    }
                }

                Activities.Add(lessonItem);
                WaitEvents.AddRange(lessonItem.WaitEvents);
            }
        }

        /// <summary>
        /// Returns the display item of the first tile whose hit test contains the point, or null
        /// when none does.
        /// </summary>
        public ActivityMenu_DisplayItem FindActivityPressed(Point pressPoint)
        {
            foreach (var activity in Activities)
            {
                if (activity.HitTest(pressPoint))
                    return activity.DisplayItem;
            }
            return null;
        }

        /// <summary>
        /// Disposes Background and the section's texts through the base, then every tile.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            foreach (var activity in Activities)
            {
                activity.Dispose();
            }
        }
    }
}
