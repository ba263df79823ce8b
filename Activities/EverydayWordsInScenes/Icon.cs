using Imagine.Interface.Sprites;

namespace Imagine.Activities.EverydayWordsInScenes
{
	/// <summary>
	/// This is basically just a sprite collection, but with a bit of extra info.
	/// </summary>
	public class Icon
	{
		public IGraphic Picture { get; private set; }
		public IAudio IAudio { get; private set; }
		/// <summary>
		/// Null when the word has no translation.
		/// </summary>
		public IAudio TranslatedAudio { get; private set; }
		public bool WasPressed { get; set; }

		public Icon (IGraphic picture, IAudio audio, IAudio translatedAudio = null)
		{
			Picture = picture;
			IAudio = audio;
			TranslatedAudio = translatedAudio;
			WasPressed = false;
		}

		/// <summary>
		/// Frees only the picture; neither audio is disposed here. Calling it twice disposes the
		/// picture twice, as the reference is kept.
		/// </summary>
		public void Dispose ()
		{
			if (Picture != null) {
				Picture.Dispose ();
			}
		}
	}
}
