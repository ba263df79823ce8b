/*
 * Parses a question's Layout text into ClientTestFormatType by enum name; a null question or empty
 * Layout gives the default, and unknown names make Enum.Parse throw.
 */
using System;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
	public static class TestQuestionExtensions
	{
		public static ClientTestFormatType GetClientLayoutEnum(this TestQuestion testQuestion)
		{
			return (testQuestion == null || String.IsNullOrEmpty(testQuestion.Layout)) ? 
				default(ClientTestFormatType) : (ClientTestFormatType)Enum.Parse(typeof(ClientTestFormatType),testQuestion.Layout);
		}
	}
}
