using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// OnRenderImage only fires on a camera, hence the required component.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    [AddComponentMenu("")]
    public class ImageEffectBase : MonoBehaviour
    {
        public Shader shader;

        private Material m_Material;

        // Called when start
        protected virtual void Start()
        {
            // Disable if we don't support image effects
            if (!SystemInfo.supportsImageEffects)
            {
                // Disabling the component stops OnRenderImage from being called.
                enabled = false;
                return;
            }

            // Disable the image effect if the shader can't
            // run on the users graphics card
            if (!shader || !shader.isSupported)
                enabled = false;
        }

        protected Material material
        {
            get
            {
                // Created lazily so a disabled effect never builds a material. HideAndDontSave
                // keeps it out of scenes and saves, so OnDisable must free it.
                if (m_Material == null)
                {
                    m_Material = new Material(shader);
                    m_Material.hideFlags = HideFlags.HideAndDontSave;
                }
                return m_Material;
            }
        }

        protected virtual void OnDisable()
        {
            if (m_Material)
            {
                // DestroyImmediate is used because this also runs in edit mode, where Destroy is
                // not allowed.
                DestroyImmediate(m_Material);
            }
        }
    }
}
