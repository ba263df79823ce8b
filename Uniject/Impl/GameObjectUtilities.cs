/*
 * Builds and updates the plane mesh, material, color and trail of one GameObjectBase. Plane
 * methods get the object's mesh renderer and mesh filter through Component, then hand the mesh
 * work to the filter's utilities from MeshFilterExtensions. Texture methods replace the renderer's
 * material with a new transparent sprite material holding the texture, then resize the plane to
 * the texture's size. Every method except AttachTrail does nothing when the object is null.
 */
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class GameObjectUtilities : IGameObjectUtilities
    {
        private readonly GameObjectBase _gameObject;

        public GameObjectUtilities(GameObjectBase gameObject)
        {
            _gameObject = gameObject;
        }

        public void AddSimplePlane(int width, int height)
        {
            if (_gameObject == null)
                return;
            // Unlike ResizePlane, this also gives the renderer a new transparent material before
            // the mesh is built.
            var meshFilter = CreateMeshFilter();
            meshFilter.GetUtilities().CreateMesh(width, height);
        }

        public void AddComplexPlane(int width, int height)
        {
            if (_gameObject == null)
                return;
            var meshFilter = CreateMeshFilter();
            meshFilter.GetUtilities().CreateComplexMesh(width, height);
        }

        private IMeshFilter CreateMeshFilter()
        {
            // The renderer is fetched and given its material before the mesh filter is fetched.
            var meshRenderer = _gameObject.Component<IMeshRenderer>();
            meshRenderer.Material = GetNewTransparentSpriteMaterial();
            var meshFilter = _gameObject.Component<IMeshFilter>();
            return meshFilter;
        }

        public void ResizePlane(int width, int height)
        {
            if (_gameObject == null)
                return;
            var meshFilter = _gameObject.Component<IMeshFilter>();
            meshFilter.GetUtilities().CreateMesh(width, height);
        }

        public void ResizeComplexPlane(int width, int height)
        {
            if (_gameObject == null)
                return;

            var meshFilter = _gameObject.Component<IMeshFilter>();
            meshFilter.GetUtilities().CreateComplexMesh(width, height);
        }

        public void ClipPlane(int originalWidth, int originalHeight, Rect clipRect)
        {
            if (_gameObject == null)
                return;

            var meshFilter = _gameObject.Component<IMeshFilter>();
            meshFilter.GetUtilities().CreateClippedMesh(originalWidth, originalHeight, clipRect);
        }

        public void SetPlaneColor(Color color)
        {
            if (_gameObject == null)
                return;
            // check renderer, material for null
            if (_gameObject.Renderer != null && _gameObject.Renderer.Material != null && !_gameObject.Renderer.Material.IsDisposed)
            {
                _gameObject.Renderer.Material.Color = color;
            }
        }

        public void ApplyTexture(ITexture texture, out IMaterial material)
        {
            if (!ApplyTextureImpl(texture, out material))
                return;
            // The plane is resized to the texture's size once the material is in place, so a
            // 256×128 texture gives a 256×128 plane.
            ResizePlane(texture.Width, texture.Height);
        }

        public void ApplyComplexTexture(ITexture texture, out IMaterial material)
        {
            if (!ApplyTextureImpl(texture, out material))
                return;
            ResizeComplexPlane(texture.Width, texture.Height);
        }

        public ITrailRenderer AttachTrail(QuaviTix.Color color, int startWidth, int endWidth, float secondsBeforeTrailFadesOut, GameObjectBase parentGameObject)
        {
            // AttachTrail has no null check on the object, so a null object throws here.
            _gameObject.Transform.Parent = parentGameObject.Transform;
            // Places the trail half the parent's rendered height below the parent's origin: a
            // parent 40 units tall gives y = -20.
            _gameObject.Transform.LocalPosition = new UnityEngine.Vector3(0, -parentGameObject.Renderer.Bounds.size.y / 2, 0);
            _gameObject.Name = "Trail";
            var trail = _gameObject.Component<ITrailRenderer>();
            trail.StartWidth = startWidth;
            trail.EndWidth = endWidth;
            trail.SecondsBeforeTrailFadesOut = secondsBeforeTrailFadesOut;
            trail.Color = color.ToUnityColor();
            // The trail is returned stopped; the caller has to start it.
            trail.StopTrailing();

            return trail;
        }

        public void FlipMeshHorizontally()
        {
            if (_gameObject == null)
                return; 

            var meshFilter = _gameObject.Component<IMeshFilter>();
            meshFilter.GetUtilities().FlipMeshHorizontally();
        }

        private bool ApplyTextureImpl(ITexture texture, out IMaterial material)
        {
            if (_gameObject == null)
            {
                material = null;
                return false;
            }
            // Clamp wrapping and bilinear filtering are set on the texture every time it is
            // applied.
            texture.WrapMode = TextureWrapMode.Clamp;
            texture.FilterMode = FilterMode.Bilinear;
            var meshRenderer = _gameObject.Component<IMeshRenderer>();
            // The old material is disposed before the new one replaces it, so any code still
            // holding the old material must not use it afterward.
            if (meshRenderer.Material != null)
                meshRenderer.Material.Dispose();
            material = GetNewTransparentSpriteMaterial();
            material.MainTexture = texture;
            meshRenderer.Material = material;
            // Counts this material's use of the texture.
            texture.ReferenceCount++;
            return true;
        }

        /// <summary>
        /// Overriding this changes the material used by both the plane-creating path and the
        /// texture-applying path.
        /// </summary>
        protected virtual IMaterial GetNewTransparentSpriteMaterial()
        {
            return new UnityMaterial("Materials/TransparentSpriteMaterial");
        }
    }
}
