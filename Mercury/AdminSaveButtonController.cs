/*
 * Links two admin input fields to student data in both directions. Student-data update events from
 * the event bus overwrite the fields' text, and a click parses both fields and writes booster bits
 * and XP back through the student data manager. The constructor subscribes to the bus, so Dispose
 * must be called to remove the handler.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class AdminSaveButtonController : System.IDisposable, IMonoBehaviourHookReceiver
    {
        private IEventBus _eventBus;
        private IStudentDataManager _studentDataManager;
        private UIInput _boosterBitsField;
        private UIInput _xpField;

        public AdminSaveButtonController(IEventBus eventBus, IStudentDataManager studentDataManager, UIInput boosterBitsField, UIInput xpField)
        {
            _eventBus = eventBus;
            _studentDataManager = studentDataManager;
            _boosterBitsField = boosterBitsField;
            _xpField = xpField;

            // From here on, the fields show every later update until Dispose removes this handler.
            _eventBus.OnStudentDataUpdate += StudentDataUpdate;
        }

        public void OnClick()
        {
            int boosterBits = 0;
            int xp = 0;

            // Both values must parse as int, or nothing is written: for example '12' and 'abc'
            // leaves the stored data unchanged. The && stops at the first failed parse, so xp
            // stays 0 in that case.
            if (int.TryParse(_boosterBitsField.value, out boosterBits) && int.TryParse(_xpField.value, out xp))
            {
                _studentDataManager.OverwriteStudentData(boosterBits, xp);
            }
        }

        void StudentDataUpdate(object sender, StudentDataUpdateArgs e)
        {
            _boosterBitsField.value = e.BoosterBits.ToString();
            _xpField.value = e.XP.ToString();

        }

        public void Dispose()
        {
            _eventBus.OnStudentDataUpdate -= StudentDataUpdate;
        }

        #region Unused Methods
        public void OnPress() { }
        public void OnRelease() { }
        public void OnMouseDrag() { }
  
        #endregion

        #region Required Interface for IMonoBehaviourHookReceiver
        public void Update() { }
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
