/*
 * Builds multiple-correct question components, either asynchronously after resolving a media set
 * or synchronously from a complete set the caller supplies. Create runs GetMediaSet over the six
 * question and answer box names, then builds MultipleCorrect in a continuation and completes a
 * TaskCompletionSource. If the media set result is null, the returned TaskWaitEvent completes with
 * null instead of a component. CreateWithMediaset does no lookup and throws unless the set and all
 * six names are usable. The default set is looked up under "Component_MultipleChoice", the same
 * name the multiple-choice factory uses.
 */
using System;
using System.Linq;

using QuaviTix.Tasks;
using Imagine.Interface.Components;
using Imagine.Interface.Factory;
using Imagine.Interface.Media;
using Imagine.Interface.Event;

using QuaviTix;
using Imagine.Framework.Components.Implementation;

using Imagine.Activities;

namespace Imagine.Framework.Components.Factory
{
    public class MultipleCorrectFactory : IMultipleCorrectFactory
    {
        protected readonly IRectangleFactory RectangleFactory;
        protected readonly IGraphicFactory GraphicFactory;
        protected readonly ITextFactory TextFactory;
        protected readonly IAnimationFactory AnimationFactory;
        protected readonly IAudioFactory AudioFactory;
        protected readonly IVideoFactory VideoFactory;
        protected readonly IButtonFactory ButtonFactory;
        protected readonly IMediaSetFactory MediaSetFactory;
        protected readonly IRandomFactory RandomFactory;
        protected readonly IAudioManager AudioManager;

        public MultipleCorrectFactory(IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, ITextFactory textFactory, IAnimationFactory animationFactory, IAudioFactory audioFactory, IVideoFactory videoFactory, IButtonFactory buttonFactory, IMediaSetFactory mediaSetFactory, IRandomFactory randomFactory, IAudioManager audioManager)
        {
            RectangleFactory = rectangleFactory;
            GraphicFactory = graphicFactory;
            TextFactory = textFactory;
            AnimationFactory = animationFactory;
            AudioFactory = audioFactory;
            VideoFactory = videoFactory;
            ButtonFactory = buttonFactory;
            MediaSetFactory = mediaSetFactory;
            RandomFactory = randomFactory;
            AudioManager = audioManager;
        }

        /// <summary>
        /// Only the six box names go through GetMediaSet; CorrectBoxName, IncorrectBoxName and
        /// Randomize are passed straight to the constructor without any check.
        /// </summary>
        public TaskWaitEvent<IMultipleCorrect> Create(MultCorrectData data)
        {
            TaskCompletionSource<IMultipleCorrect> tcs = new TaskCompletionSource<IMultipleCorrect>();

            GetMediaSet(data.MediaSet, data.QuestionBoxName, data.QuestionBoxHighlightName, data.QuestionBoxDimName, 
                data.AnswerBoxName, data.AnswerBoxHighlightName, data.AnswerBoxDimName).ContinueWith(x =>
                {
                    // Waiters get null when all six names are non-null but data.MediaSet is null,
                    // or when the default lookup faults.
                    if (x.Result == null)
                    {
                        tcs.SetResult(null);
                    }
                    else
                    {
                        tcs.SetResult(new MultipleCorrect(RectangleFactory, GraphicFactory, TextFactory, AnimationFactory, 
                            AudioFactory, VideoFactory, ButtonFactory, RandomFactory, AudioManager, x.Result,
                            data.QuestionParts, data.Answers, data.Orientation, data.TextFontSize, data.Width, data.Height, data.QuestionAreaWidth, data.QuestionAreaHeight, data.AnswerAreaWidth, data.AnswerAreaHeight,
                            data.QuestionBoxName, data.QuestionBoxHighlightName, data.QuestionBoxDimName, data.AnswerBoxName, data.AnswerBoxHighlightName, data.AnswerBoxDimName,
                            data.QuestionCustomBackground, data.QuestionCustomForeground, data.Randomize, data.CorrectBoxName, data.IncorrectBoxName));
                    }
                });

            return new TaskWaitEvent<IMultipleCorrect>(tcs.Task);
        }

        /// <summary>
        /// Stricter than Create: empty strings are rejected here, while GetMediaSet only tests for
        /// null. So a name of "" reaches the constructor through Create but throws
        /// ArgumentException here.
        /// </summary>
        public IMultipleCorrect CreateWithMediaset(MultCorrectData data)
        {
            if (data.MediaSet == null || 
                String.IsNullOrEmpty(data.QuestionBoxName) || String.IsNullOrEmpty(data.QuestionBoxHighlightName) || String.IsNullOrEmpty(data.QuestionBoxDimName) || 
                String.IsNullOrEmpty(data.AnswerBoxName) || String.IsNullOrEmpty(data.AnswerBoxHighlightName) || String.IsNullOrEmpty(data.AnswerBoxDimName))
            {
                throw new System.ArgumentException("The MediaSet and all medianames must be non-null and non-empty");
            }
         
            return new MultipleCorrect(RectangleFactory, GraphicFactory, TextFactory, AnimationFactory, AudioFactory, VideoFactory, ButtonFactory, RandomFactory, AudioManager, data.MediaSet,
                               data.QuestionParts, data.Answers, data.Orientation, data.TextFontSize, data.Width, data.Height, data.QuestionAreaWidth, data.QuestionAreaHeight, data.AnswerAreaWidth, data.AnswerAreaHeight,
                              data.QuestionBoxName, data.QuestionBoxHighlightName, data.QuestionBoxDimName, data.AnswerBoxName, data.AnswerBoxHighlightName, data.AnswerBoxDimName,
                              data.QuestionCustomBackground, data.QuestionCustomForeground, data.Randomize, data.CorrectBoxName, data.IncorrectBoxName);
        }

        /// <summary>
        /// For example: with every name non-null and a set supplied, the set comes back in an
        /// already-completed task; with one name null and no set, the result comes from the default
        /// lookup; with one name null and a set, the default records are merged into that set.
        /// </summary>
        protected Task<IMediaSet> GetMediaSet(IMediaSet mediaSet, params String[] mediaNames)
        {
            TaskCompletionSource<IMediaSet> tcs = new TaskCompletionSource<IMediaSet>();

            if (mediaNames.All(n => n != null))
            {
                if (mediaSet == null)
                {
                    tcs.SetResult(null);
                    return tcs.Task;
                }

                tcs.SetResult(mediaSet);
            }
            else if (mediaSet == null)
            {
                // A fault in the lookup is turned into a null result, so the returned task
                // completes instead of faulting.
                MediaSetFactory.LookupMedia("Component_MultipleChoice").ContinueWith(x =>
                {
                    IMediaSet defaults;
                    try
                    {
                        defaults = x.Result;
                    }
                    catch (Exception)
                    {
                        defaults = null;
                    }

                    tcs.SetResult(defaults);
                });
            }
            else
            {
                // Unlike the multiple-choice version, a failed lookup here gives null rather than
                // the caller's set, so Create then completes with null.
                MediaSetFactory.LookupMedia("Component_MultipleChoice").ContinueWith(x =>
                {
                    IMediaSet defaults;
                    try
                    {
                        defaults = x.Result;
                    }
                    catch (Exception)
                    {
                        tcs.SetResult(null);
                        return;
                    }

                    // tempMediaSet is the caller's own object, so the default records are added to
                    // the set the caller passed in, not to a copy.
                    IMediaSet tempMediaSet = mediaSet;
                    tempMediaSet.AddMediaRecords(defaults.GetMediaRecords());

                    tcs.SetResult(tempMediaSet);
                });
            }

            return tcs.Task;
        }
    }
}
