/*
 * MilkBottles sets out five bottle graphics in two rows from one anchor point: two on top, three
 * below. OnHit tilts each bottle by a random angle and sends the bottles and the mask down to Y
 * 1000. The bottles array must hold at least five graphics.
 */
using System;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.Framework;

namespace Imagine.Activities.RecognizeEverydayWords
{
    public class MilkBottles
    {
        readonly IGraphic _mask;
        readonly IGraphic[] _milkBottles;
        Point _location;

        public MilkBottles(IGraphic milkMask, IGraphic[] milkBottles, Point location)
        {
            _mask = milkMask;
            _milkBottles = milkBottles;
            _location = location;

            // With location (100, 50), the top row sits at (120.5, 54) and (157.5, 54). The bottom
            // row sits at (100, 140), (137, 140) and (175, 140).
            _milkBottles[0].Location = new Point(_location.X + 20.5, _location.Y + 4);
            _milkBottles[1].Location = new Point(_milkBottles[0].Location.X+37, _location.Y + 4);
            
            _milkBottles[2].Location = new Point(_location.X, _location.Y + 90);
            _milkBottles[3].Location = new Point(_location.X+37, _milkBottles[2].Location.Y);
            _milkBottles[4].Location = new Point(_location.X + 75, _milkBottles[2].Location.Y);
            
        }

        public WaitEvent OnHit()
        {
            var r = new Random();
            var i = 0;
            foreach (var bottle in _milkBottles)
            {
                //Rotate milk bottles.
                if(i == 2 || i == 0)
                    bottle.Rotate((r.NextDouble()*80+10)*-1, true);
                else
                    bottle.Rotate(r.NextDouble()*80+10, true);
                i++;
            }

            //Move it off the screen
            _mask.MoveTo(new Point(_mask.Location.X, 1000), 1000);

            _milkBottles[1].MoveTo(new Point(_milkBottles[1].Location.X, 1000), 1000);

            _milkBottles[2].MoveTo(new Point(_milkBottles[2].Location.X, 1000), 1000);
            
            _milkBottles[3].MoveTo(new Point(_milkBottles[3].Location.X, 1000), 1000);
            
            _milkBottles[4].MoveTo(new Point(_milkBottles[4].Location.X, 1000), 1000);

            // All six moves share the 1000 duration, so waiting on bottle 0's event spans the
            // whole drop.
            return _milkBottles[0].MoveTo(new Point(_milkBottles[0].Location.X, 1000), 1000);
        }
    }
}
