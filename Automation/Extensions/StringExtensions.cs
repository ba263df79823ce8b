namespace Imagine.Automation.Extensions
{
	/// <summary>
	/// String helpers for the automation tests.
	/// </summary>
	public static class StringExtensions
	{
		/// <summary>
		/// string.Format with the receiver as the format string.
		/// </summary>
		public static string Fmt(this string format, params object[] args)
		{
			return string.Format(format, args);
		}

		/// <summary>
		/// Same as Fmt.
		/// </summary>
		public static string ToFormat(this string format, params object[] args)
		{
			return format.Fmt(args);
		}
	}
}
