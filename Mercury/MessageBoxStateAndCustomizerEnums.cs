using UnityEngine;

namespace Imagine.Mercury
{
	/// <summary>
	/// Phases of the message bar display, each a separate step.
	/// </summary>
	public enum MessageBoxState
	{
		BoosterBits,
		PrepForMessage,
		TypingMessage,
		PrepForBlink,
		BlinkMessageIn,
		BlinkMessageOut,
		MessageFinished
	}

    public enum AvatarCustomizationItemType
    {
        Hair, Glasses, Pattern, Logo
    }
	
	public enum ToggleState
	{
		A,
		B
	}
	
	public enum TwoToneColorType
	{
		Color1,
		Color2,
		/// <summary>
		/// No particular tone; drivers that match on Color1 or Color2 ignore it.
		/// </summary>
		None
	}
}
