/*
 * Color picker that samples the texture under the pointer while a press is held on it and reports
 * the sampled color through RaiseSelected. OnPointerDown measures where the texture sits on screen
 * and how its rect width relates to its drawn width. Update then converts the mouse position into
 * rect-relative units, maps it to a pixel and selects that pixel's color every frame while
 * dragging inside the rect.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using Imagine.Interface.Framework;
using Imagine.Mercury.Utility;
using Zenject;

namespace Imagine.Mercury {
    public class uColorPicker : AvatarCustomizationPicker, IPointerDownHandler, IPointerUpHandler {

        #region Inspector Variables
        public RawImage ColorTexture;
        public TwoToneColorType ColorType;
        #endregion

        #region Member Variables
        private Camera _uguiCamera;
        private float _correctionFactor;
        private Vector2 _uguiTouchPosition;
        private Vector2 _relativeTouchPosition;
        private Vector2 _spriteOriginPosition;
        private Vector2 _texturePosition;
        private Vector2 _pixelPosition;
        private Color _pixelColor;
        private bool _dragging;
        private bool _withinBounds;
        private Vector3[] _colorTextureCorners = new Vector3[4];
        #endregion

        #region Monobehaviour Callbacks
        public void Start() {
            // Get the UGUI Camera
            _uguiCamera = GameObject.Find("uGUICamera").GetComponent<Camera>();
            // The corners are read once here. GetWorldCorners returns them bottom-left, top-left,
            // top-right, bottom-right, so indices 0 and 3 span the bottom edge.
            ColorTexture.rectTransform.GetWorldCorners(_colorTextureCorners);
        }

        public void Update() {
            _relativeTouchPosition = GetRelativeTouchPosition();
            _withinBounds = ColorTexture.rectTransform.rect.Contains(_relativeTouchPosition);

            if (_dragging && _withinBounds) {
                // The centered position is moved to a lower-left origin, then each axis is mapped
                // from the rect's size to the texture's pixel size before rounding to a pixel.
                _texturePosition = OriginPosition.OriginCenterToOriginLowerLeft(_relativeTouchPosition, (int)ColorTexture.rectTransform.rect.width, (int)ColorTexture.rectTransform.rect.height);
                _pixelPosition = new Vector2(
                    RatioMapping.Map(_texturePosition.x, 0, ColorTexture.rectTransform.rect.width, 0, ColorTexture.mainTexture.width),
                    RatioMapping.Map(_texturePosition.y, 0, ColorTexture.rectTransform.rect.height, 0, ColorTexture.mainTexture.height)
                    );

                _pixelColor = ((Texture2D)ColorTexture.mainTexture).GetPixel(Mathf.RoundToInt(_pixelPosition.x),
                    Mathf.RoundToInt(_pixelPosition.y));
                Select(_pixelColor);
            }
        }
        #endregion

        public override void Select(int id) {
        }
        public override void Select(Color color) {
            RaiseSelected(this, new ColorEventArgs(color));
        }
        public override void Select(float value) {
        }

        #region Private
        private Vector2 ScreenToUGUISpace(Vector3 input) {
            return OriginPosition.OriginLowerLeftToOriginCenter(input, Screen.width, Screen.height);
        }

        private Vector2 WorldToUGUISpace(Vector3 input) {
            return ScreenToUGUISpace(_uguiCamera.WorldToScreenPoint(input));
        }
        
        private Vector2 GetRelativeTouchPosition() {
            _uguiTouchPosition = ScreenToUGUISpace(Input.mousePosition);

            Vector2 pos = (_uguiTouchPosition - _spriteOriginPosition) * _correctionFactor;
            return pos;
        }

        public void OnPointerDown(PointerEventData eventData) {
            _spriteOriginPosition = ScreenToUGUISpace(_uguiCamera.WorldToScreenPoint(ColorTexture.rectTransform.position));
            float actualWidth = WorldToUGUISpace(_colorTextureCorners[3]).x - WorldToUGUISpace(_colorTextureCorners[0]).x;
            // Converts on-screen units back into rect units. For example, a rect 200 wide drawn
            // 100 wide gives a factor of 2, so a 30-unit pointer offset becomes 60.
            _correctionFactor = ColorTexture.rectTransform.rect.width / (float) actualWidth;
            _dragging = true;
        }

        public void OnPointerUp(PointerEventData eventData) {
            // Dragging stops before the final Select, so Update samples no more. _pixelColor still
            // holds the last color found inside the rect.
            _dragging = false;
            Select(_pixelColor);
        }
        #endregion
    }
}
