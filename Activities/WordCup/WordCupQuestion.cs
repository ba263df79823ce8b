/*
 * Holds one fill-in-the-blank question: a target word, its distractor words, and a sentence whose
 * underscore-prefixed word becomes a fixed-length blank. It also holds an optional redo sentence
 * and the voice audio for each part. The constructor builds the texts and audio. Setup is called
 * before each showing to format the current sentence, queue audio downloads and hand the words to
 * the soccer balls in shuffled order. AnsweredIncorrectly picks which sentence every later call
 * uses, and Setup clears the cached blank rectangle so that GetBlankRect measures the chosen
 * sentence again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Imagine.Activities;
using Imagine.Activities.Extensions;
using QuaviTix;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.WordCup
{
	public class WordCupQuestion
	{
		/// <summary>
		/// Its length sets the blank size: each character becomes one underscore, so every blank is
		/// twelve underscores whatever word it replaces.
		/// </summary>
		public static readonly string LONGESTWORD = "streetlights";

		/// <summary>
		/// Cached screen bounds of the blank. A zero width or height means it has not been measured
		/// yet.
		/// </summary>
		private Rect _blankRect;

		public IText Target { get; set; }
		public IText SentenceWithBlank { get; set; }
		public IText CompletedSentence { get; set; }
		public List<IText> Distractors { get; set; }

		public IAudio TargetAudio { get; set; }
		public IAudio TargetDefinitionAudio { get; set; }
		public IAudio SentenceWithBlankAudio { get; set; }
		public IAudio CompletedSentenceAudio { get; set; }

		/// <summary>
		/// When true, Setup, Show, GetBlankRect and the other sentence methods use
		/// RedoSentenceWithBlank, which must then be non-null.
		/// </summary>
		public bool AnsweredIncorrectly { get; set; }
		public IText RedoSentenceWithBlank { get; set; }

		public WordCupQuestion(ITextFactory textFactory, IAudioFactory audioFactory, IMediaSet mediaSet, int questionNumber,
																string targetWord, string sentenceWithBlank, List<string> distractors,string redoSentenceWithBlank=null)
		{
			targetWord = targetWord.Trim();
			Target = CreateText(textFactory, targetWord);

			// Audio names join the question number and a suffix, so number 2 gives
			// "question2Target". Each is created as required audio from the media set.
			TargetAudio = CreateAudio(audioFactory, mediaSet, "question" + questionNumber + "Target", AudioType.Voice);

			Distractors = new List<IText>();
			for (int i = 0; i < distractors.Count; i++)
			{
				Distractors.Add(CreateText(textFactory, distractors[i].Trim()));
			}

			SentenceWithBlank = CreateText(textFactory, CreateSentenceBlanks(sentenceWithBlank));

			SentenceWithBlankAudio = CreateAudio(audioFactory, mediaSet, "question" + questionNumber + "BlankSentence", AudioType.Voice);

			// Only question 1 gets completed-sentence audio. For the others it stays null, which
			// SetupAudio checks.
			if (questionNumber == 1)
			{
				CompletedSentenceAudio = CreateAudio(audioFactory, mediaSet, "question" + questionNumber + "FullSentence", AudioType.Voice);
			}

			TargetDefinitionAudio = CreateAudio(audioFactory, mediaSet, "question" + questionNumber + "TargetDef", AudioType.Voice);

			if (redoSentenceWithBlank != null)
			{
				RedoSentenceWithBlank = CreateText(textFactory, CreateSentenceBlanks(redoSentenceWithBlank.Trim()));
			}
		}

		private IAudio CreateAudio(IAudioFactory audioFactory, IMediaSet mediaSet, string audioName, AudioType audioType)
		{
			return audioFactory.Create(mediaSet, audioName, audioType, AudioRequirement.Required);
		}

		private IText CreateText(ITextFactory textFactory, string text)
		{
			return textFactory.Create(text, null);
		}

		//the game locations will change, so just locate it relative to its respective parents.
		public WaitEvent[] Setup(Point sentencePoint, Point soccerBallPoint, List<SoccerBall> soccerBalls, 
			double ballBuffer, IRandomFactory randomFactory)
		{
			//I'll add the sentence to the sentence location.
			//put it on the question monitor location.
			List<WaitEvent> events = new List<WaitEvent>();

			// A redo showing downloads no audio, so the returned array is empty in this branch.
			if (AnsweredIncorrectly)
			{
				RedoSentenceWithBlank.Visible = false;
				RedoSentenceWithBlank.Location = sentencePoint;
				FormatText(RedoSentenceWithBlank);
			}
			else
			{
				FormatText(this.SentenceWithBlank);
				events.AddRange(SetupAudio());

				SentenceWithBlank.Visible = false;
				SentenceWithBlank.Location = sentencePoint;
			}

			SetupSoccerBalls(soccerBalls, ballBuffer, soccerBallPoint, randomFactory);

			// Clearing the cache makes the next GetBlankRect measure the sentence shown now, at
			// its new location.
			_blankRect = new Rect(0,0,0,0);

			return events.ToArray();
		}

		public bool CurrentSentenceNeedsCapitilizationForAnswer()
		{
			string currentSentence = GetCurrentSentence();

			// True when the blank opens the sentence, where the answer word, which is lowercased
			// on its ball, would need a capital.
			return StartOfSentenceIsGivenCharacter(currentSentence, '_');
		}

		private string GetCurrentSentence()
		{
			if (AnsweredIncorrectly)
			{
				return RedoSentenceWithBlank.GetText();
			}
			else
			{
				return SentenceWithBlank.GetText();
			}
		}

		/// <summary>
		/// Skips leading spaces and compares the first other character. The sentence must hold at
		/// least one non-space character, since otherwise the index reaches Length before the
		/// lookup.
		/// </summary>
		public static bool StartOfSentenceIsGivenCharacter(string sentence, char character)
		{
			int i;
			for (i = 0; i < sentence.Length; i++)
			{
				if (sentence[i] != ' ')
				{
					break;
				}
			}
			return sentence[i] == character;
		}

		private void SetupSoccerBalls(List<SoccerBall> soccerBalls, double ballBuffer, Point soccerBallPoint, IRandomFactory randomFactory)
		{
			// Texts left under balls by an earlier question are detached first, so each ball holds
			// only the word assigned below.
			foreach (SoccerBall ball in soccerBalls)
			{
				if (ball.BallText != null)
				{
					ball.BallText.ChangeParentTo(null,false);
					ball.BallText = null;
				}
			}

			// Ball 0 takes the target and ball i takes distractor i - 1, so there can be at most
			// one more ball than distractors; with two distractors, that is three balls.
			for (int i = 0; i < soccerBalls.Count; i++)
			{
				if (i == 0)
				{
					soccerBalls[i].IsTarget = true;
					soccerBalls[i].BallText = Target;
				}
				else
				{
					soccerBalls[i].IsTarget = false;
					soccerBalls[i].BallText = Distractors[i - 1];
				}

				soccerBalls[i].BallText.SetText(soccerBalls[i].BallText.GetText().ToLower());
				soccerBalls[i].BallText.VerticalContentAlignment = VerticalContentAlignment.Middle;
				
				soccerBalls[i].Hide();
			}

			// Shuffling after the assignment puts the target ball at a random place. The layout
			// loop then spaces the balls in their shuffled order.
			soccerBalls.Shuffle(randomFactory);

			for(int i=0; i<soccerBalls.Count; i++)
			{
				// Balls sit in a row from soccerBallPoint, each one ball width plus ballBuffer
				// right of the last. With width 200 and buffer 20, the X offsets are 0, 220 and
				// 440.
				soccerBalls[i].Location = new Point(soccerBallPoint.X + (i * (soccerBalls[i].Ball.Width + ballBuffer)), soccerBallPoint.Y);
			}
		}

		/// <summary>
		/// Returns one download event per audio, in the order target, blank sentence, completed
		/// sentence if present, then definition.
		/// </summary>
		private WaitEvent[] SetupAudio()
		{
			List<WaitEvent> events = new List<WaitEvent>();

			events.Add(TargetAudio.Download());
			events.Add(SentenceWithBlankAudio.Download());
			if (CompletedSentenceAudio != null)
			{
				events.Add(CompletedSentenceAudio.Download());
			}
			events.Add(TargetDefinitionAudio.Download());

			return events.ToArray();
		}

		private void FormatText(IText sentenceWithBlank)
		{
			sentenceWithBlank.SetColor(Colors.Black);
			sentenceWithBlank.Unhighlight();
			sentenceWithBlank.Height = 240;	//max of two lines
			sentenceWithBlank.Width = 730;	//1190 is max width
			sentenceWithBlank.WordWrap = true;
			sentenceWithBlank.FontSize = 38;
			sentenceWithBlank.ZIndex = 10;
			sentenceWithBlank.VerticalContentAlignment = VerticalContentAlignment.Middle;
			sentenceWithBlank.TextAlignment = TextAlignment.Left;
		}

		private string CreateSentenceBlanks(string sentenceWithBlank)
		{
			// Every character of LONGESTWORD becomes an underscore. Then each word that starts
			// with an underscore not preceded by a word character is swapped for that blank, so
			// "_lamp" in a sentence becomes twelve underscores.
			string blank = Regex.Replace(LONGESTWORD,".","_");
			return Regex.Replace(sentenceWithBlank,"(?<!\\w)_\\w+",blank);
		}

		public bool IsInBlank(Point position, double buffer)
		{
			Rect blankRect = GetBlankRect();
			// The blank rectangle is widened by buffer on every side, and the bounds are strict.
			// With blank X 100, width 200 and buffer 10, X must lie strictly between 90 and 310.
			return (blankRect.X - buffer < position.X
				&& blankRect.X + blankRect.Width + buffer > position.X
				&& blankRect.Y - buffer < position.Y
				&& blankRect.Y + blankRect.Height + buffer > position.Y);
		}

		public Rect GetBlankRect()
		{
			IText sentence = AnsweredIncorrectly ? RedoSentenceWithBlank : SentenceWithBlank;

			// Measures only when the cache is empty. The value stays until Setup resets it, even
			// if AnsweredIncorrectly changes in between.
			if (_blankRect.Height == 0 || _blankRect.Width == 0)
			{
				string sentenceText = sentence.GetText();
				// The blank spans from the first underscore to just past the last one. The points
				// are relative to the text, so the sentence's Location is added afterwards.
				Point pointPreBlank = sentence.ConvertPositionToLocation(sentenceText.IndexOf("_"));
				Point pointPostBlank = sentence.ConvertPositionToLocation(sentenceText.LastIndexOf("_") + 1);

				_blankRect.X = pointPreBlank.X;
				_blankRect.Y = pointPreBlank.Y;
				_blankRect.Width = pointPostBlank.X - pointPreBlank.X;
				_blankRect.Height = sentence.NaturalHeight;

				_blankRect.X += sentence.Location.X;
				_blankRect.Y += sentence.Location.Y;
			}

			return _blankRect;
		}

		/// <summary>
		/// Computed fresh on each call, unlike the blank rectangle. It runs from the first
		/// character's position to the last character's, is one text height tall, and is offset by
		/// the sentence's location.
		/// </summary>
		public Rect GetSentenceRect()
		{
			IText sentence = AnsweredIncorrectly ? RedoSentenceWithBlank : SentenceWithBlank;

			Rect rect = new Rect();

			string sentenceText = sentence.GetText();
			Point firstPoint = sentence.ConvertPositionToLocation(0);
			Point secondPoint = sentence.ConvertPositionToLocation(sentenceText.Length - 1);

			rect.X = firstPoint.X;
			rect.Y = firstPoint.Y;
			rect.Width = secondPoint.X - firstPoint.X;
			rect.Height = sentence.NaturalHeight;

			rect.X += sentence.Location.X;
			rect.Y += sentence.Location.Y;

			return rect;
		}

		/// <summary>
		/// Shows every ball and the sentence chosen by AnsweredIncorrectly. FadeInSoccerBalls calls
		/// this, so fading in the balls also makes the sentence visible.
		/// </summary>
		public void Show(List<SoccerBall> soccerBalls)
		{
			for (int i = 0; i < soccerBalls.Count; i++)
			{
				soccerBalls[i].Show();
			}

			if (AnsweredIncorrectly)
			{
				RedoSentenceWithBlank.Visible = true;
			}
			else
			{
				SentenceWithBlank.Visible = true;
			}
		}

		public void Hide(List<SoccerBall> soccerBalls)
		{
			for (int i = 0; i < soccerBalls.Count; i++)
			{
				soccerBalls[i].Hide();
			}
			// Both sentences are hidden whatever AnsweredIncorrectly says. The optional redo
			// sentence is checked for null first.
			if (RedoSentenceWithBlank != null)
			{
				RedoSentenceWithBlank.Visible = false;
			}
			SentenceWithBlank.Visible = false;
		}

		public void EnableSoccerBalls(List<SoccerBall> soccerBalls, bool enableDistractors)
		{
			for (int i = 0; i < soccerBalls.Count; i++)
			{
				// This only enables: balls that fail the test keep their earlier state, so call
				// DisableSoccerBalls first to leave distractors disabled.
				if (enableDistractors || soccerBalls[i].IsTarget)
				{
					soccerBalls[i].Ball.Enable();
				}
			}
		}

		public void DisableSoccerBalls(List<SoccerBall> soccerBalls)
		{
			for (int i = 0; i < soccerBalls.Count; i++)
			{
				soccerBalls[i].Ball.Disable();
			}
		}

		public WaitEvent[] FadeOut(int miliseconds, List<SoccerBall> soccerBalls)
		{
			List<WaitEvent> events = new List<WaitEvent>();

			for (int i = 0; i < soccerBalls.Count; i++)
			{
				events.AddRange(soccerBalls[i].FadeOut(miliseconds));
			}

			// Both existing sentences fade, not just the current one, and their events follow
			// those from every ball.
			if (RedoSentenceWithBlank != null)
			{
				events.Add(RedoSentenceWithBlank.FadeOut(miliseconds, 0));
			}
			events.Add(SentenceWithBlank.FadeOut(miliseconds, 0));

			return events.ToArray();
		}

		public WaitEvent[] FadeInSoccerBalls(int miliseconds, List<SoccerBall> soccerBalls)
		{
			List<WaitEvent> events = new List<WaitEvent>();

			Show(soccerBalls);
			for (int i = 0; i < soccerBalls.Count; i++)
			{
				events.AddRange(soccerBalls[i].FadeIn(miliseconds));
			}

			return events.ToArray();
		}

		public WaitEvent[] FadeInSentence(int miliseconds)
		{
			List<WaitEvent> events = new List<WaitEvent>();

			if (AnsweredIncorrectly)
			{
				events.Add(RedoSentenceWithBlank.FadeIn(miliseconds, 0));
			}
			else
			{
				events.Add(SentenceWithBlank.FadeIn(miliseconds, 0));
			}

			return events.ToArray();
		}
	}
}
