/*
 * Updates a navigation bar's level label, progress bar and row of dots whenever the event bus
 * reports a student data update. The level comes from the event arguments, while progress and
 * thresholds are read from the student data. The constructor's subscription lasts until Dispose is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
    public class NavBarLevelProgressController : System.IDisposable, IMonoBehaviourHookReceiver
    {
        private IEventBus _eventBus;
        private IStudentData _studentData;
        private UILabel _display;
        private UIProgressBar _progressBar;
        private List<UISprite> _dots;

        public NavBarLevelProgressController(IEventBus eventBus, IStudentData studentData, UILabel display, UIProgressBar progressBar, List<UISprite> dots)
        {
            _eventBus = eventBus;
            _studentData = studentData;
            _display = display;
            _progressBar = progressBar;
            _dots = dots;

            _eventBus.OnStudentDataUpdate += StudentDataUpdate;
        }

        public void Dispose()
        {
            _eventBus.OnStudentDataUpdate -= StudentDataUpdate;
        }

        void StudentDataUpdate(object sender, StudentDataUpdateArgs e)
        {
            UpdateLevel(e.Level, e.XP);
        }

        void UpdateLevel(int level, int XP)
        {
            // The label and the bar are skipped when null, but the dots list is used without a
            // null check.
            if (_display != null)
            {
                _display.text = level.ToString();
            }

            if (_progressBar != null)
            {
                _progressBar.value = _studentData.PercentageOfNextLevelCompleted;
            }

            if (_dots.Count > 0)
            {
                // Dot thresholds step by RewardsThreshold / LevelUpThreshold as a float: 50 and
                // 200 give 0.25, so progress 0.5 enables dots 1 and 2 of four, and 1.0 enables all
                // four.
                float interval = ((float)_studentData.RewardsThreshold / (float)_studentData.LevelUpThreshold);

                for (int i = 1; i <= _dots.Count; i++)
                {
                    // Every dot is set on each update, so dots lit for an earlier, higher progress
                    // are turned off again.
                    if (_studentData.PercentageOfNextLevelCompleted >= (interval * i))
                    {
                        _dots[i - 1].enabled = true;
                    }
                    else
                    {
                        _dots[i - 1].enabled = false;
                    }
                }
            }
        }

        #region Unused Methods
        public void Update() { }
        public void OnClick() { }
        public void OnPress() { }
        public void OnRelease() { }
        public void OnMouseDrag() { }
        public void OnTriggerEnter(Collider other) { }
        public void OnTriggerExit(Collider other) { }
        public void OnTriggerStay(Collider other) { }
        public void OnCollisionEnter(Collision collision) { }
        public void OnCollisionExit(Collision collision) { }
        public void OnCollisionStay(Collision collision) { }
        public void OnDrawGizmosSelected() { }
        #endregion
    }
}
