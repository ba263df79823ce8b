/*
 * Builds a modal panel for picking an audio language: a translucent 800x600 backdrop, a centred
 * 400x400 white window, one pressable text per language in two columns, a Done button and a border
 * graphic that marks the current choice. The list of languages and the border positions both
 * depend on the "ProductFeature" preference: "Spanish" gives two entries and any other value gives
 * every Language name. Pressing a language text stores its displayed text as SelectedLanguage and
 * moves the border there. Pressing Done only re-raises DoneButtonPressed, so the owner reads
 * SelectedLanguage and calls Hide. Show and Hide switch visibility and enabled state together, and
 * Dispose releases the created sprites.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Activities
{
    public class PreferenceScreenAudioLanguageSelectionPanel : IDisposable
    {
        private const double DefaultWidth  = 400;
        private const double DefaultHeight = 400;      

        private readonly IPreferences _preferences; 
        private readonly IRectangleSprite _background;
        private readonly IRectangleSprite _window;
        /// <summary>
        /// Each entry pairs a Language value, boxed as object, with its display text, and index i
        /// matches _languageTexts[i]; entries are ordered by enum name.
        /// </summary>
        private List<Tuple<object, string>> _languageOptions;        
        private IText[] _languageTexts;

        public PreferenceScreenAudioLanguageSelectionPanel(Factory factory, GlobalMediaContainer globalMediaContainer, IPreferences preferences)
        {           
            _preferences = preferences;
            _languageOptions = GetLanguageOptions(preferences.GetString("ProductFeature"));
            // Sized to the option count, so every option gets exactly one text item.
            _languageTexts = new IText[_languageOptions.Count];

            // The backdrop spans 0..800 by 0..600, and the 400x400 window at (200,100) leaves 200
            // pixels left and right and 100 above and below, which centres it.
            _background = factory.RectangleFactory.Create(new Rect(0, 0, 800, 600), null);
            _background.SetColor(new Color(0, 57, 82, 229));
            _background.ZIndex = 1960;
            _background.Visible = false;

            _window = factory.RectangleFactory.Create(_background);
            _window.Width = DefaultWidth;
            _window.Height = DefaultHeight;
            _window.SetColor(Colors.White);
            _window.Location = new Point(200, 100);
            _window.Visible = false;

            // The left column takes the first Length/2 options (integer division) and the right
            // column the rest, so an odd count puts the extra entry on the right; with two options
            // English lands at (0,14) and Spanish at (200,14).
            var startY = 14;
            for(var i = 0; i < _languageTexts.Length / 2; i++)
            {
                if (_languageTexts[i] == null)
                {
                    _languageTexts[i] = factory.TextFactory.Create(_window);
                }

                _languageTexts[i].TextAlignment = TextAlignment.Center;
                _languageTexts[i].VerticalContentAlignment = VerticalContentAlignment.Middle;
                _languageTexts[i].ZIndex = 2;
                _languageTexts[i].Width = 200;
                _languageTexts[i].Height = 36;
                _languageTexts[i].FontSize = 18;
                _languageTexts[i].SetText(_languageOptions[i].Item2);
                _languageTexts[i].Location = new Point(0, startY);
                _languageTexts[i].Visible = false;
                // The handler reads the shown text back from the sender, so this display string is
                // what becomes SelectedLanguage.
                _languageTexts[i].Pressed += LanguageTextPressed;
                _languageTexts[i].Enable();
                // Rows step by the text height, so row k sits at y = 14 + 36k.
                startY += 36;
            }

            // The right column restarts at the same top row so both columns line up.
            startY = 14;
            for (var i = _languageTexts.Length / 2; i < _languageTexts.Length; i++)
            {
                if (_languageTexts[i] == null)
                {
                    _languageTexts[i] = factory.TextFactory.Create(_window);
                }

                _languageTexts[i].TextAlignment = TextAlignment.Center;
                _languageTexts[i].VerticalContentAlignment = VerticalContentAlignment.Middle;
                _languageTexts[i].ZIndex = 2;
                _languageTexts[i].Width = 200;
                _languageTexts[i].Height = 36;
                _languageTexts[i].FontSize = 18;
                _languageTexts[i].SetText(_languageOptions[i].Item2);
                _languageTexts[i].Location = new Point(200, startY);
                _languageTexts[i].Visible = false;
                _languageTexts[i].Pressed += LanguageTextPressed;
                _languageTexts[i].Enable();
                startY += 36;
            }

            DoneButton = factory.ButtonFactory.Create(
                globalMediaContainer.MediaSet, "Settings_Done_Colored", null, null, _window);
            DoneButton.ButtonDepressed = factory.GraphicFactory.Create(
                globalMediaContainer.MediaSet, "Settings_Done_Colored", DoneButton);
            DoneButton.ButtonDepressed.Resize(0.9);
            DoneButton.ButtonDepressed.Visible = false;
            DoneButton.ButtonDepressed.Location = new Point(7, 2.75);
            // Positioned inside the window below the 36-pixel rows; the depressed graphic reuses
            // the same image shrunk to 0.9 and offset inside the button.
            DoneButton.Location = new Point(130, 335);
            DoneButton.Pressed += DonePressed;
            DoneButton.Visible = false;

            SelectedItemBorder = factory.GraphicFactory.Create(
                globalMediaContainer.MediaSet, "Settings_Border_Colored", _window);
            // ZIndex 1 is below the texts' ZIndex 2, so the border is drawn behind the label it
            // surrounds.
            SelectedItemBorder.ZIndex = 1;
            SelectedItemBorder.Visible = false;

            // The preference holds an enum name such as "PortugueseBrazil"; converting it to the
            // short display name makes it match the texts and the border table.
            SelectedLanguage = GetShortFriendlyName(GetAudioLanguageFromPreference());

            _background.SetLayer(SpriteConstants.UILayer);
        }

        /// <summary>
        /// Raised from DonePressed with this panel as sender.
        /// </summary>
        public event EventHandler<PressEventArgs> DoneButtonPressed;

        /// <summary>
        /// Holds display text (for example "Haitian Creole"), not an enum name; pass it through
        /// GetLanguageFromString to get the enum name back.
        /// </summary>
        public string SelectedLanguage
        {
            get; private set;
        }

        public IButtonSprite DoneButton
        {
            get; private set;
        }

        public IGraphic SelectedItemBorder
        {
            get; private set;
        }

        public bool IsClickable
        {
            // Reflects the Done button only; the language texts do not affect it.
            get { return DoneButton.IsClickable; }
        }
       
        public bool HitTest(Point point)
        {
            // Only the Done button and the texts count as hits; empty window or backdrop area does
            // not. Once hit is true the || skips the remaining HitTest calls.
            var hit = DoneButton.HitTest(point);
            for(var i = 0; i < _languageTexts.Length; i++)
            {
                hit = hit || _languageTexts[i].HitTest(point);
            }

            return hit;
        }

        /// <summary>
        /// Scans every option whose display text equals the input and parses its enum value back;
        /// with no match, or a failed parse, the result is "English". If several entries share the
        /// text, the last one wins because the loop does not stop.
        /// </summary>
        public string GetLanguageFromString(string language)
        {
            var selectedLanguage = Language.English;
            foreach(var l in _languageOptions)
            {
                if (l.Item2 == language)
                {
                    Language parsedLanguage;
                    if ((l.Item1.ToString()).ToEnum(out parsedLanguage))
                        selectedLanguage = parsedLanguage;
                }
            }

            return selectedLanguage.ToString();
        }

        /// <summary>
        /// Maps the two enum names whose display form differs, e.g. "PortugueseBrazil" becomes
        /// "Portuguese", which matches the border table; any other input, including null, is
        /// returned unchanged.
        /// </summary>
        public string GetShortFriendlyName(string language)
        {
            switch(language)
            {
                case "HaitianCreole":
                    return "Haitian Creole";

                case "PortugueseBrazil":
                    return "Portuguese";

                default:
                    return language;
            }
        }

        private string GetAudioLanguageFromPreference()
        {
            // A stored "MenuModeStudentL1" takes precedence; otherwise the product feature decides
            // between Spanish and English.
            if (_preferences.HasKey("MenuModeStudentL1"))
            {
                return _preferences.GetString("MenuModeStudentL1");
            }

            if (_preferences.GetString("ProductFeature") == "Spanish")
            {
                return Language.Spanish.ToString();
            }

            return Language.English.ToString();
        }

        private string GetProductFeatureFromPreference()
        {
            // When the key is absent this reports "English", which selects the full table in
            // GetLanguageSelectedBorderLocation.
            if (_preferences.HasKey("ProductFeature"))
            {
                return _preferences.GetString("ProductFeature");
            }
            return "English";
        }

        /// <summary>
        /// Hard-coded positions with eight names per column at 36-pixel steps, the same step as the
        /// text rows and 10 pixels above each row's y (row 0 text at 14, border at 4). Any name not
        /// in the table, including null, puts the border at (0,0).
        /// </summary>
        private Point GetLanguageSelectedBorderLocation(string language)
        {
            if (GetProductFeatureFromPreference() == "English")
            {
                switch (language)
                { 
                    case "Arabic":
                        return new Point(0, 4);

                    case "Cantonese":
                        return new Point(0, 40);

                    case "English":
                        return new Point(0, 76);

                    case "French":
                        return new Point(0, 112);

                    case "Haitian Creole":
                        return new Point(0, 148);

                    case "Hmong":
                        return new Point(0, 184);

                    case "Japanese":
                        return new Point(0, 220);

                    case "Korean":
                        return new Point(0, 256);

                    case "Mandarin":
                        return new Point(200, 4);

                    case "Marshallese":
                        return new Point(200, 40);

                    case "Portuguese":
                        return new Point(200, 76);

                    case "Russian":
                        return new Point(200, 112);

                    case "Somali":
                        return new Point(200, 148);

                    case "Spanish":
                        return new Point(200, 184);

                    case "Tagalog":
                        return new Point(200, 220);

                    case "Vietnamese":
                        return new Point(200, 256);
                }
            }
            else
            {
                // The two-entry layout puts English alone in the left column and Spanish alone in
                // the right, both on the first row.
                switch (language)
                { 
                    case "English":
                        return new Point(0, 4);

                    case "Spanish":
                        return new Point(200, 4);
                }
            }

            return new Point(0, 0);
        }

        private List<Tuple<object, string>> GetLanguageOptions(string productFeature)
        {
            List<string> languageNames;
            switch (productFeature)
            {
                case "Spanish":
                    languageNames = new List<string>{Language.Spanish.ToString(), Language.English.ToString()};
                    break;

                default:
                    languageNames = Enum.GetNames(typeof(Language)).ToList();
                    break;
            }

            // Sorting by enum name sets the display order and therefore which half of the list
            // goes into each column.
            languageNames.Sort();

            var options = new List<Tuple<object, string>>();
            var language = Language.Spanish;

            foreach(var l in languageNames)
            {
                Language parsedLanguage;
                if (l.ToEnum(out parsedLanguage))
                    language = parsedLanguage;
                options.Add(new Tuple<object, string>(language, language.ToShortFriendlyName()));
            }
            return options;
        }

        private void SetSelectedLanguage(string language)
        {
            // Border and property are updated together so the border always marks the stored
            // choice.
            SelectedItemBorder.Location = GetLanguageSelectedBorderLocation(language);
            SelectedLanguage = language;
        }

        private void LanguageTextPressed(object sender, PressEventArgs args)
        {
            var text = sender as IText;
            // Senders that are not IText are ignored and the selection stays as it was.
            if (text == null) {return;}
            SetSelectedLanguage(text.GetText());
        }

        public void Show()
        {
            _background.Visible = true;         
            _window.Visible = true;

            for (var i = 0; i < _languageTexts.Length; i++)
            {
                _languageTexts[i].Visible = true;
                _languageTexts[i].Enable();
            }
           
            // Recomputed on every Show from SelectedLanguage, so a choice made before Hide is
            // still marked when the panel reopens.
            SelectedItemBorder.Location = GetLanguageSelectedBorderLocation(SelectedLanguage);
            SelectedItemBorder.Visible  = true;

            DoneButton.Visible          = true;
            DoneButton.Enable();
        }

        /// <summary>
        /// Undoes Show in reverse order, disabling the Done button and texts as well as hiding
        /// them.
        /// </summary>
        public void Hide()
        {
            DoneButton.Visible          = false;
            DoneButton.Disable();

            SelectedItemBorder.Visible  = false;

            for (var i = 0; i < _languageTexts.Length; i++)
            {
                _languageTexts[i].Disable();
                _languageTexts[i].Visible = false;
            }

            _window.Visible             = false;
            _background.Visible         = false;
        }

        private void DonePressed(object sender, PressEventArgs args)
        {
            DoneButtonPressed.RaiseEvent(this, args);
        }

        /// <summary>
        /// Handlers are removed before each object is disposed, and fields are nulled so a second
        /// call skips every block.
        /// </summary>
        public void Dispose()
        {
            if(DoneButton != null)
            {
                DoneButton.Pressed -= DonePressed;
                DoneButton.Dispose();
                DoneButton = null;
            }

            if(SelectedItemBorder != null)
            {
                SelectedItemBorder.Dispose();
                SelectedItemBorder = null;
            }

            if(_languageTexts != null)
            {
                // The options list is released inside the texts check, so both go in the same
                // pass.
                _languageOptions.Clear();
                _languageOptions = null;

                for(var i = 0; i < _languageTexts.Length; i++)
                {
                    _languageTexts[i].Pressed -= LanguageTextPressed;
                    _languageTexts[i].Dispose();
                    _languageTexts[i] = null;
                }   

                _languageTexts = null;
            }
        }
    }
}
