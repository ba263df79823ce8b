/*
 * Shows a fill-in-the-blank sentence question. Initialize splits the question text into an
 * optional prompt and the sentence, then creates text sprites for the sentence, an underline and
 * the chosen answer inside a rectangle. SetUp must run after Initialize: it swaps the blank's
 * underscores for spaces, places an underline sized to the longest option at the blank, and lays
 * the options out in a row. Pressing an option copies its text onto the underline. Instruction
 * audio blocks input while it plays, and Play either starts that audio or enables input at once.
 */
using QuaviTix;
using Imagine.Activities.Activities.PreAndPlacementTest;
using Imagine.Interface.Attributes;
using Imagine.Interface.WireEntities;
using Imagine.Interface.Manager;
using Imagine.Interface.Event;
using Imagine.Interface.Media;
using Imagine.Activities.PreAndPlacementTest;
using Imagine.Interface.Sprites;
using Imagine.Interface;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System;
using Imagine.Activities.Framework;

namespace Imagine.Activities.PreAndPlacementTest
{
    internal class SentenceCompletionPlayer : TestQuestionPlayer
    {
        private AudioSequence _instructionAudio;
        private IText _promptText, _sentenceText, _underlineText, _selectedText;
        private IRectangleSprite _textBoxRectangleSprite;

        private bool _firstOptionSelected;
        private string _currentlySelectedText;

        private int _textIndex;
        private int _startIndex;

        public SentenceCompletionPlayer(QuestionPlayerDependencies dependencies)
            : base(dependencies)
        {
            _firstOptionSelected = true;
        }

        public override WaitEvent[] Initialize()
        {
            var createdEvents = new List<WaitEvent>(base.Initialize());
            var downloadables = new List<DownloadWaitEvent>();

            //Split at placeholder new line
            Data.Text = Regex.Replace(Data.Text, "( )*(\n)+( )*", "|");
            // Without a separator there is no prompt, and Split returns the whole text as the
            // sentence below.
            if (Data.Text.Contains("|"))
            {
                _promptText = Factory.TextFactory.Create(Data.Text.Split('|').First());
                QuestionDisposables.Add(_promptText);
            }


            _textBoxRectangleSprite = Factory.RectangleFactory.Create();
            _sentenceText = Factory.TextFactory.Create(Data.Text.Split('|').Last(), _textBoxRectangleSprite);
            // This is the character index of the first underscore, where the blank starts; the
            // later StringBuilder.Insert needs it to be non-negative.
            _startIndex = _sentenceText.GetText().IndexOf("_", StringComparison.Ordinal);
            _underlineText = Factory.TextFactory.Create("", _textBoxRectangleSprite);
            // The selected answer is parented to the underline, so it moves with the underline and
            // centres on it.
            _selectedText = Factory.TextFactory.Create("", _underlineText);
            QuestionDisposables.Add(_underlineText);
            QuestionDisposables.Add(_sentenceText);

            // No downloads are created here, so only the base events are returned.
            return createdEvents.Concat(downloadables.ToArray()).ToArray();
        }

        public override void SetUp()
        {
            base.SetUp();

            if (_promptText != null)
            {
                _promptText.Location = new Point(100, 50);
            }

            _textBoxRectangleSprite.Width = 600;
            _textBoxRectangleSprite.Height = 100;
            _textBoxRectangleSprite.Location = new Point(100, 125);


            //Create String for underline that will fit in the box
            var textSb = new StringBuilder(_sentenceText.GetText());
            // Every underscore is removed, but all text before _startIndex is unchanged, so the
            // index still marks where the blank was.
            textSb.Replace("_", "");


            string underlineString = "";
            // The underline is two characters longer than the longest option; for "elephant" (8)
            // it is 10 underscores.
            for (int i = 0; i < GetLengthOfLargestOption() + 2; i++)
            {
                underlineString += "_";
            }

            //spacess are smaller than underlines. take bigger
            string spaceString = "";
            // With a longest option of 8, the loop runs while i < 10 * 1.8 = 18, giving 18 spaces.
            for (int i = 0; i < (GetLengthOfLargestOption() + 2) * 1.8; i++)
            {
                spaceString += " ";
            }

            //Set underline text to be underlines that is under the word (and spaces) 
            _underlineText.SetText(underlineString);


            //Add spaceString to replace the missing word
            textSb.Insert(_startIndex, spaceString);

            _sentenceText.Location = new Point(0, 0);
            // The sentence is moved to the box origin before the blank's location is read, and
            // both texts share the box as parent.
            _underlineText.Location = _sentenceText.ConvertPositionToLocation(_startIndex);
            _underlineText.X += 5;

            // The text is replaced only after the blank's location has been read.
            _sentenceText.SetText(textSb.ToString());


            Options = SetUpAnswerTextBoxes(Data.TestQuestionTestOptions.ToList(), 32);


            //Evenly distribute
            var yPosition = 325 - Options[0].Height/2;
            Options.EvenlyDistribute(new Point(0, yPosition), new Point(800, yPosition));


            //Create and add a non-clickable  box that encompasses all the choices so users know where they can click
            var optionsBackground = Factory.RectangleFactory.Create(Options.BoundingRect(15));
            optionsBackground.SetColor(BoxBackgoundColor);
            QuestionDisposables.Add(optionsBackground);

            //Switch out text
            foreach (var option in Options)
            {
                option.Pressed += OptionPressed;
            }

            _instructionAudio = new AudioSequence(QuestionAudios.ToArray());


            // This is set before the first clip can be removed, so the first clip remains the last
            // instruction on later visits too.
            AudioManager.SetLastInstruction(_instructionAudio.Audios.First());

            // On repeat visits the opening clip is skipped and only the remaining clips play.
            if (!IsFirstTime && _instructionAudio.Audios.Any())
                _instructionAudio.Audios.RemoveAt(0);

            // Play and Dispose test the same condition, so subscribing and unsubscribing stay
            // paired.
            if (_instructionAudio.Audios.Any())
            {
                //Don't allow user input during the audio
                _instructionAudio.Started += IntroAudioStarted;
                _instructionAudio.Stopped += IntroAudioStopped;
            }


        }

        private void IntroAudioStarted(object sender, AudioSequenceEventArgs audioSequenceEventArgs)
        {
            DisableUserInput();
        }

        private void IntroAudioStopped(object sender, AudioSequenceEventArgs e)
        {
            EnableUserInput();
        }

        private void OptionPressed(object sender, PressEventArgs e)
        {
            var text = sender as IText;
            SwitchOutText(text);
        }

        public override void Play()
        {
            base.Play();

            if (_instructionAudio.Audios.Any())
            {
                AudioManager.Play(_instructionAudio, false);
            }
            else
            {
                // With no audio to play, nothing would re-enable input, so it is enabled here.
                EnableUserInput();
            }
        }

        public override void Dispose()
        {
            if (_instructionAudio.Audios.Any())
            {
                _instructionAudio.Started -= IntroAudioStarted;
                _instructionAudio.Stopped -= IntroAudioStopped;
            }

            base.Dispose();
        }



        private void SwitchOutText(IText selectedText)
        {
            _selectedText.SetText(selectedText.GetText());
            _selectedText.FontSize = 24;
            _selectedText.Location = new Point(0, 0);
            _selectedText.CenterOnParent();
        }

        private int GetLengthOfLargestOption()
        {
            //Get longest text string
            List<TestQuestionTestOption> options = Data.TestQuestionTestOptions.ToList();
            // The fold keeps the longer string, and on equal lengths it takes the later option;
            // with no options the result is "" and the length is 0.
            string longestString = options.Aggregate("", (max, cur) => max.Length > cur.Text.Length ? max : cur.Text);

            return longestString.Length;
        }
    }
}
