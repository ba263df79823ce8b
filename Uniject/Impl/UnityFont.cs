/*
 * Wraps a Unity font, either loaded from a resource path or given directly, and builds one
 * material copied from the font's material on first access, which Dispose later releases.
 */
using System;
using Imagine.Interface.Primitives;
using UnityEngine;

namespace Uniject.Impl
{
    public class UnityFont : IDisposable, IFont
    {
        private readonly Font _font;
        private UnityMaterial _material;

        public UnityFont(string resourcePath)
        {
            // If nothing is found at the path, the load gives null and reading the name throws.
            _font = (Font) Resources.Load(resourcePath);
            FontName = _font.name;
        }
        public UnityFont(Font font)
        {
            _font = font;
            FontName = _font.name;
        }

        public Font InternalUnityObject
        {
            get { return _font; }
        }

        public IMaterial Material
        {
            get
            {
                //if null, create a material. We cache it here for performance when this getter
                //is called multiple times.
                if(_material == null)
                {
                    // Copying keeps edits to this material from changing the font's shared
                    // material.
                    _material = new UnityMaterial(new Material(_font.material));
                }

                return _material;
            }
        }

        public string FontName { get; private set; }


        /// <summary>
        /// Only the cached material is released; the font object itself is left alone.
        /// </summary>
        public void Dispose()
        {
            if (_material != null)
                _material.Dispose();
        }
    }
}
