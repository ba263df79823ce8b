/*
 * Wraps the engine's TextMesh for the ITextMesh interface, mapping each property straight onto the
 * component. The constructor makes sure both the TextMesh and a MeshRenderer exist before wrapping
 * the renderer. Font is the one property with extra steps: it caches a font wrapper and keeps the
 * renderer's material matched to the font.
 */
using UnityEngine;
using Imagine.Interface.Primitives;

namespace Uniject.Impl
{
    /// <summary>
    /// The engine's text mesh on a wrapped game object, with the mesh renderer that draws it.
    /// </summary>
    public class UnityTextMesh : ComponentBase, ITextMesh
    {
        private readonly TextMesh _textMesh;
        /// <summary>
        /// Cached font wrapper; it stays null until Font is read while the mesh has a font, or
        /// until Font is set.
        /// </summary>
        private IFont _font;

        /// <summary>
        /// Reuses an existing TextMesh on the object, or adds one.
        /// </summary>
        public UnityTextMesh(GameObjectBase parent, GameObject gameObject)
            : base(parent)
        {
            _textMesh = gameObject.GetComponent<TextMesh>() ?? gameObject.AddComponent<TextMesh>();
            // The engine draws a TextMesh through a MeshRenderer, so one is added when missing. It
            // must exist before the renderer wrapper below is made.
            if (gameObject.GetComponent<MeshRenderer>() == null)
            {
                gameObject.AddComponent<MeshRenderer>();
            }
            Renderer = new UnityMeshRenderer(parent, gameObject);
        }

        public string Text
        {
            get { return _textMesh.text; }
            set { _textMesh.text = value; }
        }

        /// <summary>
        /// Also gives the renderer the font's material, as the engine draws text with it.
        /// </summary>
        public IFont Font
        {
            get
            {
                // Built on first read only. A font assigned later straight on the engine component
                // is not picked up while this cache is set.
                if (_font == null && _textMesh.font != null)
                {
                    _font = new UnityFont(_textMesh.font);
                }
                return _font;
            }
            set
            {
                _font = value;
                // A non-null value must be a UnityFont, or the cast throws InvalidCastException.
                // Setting null clears the font but leaves the renderer's material as it was.
                var font = value == null ? null : ((UnityFont)value).InternalUnityObject;
                _textMesh.font = font;
                if (font != null)
                {
                    // Assigns the font's own material, not a per-renderer copy.
                    _textMesh.GetComponent<MeshRenderer>().sharedMaterial = font.material;
                }
            }
        }

        public int FontSize
        {
            get { return _textMesh.fontSize; }
            set { _textMesh.fontSize = value; }
        }

        public float CharacterSize
        {
            get { return _textMesh.characterSize; }
            set { _textMesh.characterSize = value; }
        }

        public float LineSpacing
        {
            get { return _textMesh.lineSpacing; }
            set { _textMesh.lineSpacing = value; }
        }

        public TextAlignment Alignment
        {
            get { return _textMesh.alignment; }
            set { _textMesh.alignment = value; }
        }

        public bool RichText
        {
            get { return _textMesh.richText; }
            set { _textMesh.richText = value; }
        }

        /// <summary>
        /// Set once in the constructor.
        /// </summary>
        public IRenderer Renderer { get; private set; }
    }
}
