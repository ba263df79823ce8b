/*
 * Builds a paragraph with answer boxes from a sentence containing blanks, at a given font size and
 * box size.
 */
using System.Collections.Generic;
using Imagine.Interface.Components;

namespace Imagine.Interface.Factory
{
    public interface IParagraphWithBoxesFactory
    {
        IParagraphWithBoxes Create(string sentenceWithBlanks, int fontSize, int width, int height);
        /// <summary>
        /// This overload also takes the correct answers.
        /// </summary>
        IParagraphWithBoxes Create(string sentenceWithBlanks, int fontSize, int width, int height, List<string> correctAnswers);
    }
}
