/*
 * Wraps a Unity Material and its main texture for the rest of the program. The texture wrapper is
 * created on first read and then reused. Dispose marks the object disposed, disposes the texture
 * wrapper when its reference count is below 2, and destroys the material.
 */
using System;
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    public class UnityMaterial : IDisposable, IMaterial
    {
        private readonly Material _material;
        private ITexture _mainTexture;
        private bool _disposed;

        public UnityMaterial(Material material)
        {
            _material = material;
        }

        /// <summary>
        /// new Material(source) copies the loaded asset, so destroying the copy in Dispose leaves
        /// the resource untouched.
        /// </summary>
        public UnityMaterial(string resourceUrl)
            : this(new Material((Material)Resources.Load(resourceUrl)))
        {

        }

        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            _material.SetTextureOffset(propertyName, offset);
        }

        public void SetTextureScale(string propertyName, Vector2 offset)
        {
            _material.SetTextureScale(propertyName, offset);
        }

        public Color Color
        {
            get
            {
                return _material.color;
            }
            set
            {
                _material.color = value;
            }
        }

        public Material InternalUnityObject
        {
            get
            {
                return _material;
            }
        }

        public ITexture MainTexture
        {
            get
            {
                // Try to set a texture wrapper if there isn't one already
                if (_mainTexture == null)
                {
                    // This is a Texture2D
                    if (_material.mainTexture is Texture2D)
                    {
                        // A Texture2D gets the UnityTexture2D wrapper; any other texture type gets
                        // the generic UnityTexture.
                        _mainTexture = new UnityTexture2D((Texture2D) _material.mainTexture, true);
                    }
                    // This is some other type of texture
                    else
                    {
                        _mainTexture = new UnityTexture(_material.mainTexture);
                    }
                    
                }

                return _mainTexture;
            }
            set
            {
                _mainTexture = value;
                // The value must implement IUnityTextureWrapper, or the cast throws
                // InvalidCastException.
                _material.mainTexture = ((IUnityTextureWrapper)_mainTexture).InternalUnityObject;
            }
        }

        public Shader Shader
        {
            get
            {
                return _material.shader;
            }
            set
            {
                _material.shader = value;
            }
        }

        public void SetShader(string shaderUri)
        {
            // Shader.Find returns null for a name it cannot find.
            _material.shader = Shader.Find(shaderUri);
        }

        public void SetTexture(string maintex, Texture2D texture)
        {
            _material.SetTexture(maintex, texture);
        }

        public void SetColor(string color, Color movieEnd)
        {
            _material.SetColor(color, movieEnd);
        }

        public void SetFloat(string shaderVariableName, float value)
        {
            _material.SetFloat(shaderVariableName, value);
        }

        public bool IsInitialized { get { return _material != null; } }
        public bool IsDisposed { get { return _disposed; } }

        public void Dispose()
        {
            // Marked disposed first, so IsDisposed reads true while the texture and material are
            // being released.
            _disposed = true;

            // Only a texture wrapper with a reference count of 0 or 1 is disposed; a higher count
            // leaves it for its other holders.
            if (_mainTexture != null && _mainTexture.ReferenceCount < 2)
            {
                ((IDisposable)_mainTexture).Dispose();
            }

            if (_material != null)
            {
                UnityEngine.Object.Destroy(_material);
            }
        }
    }
} 
