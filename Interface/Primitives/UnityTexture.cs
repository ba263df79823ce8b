using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Wraps an engine texture. When the wrapper owns the texture (the default), disposing
    /// destroys the engine texture; an asset texture the engine owns is left alone.
    /// ReferenceCount is kept by the materials that share the texture.
    /// </summary>
    public class UnityTexture : ITexture, IUnityTextureWrapper
    {
        private readonly Texture _texture;
        private FilterMode _filterMode;

        public UnityTexture(Texture texture, bool takeOwnership = true)
        {
            _texture = texture;
            WeOwnTexture = takeOwnership;
            _filterMode = FilterMode.Bilinear;
        }

        /// <summary>
        /// Whether disposing destroys the engine texture.
        /// </summary>
        protected bool WeOwnTexture { get; set; }

        public Texture InternalUnityObject
        {
            get { return _texture; }
        }

        public int Width
        {
            get { return _texture.width; }
        }

        public int Height
        {
            get { return _texture.height; }
        }

        public TextureWrapMode WrapMode
        {
            get { return _texture.wrapMode; }
            set { _texture.wrapMode = value; }
        }

        /// <summary>
        /// The sampling filter asked for; the engine stand-in keeps no filter of its own.
        /// </summary>
        public FilterMode FilterMode
        {
            get { return _filterMode; }
            set { _filterMode = value; }
        }

        public int ReferenceCount { get; set; }

        public virtual void Dispose()
        {
            if (WeOwnTexture && _texture != null)
                Object.Destroy(_texture);
        }
    }
}
