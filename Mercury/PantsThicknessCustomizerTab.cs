/*
 * Customizer tab tied to the avatar's pants type. Start subscribes to pants-type changes, after
 * which the tab calls Enable for Pants and Disable for Shorts or Leggings.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class PantsThicknessCustomizerTab : uCustomizerTab
    {
        [Inject]
        private IAvatarData _avatarData;

        public override void Start()
        {
            _avatarData.PantsTypeSet += PantsTypeSet;

            base.Start();
        }

        private void PantsTypeSet(object sender, PantsEventArgs e)
        {
            PantsType type = e.Type;

            // Any other pants type leaves the tab as it was.
            switch (type)
            {
                case PantsType.Pants:
                    Enable();
                    break;
                case PantsType.Shorts:
                    Disable();
                    break;
                case PantsType.Leggings:
                    Disable();
                    break;
            }
        }
    }
}
