/*
 * Bundles the settings for one mazel: three media names for its normal, drag and depressed looks,
 * a shadow graphic, optional audio and a start location. A constructor sets each property once,
 * and the private setters keep outside code from changing them afterward.
 */
using QuaviTix;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.MegaMazels
{
	public class MazelOptions
	{
		public string MediaNameNormal { get; private set; }
		public string MediaNameDrag { get; private set; }
		public string MediaNameDepressed { get; private set; }
		public IGraphic Shadow { get; private set; }
		/// <summary>
		/// Null when the options are built through the constructor that takes no audio.
		/// </summary>
		public IAudio IAudio { get; private set; } 
		public Point StartLocation { get; private set; }

		public MazelOptions(string mediaNameNormal, string mediaNameDrag, string mediaNameDepressed, IGraphic shadow, IAudio audio, Point startLocation)
		{
			MediaNameNormal = mediaNameNormal;
			MediaNameDrag = mediaNameDrag;
			MediaNameDepressed = mediaNameDepressed;
			Shadow = shadow;
			IAudio = audio;
			StartLocation = startLocation;
		}

		/// <summary>
		/// Options for a mazel without audio of its own.
		/// </summary>
		public MazelOptions(string mediaNameNormal, string mediaNameDrag, string mediaNameDepressed, IGraphic shadow, Point startLocation)
			: this(mediaNameNormal, mediaNameDrag, mediaNameDepressed, shadow, null, startLocation)
		{
		}
	}

}
