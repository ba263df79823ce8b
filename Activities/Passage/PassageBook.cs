using System.Collections.Generic;
using Imagine.Interface;
using Imagine.Interface.Event;
using Imagine.Interface.Sprites;


namespace Imagine.Activities.Passage
{
    public abstract class PassageBook
    {
        /// <summary>
        /// This is the index of the right-hand page of the current spread. Derived classes move it
        /// in UpdateCurrentRightPageIndex.
        /// </summary>
        protected int CurrentRightPage;

        protected Activity Activity;
        protected bool Enabled;
        protected IAudio TitleAudio;
        protected List<IAudio> ParagraphAudios;

        /// <summary>
        /// Derived classes are expected to fill TitleAudio and ParagraphAudios in Initialize.
        /// </summary>
        protected PassageBook (Activity activity)
        {
            this.Activity = activity;
        }

        /// <summary>
        /// Plays the title audio associated with the passage, returns null if title audio doesn't exist
        /// </summary>
        /// <returns></returns>
        public virtual AudioWaitEvent PlayTitleAudio()
        {
            // Passages without title audio yield null, so callers must check before waiting.
            if (TitleAudio != null)
            {
                return Activity.AudioManager.Play(TitleAudio, false);
            }
            return null;
        }

        /// <summary>
        /// Plays the paragraph audios in the passage, returns null if the audios don't exist
        /// </summary>
        /// <returns></returns>
        public abstract AudioWaitEvent PlayParagraphs();

        /// <summary>
        /// Initializes all necessary objects for the passage to work.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Sets up all touch handlers. Real touch handlers cannot be set in Initialize because the TouchEx handlers
        /// do not detect touches on the object until a certain point.
        /// </summary>
        public abstract void SetUpEvents();

        /// <summary>
        /// Updates the current page visited and handles the visibility of the close and summary buttons
        /// </summary>
        /// <returns></returns>
        protected abstract bool UpdateCurrentPageVisited();

        /// <summary>
        /// Abstracted method for hiding objects from previous pages
        /// </summary>
        /// <param name="previousPage"></param>
        /// <returns></returns>
        protected abstract void HidePreviousPages(int previousPage);

        /// <summary>
        /// Abstracted method for updating the current right page index based on the forward boolean. Forward when true will 
        /// increment the current right page index, while forward when false will decrement the index. 
        /// </summary>
        /// <param name="forward"></param>
        /// <returns></returns>
        protected abstract void UpdateCurrentRightPageIndex(bool forward);

        /// <summary>
        /// Abstracted method for showing objects from current pages
        /// </summary>
        /// <param name="currentPage"></param>
        /// <returns></returns>
        protected abstract void ShowCurrentPages(int currentPage);

        /// <summary>
        /// Abstracted method for updating the background based on current and previous pages
        /// </summary>
        /// <param name="previousPage"></param>
        /// <param name="forward"></param>
        /// <returns></returns>
        protected abstract void UpdateBackground(int previousPage, bool forward);

        public bool IsInitialized { get; set; }

        public virtual bool IsEnabled
        {
            get { return Enabled;}
        }


        /// <summary>
        /// Turns the pages. Forward when true moves forwards through the passage, forward when false moves backwards through
        /// the passage.
        /// </summary>
        /// <param name="forward"></param>
        public virtual void PageTurn(bool forward)
        {
            // The order matters. Hiding and the background update both need the old index, so the
            // index must change only after them, and ShowCurrentPages must run last to see the new
            // one.
            HidePreviousPages(CurrentRightPage);
            UpdateBackground(CurrentRightPage, forward);
            UpdateCurrentRightPageIndex(forward);
            ShowCurrentPages(CurrentRightPage);
        }

        /// <summary>
        /// Enable this object. 
        /// </summary>
        public virtual void Enable()
        {
            // This only sets the flag. Derived classes override Enable/Disable to change touch
            // handling or visuals.
            Enabled = true;
        }

        /// <summary>
        /// Disable this object.
        /// </summary>
        public virtual void Disable()
        {
            Enabled = false;
        }
    }
}
