/*
 * Produces one colour per vertex for a frame instance, every entry the same: the instance's colour
 * multipliers taken directly as the colour's components.
 */
using QuaviTix;

namespace SilenusMesh
{
    public class VertexColorizer
    {
        public VertexColorizer()
        {
        }

        /// <summary>
        /// Gets an array of colors corresponding to each vertex
        /// </summary>
        /// <param name="frameInstance"></param>
        /// <param name="instance"></param>
        /// <param name="vertices"></param>
        /// <returns></returns>
        public QuaviTix.Color[] GetColors(FrameInstance frameInstance, RasterInstance instance, QuaviTix.Point[] vertices)
        {
            // Sized to the vertex array so colour i belongs to vertex i.
            QuaviTix.Color[] colors = new QuaviTix.Color[vertices.Length];
            var whiteColor = new QuaviTix.Color(255, 255, 255);

            for (int i = 0; i < vertices.Length; i++)
            {
                QuaviTix.Color color = whiteColor;
                ColorManipulation instanceColor = frameInstance.Color;

                if (color == whiteColor)
                {
                    // Note the reordering: ColorManipulation stores alpha first, but the colour
                    // takes red, green, blue, alpha; multipliers alpha 255, red 128, green 0, blue
                    // 64 give colour (128, 0, 64, 255).
                    colors[i] = new QuaviTix.Color(instanceColor.RedMultiplier, instanceColor.GreenMultiplier, instanceColor.BlueMultiplier, instanceColor.AlphaMultiplier);
                }
                else
                {
                    colors[i] = new QuaviTix.Color(
                        instanceColor.RedMultiplier / 255 * color.R,
                        instanceColor.GreenMultiplier / 255 * color.G,
                        instanceColor.BlueMultiplier / 255 * color.B,
                        instanceColor.AlphaMultiplier / 255 * color.A);
                }
            }

            return colors;
        }
    }
}
