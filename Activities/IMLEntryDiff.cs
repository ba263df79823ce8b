/*
 * Holds the result of comparing IML entry sets: entries to add, entries to delete, and whether a
 * processed IML was found.
 */
using System.Collections.Generic;

namespace Imagine.Activities
{
	public class IMLEntryDiff 
	{
		public IMLEntryDiff() 
		{
			Adds = new List<IMLFileReader.IMLEntry>();
			Deletes = new List<IMLFileReader.IMLEntry>();
		}

		public List<IMLFileReader.IMLEntry> Deletes
		{
			get;
			set;
		}

		public List<IMLFileReader.IMLEntry> Adds
		{
			get;
			set;
		}

		public bool ProcessedIMLExists
		{
			get;
			set;
		}
	}
}
