/*
 * Supplies the UI's colours as a small RGB palette plus role properties that each map one UI use
 * onto a palette entry. Each palette getter except White builds a new Color on every read, and
 * each role getter just returns a palette getter. Changing a palette value therefore changes every
 * role mapped to it.
 */
using QuaviTix;

namespace Imagine.Mercury
{
    public class Colors : IColors
    {
        public Colors()
        {
        }

        public QuaviTix.Color White { get { return QuaviTix.Colors.White; } }
        public QuaviTix.Color BlueGray { get { return new Color(102, 153, 153); } }
        public QuaviTix.Color Gray20 { get { return new Color(51, 51, 51); } }
        public QuaviTix.Color TangerineYellow { get { return new Color(255, 192, 0); } }
        public QuaviTix.Color BostonUniversityRed { get { return new Color(190, 25, 17); } }
        public QuaviTix.Color AquamarineBlue { get { return new Color(94, 198, 204); } }
        public QuaviTix.Color OxfordBlue { get { return new Color(18, 41, 76); } }
        public QuaviTix.Color SunYellow { get { return new Color(255, 222, 40); } }
        public QuaviTix.Color MediumGreen { get { return new Color(21, 190, 17); } }
        public QuaviTix.Color HanBlue { get { return new Color(58, 108, 183); } }
        public QuaviTix.Color Ocean { get { return new Color(3,111,131); } }
        /// <summary>
        /// Role colours: Gray20, for example, feeds MaxedOutSpriteTint, SilhouetteSpriteTint and
        /// DisabledTabSpriteColor, so changing it darkens all three.
        /// </summary>
        public QuaviTix.Color DefaultSpriteTint { get { return White; } }
        public QuaviTix.Color MaxedOutTextColor { get { return BlueGray; } }
        public QuaviTix.Color MaxedOutSpriteTint { get { return Gray20; } }
        public QuaviTix.Color SilhouetteSpriteTint { get { return Gray20; } }
        /// <summary>
        /// Bits text is TangerineYellow when sufficient, BostonUniversityRed when insufficient and
        /// AquamarineBlue when level-locked.
        /// </summary>
        public QuaviTix.Color SufficientBitsTextColor { get { return TangerineYellow; } }
        public QuaviTix.Color InsufficientBitsTextColor { get { return BostonUniversityRed; } }
        public QuaviTix.Color LevelLockedBitsTextColor { get { return AquamarineBlue; } }
        public QuaviTix.Color EquipHatTextColor { get { return MediumGreen; } }
        /// <summary>
        /// Equip labels of any item (hats, avatar gallery) share the hat equip colour.
        /// </summary>
        public QuaviTix.Color EquipTextColor { get { return EquipHatTextColor; } }
        /// <summary>
        /// Popup buttons: green for yes, red for no.
        /// </summary>
        public QuaviTix.Color PopupMenuYesColor { get { return MediumGreen; } }
        public QuaviTix.Color PopupMenuNoColor { get { return BostonUniversityRed; } }
        /// <summary>
        /// A disabled customizer tab is darkened like a silhouette.
        /// </summary>
        public QuaviTix.Color DisabledTabSpriteColor { get { return Gray20; } }
        /// <summary>
        /// The tutorial arrow background switches from OxfordBlue to SunYellow when highlighted.
        /// </summary>
        public QuaviTix.Color TutorialArrowBGNormalColor { get { return OxfordBlue; } }
        public QuaviTix.Color TutorialArrowBGHighlightColor { get { return SunYellow; } }
        /// <summary>
        /// The two tab sprites swap TangerineYellow and White between the default and pressed
        /// states.
        /// </summary>
        public QuaviTix.Color TabSpriteDefaultColor { get { return TangerineYellow; } }
        public QuaviTix.Color TabSprite2DefaultColor { get { return White; } }
        public QuaviTix.Color TabSpritePressedColor { get { return White; } }
        public QuaviTix.Color TabSprite2PressedColor { get { return TangerineYellow; } }
    }
}
