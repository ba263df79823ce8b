/*
 * Adds no fields to EventArgs, so raising it passes no data.
 */
using QuaviTix;
using System;

namespace Imagine.Activities.Book.Events
{
	public class ReadingEventArgs : EventArgs
	{
	}
}
