using System.Text;
using Uniject.Impl;
using UnityEngine;

namespace Imagine.Interface.Primitives
{
    /// <summary>
    /// Loads the application's built-in resources through the engine and wraps them. Assets the
    /// engine owns are wrapped without ownership, so disposing a wrapper leaves them loaded. A
    /// missing resource gives null.
    /// </summary>
    public class UnityResourceLoader : IResourceLoader
    {
        private readonly UnityComponentProvider _componentProvider;

        public UnityResourceLoader(UnityComponentProvider componentProvider)
        {
            _componentProvider = componentProvider;
        }

        public ITextAsset LoadTextAsset(string path)
        {
            var textAsset = Resources.Load<TextAsset>(path);
            return textAsset == null ? null : new LoadedTextAsset(textAsset.text);
        }

        public IMaterial LoadMaterial(string path)
        {
            var material = Resources.Load<Material>(path);
            return material == null ? null : new UnityMaterial(material);
        }

        public IFont LoadFont(string path)
        {
            return new UnityFont(path);
        }

        public IAudioClip LoadClip(string path)
        {
            var clip = Resources.Load<AudioClip>(path);
            return clip == null ? null : new UnityAudioClip(clip, true);
        }

        public ITexture2D LoadTexture2D(string path)
        {
            var texture = Resources.Load<Texture2D>(path);
            return texture == null ? null : new UnityTexture2D(texture, false);
        }

        public IMovieTexture LoadMovie(string path)
        {
            var movie = Resources.Load<MovieTexture>(path);
            return movie == null ? null : new UnityMovieTexture(movie, movie.audioClip, false, true);
        }

        public T LoadResource<T>(string path) where T : Object
        {
            return Resources.Load<T>(path);
        }

        /// <summary>
        /// Creates an object in the scene from a prefab resource and wraps it.
        /// </summary>
        public GameObjectBase Instantiate(string path)
        {
            var prefab = Resources.Load<GameObject>(path);
            if (prefab == null)
                return null;
            var gameObject = Object.Instantiate(prefab);
            return new UnityGameObject(gameObject, _componentProvider);
        }

        /// <summary>
        /// A text resource. The engine stand-in gives its text only, so the bytes are the text's
        /// UTF-8 encoding.
        /// </summary>
        private class LoadedTextAsset : ITextAsset
        {
            public LoadedTextAsset(string text)
            {
                Text = text;
            }

            public string Text { get; private set; }

            public byte[] Bytes
            {
                get { return Text == null ? new byte[0] : Encoding.UTF8.GetBytes(Text); }
            }
        }
    }
}
