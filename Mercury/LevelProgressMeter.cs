/*
 * Shows progress toward the next level on a progress bar and lights a row of dots, one per rewards
 * step, after each successful student data download.
 */
using UnityEngine;
using Zenject;
using System.Collections.Generic;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(UIProgressBar))]
    public class LevelProgressMeter : MonoBehaviour
    {
        [Inject]
        IStudentData _studentData;

        UIProgressBar _progressBar;

        public List<UISprite> Dots;

        [PostInject]
        public void ManualInjection()
        {
            _progressBar = GetComponent<UIProgressBar>();
        }

        public void Start()
        {
            _studentData.OnDownloadComplete += StudentDataDownloaded;
        }

        void StudentDataDownloaded(object sender, SuccessArgs e)
        {
            if (e.Success)
            {
                UpdateLevel();
            }
        }

        void UpdateLevel()
        {
            if (_progressBar != null)
            {
                _progressBar.value = _studentData.PercentageOfNextLevelCompleted;
            }

            if (Dots.Count > 0)
            {
                // Both values are cast to float so the division is not done on integers. Dot i
                // lights once progress reaches i times this interval: with 25 and 100 the interval
                // is 0.25, so progress 0.6 lights dots 1 and 2 and turns the rest off.
                float interval = ((float)_studentData.RewardsThreshold / (float)_studentData.LevelUpThreshold);

                for (int i = 1; i <= Dots.Count; i++)
                {
                    if (_studentData.PercentageOfNextLevelCompleted >= (interval * i))
                    {
                        Dots[i - 1].enabled = true;
                    }
                    else
                    {
                        Dots[i - 1].enabled = false;
                    }
                }
            }
        }
    }
}
