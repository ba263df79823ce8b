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
	}
}
