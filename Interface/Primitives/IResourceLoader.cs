using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Loads assets built into the application by resource path (without extension). A missing
    /// asset gives null.
    /// </summary>
    public interface IResourceLoader
    {
        ITextAsset LoadTextAsset(string path);
        IMaterial LoadMaterial(string path);
        IFont LoadFont(string path);
        IAudioClip LoadClip(string path);
        ITexture2D LoadTexture2D(string path);
        IMovieTexture LoadMovie(string path);
        T LoadResource<T>(string path) where T : Object;
        GameObjectBase Instantiate(string path);
    }
}
