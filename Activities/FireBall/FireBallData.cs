/*
 * Turns one dataset's raw question records into FireBallQuestion objects for the activity's three
 * phases: first demo, second demo and main play. The constructor reads the dataset once through
 * FireBallDataProvider. It also keeps the audio factory, text factory and media set, which every
 * getter passes to each question it builds. Each getter builds new questions, with new text and
 * audio objects, on every call, in the order the dataset lists them.
 */
using System.Collections.Generic;
using QuaviTix.DynamicDataPOCOs;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;

namespace Imagine.Activities.FireBall {

	public class FireBallData {

		private FireBallDatasetData _datasetData;

		private IAudioFactory _audioFactory;
		private ITextFactory _textFactory;
		private IMediaSet _mediaSet;

		public FireBallData(int dataset, FireBallDataProvider dataProvider, IAudioFactory audioFactory, ITextFactory textFactory, IMediaSet mediaSet) {
			// Read once here; the getters below only reuse this data.
			_datasetData = dataProvider.GetDatasetData(dataset);

			_audioFactory = audioFactory;
			_textFactory = textFactory;
			_mediaSet = mediaSet;
		}

		public string GetWordPart() {
			return _datasetData.WordPart;
		}

		/// <summary>
		/// Main-phase questions use normal-speed audio for both the target and the distractors,
		/// because both slow flags keep their false defaults.
		/// </summary>
		public List<FireBallQuestion> GetQuestions() {
			List<FireBallQuestion> fireballQuestions = new List<FireBallQuestion>();

			for (int i = 0; i < _datasetData.Questions.Count; i++) {
				FireBallQuestionData questionData = _datasetData.Questions[i];
				fireballQuestions.Add(new FireBallQuestion(
						_audioFactory, _textFactory, _mediaSet,
						questionData.Target, _datasetData.WordPart,
						new List<string>() { questionData.Distractor1, questionData.Distractor2 }));
			}

			return fireballQuestions;
		}

		/// <summary>
		/// In the first demo every target uses slow audio, but distractor audio is slow only for
		/// the first question (i == 0). For a three-item set, item 0 gets slow distractors and
		/// items 1 and 2 get normal ones.
		/// </summary>
		public List<FireBallQuestion> GetFirstDemoSetQuestions() {
			List<FireBallQuestion> fireballQuestions = new List<FireBallQuestion>();

			for (int i = 0; i < _datasetData.FirstDemoQuestions.Count; i++) {
				FireBallQuestionData questionData = _datasetData.FirstDemoQuestions[i];
				fireballQuestions.Add(new FireBallQuestion(
						_audioFactory, _textFactory, _mediaSet,
						questionData.Target, _datasetData.WordPart,
						new List<string>() { questionData.Distractor1, questionData.Distractor2 }, true, i == 0));
			}

			return fireballQuestions;
		}

		/// <summary>
		/// Unlike the first demo, all audio in this set is normal speed.
		/// </summary>
		public List<FireBallQuestion> GetSecondDemoSetQuestions() {
			List<FireBallQuestion> fireballQuestions = new List<FireBallQuestion>();

			for (int i = 0; i < _datasetData.SecondDemoQuestions.Count; i++) {
				FireBallQuestionData questionData = _datasetData.SecondDemoQuestions[i];
				fireballQuestions.Add(new FireBallQuestion(
						_audioFactory, _textFactory, _mediaSet,
						questionData.Target, _datasetData.WordPart,
						new List<string>() { questionData.Distractor1, questionData.Distractor2 }));
			}

			return fireballQuestions;
		}
	}
}
