using System;
using QuaviTix;

namespace SilenusMesh
{
    public class UVCalculator
    {
        readonly QuaviTix.Rect[] _textureAtlasUV;
        readonly PointCalculator _pointCalculator;

        public UVCalculator(QuaviTix.Rect[] textureAtlasUV)
        {
            _textureAtlasUV = textureAtlasUV;
            _pointCalculator = new PointCalculator();
        }

        /// <summary>
        /// Gets the UVs for clipped, expanded, triangulated, Points
        /// </summary>
        /// <param name="nonClippedNonRotatedRect"> The animation rect</param>
        /// <param name="vertices"></param>
        /// <returns></returns>
        public QuaviTix.Point[] GetFrameInstanceUV(FrameInstance frameInstance, RasterInstance instance, QuaviTix.Point[] vertices, QuaviTix.Rect nonClippedNonRotatedRect, QuaviTix.Point pivot)
        {
            QuaviTix.Point[] uvs = new QuaviTix.Point[vertices.Length];
            int textureAtlasUVIndex = frameInstance.InstanceIndex;
            // InstanceIndex must be a valid index into the UV rect array, or this throws.
            var textureSpriteAtlasRect = _textureAtlasUV[textureAtlasUVIndex];
            bool isFlippedVertically = frameInstance.Scale[1] < 0.0f;
            double rotation = frameInstance.Rotation;
            uvs = GetUVForClippedVertices(textureSpriteAtlasRect, nonClippedNonRotatedRect, vertices, pivot, rotation, isFlippedVertically);
            return uvs;
        }

        /// <summary>
        /// Returns the texture coordinate Vectors for the uvArray in Unity
        /// </summary>
        /// <param name="spriteInAtlasRect"> the rect that defines the sprite coordinate in the atlas</param>
        /// <param name="nonClippedNonRotatedRect"></param>
        /// <param name="clippedVertices"></param>
        /// <param name="pivot"></param>
        /// <param name="rotation"></param>
        /// <param name="isFlipped"></param>
        /// <returns></returns>
        public QuaviTix.Point[] GetUVForClippedVertices(QuaviTix.Rect spriteInAtlasRect, QuaviTix.Rect nonClippedNonRotatedRect, QuaviTix.Point[] clippedVertices, QuaviTix.Point pivot, double rotation, bool isFlipped)
        {
            // Vertices are rotated back into the sprite's unrotated frame before mapping, so UVs
            // follow the sprite and not the screen axes.
            if (rotation != 0)
            {
                if (isFlipped)
                {
                    // A vertical flip reverses the direction of the rotation.
                    rotation *= -1.0f;
                }

                clippedVertices = UnrotateShape(clippedVertices, pivot, rotation * -1);
            }

            QuaviTix.Point[] uvs = new QuaviTix.Point[clippedVertices.Length];
            for (int i = 0; i < clippedVertices.Length; i++)
            {
                // Maps each vertex to its fraction across the unrotated sprite rect, then to the
                // same fraction inside the atlas rect. For example, x at 25% of the rect with
                // atlas rect X=0.5 and Width=0.2 gives u=0.55.
                double currentX = clippedVertices[i].X - nonClippedNonRotatedRect.X;
                double currentY = clippedVertices[i].Y - nonClippedNonRotatedRect.Y;
                //Note : Height and width should have had the same ratio, but were different marginally different like 674.99 and 675.00 due to approximation
                double xInPercentage = (nonClippedNonRotatedRect.Width == 0) ? 0 : (currentX / nonClippedNonRotatedRect.Width);
                double yInPercentage = (nonClippedNonRotatedRect.Height == 0) ? 0 : (currentY / nonClippedNonRotatedRect.Height);
                uvs[i] = new QuaviTix.Point((spriteInAtlasRect.X + spriteInAtlasRect.Width * xInPercentage), 
                    (spriteInAtlasRect.Y + spriteInAtlasRect.Height * yInPercentage));
            }

            return uvs;
        }

        /// <summary>
        /// Rotates a shape in the opposite direction of its rotation
        /// </summary>
        /// <param name="shapeVertices"></param>
        /// <param name="pivot"></param>
        /// <returns></returns>
        public QuaviTix.Point[] UnrotateShape(QuaviTix.Point[] shapeVertices, QuaviTix.Point pivot, double rotation)
        {
            QuaviTix.Point[] rotatedVertices = new QuaviTix.Point[shapeVertices.Length];

            for (int i = 0; i < rotatedVertices.Length; i++)
            {
                // Rotates by 2π minus the angle; the final bool argument is passed to
                // PointCalculator as given.
                rotatedVertices[i] = _pointCalculator.RotatePoint(shapeVertices[i], pivot, ((Math.PI) * 2) - rotation, true);
            }

            return rotatedVertices;
        }

        /// <summary>
        /// Creates a rect from x to x2, y to y2
        /// Assumption : rectangle array is a rect from farthestTop left ot farthest bottom right
        /// </summary>
        /// <param name="vertices"> this should define a rectangle, and starts from the bottom left </param>
        /// <returns></returns>
        public QuaviTix.Rect CreateRectFromVertices(QuaviTix.Point[] vertices)
        {
            QuaviTix.Rect quadRect = new QuaviTix.Rect();
            // Any input without exactly four vertices gives a default Rect.
            if (vertices.Length == 4)
            {
                var ulrrTuple = FindULAndLRIndexOfRectangle(vertices);
                quadRect = new QuaviTix.Rect(vertices[ulrrTuple.Item1].X, vertices[ulrrTuple.Item1].Y, vertices[ulrrTuple.Item2].X - vertices[ulrrTuple.Item1].X, vertices[ulrrTuple.Item2].Y - vertices[ulrrTuple.Item1].Y);
            }
            return quadRect;
        }

        /// <summary>
        /// Find the index of ULRR rect for a rectangle
        /// The rectangle array must be in any counter clock wise of clock order
        /// </summary>
        /// <param name="rectangle"> The rectangle that we want to find the ul and rr of</param>
        /// <returns> Item1 : index of ul, Item2 : index of rr</returns>
        public System.Tuple<int, int> FindULAndLRIndexOfRectangle(QuaviTix.Point[] rectangle)
        {
            // These starting values are replaced at index 0, so they matter only for an empty
            // array, where both indices stay -1.
            QuaviTix.Point topLeftPoint = new QuaviTix.Point(-10000, -10000);
            QuaviTix.Point bottomRightPoint = new QuaviTix.Point(-10000, -10000);
            int topLeftIndex = -1;
            int bottomRightIndex = -1;
            for (int i = 0; i < rectangle.Length; i++)
            {
                if (i == 0)
                {
                    topLeftPoint = rectangle[i];
                    bottomRightPoint = rectangle[i];
                    topLeftIndex = i;
                    bottomRightIndex = i;
                }
                else if (rectangle[i].X <= topLeftPoint.X && 
                    rectangle[i].Y <= topLeftPoint.Y)
                {
                    topLeftPoint = rectangle[i];
                    topLeftIndex = i;
                }
                else if (rectangle[i].X >= bottomRightPoint.X && 
                    rectangle[i].Y >= bottomRightPoint.Y)
                {
                    bottomRightPoint = rectangle[i];
                    bottomRightIndex = i;
                }
            }

            return new System.Tuple<int, int>(topLeftIndex, bottomRightIndex);
        }
    }
}
