/*
 * Shows the test title and plays the intro narration, then reports the question as answered as
 * soon as that narration stops. Initialize loads the narration from the first media item, SetUp
 * centres the title and hooks the stop event, and Play hides the check button and starts the
 * audio.
 */
using System;
using System.Linq;
using QuaviTix;
using Imagine.Interface.BaseClasses;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;
using Imagine.Interface.WireEntities;

namespace Imagine.Activities.PreAndPlacementTest
{
    /// <summary>
    /// Play the Test Instructions identical
    /// </summary>
    class TestIntro : TestQuestionPlayer
    {
        private const int TITLE_FONT_SIZE = 40;
        private IText _titleText;
        private IAudio _introAudio;

        public TestIntro(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
        }

        public override WaitEvent[] Initialize()
        {
            var rebasedWaitEvents = base.Initialize();

            _titleText = Factory.TextFactory.Create(Data.Text);
            // First throws if the question data has no media items.
            _introAudio = Factory.AudioFactory.Create(MediaSet, Data.MediaItems.First().MediaName, AudioType.Narration);

            return rebasedWaitEvents.Concat(new[]
                { 
                    new DownloadWaitEvent(_introAudio)
                }).ToArray();
            
        }
        public override void SetUp()
        {
            base.SetUp();

            _introAudio.Stopped += OnIntroAudioStopped;

            QuestionDisposables.Add(_introAudio);

            _titleText.FontSize = TITLE_FONT_SIZE;
            _titleText.Center();
            // Centres the title horizontally from its measured width and places it at Y = 250.
            _titleText.Location = new Point(Width / 2 - _titleText.Width / 2, 250);
            QuestionDisposables.Add(_titleText);
        }

        public override void Play()
        {
            base.Play();

            //No check Button on First Question
            CheckButton.Visible = false;

            AudioManager.Play(_introAudio);
        }

        public override void Dispose()
        {
            _introAudio.Stopped -= OnIntroAudioStopped;
            base.Dispose();
        }

        void OnIntroAudioStopped(object sender, AudioEventArgs e)
        {
            // Completion relies on the narration alone; firing Answered here lets the test move on
            // without any user answer.
            FireAnswered(this, new EventArgs());
        }
    }
}
