/*
 * Keeps a label showing the student's level, refreshing it when student data finishes downloading
 * or when booster bits change.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class LevelDisplay : MonoBehaviour
    {
        [Inject]
        IStudentData _studentData;

        [Inject("LevelDisplay")]
        IUILabel _label;

        public void Start()
        {
            _studentData.OnDownloadComplete += StudentDataDownloadComplete;
            _studentData.OnBoosterBitsChanged += BoosterBitsChanged;    
        }

        /// <summary>
        /// Refreshes whether or not the download succeeded.
        /// </summary>
        void StudentDataDownloadComplete (object sender, SuccessArgs successArgs)
        {
            _label.text = _studentData.Level.ToString();
        }

        void BoosterBitsChanged ()
        {
            _label.text = _studentData.Level.ToString();
        }
    }
}
