using System;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Activities;
using QuaviTix;
using Assets.Source.Framework.Components.Implementation;

namespace Assets.Source.Framework.Components.Factory
{
    /// <summary>
    /// Builds audio players from sprites and audio that already exist in a media set.
    /// </summary>
    public class AudioPlayerFactory : IAudioPlayerFactory
    {
        protected readonly IGraphicFactory GraphicFactory;
        protected readonly IAudioFactory AudioFactory;
        protected readonly IActivityTimerFactory TimerFactory;
        protected readonly IAudioManager AudioManager;

        public AudioPlayerFactory(IGraphicFactory graphicFactory, IAudioFactory audioFactory, IActivityTimerFactory timerFactory, IAudioManager audioManager)
        {
            GraphicFactory = graphicFactory;
            AudioFactory = audioFactory;
            TimerFactory = timerFactory;
            AudioManager = audioManager;
        }

            /// <summary>
            /// Create an audio player from existing sprites in the Mediaset.
            /// </summary>
            /// <param name="mediaSet">A mediaset containing the image, audio file, and highlighting text.</param>
            /// <param name="audioName">The name of the audio resource in the <paramref name="mediaSet"/></param>
            /// <param name="containerSpriteName"> The name of the container sprite in the <paramref name="mediaSet"/> for this player.</param>
            /// <param name="sliderName">The name of the slider in the <paramref name="mediaSet"/>.</param>
            /// <param name="sliderBackdropName">The name of the backdrop in the <paramref name="mediaSet"/>.</param>
            /// <param name="playPauseButtonName">The name of the playButton in the <paramref name="mediaSet"/>.</param>
            /// <param name="playPauseHighlightButtonName">The name of the playButtonHighlight in the <paramref name="mediaSet"/>.</param>
            /// <param name="sliderNameHi">The name of the slider in the <paramref name="mediaSet"/> to use while the playButton is highlighted, leave null/empty to reuse the default slider.</param>
            /// <param name="sliderBackdropNameHi">The name of the backdrop in the <paramref name="mediaSet"/> to use while the playButton is highlighted, leave null/empty to reuse the default backdrop.</param>
            /// <param name="playButtonNameHi">The name of the playButtonHighlight in the <paramref name="mediaSet"/> to use while the playButton is highlighted, leave null/empty to reuse the default hightlight playButton.</param>
            /// <param name="pauseButtonNameHi">The name of the pauseButtonHighlight in the <paramref name="mediaSet"/> to use while the playButton is highlighted, leave null/empty to reuse the default hightlight playButton.</param>
            /// <param name="sliderNameGray">The name of the slider in the <paramref name="mediaSet"/> to use while the playButton is grayed out, leave null/empty to reuse the default slider.</param>
            /// <param name="sliderBackdropNameGray">The name of the backdrop in the <paramref name="mediaSet"/> to use while the playButton is grayed out, leave null/empty to reuse the default backdrop.</param>
            /// <param name="playButtonNameGray">The name of the playButtonGray in the <paramref name="mediaSet"/> to use while the playButton is grayed out, leave null/empty to reuse the default gray playButton.</param>
            /// <param name="pauseButtonNameGray">The name of the pauseButtonGray in the <paramref name="mediaSet"/> to use while the playButton is grayed out, leave null/empty to reuse the default gray playButton.</param>
            /// <param name="startLocation">The the location to start the anchor of this sprite.</param>
            /// <returns>A visual sprite that surrounds the text narrated in the audio file.</returns>
            /// <remarks>
            /// This function allows hooking up a mediaset to an audio player but defining backers specific to that implementation
            /// without needing to rely on the designer to create backer or define it differently.
            /// </remarks>
            public IAudioPlayer CreateWithMediaset(
                IMediaSet mediaSet,
				string audioName, 
				string containerSpriteName, 
                string sliderName, 
                string sliderBackdropName, 
                string playPauseButtonName, 
				string playPauseHighlightButtonName, 
				string sliderNameHi = "",
                string sliderBackdropNameHi = "", 
                string playButtonNameHi = "", 
                string pauseButtonNameHi = "", 
                string sliderNameGray = "", 
                string sliderBackdropNameGray = "",
				string playButtonNameGray = "", 
				string pauseButtonNameGray = "", 
				Point startLocation = new Point(), 
				int timerInterval = 500)
            {
                // Only the media set and the six required names are checked. The optional
                // highlight and gray names may stay empty, and then the defaults are reused.
                if (mediaSet == null ||
                    string.IsNullOrEmpty(audioName) ||
					string.IsNullOrEmpty(containerSpriteName) ||
                    string.IsNullOrEmpty(sliderName) ||
                    string.IsNullOrEmpty(sliderBackdropName) ||
                    string.IsNullOrEmpty(playPauseButtonName) ||
                    string.IsNullOrEmpty(playPauseHighlightButtonName))
                {
                    // Fails before any AudioPlayer is built, so a bad call creates no partial
                    // component.
                    throw new ArgumentException("The MediaSet and all media names must be non-null and non-empty to use this factory method.");
                }

                // Load up the components we need.
                return new AudioPlayer(mediaSet, GraphicFactory, AudioFactory, TimerFactory, AudioManager, audioName, containerSpriteName, sliderName, sliderBackdropName, playPauseButtonName, playPauseHighlightButtonName, sliderNameHi, sliderBackdropNameHi, playButtonNameHi, pauseButtonNameHi, sliderNameGray, sliderBackdropNameGray, playButtonNameGray, pauseButtonNameGray, startLocation, timerInterval);
            }
    }
}
