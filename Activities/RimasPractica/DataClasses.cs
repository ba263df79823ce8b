/*
 * Builds and animates the picture-and-word cards for a rhyme practice activity. A ReviewBox groups
 * a box graphic with an icon and a text parented to it and lays them out on the box. A ReviewPair
 * holds a rhyme card and a match card and slides both in or out together, returning wait events
 * for the caller. Box bundles a graphic, an audio clip and a point for other code.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.RimasPractica
{
    /// <summary>
    /// Both boxes must be set before any slide or Dispose call; the parameterless constructor
    /// leaves them null.
    /// </summary>
    class ReviewPair
    {
        public ReviewBox RhymeBox { get; set; }
        public ReviewBox MatchBox { get; set; }

        public ReviewPair()
        {

        }

        public ReviewPair(ReviewBox rhymeBox, ReviewBox matchBox)
        {
            RhymeBox = rhymeBox;
            MatchBox = matchBox;
        }

        /// <summary>
        /// Puts the rhyme card at x 138 and the match card at x 454, both at y 194, so they sit 316
        /// apart; the returned array lets the caller wait for both moves.
        /// </summary>
        public Interface.Event.WaitEvent[] SlideBoxesIn()
        {
            return new List<Interface.Event.WaitEvent>()
            {
                RhymeBox.Box.MoveTo(new Point(138, 194), 1000, EaseType.QuadraticOut),
                MatchBox.Box.MoveTo(new Point(454, 194), 1000, EaseType.QuadraticOut)
            }.ToArray();
        }

        /// <summary>
        /// Exit targets keep the same 316 offset (-1316 and -1000), so the pair leaves as one unit.
        /// </summary>
        public Interface.Event.WaitEvent[] SlideBoxesOut()
        {
            return new List<Interface.Event.WaitEvent>()
            {
                RhymeBox.Box.MoveTo(new Point(-1316, 194), 1000, EaseType.QuadraticOut),
                MatchBox.Box.MoveTo(new Point(-1000, 194), 1000, EaseType.QuadraticOut)
            }.ToArray();
        }

        public void Dispose()
        {
            RhymeBox.Dispose();
            MatchBox.Dispose();
        }
    }

    class ReviewBox
    {
        public IGraphic Box { get; set; }
        public IGraphic Icon { get; set; }
        public IText Text { get; set; }

        public ReviewBox()
        {

        }

        /// <summary>
        /// The icon and text are reparented to the box, so the layout methods below place them
        /// against the box.
        /// </summary>
        public ReviewBox(IGraphic box, IGraphic icon, IText text)
        {
            Box = box;
            Icon = icon;
            Text = text;

            Icon.ChangeParentTo(Box);
            Text.ChangeParentTo(Box);
        }

        public void SetTextDetails()
        {
            Text.TextAlignment = TextAlignment.Center;
            Text.FontFamily = FontFamily.Arial;
            Text.FontSize = 26;
            Text.RegPoint = new Point(Text.Width / 2, Text.Height / 2);
        }

        public void CenterIconRegPoints()
        {
            Icon.RegPoint = new Point(Icon.Width / 2, Icon.Height / 2);
        }

        /// <summary>
        /// Call CenterIconRegPoints first so the icon's centre lands on the box centre; a 200x100
        /// box puts it at (100, 50).
        /// </summary>
        public void PlaceIconOnBox()
        {
            Icon.Location = new Point(Box.Width / 2, Box.Height / 2);
        }

        public void PlaceTextOnBox()
        {
            Text.Location = new Point(108, 165);
        }
    
        public void Dispose()
        {
            Box.Dispose();
            Icon.Dispose();
            Text.Dispose();
        }
    }

    class Box
    {
        public IGraphic BoxGraphic { get; set; }
        public IAudio BoxAudio { get; set; }
        public Point BoxOrigPoint { get; set; }

        public Box()
        {

        }

        public Box(IGraphic boxGraphic, IAudio boxAudio, Point boxOrigPoint)
        {
            BoxGraphic = boxGraphic;
            BoxAudio = boxAudio;
            BoxOrigPoint = boxOrigPoint;
        }
    }
}
