/*
 * Bundles two settable properties: a map from each ClientTestFormatType to a function giving a
 * string for a TestQuestion, and a sequence of format types named UnshufflableTypes.
 */
using System;
using System.Collections.Generic;
using Imagine.Activities.PreAndPlacementTest;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.Activities.PreAndPlacementTest
{
	public class TestRandomizationOptions
	{
		public IDictionary<ClientTestFormatType, Func<TestQuestion, string>> SubsectionsForType { get; set; }
		public IEnumerable<ClientTestFormatType> UnshufflableTypes { get; set; } 
	}
}
