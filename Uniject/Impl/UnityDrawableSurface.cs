using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Primitives;
using UnityEngine;
using Color = UnityEngine.Color;

namespace Uniject.Impl
{ 
    /// <summary>
    /// Paint layer over a texture: a black-and-white mask splits the image into regions, flood fill
    /// picks the active region, and strokes only paint pixels of that region.
    /// </summary>
    public class UnityDrawableSurface : IDisposable, IDrawableSurface
    {
        protected struct Coordinate
        {
            public readonly int X;

            public readonly int Y;

            public Coordinate(int x, int y)
            {
                X = x;
                Y = y;
            }
        }

        /// <summary>
        /// Only the three most recent undo points are kept; older ones drop out.
        /// </summary>
        private const int AllowedUndos = 3;

        /// <summary>
        /// Multiplies the falloff before Lerp, so the edge turns soft only where falloff falls
        /// below 1/20.
        /// </summary>
        private const int Hardness = 20;

        private readonly List<Color32> _maskColors = new List<Color32>();

        private readonly GameObjectBase _gameObject;

        private Color32 _currentMaskColor;

        protected Color32[] _mask;

        private readonly int _drawableWidth;

        private readonly int _drawableHeight;

        private ITexture2D _drawingTexture;

        private readonly Color _black = Colors.Black.ToUnityColor();

        private readonly Color _white = Colors.White.ToUnityColor();

        /// <summary>
        /// Alpha 0 makes erased pixels invisible over the parent.
        /// </summary>
        private readonly Color32 _transparent = new Color32(255, 255, 255, 0);

        private readonly DropOutStack<Color32[]> _undos = new DropOutStack<Color32[]>(AllowedUndos);

        #region Contructor

        public UnityDrawableSurface(
            ITexture2D originalTexture,
            bool invertColors,
            GameObjectBase gameObject,
            GameObjectBase parent,
            Point drawOffset)
        {
            _gameObject = gameObject;
            _drawableWidth = originalTexture.Width;
            _drawableHeight = originalTexture.Height;

            // The mask keeps the source texture's row-major layout, index x + y * width.
            _mask = originalTexture.GetPixels32();
            // Normalizing runs before inversion, so light outline pixels turn black with the white.
            ConvertMaskToBlackAndWhite(_drawableWidth, _drawableHeight);
            if (invertColors)
            {
                InvertColors();
            }

            SetupGameObjectToDraw(gameObject, parent, drawOffset);
        }

        // no mask texture!  everything is drawable
        public UnityDrawableSurface(GameObjectBase gameObject, GameObjectBase parent, int width, int height)
        {
            _gameObject = gameObject;
            _drawableWidth = width;
            _drawableHeight = height;
            SetupGameObjectToDraw(gameObject, parent, new Point(0, 0));
        }
        #endregion

        public ITexture2D DrawingTexture { get { return _drawingTexture; } }

        public bool Visible { get { return _gameObject.Renderer.Enabled; } set { _gameObject.Renderer.Enabled = value; } }

        #region Setup and Unset Methods

        private void SetupGameObjectToDraw(GameObjectBase drawGameObject, GameObjectBase parent, Point drawOffset)
        {
            _drawingTexture = CreateTexture(_drawableWidth, _drawableHeight);
            _drawingTexture.FilterMode = FilterMode.Point;
            _drawingTexture.WrapMode = TextureWrapMode.Repeat;

            // create and setup the game object to draw on
            drawGameObject.Name = parent.Name + "_drawableOverlay";
            // drawable gets drawn to the plane

            drawGameObject.GetUtilities().AddSimplePlane(_drawingTexture.Width, _drawingTexture.Height);
            drawGameObject.Transform.Parent = parent.Transform;
            // The Y offset is negated and z is set to -1 so the overlay sits in front of the
            // parent.
            drawGameObject.Transform.LocalPosition = new Vector3((float)drawOffset.X, -(float)drawOffset.Y, 0-1);//since we're changing the size of the image when a drawable stamp is aned we need to start at the top left of the image, not the bottom left
            drawGameObject.Renderer.Material.MainTexture = _drawingTexture;

            Erase();
        }

        /// <summary>
        /// Rounds up to a square power-of-two size of at least 64. E.g. 300x200 gives 512x512.
        /// </summary>
        protected virtual ITexture2D CreateTexture(int width, int height)
        {
            var maxDimension = Mathf.Max(width, height);
            var textureSize = 512;
            if (maxDimension <= 64)
                textureSize = 64;
            else if (maxDimension <= 128)
                textureSize = 128;
            else if (maxDimension <= 256)
                textureSize = 256;
            else if (maxDimension <= 512)
                textureSize = 512;
            else if (maxDimension <= 1024)
                textureSize = 1024;
            else
                while (textureSize < maxDimension) textureSize *= 2;

            return new UnityTexture2D(textureSize, textureSize, TextureFormat.ARGB32, false);
        }
        #endregion

        #region Texture and Undo Methods

        /// <summary>
        /// Erasing also drops every undo point, so an erase cannot be undone.
        /// </summary>
        public void Erase()
        {
            var pixels = new Color32[(_drawingTexture.Width * _drawingTexture.Height)];

            for (var i = 0; i < pixels.Length; i++)
            {
                pixels[i] = _transparent;
            }
            _drawingTexture.SetPixels32(pixels);
            _drawingTexture.Apply();

            _undos.Clear();
        }

        public void SaveUndoPoint()
        {
            _undos.Push(_drawingTexture.GetPixels32());
        }

        /// <summary>
        /// Restores the newest saved state but keeps it on the stack, so this can be repeated.
        /// </summary>
        public void RevertToLastUndoPoint()
        {
            if (_undos.IsStackEmpty)
                return;

            var pixels = _undos.Peek();
            _drawingTexture.SetPixels32(pixels);
            _drawingTexture.Apply();
        }

        public void Undo()
        {
            if (_undos.IsStackEmpty)
                return;

            var pixels = _undos.Pop();
            _drawingTexture.SetPixels32(pixels);
            _drawingTexture.Apply();
        }
        #endregion

        #region Mask Methods

        /// <summary>
        /// Picks the mask region under (x, y). The first click in a white region recolors it with a
        /// new random color by scanline fill; later clicks on that color just reselect it.
        /// Coordinates are clamped to the drawable, so a point just off its edge picks the edge.
        /// </summary>
        public void FloodFillArea(int x, int y)
        {
            var sourceColor = _mask[Mathf.Clamp(x, 0, _drawableWidth - 1) + Mathf.Clamp(y, 0, _drawableHeight - 1) * _drawableWidth];
            if (sourceColor.Equals(_currentMaskColor))
                return;

            // Black mask pixels are outlines and never become an active region.
            if (sourceColor == _black)
                return;

            if (_maskColors.Contains(sourceColor))
            {
                _currentMaskColor = sourceColor;
                return;
            }

            _currentMaskColor = RandomColor();
            _maskColors.Add(_currentMaskColor);

            var queue = new Queue<Coordinate>();
            queue.Enqueue(new Coordinate(Mathf.Clamp(x, 0, _drawableWidth - 1), Mathf.Clamp(y, 0, _drawableHeight - 1)));

            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                // Fills right from the seed and then left from x-1, queuing matching pixels in the
                // rows above and below.
                for (var i = node.X; i < _drawableWidth; i++)
                {
                    var nextColor = _mask[i + node.Y * _drawableWidth];
                    if (!nextColor.Equals(sourceColor) || nextColor.Equals(_currentMaskColor))
                        break;

                    _mask[i + node.Y * _drawableWidth] = _currentMaskColor;

                    if (node.Y + 1 < _drawableHeight)
                    {
                        nextColor = _mask[i + node.Y * _drawableWidth + _drawableWidth];
                        if (nextColor.Equals(sourceColor) && !nextColor.Equals(_currentMaskColor))
                            queue.Enqueue(new Coordinate(i, node.Y + 1));
                    }

                    if (node.Y - 1 >= 0)
                    {
                        nextColor = _mask[i + node.Y * _drawableWidth - _drawableWidth];
                        if (nextColor.Equals(sourceColor) && !nextColor.Equals(_currentMaskColor))
                            queue.Enqueue(new Coordinate(i, node.Y - 1));
                    }
                }

                for (var i = node.X - 1; i >= 0; i--)
                {
                    var nextColor = _mask[i + node.Y * _drawableWidth];
                    if (!nextColor.Equals(sourceColor) || nextColor.Equals(_currentMaskColor))
                        break;

                    _mask[i + node.Y * _drawableWidth] = _currentMaskColor;

                    if (node.Y + 1 < _drawableHeight)
                    {
                        nextColor = _mask[i + node.Y * _drawableWidth + _drawableWidth];
                        if (nextColor.Equals(sourceColor) && !nextColor.Equals(_currentMaskColor))
                            queue.Enqueue(new Coordinate(i, node.Y + 1));
                    }

                    if (node.Y - 1 >= 0)
                    {
                        nextColor = _mask[i + node.Y * _drawableWidth - _drawableWidth];
                        if (nextColor.Equals(sourceColor) && !nextColor.Equals(_currentMaskColor))
                            queue.Enqueue(new Coordinate(i, node.Y - 1));
                    }
                }
            }
        }

        protected virtual Color32 RandomColor()
        {
            // Channels stay between 1 and 253, so a region color never equals pure black or white,
            // and alpha 100 tells it apart from the opaque mask.
            return new Color32((byte)UnityEngine.Random.Range(1, 254), (byte)UnityEngine.Random.Range(1, 254), (byte)UnityEngine.Random.Range(1, 254), 100);
        }

        protected void ConvertMaskToBlackAndWhite(int width, int height)
        {
            //simulates RGB values that don't quite fit in a perfect 0 to 1, e.g. an alpha at .9
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    var mask = _mask[x + y * width];
                    // Dark pixels or mostly transparent ones (alpha under 127) become outlines;
                    // all others become fillable white.
                    if (mask.r < 127 && mask.g < 127 && mask.b < 127 || mask.a < 127)
                        _mask[x + y * width] = _black;
                    else
                        _mask[x + y * width] = _white;
                }
            }
        }
        #endregion

        #region Drawing Methods
        

        //returns false if *completely* off drawing area
        public bool DrawLine(Point start, Point end, float radius, Color32 color)
        {
            // The texture can be taller than the drawable, so points shift by the gap to line up
            // the drawable with the top of the texture.
            var oYOffSet = _drawingTexture.Height - _drawableHeight;

            var start_ = new Vector2((float)start.X, (float)start.Y + oYOffSet);
            var end_ = new Vector2((float)end.X, (float)end.Y + oYOffSet);
            // calc the top left corner of the "bounding area".
            // the bounding area is just a rectangle around the line with thickness taken into account
            var topLeftCorner = new Vector2(Mathf.Clamp(Mathf.Min(start_.x, end_.x) - radius, 0, _drawableWidth), Mathf.Clamp(Mathf.Min(start_.y, end_.y) - radius, 0, _drawableHeight + oYOffSet));

            // calc width and height of the bounding area based on the top left corner and clamped to the brush texture size
            var boundingWidth = (int)(Mathf.Clamp(Mathf.Max(start_.x, end_.x) + radius, 0, _drawableWidth) - topLeftCorner.x);
            var boundingHeight = (int)(Mathf.Clamp(Mathf.Max(start_.y, end_.y) + radius, 0, _drawableHeight + oYOffSet) - topLeftCorner.y);
            // One extra pixel of radius makes the hard cutoff a little wider than the brush, so
            // the soft falloff edge is kept.
            var radiusSqr = (radius + 1) * (radius + 1);

            // gets the pixels in the bounding box thats drawable. Dont know why we dont just do the whole texture,
            // doing only the bounding box probably makes the GetPixels/SetPixels faster
            var pixels = _drawingTexture.GetPixels((int)topLeftCorner.x, (int)topLeftCorner.y, boundingWidth, boundingHeight);
            var repaint = false;

            for (int y = 0; y < boundingHeight; y++)
            {
                for (int x = 0; x < boundingWidth; x++)
                {
                    if (_mask != null)
                    {
                        // Mask rows are indexed without the offset, so the offset is subtracted
                        // back out here.
                        var mIndex = (int)topLeftCorner.x + x + ((int)topLeftCorner.y + y - oYOffSet) * _drawableWidth;
                        var maskAvailable = mIndex >= 0 && mIndex < _mask.Length;

                        // Only pixels in the currently selected mask region take paint.
                        if (!maskAvailable || !_mask[mIndex].Equals(_currentMaskColor))
                            continue;
                    }

                    // Get coordinates relative to mouse position (in pixels)
                    var pixelToLine = new Vector2(x + 0.5f, y + 0.5f) + topLeftCorner;

                    var dSqr = (pixelToLine - NearestPointStrict(start_, end_, pixelToLine)).sqrMagnitude;
                    if (dSqr > radiusSqr)
                        continue;

                    // Falloff times Hardness is used as the Lerp weight, which Lerp clamps to 1,
                    // so the stroke core is fully opaque.
                    dSqr = GaussFalloff(Mathf.Sqrt(dSqr), radius) * Hardness;

                    if (!(dSqr > 0))
                        continue;

                    var pixel = y * boundingWidth + x;
                    var bgColor = pixels[pixel];

                    pixels[pixel] = Color.Lerp(bgColor, color, dSqr);
                    repaint = true;
                }
            }

            if (repaint)
            {
                _drawingTexture.SetPixels((int)topLeftCorner.x, (int)topLeftCorner.y, boundingWidth, boundingHeight, pixels);
                _drawingTexture.Apply();
            }

            // False means no pixel changed, for example when the line lies off the area or outside
            // the active region.
            return repaint;
        }

        /// <summary>
        /// Projects the point onto the segment, clamped to its ends, giving the closest point for
        /// the distance test. A segment of zero length, as from a tap, gives its start.
        /// </summary>
        private Vector2 NearestPointStrict(Vector2 lineStart, Vector2 lineEnd, Vector2 point)
        {
            Vector2 fullVector = lineEnd - lineStart;
            if (fullVector == Vector2.zero)
                return lineStart;
            Vector2 lineDirection = Normalize(fullVector);
            float closestPoint = Vector2.Dot(point - lineStart, lineDirection) / Vector2.Dot(lineDirection, lineDirection);

            return lineStart + (Mathf.Clamp(closestPoint, 0.0f, fullVector.magnitude) * lineDirection);
        }

        private float GaussFalloff(float distance, float inRadius)
        {
            // Falls from about 0.94 at the center toward zero as distance nears the radius, e.g.
            // about 0.0028 at distance equal to radius.
            return Mathf.Clamp01(Mathf.Pow(360, -Mathf.Pow(distance / inRadius, 2.5f) - 0.01f));
        }

        private Vector2 Normalize(Vector2 p)
        {
            var dist = p.magnitude;
            return p / dist;
        }

        //please note that this only inverts the colors for the mask, but our method of drawing depends on the mask
        //for drawing, so this works for the drawable
        public void InvertColors()
        {
            for (int i = 0; i < _mask.Length; i++)
            {
                // Only pure opaque white becomes black, and everything else becomes white; alpha
                // is left unchanged.
                if((Color)_mask[i] == Color.white)
                {
                    _mask[i].r = 0;
                    _mask[i].g = 0;
                    _mask[i].b = 0;
                }
                else
                {
                    _mask[i].r = 255;
                    _mask[i].g = 255;
                    _mask[i].b = 255;
                }
            }
        }
        #endregion

        #region IDisposable Methods

        public void Dispose()
        {
            if (_undos != null)
                _undos.Clear();
            if (_drawingTexture != null)
                _drawingTexture.Dispose();
        }
        #endregion

        /// <summary>
        /// Resizes the drawable surface layer to the specfied width and height
        /// </summary>
        /// <param name="width">Width.</param>
        /// <param name="height">Height.</param>
        public void Resize(int width, int height)
        {
            this._gameObject.GetUtilities().ResizePlane(width, height);
        }
    }
}
