// Stand-in for the game engine's UnityEngine.UI.Graphic and MaskableGraphic: headless, written from the callers.
// Nothing is drawn; the colour and the fade alpha are kept, and fades run over time as coroutines.
using System.Collections;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = new Color(1f, 1f, 1f, 1f);
        private Coroutine _fade;

        /// <summary>The alpha the canvas draws this graphic with (what CrossFadeAlpha changes).</summary>
        internal float m_CanvasAlpha = 1f;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        internal bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        /// <summary>Fades the drawn alpha to alpha over duration seconds (game time, or real time when ignoreTimeScale).</summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            if (_fade != null)
            {
                StopCoroutine(_fade);
                _fade = null;
            }
            if (duration <= 0f || !isActiveAndEnabled)
            {
                m_CanvasAlpha = alpha;
                return;
            }
            _fade = StartCoroutine(Fade(m_CanvasAlpha, alpha, duration, ignoreTimeScale));
        }

        private IEnumerator Fade(float from, float to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                m_CanvasAlpha = from + (to - from) * (elapsed / duration);
                yield return null;
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
            }
            m_CanvasAlpha = to;
            _fade = null;
        }

        /// <summary>Builds the graphic's mesh: by default one quad over the rectangle in the graphic's colour.</summary>
        protected virtual void OnFillVBO(List<UIVertex> vbo)
        {
            Rect r = rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
            var c = new Color32((byte)(Mathf.Clamp01(color.r) * 255f), (byte)(Mathf.Clamp01(color.g) * 255f), (byte)(Mathf.Clamp01(color.b) * 255f), (byte)(Mathf.Clamp01(color.a) * 255f));
            vbo.Add(new UIVertex { position = new Vector3(r.xMin, r.yMin, 0f), color = c, uv0 = new Vector2(0f, 0f) });
            vbo.Add(new UIVertex { position = new Vector3(r.xMin, r.yMax, 0f), color = c, uv0 = new Vector2(0f, 1f) });
            vbo.Add(new UIVertex { position = new Vector3(r.xMax, r.yMax, 0f), color = c, uv0 = new Vector2(1f, 1f) });
            vbo.Add(new UIVertex { position = new Vector3(r.xMax, r.yMin, 0f), color = c, uv0 = new Vector2(1f, 0f) });
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
