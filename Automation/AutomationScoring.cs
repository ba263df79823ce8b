using System;

namespace Imagine.Automation
{
	/// <summary>
	/// Bit flags, so values combine. AllEnabled is 0, the absence of every flag, and cannot be
	/// tested with HasFlag.
	/// </summary>
	[Flags]
	public enum AutomationScoring
	{
		AllEnabled = 0,

		DisableMastery = 1,

		DisableAnswers = 2,

		AnswersZero = 4,

		AnswersHalf = 8,

		/// <summary>
		/// The names the automation checks: skip the mastery check, skip the percentage check, and
		/// in AllIncorrect mode expect half the answers correct instead of none.
		/// </summary>
		SkipMasteryScore = DisableMastery,

		SkipPercentageScore = DisableAnswers,

		SkipAllIncorrectNumCorrectScore = AnswersHalf,
	}
}
