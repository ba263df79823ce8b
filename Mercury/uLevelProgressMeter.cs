/*
 * Progress display driven by student data. The Slider shows the fraction of progress toward the
 * next level, and each dot image lights once that fraction passes its step. It redraws after a
 * successful download and on every booster-bits change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Zenject;

namespace Imagine.Mercury {
    /// <summary>
    /// Responsible for interpreting studentdata and updating the progress bar and the dots that represent progress.
    /// </summary>
    [RequireComponent(typeof(Slider))]
    public class uLevelProgressMeter : MonoBehaviour {
        #region Injection
        [Inject]
        private IStudentData _studentData;
        #endregion
        #region Member Variables
        private Slider _progressBar;
        public List<Image> Dots;
        #endregion
        #region MonoBehaviour Callbacks

        [PostInject]
        public void ManualInjection() {
            _progressBar = GetComponent<Slider>();
        }

        public void Start() {
            _studentData.OnDownloadComplete += StudentDataDownloaded;
            _studentData.OnBoosterBitsChanged += UpdateLevel;
        }
        #endregion

        #region Custom Callbacks
        private void StudentDataDownloaded(object sender, SuccessArgs e) {
            if (e.Success) {
                UpdateLevel();
            }
        }
        #endregion

        private void UpdateLevel() {
            if (_progressBar != null)
                _progressBar.value = _studentData.PercentageOfNextLevelCompleted;

            if (Dots.Count > 0) {
                // One step is RewardsThreshold over LevelUpThreshold, divided as floats because of
                // the cast. For example, 25 over 100 gives 0.25.
                float max = (float) _studentData.RewardsThreshold/_studentData.LevelUpThreshold;
                for (int i = 1; i <= Dots.Count; i++) {
                    // Dot i lights when progress is at least i steps. With a step of 0.25 and
                    // progress of 0.6, the first two of four dots show.
                    if (_studentData.PercentageOfNextLevelCompleted >= max*i) {
                        Dots[i - 1].enabled = true;
                    } else {
                        Dots[i - 1].enabled = false;
                    }
                }
            }
        }
    }
}
