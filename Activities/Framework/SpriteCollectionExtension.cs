/*
 * Lays out groups of sprites by setting each sprite's Location: spaced evenly between two points,
 * placed one after another with fixed gaps, folded onto a line, or arranged in a grid. It also
 * computes the rectangle that encloses a group. Every operation has typed List overloads that only
 * cast the list to ISprite and call the IEnumerable<ISprite> version, which does the work. Grid
 * sizes its cells from BoundingRect after first moving every sprite to the origin, so calling it
 * discards the sprites' previous positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.Framework
{
    #region Distribution extension methods
    public static class SpriteCollectionExtension
    {

        #region EvenlyDistribute

        /// <summary>
        /// Forwards to the ISprite version; every typed overload in this file follows the same
        /// pattern.
        /// </summary>
        public static void EvenlyDistribute(this List<IRectangleSprite> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).EvenlyDistribute(begin, end);
        }

        public static void EvenlyDistribute(this List<IAnimation> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).EvenlyDistribute(begin, end);
        }

        public static void EvenlyDistribute(this List<IButtonSprite> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).EvenlyDistribute(begin, end);
        }

        public static void EvenlyDistribute(this List<IText> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).EvenlyDistribute(begin, end);
        }

        public static void EvenlyDistribute(this List<IGraphic> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).EvenlyDistribute(begin, end);
        }

        /// <summary>
        /// Sizes along each axis count only when the range on that axis is positive and the sprites
        /// fit. The leftover space is then split into count + 1 equal gaps. For example, with begin
        /// (0,0), end (100,0) and widths 20 and 20, the leftover is 60 and the gap is 20, so the
        /// sprites land at x = 20 and x = 60. The Y range is 0, so its interval is 0 and both
        /// sprites keep y = 0.
        /// </summary>
        public static void EvenlyDistribute(this IEnumerable<ISprite> items, Point begin, Point end)
        {
            Point range = end - begin;
            var list = items.ToArray();

            double totalWidth = 0;
            foreach (var item in list)
            {
                totalWidth += item.Width;
            }

            // On a zero or negative range the widths are ignored, so the spacing is the raw range
            // divided into count + 1 steps.
            totalWidth = range.X <= 0 ? 0 : totalWidth;

            var xSpacing = range.X - totalWidth;
            // When the sprites are wider than the range, the whole range is used as spacing and
            // widths are not accumulated, so the sprites' left edges are spread evenly and the
            // sprites may overlap.
            var xOverflow = xSpacing < 0;
            var spacing = xOverflow ? range.X : xSpacing;
            // An empty list gives a divisor of 1 and the loop below does nothing, so no division
            // by zero can occur.
            double x_interval = spacing / (list.Count() + 1);
            double accumulateX = 0;

            double totalHeight = 0;
            foreach (var item in list)
            {
                totalHeight += item.Height;
            }
            totalHeight = range.Y <= 0 ? 0 : totalHeight;
            var ySpacing = range.Y - totalHeight;
            var yOverflow = ySpacing < 0;
            spacing = yOverflow ? range.Y : ySpacing;
            double y_interval = spacing / (list.Count() + 1);
            double accumulateY = 0;

            for (int i = 0; i < list.Count(); i++)
            {
                // Each position adds the widths of all earlier sprites, accumulated below, plus i
                // + 1 gaps.
                list[i].Location = begin + new Point(accumulateX + (i + 1) * x_interval, accumulateY + (i + 1) * y_interval);
                // Widths are added only in the same cases in which they were subtracted above;
                // this keeps the last gap equal to the first.
                accumulateX += xOverflow || xSpacing == 0 ? 0 : list[i].Width;
                accumulateY += yOverflow || ySpacing == 0 ? 0 : list[i].Height;
            }
        }
        #endregion

        #region Space
        public static void Space(this List<IRectangleSprite> items, Point begin, Point offset)
        {
            (items.Cast<ISprite>()).Space(begin, offset);
        }

        public static void Space(this List<IAnimation> items, Point begin, Point offset)
        {
            (items.Cast<ISprite>()).Space(begin, offset);
        }

        public static void Space(this List<IButtonSprite> items, Point begin, Point offset)
        {
            (items.Cast<ISprite>()).Space(begin, offset);
        }

        public static void Space(this List<IText> items, Point begin, Point offset)
        {
            (items.Cast<ISprite>()).Space(begin, offset);
        }

        public static void Space(this List<IGraphic> items, Point begin, Point offset)
        {
            (items.Cast<ISprite>()).Space(begin, offset);
        }

        /// <summary>
        /// Places each sprite at begin plus i offsets plus the sizes of all earlier sprites,
        /// counted only on axes whose offset is non-zero. With begin (10,10), offset (5,0) and
        /// widths 20 and 30, the x values are 10, then 35, then 70, and y stays 10 throughout.
        /// </summary>
        public static void Space(this IEnumerable<ISprite> items, Point begin, Point offset)
        {
            var list = items.ToList();
            double accumulateX = 0;
            double accumulateY = 0;

            for (int i = 0; i < list.Count(); i++)
            {
                double x = begin.X + (i * offset.X) + accumulateX;
                double y = begin.Y + (i * offset.Y) + accumulateY;

                list[i].Location = new Point(x, y);
                // A zero offset on an axis means no stacking on that axis, so sizes are left out
                // and every sprite shares that coordinate.
                accumulateX += offset.X == 0 ? 0 : list[i].Width;
                accumulateY += offset.Y == 0 ? 0 : list[i].Height;
            }
        }
        #endregion

        #region Center
        public static void Center(this List<IRectangleSprite> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).Center(begin, end);
        }

        public static void Center(this List<IAnimation> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).Center(begin, end);
        }

        public static void Center(this List<IButtonSprite> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).Center(begin, end);
        }

        public static void Center(this List<IText> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).Center(begin, end);
        }

        public static void Center(this List<IGraphic> items, Point begin, Point end)
        {
            (items.Cast<ISprite>()).Center(begin, end);
        }

        /// <summary>
        /// Moves each sprite so that its centre sits on the closest point of the line through begin
        /// and end. With begin (0,0), end (100,0) and a 10x10 sprite at (30,40), u is 0.3 and the
        /// closest point is (30,0), so the new Location is (25,-5).
        /// </summary>
        public static void Center(this IEnumerable<ISprite> items, Point begin, Point end)
        {
            //Fold the sprites onto the begin to end line segment
            //http://www.codeguru.com/forum/showthread.php?t=194400
            var path_begin = begin;
            var path_end = end;

            foreach (var item in items)
            {
                //Find the point on the line that is closest to the sprite's location
                var pos = item.Location;
                var a = path_end.X - path_begin.X;
                var b = path_end.Y - path_begin.Y;
                // u is the projection parameter along the segment, where 0 is begin and 1 is end.
                // It is not clamped, so sprites past either end are projected onto the extended
                // line.
                var u = ((pos.X - path_begin.X) * a + (pos.Y - path_begin.Y) * b) / (a * a + b * b);
                var closest = new Point(path_begin.X + u * (path_end.X - path_begin.X), path_begin.Y + u * (path_end.Y - path_begin.Y));
                // Subtracts half the size so the sprite is centred on the point rather than having
                // its Location there.
                item.Location = closest - new Point(item.Width / 2, item.Height / 2);
            }
        }
        #endregion

        #region Grid
        public static void Grid(this List<IRectangleSprite> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).Grid(upperLeft, offset, columns);
        }

        public static void Grid(this List<IAnimation> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).Grid(upperLeft, offset, columns);
        }

        public static void Grid(this List<IButtonSprite> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).Grid(upperLeft, offset, columns);
        }

        public static void Grid(this List<IText> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).Grid(upperLeft, offset, columns);
        }

        public static void Grid(this List<IGraphic> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).Grid(upperLeft, offset, columns);
        }

        /// <summary>
        /// Uses the largest width and height in the group as the cell size. Sprite i goes to column
        /// i % columns and row i / columns; with 3 columns, i = 4 is column 1, row 1. Cells are
        /// separated by offset.
        /// </summary>
        public static void Grid(this IEnumerable<ISprite> items, Point upperLeft, Point offset, int columns)
        {
            var list = items.ToList();
            if (list.Count == 0)
            {
                return;
            }
            // Stacking every sprite at the origin makes BoundingRect measure the largest width and
            // height instead of the spread of the current positions.
            foreach (var item in list)
            {
                item.Location = Point.Origin;
            }
            var bounds = list.BoundingRect();
            for (int i = 0; i < list.Count(); i++)
            {
                var x = (i % columns) * (bounds.Width + offset.X);
                var y = (i / columns) * (bounds.Height + offset.Y);

                list[i].Location = upperLeft + new Point(x, y);
            }
        }
        #endregion

        #region ExplicitGrid

        public static void ExplicitGrid(this List<IRectangleSprite> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).ExplicitGrid(upperLeft, offset, columns);
        }

        public static void ExplicitGrid(this List<IAnimation> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).ExplicitGrid(upperLeft, offset, columns);
        }

        public static void ExplicitGrid(this List<IButtonSprite> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).ExplicitGrid(upperLeft, offset, columns);
        }

        public static void ExplicitGrid(this List<IText> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).ExplicitGrid(upperLeft, offset, columns);
        }

        public static void ExplicitGrid(this List<IGraphic> items, Point upperLeft, Point offset, int columns)
        {
            (items.Cast<ISprite>()).ExplicitGrid(upperLeft, offset, columns);
        }

        /// <summary>
        /// Uses only the first sprite's size as the cell size, so larger later sprites can overlap
        /// their neighbours. The index-to-cell mapping is the same as in Grid.
        /// </summary>
        public static void ExplicitGrid(this IEnumerable<ISprite> items, Point upperLeft, Point offset, int columns)
        {
            var list = items.ToList();
            if (list.Count == 0)
            {
                return;
            }
            var width = list[0].Width;
            var height = list[0].Height;
            for (int i = 0; i < list.Count(); i++)
            {
                var x = (i % columns) * (width + offset.X);
                var y = (i / columns) * (height + offset.Y);

                list[i].Location = upperLeft + new Point(x, y);
            }
        }


        #endregion

        #region BoundingRect
        public static Rect BoundingRect(this List<IRectangleSprite> items, int additionalMargin = 0)
        {
            return (items.Cast<ISprite>()).BoundingRect(additionalMargin);
        }

        public static Rect BoundingRect(this List<IAnimation> items, int additionalMargin = 0)
        {
            return (items.Cast<ISprite>()).BoundingRect(additionalMargin);
        }

        public static Rect BoundingRect(this List<IButtonSprite> items, int additionalMargin = 0)
        {
            return (items.Cast<ISprite>()).BoundingRect(additionalMargin);
        }

        public static Rect BoundingRect(this List<IText> items, int additionalMargin = 0)
        {
            return (items.Cast<ISprite>()).BoundingRect(additionalMargin);
        }

        public static Rect BoundingRect(this List<IGraphic> items, int additionalMargin = 0)
        {
            return (items.Cast<ISprite>()).BoundingRect(additionalMargin);
        }

        /// <summary>
        /// Takes the minimum X and Y and the maximum ScreenRect bottom-right corner across the
        /// sprites. The group must be non-empty, because indexing element 0 of an empty array
        /// throws.
        /// </summary>
        public static Rect BoundingRect(this IEnumerable<ISprite> items, int additionalMargin = 0)
        {
            var list = items.ToArray();
            double left = list[0].X;
            foreach (var x in list)
            {
                left = x.X < left ? x.X : left;
            }
            double top = list[0].Y;
            foreach (var x in list)
            {
                top = x.Y < top ? x.Y : top;
            }

            // Holds the rightmost edge until it is turned into a width by subtracting left.
            double width = list[0].ScreenRect.BottomRight.X;
            foreach (var x in list)
            {
                width = x.ScreenRect.BottomRight.X > width ? x.ScreenRect.BottomRight.X : width;
            }
            width -= left;

            double height = list[0].ScreenRect.BottomRight.Y;
            foreach (var x in list)
            {
                height = x.ScreenRect.BottomRight.Y > height ? x.ScreenRect.BottomRight.Y : height;
            }
            height -= top;

            // The margin pushes every side outward, so width and height grow by twice the margin.
            return new Rect(left - additionalMargin, top - additionalMargin, width + 2 * additionalMargin, height + 2 * additionalMargin);
        }
        #endregion
    }
    #endregion
}
