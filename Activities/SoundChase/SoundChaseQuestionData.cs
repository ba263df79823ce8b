/*
 * Holds one word's question: the word, its phoneme pieces and the audio asset name for each piece.
 * Initialize must run before the media properties are used. It creates the illustration audio and
 * graphic and the audio and text for each phoneme. It also wires events so that pressing the
 * illustration plays its audio, and the audio's start and stop show or hide a highlight. CleanUp
 * unhooks those events and disposes the illustration audio and graphic.
 */
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Sprites;
using System.Collections.Generic;

namespace Imagine.Activities.SoundChase
{
    public class SoundChaseQuestionData
    {
        public IAudio IllustrationAudio { get; private set; }
        public IGraphic Illustration { get; private set; }
        public IGraphic Highlight { get; private set; }

        public int QuestionNum { get; set; }
        public string Word { get; set; }
        public int SoundCount { get; set; }
        public List<string> PhonemeSegmentation { get; set; }
        public List<IAudio> PhonemeSegmentationAudio { get; private set; }
        public List<IText> PhonemeSegmentationText { get; private set; }

        public bool AnsweredIncorrectly { get; set; }
        public List<string> PhonemeSegmentationSounds { get; private set; } 

        private readonly Activity _activity;

        public SoundChaseQuestionData(int questionNum, string word, int soundCount, List<string> phonemeSegmentation, List<string> phonemeSegmentationSounds, Activity act)
        {
            QuestionNum = questionNum;
            Word = word;
            SoundCount = soundCount;
            PhonemeSegmentation = phonemeSegmentation;
            _activity = act;
            PhonemeSegmentationSounds = phonemeSegmentationSounds;
        }

        /// <summary>
        /// When a highlight graphic is passed, it is shown and hidden around the illustration
        /// audio. Otherwise the illustration's own Highlight and Unhighlight are used.
        /// </summary>
        public void Initialize(IGraphic highlight = null)
        {
            Highlight = highlight;
            // Asset names come from the word: "Cat" gives audio "phseg_Cat_Alex" and graphic
            // "phseg_cat". Only the graphic name is lowercased.
            IllustrationAudio = _activity.InitializeAudio("phseg_" + Word + "_Alex", AudioType.Word, AudioRequirement.Mandatory, true);
            IllustrationAudio.Started += IllustrationAudio_Started;
            IllustrationAudio.Stopped += IllustrationAudio_Stopped;
            Illustration = _activity.InitializeGraphic("phseg_" + Word.ToLower());
            Illustration.Pressed += Illustration_Pressed;
            Illustration.Enable();
            PhonemeSegmentationAudio = new List<IAudio>();
            // Both loops run to PhonemeSegmentation.Count, so PhonemeSegmentationSounds needs at
            // least that many entries or the indexing throws.
            for (int i = 0; i < PhonemeSegmentation.Count; i++)
            {
                PhonemeSegmentationAudio.Add(_activity.InitializeAudio(PhonemeSegmentationSounds[i], AudioType.Word, AudioRequirement.Mandatory, true));
            }
            PhonemeSegmentationText = new List<IText>();
            for (int i = 0; i < PhonemeSegmentation.Count; i++)
            {
                PhonemeSegmentationText.Add(_activity.InitializeText(PhonemeSegmentation[i]));
                // Index i is valid here because the text for i was added on the line above.
                PhonemeSegmentationText[i].FontSize = 50;
            }
        }

        /// <summary>
        /// Needs Initialize to have run, because IllustrationAudio and Illustration are used
        /// without null checks. The phoneme audio and text lists are left alone.
        /// </summary>
        public void CleanUp()
        {
            IllustrationAudio.Started -= IllustrationAudio_Started;
            IllustrationAudio.Stopped -= IllustrationAudio_Stopped;
            IllustrationAudio.Dispose();
            Illustration.Pressed -= Illustration_Pressed;
            Illustration.Dispose();
        }

        private void IllustrationAudio_Stopped(object sender, AudioEventArgs e)
        {
            // The supplied highlight graphic takes precedence over the illustration's built-in
            // highlight, matching the Started handler below.
            if (Highlight != null)
            {
                Highlight.Visible = false;
            }
            else if (Illustration != null)
            {
                Illustration.Unhighlight();
            }
        }

        private void IllustrationAudio_Started(object sender, AudioEventArgs e)
        {
            if (Highlight != null)
            {
                Highlight.Visible = true;
            }
            else if (Illustration != null)
            {
                Illustration.Highlight();
            }
        }

        private void Illustration_Pressed(object sender, System.EventArgs e)
        {
            // The audio exists only after Initialize, so a press before then plays nothing.
            if (IllustrationAudio != null)
            {
                _activity.AudioManager.Play(IllustrationAudio);
            }
        }
    }
}
