using System.Collections.Generic;
using Imagine.Business.Model;
using QuaviTix.Tasks;
using Imagine.Interface.Framework;
using QuaviTix;
using Imagine.Interface.Media;

namespace Imagine.Activities
{
    /// <summary>
    /// Abstract class that allows developers using this framework to specify various details
    /// dependent on the product (namely the English v. the Spanish product).
    /// </summary>
    abstract class ProductConfiguration
    {
        //The base file names that will be used with .wav (i.e. "Dept_Name_Voice") of the corresponding MediaObject
        //if the language-specific names are not present.
        //For example: "Song_Name_Intro_Voice" or "Welcome_Splash"
        public const string BaseExitTextName = "PauseScreen_Exit_Text";
        /// <summary>
        /// These base names are the unlocalised fallbacks. Subclasses return them, or
        /// language-specific variants, from the matching PauseScreen* properties.
        /// </summary>
        public const string BaseAreYouSureTextName = "PauseScreen_Are_You_Sure";
        public const string BaseYesButtonName = "PauseScreen_Yes_Button";
        public const string BaseNoButtonName = "PauseScreen_No_Button";
        public const string BaseExpandButtonName = "PauseScreen_Expand_Pause";
        public const string BaseHideButtonName = "PauseScreen_Hide_Pause";
        public const string BaseContinueButtonName = "PauseScreen_continue";
        public const string BaseExitButtonName = "PauseScreen_exit";
        public const string BaseRetryButtonName = "PauseScreen_retry";
        public const string BaseSendButtonName = "PauseScreen_send";
        public const string BaseTroubleshootButtonName = "PauseScreen_troubleshoot";

        /// <summary>
        /// A key mapping dictionary that contains all the localisations for each language
        /// </summary>
        protected abstract Dictionary<LanguageString, string> Translations { get; }

        /// <summary>
        /// The second language of the product
        /// </summary>
        public abstract Language L2 { get; }

        /// <summary>
        /// Enum value describing how the loading screen for the product acts
        /// </summary>
        public abstract LoadingScreenType LoadingScreenType { get; }

        public abstract string EndOfSessionMaterialPath { get; }

        /// <summary>
        /// Name (without .wav appended) of the wav used in the Incorrect Dialog Popup.
        /// E.g. 'PauseScreen_troubleshoot'
        /// </summary>
        public abstract string PauseScreenTroubleshootName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the Send button on the Incorrect Dialog Popup.
        /// E.g.  'PauseScreen_send'
        /// </summary>
        public abstract string PauseScreenSendButtonName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the Retry button on the Incorrect Dialog Popup.
        /// E.g.  'PauseScreen_retry'
        /// </summary>
        public abstract string PauseScreenRetryButtonName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the Exit button on the Incorrect Dialog Popup.
        /// E.g.  'PauseScreen_exit'
        /// </summary>
        public abstract string PauseScreenExitButtonName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the Continue button on the Incorrect Dialog Popup.
        /// E.g.  'PauseScreen_continue'
        /// </summary>
        public abstract string PauseScreenContinueButtonName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the text that asks if you'd like to exit.
        /// E.g. 'PauseScreen_Exit_Text'
        /// </summary>
        public abstract string PauseScreenExitTextName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the text that asks if you're sure you'd like to exit.
        /// E.g. 'PauseScreen_Are_You_Sure'
        /// </summary>
        public abstract string PauseScreenAreYouSureTextName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the Yes button on the Pause menu.
        /// E.g. 'PauseScreen_Yes_Button'
        /// </summary>
        public abstract string PauseScreenYesButtonName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the No button on the Pause menu.
        /// E.g. 'PauseScreen_No_Button'
        /// </summary>
        public abstract string PauseScreenNoButtonName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the 'expand' button on the Pause menu.
        /// E.g. 'PauseScreen_Expand_Pause'
        /// </summary>
        public abstract string PauseScreenExpandButtonName { get; }

        /// <summary>
        /// Name (without .wav appended) of the media used for the 'retract' button on the Pause menu.
        /// E.g. 'PauseScreen_Hide_Pause'
        /// </summary>
        public abstract string PauseScreenHideButtonName { get; }

        /// <summary>
        /// Creates the "Global" media set for the current product type.
        /// </summary>
        /// <param name="mediaSetFactory">Factory used to create the media sets.</param>
        /// <returns>A task resolving to the media set.</returns>
        public abstract Task<IMediaSet> GetGlobalMediaSetForProduct(MediaSetFactory mediaSetFactory);

        /// <summary>
        /// Only subclasses construct this; ProductConfigurator creates SpanishConfiguration for
        /// Product.EspSpa and EnglishConfiguration for every other product.
        /// </summary>
        protected ProductConfiguration()
        {
        }

        /// <summary>
        /// Translates a "key" to the specified language.
        /// </summary>
        /// <param name="key">Language-independent name of a text object</param>
        /// <param name="formatArgs">Additional formatting arguments or values for
        /// <see cref="M:System.String.Format(System.String,System.Object[])"/></param>
        /// <returns>String for the given key in the currentLanguage</returns>
        public virtual string Translate(LanguageString key, params object[] formatArgs)
        {
            string translation;
            // A missing key returns the enum name and ignores formatArgs. A found translation goes
            // through string.Format, so "{0} of {1}" with (2, 5) gives "2 of 5". A placeholder
            // index beyond the supplied arguments throws FormatException.
            return Translations.TryGetValue(key, out translation) ? string.Format(translation, formatArgs) : key.ToString();
        }

    }
}
