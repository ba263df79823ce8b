using UnityEngine;

namespace Imagine.Mercury
{
    /// <summary>
    /// Makes the volcano's lava look like it flows by scrolling the main texture of the renderer on
    /// this object, as WorldScroller does for the cannon's background. It is added in code to the
    /// volcano's "LavaFlow" child, so the speed is fixed here rather than set in the inspector.
    /// </summary>
    public class LavaFlow : MonoBehaviour
    {
        /// <summary>
        /// Texture lengths per second along the texture's v axis.
        /// </summary>
        private const float FLOW_SPEED = 0.1f;

        private Renderer _rend;
        private float _offset;

        public void Start()
        {
            _rend = gameObject.GetComponent<Renderer>();
        }

        public void Update()
        {
            _offset += FLOW_SPEED * Time.deltaTime;
            // Reading .material gives this renderer its own material instance.
            _rend.material.SetTextureOffset("_MainTex", new Vector2(0, _offset));
        }
    }
}
