using System;
using Lanvania.Interface.Sprites;

namespace Lanvania.Activities.InformationalText
{
	/// <summary>
	/// Carries the audio that belongs to a caption.
	/// </summary>
	public class CaptionEventArgs : EventArgs
	{
		public IAudio CaptionAudio { get; set; }
	}
}
