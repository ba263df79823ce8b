/*
 * Wraps a hotspot graphic and its location audio, keeping the graphic hidden except while shown or
 * flashing.
 */
using Imagine.Interface.Sprites;
using QuaviTix;

namespace Imagine.Activities.FrasesDeLugarPrueba
{
	public class Hotspot
	{
		public int Index { get; private set; }
		/// <summary>
		/// Copied from the graphic once in the constructor, so it does not follow later moves of
		/// the graphic.
		/// </summary>
		public Point Location { get; private set; }

		public IGraphic HotspotGraphic;
		public IAudio LocationAudio;

		public Hotspot(IGraphic hotspotGraphic, IAudio locAudio, int order)
		{
			HotspotGraphic = hotspotGraphic;
			HotspotGraphic.Visible = false;

			LocationAudio = locAudio;
			Location = HotspotGraphic.Location;
			Index = order;
		}

		public void Show()
		{
			HotspotGraphic.Visible = true;
		}

		public void Hide()
		{
			HotspotGraphic.Visible = false;
		}

		public void StartFlashing()
		{
			HotspotGraphic.Visible = true;
			HotspotGraphic.StartBlinking();
		}

		/// <summary>
		/// Hides the graphic after blinking stops, so the hotspot ends hidden even if Show was
		/// called earlier.
		/// </summary>
		public void StopFlashing()
		{
			HotspotGraphic.StopBlinking();
			HotspotGraphic.Visible = false;
		}
	}
}
