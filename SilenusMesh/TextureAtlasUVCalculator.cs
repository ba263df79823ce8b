using QuaviTix;
using System.Collections.Generic;

namespace SilenusMesh
{
    public class TextureAtlasUVCalculator
    {
        QuaviTix.Rect[] _textureAtlasUVs;
        readonly List<RasterInstance> _instances;
        int _atlasWidth;
        int _atlasHeight;

        /// <summary>
        /// Atlas width and height are in pixels and must be non-zero, or the UV values become
        /// infinite or NaN.
        /// </summary>
        public TextureAtlasUVCalculator(List<RasterInstance> instances, int atlasWidth, int atlasHeight)
        {
            _instances = instances;
            _atlasWidth = atlasWidth;
            _atlasHeight = atlasHeight;
        }

        /// <summary>
        /// Returns the Rect that maps to a sprite inside a given subimage inside of a texture atlas
        /// Assumption : The topleft of the image is mapped to (0.0, 1.0) of the UV space and the right-bottom of the image is mapped to (1.0, 0.0) of the UV space
        /// The coordinates are intended to be applied to Unity MeshUVArray
        /// </summary>
        public QuaviTix.Rect[] GetTextureAtlasUVRects()
        {
            // Results are computed once and cached, so later changes to the instance list are not
            // picked up.
            if (_textureAtlasUVs == null && _instances != null)
            {
                _textureAtlasUVs = new QuaviTix.Rect[_instances.Count];
                for (int i = 0; i < _instances.Count; i++)
                {
                    var instance = _instances[i];
                    if (instance is RasterInstance) //if else to check if it's raster instance
                    {
                        var rasterInstance = (RasterInstance) instance;

                        double xLeft = (double) rasterInstance.X / _atlasWidth;
                        // Flips y from top-down pixels to bottom-up UV. For example, in a 512-high
                        // atlas a sprite at Y=100 with Height=50 gets yBottom = (512-100-50)/512 ≈
                        // 0.707.
                        double yBottom = (double) (_atlasHeight - rasterInstance.Y - rasterInstance.Height) / _atlasHeight;
                        double width = (double) rasterInstance.Width / _atlasWidth;
                        double height = (double) rasterInstance.Height / _atlasHeight;

                        _textureAtlasUVs[i] = new QuaviTix.Rect(xLeft, yBottom, width,
                            height);
                    }
                    else
                    {
                        // Unreachable for a list of RasterInstance unless the entry is null; a
                        // null entry gets an empty rect.
                        _textureAtlasUVs[i] = new QuaviTix.Rect(0,0,0,0);
                    }
                }
            }

            return _textureAtlasUVs;
        }

        /// <summary>
        /// Get normalized texture coordinate of a rect in an atlas
        /// </summary>
        /// <param name="normalRect">a rectangle inside the atlas</param>
        /// <returns></returns>
        public QuaviTix.Rect GetSingleTextureAtlasUV(QuaviTix.Rect normalRect)
        {
            // The Y term divides by the int atlas height with no double cast; the result type
            // depends on Rect's property types.
            QuaviTix.Rect rect = new QuaviTix.Rect((normalRect.X / _atlasWidth), 
                    (_atlasHeight - normalRect.Y - normalRect.Height)/ _atlasHeight, 
                    ((double)normalRect.Width / _atlasWidth),
                    ((double)normalRect.Height / _atlasHeight));
            return rect;
        }
    }
}
