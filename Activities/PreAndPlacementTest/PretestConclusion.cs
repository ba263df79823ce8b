/*
 * Ends a pretest section by showing and speaking its score, then playing a reward clip chosen by
 * whether the score met the mastery threshold. Initialize builds the media names from the test
 * results, the format of the section just finished and a random index, then queues their
 * downloads. SetUp lays out the score text, section name and backing box, and chains score,
 * out-of, feedback and reward audio into one sequence. Play starts that sequence unless the test
 * had a single question, in which case Answered fires at once. The end of the feedback audio
 * reveals the video, the reward audio's start hides the text and plays the video, and the reward
 * audio's stop raises Answered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Activities.Framework;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;


namespace Imagine.Activities.PreAndPlacementTest
{
	internal class PretestConclusion : TestQuestionPlayer
	{
		private IAudio _correctScoreAudio;
		private IAudio _outOfScoreAudio;
		private IAudio _feedbackAudio;
		private IVideo _feedbackRewardVideo;
		private IAudio _feedbackRewardAudio;

		private IText _numCorrectText;
		private IText _sectionName;

		private AudioSequence _conclusionAudioSequence;

		/// <summary>
		/// Format of the section just completed; it picks both the feedback audio stem and the
		/// displayed section name.
		/// </summary>
		private readonly ClientTestFormatType _previousType;

		/// <summary>
		/// Threshold compared with TestResults.Score using &gt;=; meeting it selects the mastered
		/// media.
		/// </summary>
		private readonly double _minPortion;

		private IRectangleSprite _whitebox;

		public PretestConclusion(QuestionPlayerDependencies dependencies, ClientTestFormatType previousType, double minPortion) : base(dependencies)
		{
			this._previousType = previousType;
			this._minPortion = minPortion;

			this.ShouldRecordResults = false;
		}

		public override WaitEvent[] Initialize()
		{
			var dlEvents = base.Initialize();

			// Example: 3 correct gives PT_score_3.
			var numCorrectAudioName = "PT_score_" + TestResults.NumberCorrect ;

			this._correctScoreAudio = Factory.AudioFactory.Create(MediaSet, numCorrectAudioName, GetAudioTypeByAudioName(numCorrectAudioName) ,AudioRequirement.Optional);

			// If there's just one contextual audio file, play "of" audio file
			var specialCase = (TestResults.NumberQuestions == 1);

			// A single-question test requests PT_score_outof_2 instead of _1; in that case Play
			// never starts the sequence and fires Answered straight away.
			var determinedQuestionNumber = specialCase ? 2 : TestResults.NumberQuestions;

			var ofAudioName = "PT_score_outof_" + determinedQuestionNumber;

			this._outOfScoreAudio = Factory.AudioFactory.Create(MediaSet, ofAudioName, GetAudioTypeByAudioName(ofAudioName), AudioRequirement.Optional);

			// A score exactly equal to _minPortion counts as mastered.
			var masteryCriteria = TestResults.Score >= this._minPortion;

			// Example: mastered letter recognition gives PT_mstrd_letrec, while a format with no
			// case in GetPretestAffirmationAudioString leaves only the prefix.
			var feedbackAudioName = (masteryCriteria ? "PT_mstrd_" : "PT_unmstrd_") + GetPretestAffirmationAudioString(this._previousType);

			// Metadata implies we only have four but hey, why not? Also this lets us update them more easily.
			var randomIndex = this.RandomFactory.Next(0, 4);

			this._feedbackAudio = Factory.AudioFactory.Create(MediaSet, feedbackAudioName, GetAudioTypeByAudioName(feedbackAudioName), AudioRequirement.Optional);

			// Mastered rewards are numbered from randomIndex + 1 and unmastered ones from
			// randomIndex + 8, so index 2 gives PT_reward_3 or PT_reward_10. The video uses the
			// raw index instead, for example PT_mstrd_vid_2.
			var rewardAudioName = "PT_reward_" + (masteryCriteria ? (randomIndex + 1) : (randomIndex + 8));
			this._feedbackRewardAudio = this.Factory.AudioFactory.Create(MediaSet, rewardAudioName, GetAudioTypeByAudioName(rewardAudioName), AudioRequirement.Optional);

			var rewardVideoName = (masteryCriteria ? "PT_mstrd_vid_" : "PT_unmstrd_vid_" ) + randomIndex;
			this._feedbackRewardVideo = this.Factory.VideoFactory.Create(this.AudioManager, this.MediaSet, rewardVideoName);

			// Only the video joins QuestionDisposables; the four audios are only downloaded.
			this.QuestionDisposables.Add(this._feedbackRewardVideo);

			return dlEvents.Concat(new[] {
				new DownloadWaitEvent(this._correctScoreAudio),
				new DownloadWaitEvent(this._outOfScoreAudio),
				new DownloadWaitEvent(this._feedbackAudio),
				new DownloadWaitEvent(this._feedbackRewardAudio),
				new DownloadWaitEvent(this._feedbackRewardVideo)
				}).ToArray();
		}

		public override void SetUp()
		{
            base.SetUp();

            this.CheckButton.Visible = false;

			// create all of the texts for the page
			this._numCorrectText = this.Factory.TextFactory.Create(String.Format("{0} out of {1} correct", this.TestResults.NumberCorrect, this.TestResults.NumberQuestions));
			this._numCorrectText.FontSize = 32;
			this._numCorrectText.ZIndex = 2;
			this._numCorrectText.TextAlignment = TextAlignment.Center;


			this._sectionName = this.Factory.TextFactory.Create(this.GetCurriculumAreaName(this._previousType));
			this._sectionName.FontSize = 24;
			this._sectionName.ZIndex = 2;
            // Gives the name the score text's width, so both centered texts line up in one column.
            this._sectionName.Width = this._numCorrectText.Width;
			this._sectionName.TextAlignment = TextAlignment.Center;


			// Evenly distribute them within a frame, and center them
			var textList = new List<ISprite>() { this._sectionName, this._numCorrectText };

			// Start and end share X = 400 minus half the score text's width, so the two texts are
			// stacked between Y 0 and 600 in a column centered on X 400.
			SpriteCollectionExtension.EvenlyDistribute(textList, new Point(400 - _numCorrectText.Width / 2, 0), new Point(400 - _numCorrectText.Width / 2, 600));

			// make the center player
			_whitebox = this.Factory.RectangleFactory.Create(textList.BoundingRect(15));
            _whitebox.SetColor(this.BoxBackgoundColor);
			_whitebox.ZIndex = 1;

			// set the location of the video
			this._feedbackRewardVideo.Location = new Point(0, 0);
			this._feedbackRewardVideo.ZIndex = 3;
			// Kept hidden until the feedback audio stops, and played when the reward audio starts.
			this._feedbackRewardVideo.Visible = false;

			// create the audio sequence
			this._conclusionAudioSequence = new AudioSequence(this._correctScoreAudio, this._outOfScoreAudio, this._feedbackAudio, this._feedbackRewardAudio);

			// create the event handlers
			this._feedbackAudio.Stopped += this.FeedbackAudioStopped;

			this._feedbackRewardAudio.Started += this.FeedbackRewardAudioStarted;
			this._feedbackRewardAudio.Stopped += this.FeedbackRewardAudioStopped;

		}

		private void FeedbackRewardAudioStopped(object s, AudioEventArgs e)
		{
			this.FireAnswered(this, new EventArgs());
		}

		private void FeedbackRewardAudioStarted(object s, AudioEventArgs e)
		{
			// Show the video and hide the text elements
			this._numCorrectText.Visible = false;
			this._sectionName.Visible = false;
			this._whitebox.Visible = false;
			this._feedbackRewardVideo.Play();
		}

		private void FeedbackAudioStopped(object s, AudioEventArgs e)
		{
			this._feedbackRewardVideo.Visible = true;
		}

		public override void Play()
		{
            base.Play();
            // With one question no audio plays and the page finishes immediately, although
            // Initialize still requested all its media.
            if (this.TestResults.NumberQuestions == 1)
            {
                this.FireAnswered(this, new EventArgs());
            }
            else
            {
                // The reward audio is handed to SetLastInstruction before the sequence starts.
                this.AudioManager.SetLastInstruction(_feedbackRewardAudio);
                this.AudioManager.Play(this._conclusionAudioSequence, false);
            }
		}

		public override void Dispose()
		{
			this._feedbackAudio.Stopped -= this.FeedbackAudioStopped;

			this._feedbackRewardAudio.Started -= this.FeedbackRewardAudioStarted;
			this._feedbackRewardAudio.Stopped -= this.FeedbackRewardAudioStopped;

            base.Dispose();
		}

		/// <summary>
		/// Maps a format type to the stem used in feedback audio names, and types without a case
		/// return an empty string. Several formats share a stem; for example, all six grammar and
		/// sentence-completion formats give gram.
		/// </summary>
		private string GetPretestAffirmationAudioString(ClientTestFormatType formatType)
		{
			var andYAudioString = string.Empty;

			switch (formatType)
			{
				case ClientTestFormatType.MultipleChoiceLetterRecognition:
					andYAudioString = "letrec";
					break;
				case ClientTestFormatType.MultipleChoiceWordRecognition:
				case ClientTestFormatType.MultipleChoiceOSRSentenceCompletion:
				case ClientTestFormatType.MultipleChoiceOSRWordRecognition:
					andYAudioString = "wordrec";
					break;
				case ClientTestFormatType.MultipleChoiceBeginningBookAudio:
				case ClientTestFormatType.MultipleChoiceBeginningBook:
					andYAudioString = "pascomp";
					break;
				case ClientTestFormatType.MultipleChoiceAcademicVocabGraphic:
				case ClientTestFormatType.MultipleChoiceAcademicVocabAudio:
				case ClientTestFormatType.MultipleChoiceBasicVocabAudio:
					andYAudioString = "vocab";
					break;
				case ClientTestFormatType.MultipleChoiceListeningCompGraphic:
				case ClientTestFormatType.MultipleChoiceListeningCompAudio:
					andYAudioString = "liscomp";
					break;
				case ClientTestFormatType.YesNoGrammarAudio:
				case ClientTestFormatType.YesNoGrammarGraphic:
				case ClientTestFormatType.MultipleChoiceGrammarAudio:
				case ClientTestFormatType.MultipleChoiceGrammarText:
				case ClientTestFormatType.MultipleChoiceGrammarSubject:
				case ClientTestFormatType.SentenceCompletion:
					andYAudioString = "gram";
					break;
			}

			return andYAudioString;
		}

		/// <summary>
		/// Maps a format type to the heading shown above the score, grouped differently from the
		/// audio stems. The OSR formats read Word Knowledge here but use wordrec audio.
		/// MultipleChoiceGrammarText and SentenceCompletion have no case, so they show an empty
		/// heading.
		/// </summary>
		private string GetCurriculumAreaName(ClientTestFormatType formatType)
		{
			var textString = string.Empty;

			switch (formatType)
			{
				case ClientTestFormatType.MultipleChoiceLetterRecognition:
					textString = "Letter Recognition";
					break;
				case ClientTestFormatType.MultipleChoiceWordRecognition:
					textString = "Word Recognition";
					break;
				case ClientTestFormatType.MultipleChoiceBeginningBookAudio:
				case ClientTestFormatType.MultipleChoiceBeginningBook:
				case ClientTestFormatType.MultipleChoiceOSRSentenceCompletion:
				case ClientTestFormatType.MultipleChoiceOSRWordRecognition:
					textString = "Word Knowledge";
					break;
				case ClientTestFormatType.MultipleChoiceBasicVocabAudio:
					textString = "Basic Vocabulary";
					break;
				case ClientTestFormatType.MultipleChoiceAcademicVocabGraphic:
				case ClientTestFormatType.MultipleChoiceAcademicVocabAudio:
					textString = "Academic Vocabulary";
					break;
				case ClientTestFormatType.MultipleChoiceListeningCompAudio:
					textString = "Listening Comprehension 1";
					break;
				case ClientTestFormatType.MultipleChoiceListeningCompGraphic:
					textString = "Listening Comprehension 2";
					break;
				case ClientTestFormatType.YesNoGrammarAudio:
				case ClientTestFormatType.YesNoGrammarGraphic:
					textString = "Grammar 1";
					break;
				case ClientTestFormatType.MultipleChoiceGrammarAudio:
				case ClientTestFormatType.MultipleChoiceGrammarSubject:
					textString = "Grammar 2";
					break;

			}

			return textString;
		}
	}
}
