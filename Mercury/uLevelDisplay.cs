using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using Zenject;

namespace Imagine.Mercury {
    /// <summary>
    /// Handles the display of the Student's level in 
    /// the LevelExpDisplayPrefab that appears in every activity.
    /// The value is fetched from the IStudentData instance.
    /// </summary>
    public class uLevelDisplay : MonoBehaviour {
        #region Injection

        [Inject]
        private IStudentData _studentData;

        #endregion

        public Text LevelText;

        public void Start() {
            // The text keeps its editor value until the first event arrives.
            _studentData.OnDownloadComplete += StudentDataDownloadComplete;
            _studentData.OnBoosterBitsChanged += BoosterBitsChanged;
        }
        
        private void StudentDataDownloadComplete(object sender, SuccessArgs successArgs) {
            // Unlike the other listeners, this updates the text even when the download failed.
            LevelText.text = _studentData.Level.ToString();
        }

        private void BoosterBitsChanged() {
            LevelText.text = _studentData.Level.ToString();
        }

    }
}
