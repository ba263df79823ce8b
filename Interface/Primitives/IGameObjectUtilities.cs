/*
 * Declares helpers that act on a game object: building, resizing and clipping simple or complex
 * planes, setting their color, flipping the mesh, and attaching a trail under a parent object. The
 * texture-applying methods return the resulting material through an out parameter.
 */
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    public interface IGameObjectUtilities
    {
        void AddSimplePlane(int width, int height);
        void ResizePlane(int width, int height);
        void SetPlaneColor(Color color);
        ITrailRenderer AttachTrail(QuaviTix.Color color, int startWidth, int endWidth, float secondsBeforeTrailFadesOut, GameObjectBase parentGameObject);
        void FlipMeshHorizontally();
        void AddComplexPlane(int width, int height);
        void ResizeComplexPlane(int width, int height);
        void ClipPlane(int originalWidth, int originalHeight, Rect clipRect);
        void ApplyTexture(ITexture texture, out IMaterial material);
        void ApplyComplexTexture(ITexture texture, out IMaterial material);
    }
}
