/*
 * Draws a solid-colour rectangle sprite. Initialize builds a plane of the given size with a
 * colour-fill shader, and Resize and SetColor change that plane. Each of these three records the
 * size or colour and renames the object after its colour and dimensions, and the recorded size is
 * what ActualWidth and ActualHeight report.
 */
using Uniject.ActivityFramework;
using QuaviTix;
using Imagine.Activities.Extensions;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityRectangleController : UnitySpriteController, IRectangleController
    {
        private float _actualWidth;
        private float _actualHeight;
        private QuaviTix.Color _color;

        public UnityRectangleController(IGameObjectFactory gameObjectFactory,
                                        ITweener tween,
                                        ILogger logger)
            : base(gameObjectFactory, tween, logger)
        {

        }

        public override float ActualWidth
        {
            get { return _actualWidth; }
        }

        public override float ActualHeight
        {
            get { return _actualHeight; }
        }

        public void Initialize(int width, int height)
        {
            _actualWidth = width;
            _actualHeight = height;
            // The plane is built at the requested size before the shader is set on its material.
            GameObject.GetUtilities().AddSimplePlane(width, height);
            GameObject.Renderer.Material.SetShader("Custom/ColorFillSprite");
            UpdateName();
        }

        /// <summary>
        /// Virtual so the drawing subclass can resize its surface and then call this.
        /// </summary>
        public virtual void Resize(int width, int height)
        {
            _actualWidth = width;
            _actualHeight = height;
            GameObject.GetUtilities().ResizePlane(width, height);
            UpdateName();
        }

        public void SetColor(QuaviTix.Color color)
        {
            _color = color;
            GameObject.GetUtilities().SetPlaneColor(color.ToUnityColor());
            UpdateName();
        }

        private void UpdateName()
        {
            // Renaming is skipped when the object reports being destroyed.
            if (GameObject.Destroyed || (object)GameObject == null)
            {
                return;
            }
            
            // A 100 by 50 rectangle, for example, gets a name ending in _100x50 after its colour
            // in hex.
            GameObject.Name = "Sprite_RectangleSprite_" + _color.ToHexColor() + "_" + _actualWidth + "x" + _actualHeight;
        }
    }
}
