/*
 * Event arguments for a photo event; they carry no data.
 */
using System;

namespace Imagine.Activities.InformationalText
{
	public class PhotoEventArgs : EventArgs
	{
	}
}
