using System;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
	public static class TestSectionExtensions
	{
		/// <summary>
		/// The section's test type as the client's TestType. A name that is no TestType member
		/// makes Enum.Parse throw.
		/// </summary>
		public static TestType GetTestTypeEnum(this TestSection testSection)
		{
			return (TestType)Enum.Parse(typeof(TestType), testSection.TestType);
		}
	}
}
