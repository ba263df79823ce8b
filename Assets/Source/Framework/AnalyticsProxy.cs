/*
 * Forwards events and timing hits to Analytics.gua, the Google Universal Analytics object,
 * attaching every stored custom dimension to each hit. When gua is null, both calls do nothing.
 */
using Imagine.Interface.Framework;
using System.Collections.Generic;

namespace Assets.Source.Framework
{
	public class AnalyticsProxy : IAnalytics
	{
		/// <summary>
		/// Dimensions persist across hits; setting a dimension again replaces its text, and the
		/// last value set is sent.
		/// </summary>
		private readonly Dictionary<AnalyticsDimension, string> _dimensions = new Dictionary<AnalyticsDimension, string>();
		public AnalyticsProxy()
		{
		}
		public void Event(string category, string action, string label = null, int value = 0, bool interactive = true)
		{
			GoogleUniversalAnalytics gua = Analytics.gua;
			if (gua != null)
			{
				gua.beginHit(GoogleUniversalAnalytics.HitType.Event);
				gua.addEventCategory(category);
				gua.addEventAction(action);
				AddDimensions(gua);
				if (!interactive)
				{
					gua.addNonInteractionHit();
				}
				if (label != null)
				{
					gua.addEventLabel(label);
				}
				// A value of zero is never sent, because it cannot be told apart from the default.
				if (value != 0)
				{
					gua.addEventValue(value);
				}
				gua.sendHit();
			}
		}
		public void AddDimension(AnalyticsDimension dimension, string text)
		{
			_dimensions[dimension] = text;
		}
		private void AddDimensions(GoogleUniversalAnalytics gua)
		{
			foreach (KeyValuePair<AnalyticsDimension, string> pair in _dimensions)
			{
				// The enum's integer value serves as the custom dimension index.
				gua.addCustomDimension((int)pair.Key, pair.Value);
			}
		}
		public void Timing(string category, string name, int time, string label = null)
		{
			GoogleUniversalAnalytics gua = Analytics.gua;
			if (gua != null)
			{
				gua.beginHit(GoogleUniversalAnalytics.HitType.Timing);
				gua.addUserTimingCategory(category);
				gua.addUserTimingVariableName(name);
				gua.addUserTimingTime(time);
				AddDimensions(gua);
				if (label != null)
				{
					gua.addUserTimingLabel(label);
				}
				gua.sendHit();
			}
		}
	}
}
