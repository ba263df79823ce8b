/*
 * Sets or clears the logo texture on one material whenever the avatar data raises a logo event.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class AvatarLogo: MonoBehaviour
    {
        private const string LOGO_TEXTURE = "_MainTex";
        public Material Material;

        [Inject]
        private IAvatarData _avatarData;
        [Inject]
        private ILogoList _logoList;

        private void Start()
        {
            _avatarData.LogoSet += SetLogo;
        }

        private void SetLogo(object sender, LogoEventArgs e)
        {
            if (Material != null)
            {
                // A null or "none" name clears _MainTex, and any other name is looked up in the
                // logo list. A null Material makes the handler do nothing.
                if (e.Name == "none" || e.Name == null)
                {
                    Material.SetTexture(LOGO_TEXTURE, null);
                }
                else
                {
                    Material.SetTexture(LOGO_TEXTURE, _logoList.FetchLogo(e.Name));
                }
            }
        }
    }
}
