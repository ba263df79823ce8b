using System;
using QuaviTix;

namespace SilenusMesh
{
    public class VertexCalculator
    {
        PointCalculator _pointCalculator;
        public VertexCalculator()
        {
            _pointCalculator = new PointCalculator();
        }

        /// <summary>
        /// The corners of an instance's bitmap placed by the frame: clockwise from the top left,
        /// then the top left again to close the shape (as Triangulator reads shapes). The bitmap's
        /// top left corner is moved to Translate and its size multiplied by Scale, in pixels with
        /// y down; y is then inverted to the mesh's y-up axis and the corners are turned by
        /// Rotation (radians, clockwise on screen) around the moved top left corner.
        /// boundingRect is the placed bitmap before the rotation, from its bottom left corner (its
        /// Width and Height are negative where the scale flips it), as UVCalculator maps UVs
        /// across it; instanceOrigin is the pivot of the rotation.
        /// </summary>
        public Point[] GetFrameInstanceVertices(FrameInstance frameInstance, RasterInstance instance, out Rect boundingRect, out Point instanceOrigin)
        {
            var translateX = frameInstance.Translate[0];
            var translateY = frameInstance.Translate[1];
            var scaleX = frameInstance.Scale[0];
            var scaleY = frameInstance.Scale[1];

            var width = instance.Width * scaleX;
            var height = instance.Height * scaleY;

            instanceOrigin = new Point(translateX, _pointCalculator.InvertYCoordinate(translateY));
            boundingRect = new Rect(translateX, _pointCalculator.InvertYCoordinate(translateY + height), width, height);

            var corners = new[]
            {
                new Point(translateX, _pointCalculator.InvertYCoordinate(translateY)),
                new Point(translateX + width, _pointCalculator.InvertYCoordinate(translateY)),
                new Point(translateX + width, _pointCalculator.InvertYCoordinate(translateY + height)),
                new Point(translateX, _pointCalculator.InvertYCoordinate(translateY + height))
            };

            // A clockwise turn on screen is a negative angle on the y-up axis. UVCalculator turns
            // the vertices back by the opposite of this, reversing the direction for a vertical
            // flip.
            var rotation = scaleY < 0.0 ? frameInstance.Rotation : -frameInstance.Rotation;

            var vertices = new Point[corners.Length + 1];
            for (int i = 0; i < corners.Length; i++)
            {
                vertices[i] = rotation != 0 ? _pointCalculator.RotatePoint(corners[i], instanceOrigin, rotation) : corners[i];
            }
            vertices[corners.Length] = vertices[0];

            return vertices;
        }

        /// <summary>
        /// Returns radians in (-π, π]; note that the arguments are swapped into Atan2's (y, x)
        /// order.
        /// </summary>
        public double GetAngle(double xDiff, double yDiff)
        {
            return Math.Atan2(yDiff, xDiff);
        }
    }
}
