using Imagine.Interface.Primitives;

namespace Uniject.ActivityFramework
{
    /// <summary>
    /// A sprite controller for a solid-colour rectangle.
    /// </summary>
    public interface IRectangleController : ISpriteController
    {
        void Initialize(int width, int height);

        void Resize(int width, int height);

        void SetColor(QuaviTix.Color color);
    }
}
