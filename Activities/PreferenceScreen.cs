using QuaviTix;
using Imagine.Interface.Manager;
using Imagine.Interface.Primitives;

namespace Imagine.Activities
{
    /// <summary>
    /// The preferences screen an activity menu opens: the spoken-audio language panel. Done
    /// stores the chosen language as the learner's first language and hides the screen.
    /// </summary>
    public class PreferenceScreen : IPreferenceScreen
    {
        private readonly IPreferences _preferences;
        private readonly PreferenceScreenAudioLanguageSelectionPanel _audioLanguagePanel;

        public PreferenceScreen(Factory factory, GlobalMediaContainer globalMediaContainer, IPreferences preferences)
        {
            _preferences = preferences;
            _audioLanguagePanel = new PreferenceScreenAudioLanguageSelectionPanel(factory, globalMediaContainer, preferences);
            _audioLanguagePanel.DoneButtonPressed += AudioLanguageDonePressed;
        }

        public bool Visible { get; private set; }

        public void Show()
        {
            _audioLanguagePanel.Show();
            Visible = true;
        }

        /// <summary>
        /// Only the panel's language texts and Done button count, and only while it is shown.
        /// </summary>
        public bool IsIntersecting(Point point)
        {
            return Visible && _audioLanguagePanel.HitTest(point);
        }

        private void AudioLanguageDonePressed(object sender, PressEventArgs args)
        {
            // The panel keeps the displayed name; the preference holds the enum name, as the
            // panel reads it back.
            _preferences.SetString("MenuModeStudentL1", _audioLanguagePanel.GetLanguageFromString(_audioLanguagePanel.SelectedLanguage));
            _audioLanguagePanel.Hide();
            Visible = false;
        }
    }
}
