/*
 * Admin panel that slides in with a TweenPosition once the password menu reports a correct
 * password, shows the student's booster bits and XP in two input fields, and writes edited values
 * back. The tween and both fields are looked up in ManualInjection, and the handlers subscribed in
 * Start rely on them. The public button methods save, print or pause through the injected
 * services.
 */
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;
using System;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(TweenPosition))]
    public class MazelCoasterAdminMenuController : MonoBehaviour, IAdminMenuController
    {
        [Inject]
        private IStudentData _studentData;

        [Inject]
        private IHabitatTimers _habitatTimers;

        [Inject]
        private IAdminPasswordMenuController _adminPasswordMenuController;

        private TweenPosition _tween;

        private IUIInput _boosterBitsField;
        private IUIInput _xpField;

        #region IAdminMenuController Members

        public event Action AdminMenuCloseTriggered;

        #endregion IAdminMenuController Members

        [PostInject]
        public void ManualInjection()
        {
            _tween = GetComponent<TweenPosition>();
            // Fields are found by child path under FieldGrid; a missing child makes Find return
            // null and the GetComponent call throw.
            _boosterBitsField = this.transform.Find("FieldGrid/BoosterBitsField").GetComponent<UIInput>();
            _xpField = this.transform.Find("FieldGrid/XPField").GetComponent<UIInput>();
        }

        public void Start()
        {
            _studentData.OnDownloadComplete += StudentDataDownloadComplete;
            _studentData.OnBoosterBitsChanged += BoosterBitsChanged;

            _adminPasswordMenuController.AdminPasswordCorrect += AdminPasswordCorrect;
        }

        #region IAdminMenuController implementation

        private void OpenMenu()
        {
            _tween.PlayForward();
        }

        public void CloseMenu()
        {
            _tween.PlayReverse();
            // The close event is raised on every call, whether or not the panel was open.
            AdminMenuCloseTriggered.RaiseAction();
        }

        private void AdminPasswordCorrect()
        {
            OpenMenu();
        }

        private void StudentDataDownloadComplete(object sender, SuccessArgs e)
        {
            if (e.Success)
            {
                // Both fields are refreshed together from the downloaded data; a failed download
                // leaves them unchanged.
                _boosterBitsField.value = _studentData.BoosterBits.ToString();
                _xpField.value = _studentData.XP.ToString();
            }
        }

        private void BoosterBitsChanged()
        {
            _boosterBitsField.value = _studentData.BoosterBits.ToString();
            _xpField.value = _studentData.XP.ToString();
        }

        // called by button - DO NOT RENAME
        public void SaveStudentData()
        {
            int boosterBits = 0;
            int xp = 0;

            // Both values must parse as integers before anything is written; for example bits 250
            // with XP text abc saves nothing. The overwrite comes before SaveChanges so the save
            // includes the new values.
            if (int.TryParse(_boosterBitsField.value, out boosterBits) && int.TryParse(_xpField.value, out xp))
            {
                _studentData.OverwriteBoosterBitsAndXP(boosterBits, xp);
                _studentData.SaveChanges();
            }
        }

        // called by button - DO NOT RENAME
        public void DebugStudentData()
        {
            _studentData.Debug();
        }

        // called by button - DO NOT RENAME
        public void DisableTimer()
        {
            _habitatTimers.Pause();
        }

        #endregion IAdminMenuController
    }
}
