/*
 * Event data that carries the caption's audio for a caption event.
 */
using System;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.InformationalText
{
	public class CaptionEventArgs : EventArgs
	{
		public IAudio CaptionAudio { get; set; }
	}
}
