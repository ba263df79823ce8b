/*
 * Lets the user pick a color by pressing and dragging over a texture. A press records the
 * texture's centre and a scale factor in NGUI screen space. While the pointer is dragged inside
 * the texture, each frame maps it to a pixel and raises ColorSelected with that pixel's color, and
 * a release raises the last sampled color again. OnPress has to run before Update can sample
 * correctly, because the origin and the scale are set only there.
 */
using System;
using UnityEngine;
using QuaviTix.Extensions;
using Imagine.Mercury.Utility;

namespace Imagine.Mercury
{
    public class ColorPicker : MonoBehaviour, IColorPicker
    {
        public event EventHandler<TwoToneColorEventArgs> ColorSelected;

        public UITexture ColorTexture;

        public TwoToneColorType ColorType;

        float _correctionFactor;
        Vector2 _spriteOriginPosition;
        Vector2 _texturePosition;
        Vector2 _pixelPosition;
        Color _pixelColor;
        bool _dragging;
        bool _withinBounds;

        public void SelectColor(Color color, TwoToneColorType colorType = TwoToneColorType.Color1)
        {
            ColorSelected.RaiseEvent(this, new TwoToneColorEventArgs(color, colorType));
        }

        public void Update()
        {
            Vector2 relativeTouchPosition = GetRelativeTouchPosition();

            // NGUI localCorners run bottom-left, top-left, top-right, so this checks that x lies
            // between the left and right edges and y between the bottom and top, measured from the
            // widget centre.
            _withinBounds = (relativeTouchPosition.x >= ColorTexture.localCorners[1].x && relativeTouchPosition.x <= ColorTexture.localCorners[2].x) && 
                             (relativeTouchPosition.y >= ColorTexture.localCorners[0].y && relativeTouchPosition.y <= ColorTexture.localCorners[1].y);

            if (_dragging && _withinBounds)
            {
                // The position is moved to a lower-left origin and then scaled from widget size to
                // texture size. For example, a 200-wide widget over a 512-wide texture maps x =
                // 100 to pixel 256.
                _texturePosition = OriginPosition.OriginCenterToOriginLowerLeft(relativeTouchPosition, ColorTexture.width, ColorTexture.height);

                _pixelPosition = new Vector2(RatioMapping.Map(_texturePosition.x, 0.0f, ColorTexture.width, 0.0f, ColorTexture.mainTexture.width),
                                                RatioMapping.Map(_texturePosition.y, 0.0f, ColorTexture.height, 0.0f, ColorTexture.mainTexture.height));

                _pixelColor = (ColorTexture.mainTexture as Texture2D).GetPixel(Mathf.RoundToInt(_pixelPosition.x), Mathf.RoundToInt(_pixelPosition.y));

                SelectColor(_pixelColor, ColorType);
            }
        }

        public void OnPress(bool down)
        {
            if (down)
            {
                _spriteOriginPosition = WorldToNguiSpace(ColorTexture.worldCenter);

                float width = WorldToNguiSpace(ColorTexture.worldCorners[3]).x - WorldToNguiSpace(ColorTexture.worldCorners[0]).x;
                // The ratio of the widget's own width to its on-screen width turns screen-space
                // pointer offsets into widget units.
                _correctionFactor = ColorTexture.width / width;

                _dragging = true;
            }
            else
            {
                _dragging = false;
                SelectColor(_pixelColor, ColorType);
            }
        }
        #region Helper Methods

        Vector2 ScreenToNguiSpace(Vector3 input)
        {
            return OriginPosition.OriginLowerLeftToOriginCenter(input, Screen.width, Screen.height);
        }

        Vector2 WorldToNguiSpace(Vector3 input)
        {
            return ScreenToNguiSpace(UICamera.mainCamera.WorldToScreenPoint(input));
        }

        Vector2 GetRelativeTouchPosition()
        {
            Vector2 absoluteTouchPosition = ScreenToNguiSpace(Input.mousePosition);
            Vector2 relativeTouchPosition = (absoluteTouchPosition - _spriteOriginPosition) * _correctionFactor;
            return relativeTouchPosition;
        }
        #endregion
    }
}
