/*
 * Holds a character's look and announces each change through an event for that trait. Colors
 * arrive as TwoToneColorEventArgs, and patterns, clothing types, hair, glasses and logo each have
 * their own argument type. Undo, Reset and Random change the look through the same interface, and
 * SetAvatar applies a whole saved look at once.
 */
using System;

namespace Imagine.Mercury
{
	public interface IAvatarData
	{
		event EventHandler<TwoToneColorEventArgs> SkinColorSet;
		event EventHandler<TwoToneColorEventArgs> HairColorSet;
		event EventHandler<TwoToneColorEventArgs> EyeColorSet;
		event EventHandler<TwoToneColorEventArgs> ShirtColorSet;
		event EventHandler<PatternEventArgs> ShirtPatternSet;
		event EventHandler<TwoToneColorEventArgs> PantsColorSet;
		event EventHandler<PatternEventArgs> PantsPatternSet;
		/// <summary>
		/// Thickness values travel as FloatEventArgs, so body and pants thickness are single
		/// numbers rather than choices from a list.
		/// </summary>
		event EventHandler<FloatEventArgs> BodyThicknessSet;
		event EventHandler<ShirtEventArgs> ShirtTypeSet;
		event EventHandler<PantsEventArgs> PantsTypeSet;
		event EventHandler<HairEventArgs> HairSet;
		event EventHandler<GlassesEventArgs> GlassesSet;
		event EventHandler<LogoEventArgs> LogoSet;
		event EventHandler<TwoToneColorEventArgs> ShoeColorSet;
		event EventHandler<FloatEventArgs> PantsThicknessSet;

		void Undo();

		/// <summary>
		/// The look now shown, and a way to show a whole saved look (null: the defaults).
		/// </summary>
		AvatarDataSerializable CurrentAvatarData { get; }
		void SetAvatar(AvatarDataSerializable data);

		void Reset();
		void Random();
	}
}
