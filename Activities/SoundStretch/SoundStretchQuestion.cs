/*
 * Builds the slow audio, fast audio and picture for one target word from fixed naming patterns,
 * and lets the caller queue their downloads. The constructor only registers these assets with the
 * activity. InitializeMedia must be called afterwards so the activity's state manager waits for
 * each download.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
namespace Imagine.Activities.SoundStretch
{
    public class SoundStretchQuestion
    {
        public IAudio WordSlow { get; set; }
        public IAudio WordFast { get; set; }
        public IGraphic QuestionGraphic { get; set; }
        public string TargetWord { get; set; }
        private readonly Activity _activity;

        public SoundStretchQuestion(Activity activity, string targetWord)
        {
            // For targetWord "cat" these patterns give "phseg_cat_slow_Sam", "phseg_cat_Sam" and
            // "phseg_cat".
            const string pathSlow = "phseg_{0}_slow_Sam";
            const string pathFast = "phseg_{0}_Sam";
            const string pathQuestion = "phseg_{0}";
            var wordSlow = string.Format(pathSlow, targetWord);
            var wordFast = string.Format(pathFast, targetWord);
            var graphic = string.Format(pathQuestion, targetWord);
            // Both recordings are registered as optional vocabulary audio.
            WordSlow = activity.InitializeAudio(wordSlow, AudioType.Vocabulary, AudioRequirement.Optional, true);
            WordFast = activity.InitializeAudio(wordFast, AudioType.Vocabulary, AudioRequirement.Optional, true);
            QuestionGraphic = activity.InitializeGraphic(graphic, null, false, true);
            _activity = activity;
            TargetWord = targetWord;
        }

        /// <summary>
        /// Uses the activity stored by the constructor, and registers three waits: slow audio, fast
        /// audio, then the graphic.
        /// </summary>
        public void InitializeMedia()
        {
            _activity.StateManager.WaitFor(WordSlow.Download());
            _activity.StateManager.WaitFor(WordFast.Download());
            _activity.StateManager.WaitFor(QuestionGraphic.Download());
        }
    }
}
