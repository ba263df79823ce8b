/*
 * Swaps which materials fill the sleeve and leg slots of this object's renderer, so that one mesh
 * can show tank tops, sleeves, shorts, pants or leggings. Handlers for the shirt-type and
 * pants-type events are subscribed in Start. Each handler reads the current material array,
 * overwrites two slots chosen by MaterialSlot, and then writes the whole array back.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    [RequireComponent(typeof (Renderer))]
    public class AvatarClothesMaterials: MonoBehaviour
    {
        [Inject]
        private IAvatarData _avatarData;
        [Inject]
        private Imagine.Interface.Framework.ILogger _logger;

        public Material SkinMat;
        public Material ShirtMat;
        public Material PantsMat;
        public Material LeggingsMat;

        private Renderer _renderer;
        /// <summary>
        /// Scratch array that each handler refills from the renderer, so it carries no state from
        /// one event to the next.
        /// </summary>
        private Material[] _applyMats;

        /// <summary>
        /// Indices into the renderer's material array, so the renderer needs at least seven slots
        /// for the indices used here, up to Pants = 6.
        /// </summary>
        private enum MaterialSlot
        {
            Skin = 0,
            Shorts = 1,
            TankTop = 2,
            ShortSleeve = 3,
            LongSleeve = 4,
            Shoes = 5,
            Pants = 6,
            Mouth = 7,
            Tongue = 8,
            Teeth = 9,
            EyeWhite = 10,
            EyeIris = 11,
            EyePupil = 12
        }

        [PostInject]
        public void ManualInjection()
        {
            _renderer = GetComponent<Renderer>();
        }

        public void Start()
        {
            _avatarData.ShirtTypeSet += ShirtTypeSet;
            _avatarData.PantsTypeSet += PantsTypeSet;
        }

        private void ShirtTypeSet(object sender, ShirtEventArgs e)
        {
            // Editing the fetched array does not change the renderer by itself; the assignment at
            // the end of the method applies the edits.
            _applyMats = _renderer.sharedMaterials;

            switch (e.Type)
            {
                case ShirtType.TankTop:
                    // A tank top shows skin in both sleeve slots.
                    _applyMats[(int)MaterialSlot.ShortSleeve] = SkinMat;
                    _applyMats[(int)MaterialSlot.LongSleeve] = SkinMat;
                    break;
                case ShirtType.ShortSleeve:
                    _applyMats[(int)MaterialSlot.ShortSleeve] = ShirtMat;
                    _applyMats[(int)MaterialSlot.LongSleeve] = SkinMat;
                    break;
                case ShirtType.LongSleeve:
                    _applyMats[(int)MaterialSlot.ShortSleeve] = ShirtMat;
                    _applyMats[(int)MaterialSlot.LongSleeve] = ShirtMat;
                    break;
                default:
                    // An unknown type leaves both slots as they were, and the unchanged array is
                    // still written back.
                    _logger.Warning("Unknown ShirtType detected: " + e.Type);
                    break;
            }

            _renderer.sharedMaterials = _applyMats;
        }

        private void PantsTypeSet(object sender, PantsEventArgs e)
        {
            _applyMats = _renderer.sharedMaterials;

            switch (e.Type)
            {
                case PantsType.Pants:
                    _applyMats[(int)MaterialSlot.Shorts] = PantsMat;
                    _applyMats[(int)MaterialSlot.Pants] = PantsMat;
                    break;
                case PantsType.Shorts:
                    _applyMats[(int)MaterialSlot.Shorts] = PantsMat;
                    // Shorts keep PantsMat in the Shorts slot and show skin in the Pants slot.
                    _applyMats[(int)MaterialSlot.Pants] = SkinMat;
                    break;
                case PantsType.Leggings:
                    _applyMats[(int)MaterialSlot.Shorts] = LeggingsMat;
                    _applyMats[(int)MaterialSlot.Pants] = LeggingsMat;
                    break;
                default:
                    _logger.Warning("Unknown PantsType detected: " + e.Type);
                    break;
            }

            _renderer.sharedMaterials = _applyMats;
        }
    }
}
