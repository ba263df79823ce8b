/*
 * Provides an admin panel that slides in on a position tween once the password menu raises
 * AdminPasswordCorrect, and lets the user view and overwrite the student's booster bits and XP in
 * two input fields. ManualInjection runs after the injected services are set and caches the tween
 * and fields, and Start then subscribes to the student-data and password events. The fields
 * refresh after a successful download or a booster-bits change. Closing plays the tween in reverse
 * and raises AdminMenuCloseTriggered.
 */
using QuaviTix.Extensions;
using Imagine.Mercury.Extensions;
using Uniject;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
	[RequireComponent(typeof(TweenPosition))]
	public class AvatarCustomizationAdminMenuController : MonoBehaviour, IAdminMenuController
	{
		public event System.Action AdminMenuCloseTriggered;

		[Inject]
		private IStudentData _studentData;

		[Inject]
		private IHabitatTimers _habitatTimers;

		[Inject]
		private IAdminPasswordMenuController _adminPasswordMenuController;

		private TweenPosition _tween;

		private IUIInput _boosterBitsField;
		private IUIInput _xpField;

		[PostInject]
		public void ManualInjection ()
		{
			_tween = GetComponent<TweenPosition> ();

			// The paths are relative to this object's transform, so both child inputs must sit
			// under a FieldGrid child for the fields to be found.
			_boosterBitsField = transform.Find ("FieldGrid/BoosterBitsField").GetComponent<UIInput> ();
			_xpField = transform.Find ("FieldGrid/XPField").GetComponent<UIInput> ();
		}

		public void Start ()
		{
			_studentData.OnDownloadComplete += StudentDataDownloadComplete;
			_studentData.OnBoosterBitsChanged += BoosterBitsChanged;

			_adminPasswordMenuController.AdminPasswordCorrect += AdminPasswordCorrect;
		}

		private void OpenMenu ()
		{
			_tween.PlayForward ();
		}

		public void CloseMenu ()
		{
			_tween.PlayReverse ();
			AdminMenuCloseTriggered.RaiseAction ();
		}

		private void AdminPasswordCorrect ()
		{
			OpenMenu ();
		}

		private void StudentDataDownloadComplete (object sender, SuccessArgs e)
		{
			// After a failed download the fields keep whatever text they held before.
			if (e.Success) {
				_boosterBitsField.value = _studentData.BoosterBits.ToString ();
				_xpField.value = _studentData.XP.ToString ();
			}
		}

		private void BoosterBitsChanged ()
		{
			// XP is rewritten here too, so both fields always reflect the same snapshot of the
			// student data.
			_boosterBitsField.value = _studentData.BoosterBits.ToString ();
			_xpField.value = _studentData.XP.ToString ();
		}

		public void SaveStudentData ()
		{
			int boosterbits = 0;
			int xp = 0;
			
			// Both texts must parse as int or nothing is written, so "15" with "abc" leaves the
			// data untouched; && skips the XP parse when the first fails.
			if (int.TryParse (_boosterBitsField.value, out boosterbits) && int.TryParse (_xpField.value, out xp)) {
				_studentData.OverwriteBoosterBitsAndXP (boosterbits, xp);
				// Values are overwritten in memory first and then persisted, so the save sees the
				// new numbers.
				_studentData.SaveChanges ();
			}
		}

		public void DebugStudentData ()
		{
			_studentData.Debug ();
		}

		public void DisableTimer ()
		{
			// Nothing in this class resumes the timers after this pause.
			_habitatTimers.Pause ();
		}
	}
}
