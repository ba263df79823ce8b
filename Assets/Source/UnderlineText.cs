/*
 * Keeps an underline under a TextMesh by rebuilding a child TextMesh of underscores whenever the
 * text changes. The rebuild copies the font and layout settings, shares the material, and scales
 * the underline to the text's width.
 */
using UnityEngine;

namespace Assets.Source
{
    [RequireComponent(typeof (TextMesh))]
    public class UnderlineText : MonoBehaviour
    {
        TextMesh _text;
        TextMesh _underline;
        string _oldText;

        // Use this for initialization
        public void Start ()
        {
            _text = GetComponent<TextMesh>();
        }

        // Update is called once per frame
        public void Update ()
        {
            // The underline is rebuilt only when the text differs from the last built text. On the
            // first frame _oldText is null, so any non-null text triggers the first build.
            if (string.Equals(_text.text, _oldText))
                return;

            if (_underline)
                Destroy(_underline.gameObject);

            _oldText = _text.text;
            var underLineGO = new GameObject("Underline");


            underLineGO.transform.parent = _text.transform;

            _underline = underLineGO.AddComponent<TextMesh>();
            _underline.text = new string('_', _text.text.Length);
            _underline.characterSize = _text.characterSize;
            _underline.lineSpacing = _text.lineSpacing;
            _underline.anchor = _text.anchor;
            _underline.alignment = _text.alignment;
            _underline.tabSize = _text.tabSize;
            _underline.fontSize = _text.fontSize;
            _underline.fontStyle = _text.fontStyle;
            _underline.font = _text.font;
            _underline.color = _text.color;


            var tMeshRenderer = _text.GetComponent<MeshRenderer>();
            var uMeshRenderer = _underline.GetComponent<MeshRenderer>();
            uMeshRenderer.sharedMaterial = tMeshRenderer.sharedMaterial;


            underLineGO.transform.position = new Vector3(1, 1, 1);
            var textWidth = tMeshRenderer.bounds.extents.x;
            var underLineWidthInUnits = uMeshRenderer.bounds.extents.x * _text.transform.localScale.x;
            // The horizontal scale is the text's half-width divided by the underline's half-width.
            // For example, text extent 2, underline extent 4 and localScale 1 give a scale of 0.5.
            _underline.transform.localScale = new Vector3(textWidth/underLineWidthInUnits, 1f, 1f);
            _underline.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
    }
}
