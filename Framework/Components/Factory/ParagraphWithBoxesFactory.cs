/*
 * Builds paragraphs with answer boxes from a sentence in which each single underscore marks one
 * blank. Both Create overloads reject a null sentence or any run of two or more underscores, then
 * count the underscores. They pass the sentence, the correct answers and an equal-length list of
 * empty user answers to the ParagraphWithBoxes constructor. The shorter overload fills the correct
 * answers with empty strings and delegates to the longer one.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using Imagine.Framework.Components.Implementation;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;

#endregion

namespace Imagine.Framework.Components.Factory
{
    public class ParagraphWithBoxesFactory : IParagraphWithBoxesFactory
    {
        protected ITextFactory _textFactory;

        protected IRectangleFactory _rectangleFactory;

        public ParagraphWithBoxesFactory(ITextFactory textFactory, IRectangleFactory rectFactory)
        {
            _textFactory = textFactory;
            _rectangleFactory = rectFactory;
        }

        /// <summary>
        ///     Creates a paragraph with answer boxes
        /// </summary>
        /// <param name="sentenceWithBlanks">A sentence with blanks in it for words to be placed</param>
        /// <param name="fontSize">Font size</param>
        /// <param name="width">Passage width</param>
        /// <param name="height">Passage height</param>
        public IParagraphWithBoxes Create(string sentenceWithBlanks, int fontSize, int width, int height)
        {
            if (sentenceWithBlanks == null)
            {
                throw new ArgumentNullException("sentenceWithBlanks");
            }
            // Rejecting "__" means every underscore counted below stands for exactly one blank: "a
            // _ b _" passes with two blanks, while "a __ b" throws.
            if (sentenceWithBlanks.IndexOf("__") >= 0)
            {
                throw new ArgumentException("Blanks within passage should consist of only a single underscore.",
                                            "sentenceWithBlanks");
            }

            // Each underscore is one blank, so "The _ sat on the _." gives 2.
            int indx = sentenceWithBlanks.Count(c => c.Equals('_'));

            // Placeholder correct answers, one empty string per blank, so the count check in the
            // other overload is met.
            var def = new List<string>();
            {
                for (int i = 0; i < indx; i++)
                {
                    def.Add(string.Empty);
                }
            }

            return Create(sentenceWithBlanks, fontSize, width, height, def);
        }

        /// <summary>
        ///     Creates a paragraph with answer boxes
        /// </summary>
        /// <param name="sentenceWithBlanks">A sentence with blanks in it for words to be placed</param>
        /// <param name="fontSize">Font size</param>
        /// <param name="width">Passage width</param>
        /// <param name="height">Passage height</param>
        /// <param name="correctAnswers">Correct answers</param>
        public IParagraphWithBoxes Create(string sentenceWithBlanks, int fontSize, int width, int height,
                                          List<string> correctAnswers)
        {
            if (sentenceWithBlanks == null)
            {
                throw new ArgumentNullException("sentenceWithBlanks");
            }
            if (sentenceWithBlanks.IndexOf("__") >= 0)
            {
                throw new ArgumentException("Blanks within passage should consist of only a single underscore.",
                                            "sentenceWithBlanks");
            }

            int indx = sentenceWithBlanks.Count(c => c.Equals('_'));

            // One answer per blank is required: a sentence with two underscores and a list of
            // three answers throws.
            if (correctAnswers.Count != indx)
            {
                throw new ArgumentException(
                    "correctAnswers must contain the same number of words as the number of blanks in the sentence.",
                    "correctAnswers");
            }
            // User answers start empty, one per blank, so they line up index for index with
            // correctAnswers.
            var userAnswers = new List<string>();
            {
                for (int i = 0; i < indx; i++)
                {
                    userAnswers.Add(string.Empty);
                }
            }

            var ret = new ParagraphWithBoxes(_textFactory, _rectangleFactory, sentenceWithBlanks, correctAnswers,
                                             userAnswers, fontSize, width, height);
            return ret;
        }
    }
}
