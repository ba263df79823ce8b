/*
 * Supplies the English product configuration: a fixed table of English interface strings for
 * LanguageString keys, English as L2, the title-game-launch loading screen, an end-of-session
 * material path and the pause-screen control names. The pause-screen name properties pass the
 * inherited base names through unchanged. The global media set is requested by name from the
 * factory through a lookup that passes false for creating a new one.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;

namespace Imagine.Activities
{
    using QuaviTix;
    using QuaviTix.Tasks;
    using Imagine.Interface.Media;

    internal class EnglishConfiguration : ProductConfiguration
    {
        /// <summary>
        /// Static and shared by every instance. The Version text keeps a {0} placeholder for the
        /// version number to be formatted into.
        /// </summary>
        private static readonly Dictionary<LanguageString, string> _translations = new Dictionary<LanguageString, string>
        {
            { LanguageString.Loading, "Loading..." },
            { LanguageString.Connecting, "Connecting..." },
            { LanguageString.Version, "version {0}" },
            { LanguageString.PrivacyPolicy, "Privacy Policy" },
            { LanguageString.ImagineConnectionQualityCheckSpinnerMessage , "Connecting to your Lumora Server..." },
            { LanguageString.LoadingData , "Loading data..." },
            { LanguageString.DownloadingAudio , "Downloading audio..." },
            { LanguageString.DownloadingImages , "Downloading images..." },
            { LanguageString.DownloadingVideo , "Downloading video..." },
            { LanguageString.DownloadingMedia , "Downloading media..." }
        };

        public EnglishConfiguration()
        {}

        /// <summary>
        /// Hands the base class the shared static table itself rather than a copy, so a change made
        /// through it reaches every instance.
        /// </summary>
        protected override Dictionary<LanguageString, string> Translations
        {
            get
            {
                return _translations;
            }
        }
        
        public override Language L2
        {
            get
            {
                return Language.English;
            }
        }

        public override LoadingScreenType LoadingScreenType
        {
            get
            {
                return LoadingScreenType.TitleGameLaunch;
            }
        }

        public override string EndOfSessionMaterialPath
        {
            get
            {
                return "Materials/EndOfSessionScreenMaterial";
            }
        }

        /// <summary>
        /// Every pause-screen name property below returns the matching inherited Base name, so
        /// English uses the default control names. Override a single property to rename just that
        /// control.
        /// </summary>
        public override string PauseScreenTroubleshootName
        {
            get
            {
                return BaseTroubleshootButtonName;
            }
        }

        public override string PauseScreenSendButtonName
        {
            get
            {
                return BaseSendButtonName;
            }
        }

        public override string PauseScreenRetryButtonName
        {
            get
            {
                return BaseRetryButtonName;
            }
        }

        public override string PauseScreenExitButtonName
        {
            get
            {
                return BaseExitButtonName;
            }
        }

        public override string PauseScreenContinueButtonName
        {
            get
            {
                return BaseContinueButtonName;
            }
        }

        public override string PauseScreenExitTextName
        {
            get
            {
                return BaseExitTextName;
            }
        }

        public override string PauseScreenAreYouSureTextName
        {
            get
            {
                return BaseAreYouSureTextName;
            }
        }

        public override string PauseScreenYesButtonName
        {
            get
            {
                return BaseYesButtonName;
            }
        }

        public override string PauseScreenNoButtonName
        {
            get
            {
                return BaseNoButtonName;
            }
        }

        public override string PauseScreenExpandButtonName
        {
            get
            {
                return BaseExpandButtonName;
            }
        }

        public override string PauseScreenHideButtonName
        {
            get
            {
                return BaseHideButtonName;
            }
        }

        /// <summary>
        /// Looks up the media set named MediaSetGlobal, passing 0 as the second argument and false
        /// through the local createNewIfNeeded. The returned task is handed back as is, without
        /// awaiting it.
        /// </summary>
        public override Task<IMediaSet> GetGlobalMediaSetForProduct(MediaSetFactory mediaSetFactory)
        {
            bool createNewIfNeeded = false;

            return mediaSetFactory.LookupMedia("MediaSetGlobal", 0, createNewIfNeeded);
        }
    }
}
