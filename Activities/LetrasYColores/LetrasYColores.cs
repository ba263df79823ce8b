/*
 * Turns the shared art-with-a-purpose coloring activity into a Spanish letters-and-colors version.
 * It swaps in Spanish instruction and color audio, fills the image, thumbnail and audio lists from
 * a letter dataset, and ties highlights of colors and of the reset button to when certain
 * instruction audios start and stop. A click threshold decides when the "color more" prompt plays.
 */
using Imagine.Activities.ArtWithAPurpose;
using QuaviTix;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.LetrasYColores
{
    [ActivityVisibility(ReleaseLevel.Pre, ReleaseVisibility.Inclusive)]
    [ProductFeature(Product.EspanolI)]
    public class LetrasYColores : ArtWithAPurpose.ArtWithAPurpose
    {
        /// <summary>
        /// Kept as a field after loading; it is set in PopulateImageLists.
        /// </summary>
        private LetrasYColoresDatasetData _datasetData;

        public LetrasYColores(ActivityDependencies dependencies) : base(dependencies)
        {
            // Registers loading of the base activity's media set so its shared assets are found.
            StateManager.WaitFor(AddMediaFromAnotherMediaSet("ArtWithAPurpose"));
        }

        /// <summary>
        /// Only assigns audio objects; any playback order is decided by the base class.
        /// </summary>
        protected override void State1InitializeAudios()
        {
            _instruct1 = InitializeAudio("LYC_instruct_ready_esp");
            _instruct2 = InitializeAudio("LYC_instruct_how_esp");
            _instruct3 = InitializeAudio("LYC_instruct_colors_esp");
            _instruct4 = InitializeAudio("LYC_instruct_create_esp");
            _instruct5 = InitializeAudio("LYC_instruct_erase_esp");
            _instruct6 = InitializeAudioSequence(InitializeAudio("LYC_instruct_through_esp"), InitializeAudio("LYC_instruct_another_esp"));
            _instruct7 = InitializeAudio("LYC_instruct_yourturn_esp");
            _instruct8 = InitializeAudio("LYC_instruct_finish_esp");
            _instruct9 = InitializeAudio("LYC_instruct_more_esp");
            _instruct10 = InitializeAudio("LYC_instruct_letsgo_esp");

            _black = InitializeAudio("LYC_colors_black_esp");
            _blue = InitializeAudio("LYC_colors_blue_esp");
            _brown = InitializeAudio("LYC_colors_brown_esp");
            _gray = InitializeAudio("LYC_colors_gray_esp");
            _green = InitializeAudio("LYC_colors_green_esp");
            _orange = InitializeAudio("LYC_colors_orange_esp");
            _pink = InitializeAudio("LYC_colors_pink_esp");
            _purple = InitializeAudio("LYC_colors_purple_esp");
            _red = InitializeAudio("LYC_colors_red_esp");
            _white = InitializeAudio("LYC_colors_white_esp");
            _yellow = InitializeAudio("LYC_colors_yellow_esp");
        }

        /// <summary>
        /// Loads the current dataset and adds one entry per letter to each of three lists, keeping
        /// them index-aligned: item n in _fullImages, _thumbnails and _thumbnailAudios all belong
        /// to letter n.
        /// </summary>
        protected override void PopulateImageLists()
        {
            _datasetData = new LetrasYColoresDataProvider(DynamicDataProvider).GetDatasetData(DataSet);

            foreach (LetrasYColoresLetterData letterData in _datasetData.Letters)
            {
                // The same graphic name is used twice, once as a drawable full image and once as a
                // plain thumbnail graphic.
                _fullImages.Add(InitializeDrawableGraphic(letterData.Graphic));
                _thumbnails.Add(InitializeGraphic(letterData.Graphic));
                _thumbnailAudios.Add(InitializeAudio(letterData.Audio));
            }
        }
        protected override bool PlayWantColorMoreAudio()
        {
            // Returns true the first time _clicks is 7 or more and sets the flag, so later calls
            // return false until something else clears _firstTimeFiveClicks. With _clicks at 6 it
            // returns false; at 7, true once.
            if (_clicks >= 7 && !_firstTimeFiveClicks)
            {
                _firstTimeFiveClicks = true;
                return true;
            }

            return false;
        }
        protected override bool ShouldPlayTutorial()
        {
            // The tutorial plays only on the first run ever, regardless of dataset.
            return IsFirstTimeEver;
        }
        public override void AudioManager_AudioStarted(object sender, AudioEventArgs e)
        {
            // The three checks are separate ifs, but each compares the same name against a
            // different value, so at most one branch runs per event.
            if (e.AudioRecord.Name == "LYC_instruct_finish_esp")
            {
                HighlightColors();
            }
            if (e.AudioRecord.Name == "LYC_instruct_more_esp")
            {
                // Schedules HighlightLetsGo after 5200 timer units from when the "more"
                // instruction starts; a new timer is created each time that audio starts.
                IActivityTimer timer = InitializeActivityTimer(5200, HighlightLetsGo);
                timer.Start();
            }
            if (e.AudioRecord.Name == "LYC_instruct_letsgo_esp")
            {
                NavBar.Highlight(NavBarButton.ResetActivity);
            }
        }

        /// <summary>
        /// Undoes the highlights made when the matching audio started; both "more" and "letsgo"
        /// clear the reset-button highlight.
        /// </summary>
        public override void AudioManager_AudioStopped(object sender, AudioEventArgs e)
        {
            if (e.AudioRecord.Name == "LYC_instruct_finish_esp")
            {
                UnhighlightColors();
            }
            if (e.AudioRecord.Name == "LYC_instruct_more_esp")
            {
                NavBar.Unhighlight(NavBarButton.ResetActivity);
            }
            if (e.AudioRecord.Name == "LYC_instruct_letsgo_esp")
            {
                NavBar.Unhighlight(NavBarButton.ResetActivity);
            }
        }

    }
}
