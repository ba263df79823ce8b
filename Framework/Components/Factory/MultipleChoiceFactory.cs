/*
 * Builds multiple-choice components asynchronously, after working out which media set supplies
 * their box images. Create passes the six box media names and the caller's optional set to
 * GetMediaSet, then builds the MultipleChoice in a continuation and completes its own
 * TaskCompletionSource, which the returned TaskWaitEvent wraps. Depending on which inputs are
 * present, GetMediaSet returns the caller's set directly, loads the "Component_MultipleChoice"
 * default set, or merges the default records into the caller's set.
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
    public class MultipleChoiceFactory : IMultipleChoiceFactory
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

        public MultipleChoiceFactory(IRectangleFactory rectangleFactory, IGraphicFactory graphicFactory, ITextFactory textFactory, IAnimationFactory animationFactory, IAudioFactory audioFactory, IVideoFactory videoFactory, IButtonFactory buttonFactory, IMediaSetFactory mediaSetFactory, IRandomFactory randomFactory, IAudioManager audioManager)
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
        /// The last constructor argument is the literal true, not a value taken from data.
        /// </summary>
        public TaskWaitEvent<IMultipleChoice> Create(MultChoiceData data)
        {
            TaskCompletionSource<IMultipleChoice> tcs = new TaskCompletionSource<IMultipleChoice>();
            GetMediaSet(data.MediaSet, data.QuestionBoxName, data.QuestionBoxHighlightName, data.QuestionBoxDimName, data.AnswerBoxName, data.AnswerBoxHighlightName, data.AnswerBoxDimName).ContinueWith(x =>
                {
                    // GetMediaSet gives null when every box name is set but no media set was
                    // supplied, or when the default lookup fails. In that case waiters get a null component.
                    if (x.Result == null)
                    {
                        tcs.SetResult(null);
                    }
                    else
                    {
                        tcs.SetResult(new MultipleChoice(RectangleFactory, GraphicFactory, TextFactory, AnimationFactory, AudioFactory, VideoFactory, ButtonFactory, RandomFactory, AudioManager, x.Result,
                            data.QuestionParts, data.Answers, data.Orientation, data.TextFontSize, data.Width, data.Height, data.QuestionAreaWidth, data.QuestionAreaHeight, data.AnswerAreaWidth, data.AnswerAreaHeight,
                            data.QuestionBoxName, data.QuestionBoxHighlightName, data.QuestionBoxDimName, data.AnswerBoxName, data.AnswerBoxHighlightName, data.AnswerBoxDimName,
                            data.QuestionCustomBackground, data.QuestionCustomForeground, true));
                    }
                });
            return new TaskWaitEvent<IMultipleChoice>(tcs.Task);
        }

        /// <summary>
        /// Only null counts as a missing name; an empty string passes the check. For example: all
        /// six names set and a set supplied returns that set at once; QuestionBoxName null and no
        /// set returns the loaded default; QuestionBoxName null with a set returns the caller's set
        /// plus the default records.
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
                // A faulted lookup is caught when reading Result and reported as a null set, so
                // the task from GetMediaSet completes instead of faulting.
                MediaSetFactory.LookupMedia("Component_MultipleChoice").ContinueWith(x =>
                {
                    IMediaSet result;
                    try
                    {
                        result = x.Result;
                    }
                    catch (Exception)
                    {
                        result = null;
                    }
                    tcs.SetResult(result);
                });
            }
            else
            {
                // The records are added to the caller's own set object, since tempMediaSet is the
                // same reference. If the lookup or the merge throws, the exception is swallowed
                // and the caller's set is still returned as it was.
                MediaSetFactory.LookupMedia("Component_MultipleChoice").ContinueWith(x =>
                {
                    IMediaSet tempMediaSet = mediaSet;
                    try
                    {
                        tempMediaSet.AddMediaRecords(x.Result.GetMediaRecords());
                    }
                    catch (Exception)
                    {
                    }

                    tcs.SetResult(tempMediaSet);
                });
            }

            return tcs.Task;
        }
    }
}
