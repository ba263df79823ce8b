/*
 * Copies an existing Answer's data into a new answer that also records an integer Index, set once
 * in the constructor and not settable from outside.
 */
using System;
using Imagine.Interface.Framework;
using Imagine.Interface.Sprites;

namespace Imagine.Framework.Components.Implementation
{
    public class IndexedAnswer : Answer
    {
        public int Index { get; private set; }

        public IndexedAnswer(int index, Answer indexedAnswer) : base(indexedAnswer.IsCorrect, indexedAnswer.Text, indexedAnswer.AudioMediaName, indexedAnswer.GraphicMediaName, indexedAnswer.GraphicMedia, indexedAnswer.AnimationMediaName, indexedAnswer.AnimationMedia, indexedAnswer.VideoMediaName, indexedAnswer.VideoMedia, indexedAnswer.AdditionalText)
        {
            Index = index;
        }
    }
}
