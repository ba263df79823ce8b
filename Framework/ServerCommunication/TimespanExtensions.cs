/*
 * Adds a Half extension that halves a TimeSpan by integer-dividing its ticks.
 */
using System;

namespace Imagine.Framework.ServerCommunication
{
	public static class TimespanExtensions
	{
		public static TimeSpan Half(this TimeSpan timespan)
		{
			return new TimeSpan(timespan.Ticks / 2);
		}
	}
}
