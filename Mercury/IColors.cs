/*
 * Names the program's palette in one place. Plain named colors come first, then colors for
 * particular UI roles, such as sprite tints, text showing whether there are enough bits, popup yes
 * and no buttons, tutorial arrow backgrounds, and tab sprites in their default and pressed states.
 * Callers ask for a role rather than a raw value, so a role's color is set by the implementation
 * alone.
 */
using QuaviTix;

namespace Imagine.Mercury
{
	/// <summary>
	/// Color here resolves through QuaviTix, since UnityEngine is not imported.
	/// </summary>
	public interface IColors
	{
		Color White { get; }
		Color BlueGray { get; }
		Color Gray20 { get; }
		Color TangerineYellow { get; }
		Color BostonUniversityRed { get; }
		Color AquamarineBlue { get; }
		Color OxfordBlue { get; }
		Color SunYellow { get; }
		Color MediumGreen { get; }
		Color HanBlue { get; }
		Color Ocean { get; }
		Color DefaultSpriteTint { get; }
		Color MaxedOutTextColor { get; }
		Color MaxedOutSpriteTint { get; }
		Color SilhouetteSpriteTint { get; }
		Color SufficientBitsTextColor { get; }
		Color InsufficientBitsTextColor { get; }
		Color LevelLockedBitsTextColor { get; }
		Color EquipHatTextColor { get; }
		Color EquipTextColor { get; }
		Color PopupMenuYesColor { get; }
		Color PopupMenuNoColor { get; }
		Color DisabledTabSpriteColor { get; }
		Color TutorialArrowBGNormalColor { get; }
		Color TutorialArrowBGHighlightColor { get; }
		Color TabSpriteDefaultColor { get; }
		Color TabSprite2DefaultColor { get; }
		Color TabSpritePressedColor { get; }
		Color TabSprite2PressedColor { get; }
	}
}
