/*
 * Puts an injected message box on a scene object. After injection it hands the box the injected
 * label, in Start it registers with the pause manager, and it forwards every Update, pause and
 * message call to the box.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury
{
    public class MessageBoxMonobehaviour : MonoBehaviour, IPauseable, IMessageBox
    {
        [Inject]
        IMessageBox _messageBox;
        [Inject("MessageBox")]
        IUILabel _displayInjection;
        [Inject]
        IPauseableManager _pauseableManager;
        
        [PostInject]
        public void ManualInjection()
        {
            // SetLabel writes the stored booster bits count to the label at once.
            _messageBox.SetLabel(_displayInjection);
        }

        public void Start()
        {
            _pauseableManager.Register(this);
        }

        public void Pause()
        {
            _messageBox.Pause();
        }

        public void Unpause()
        {
            _messageBox.Unpause();
        }

        public void SetLabel(IUILabel label)
        {
            _messageBox.SetLabel(label);
        }

        public void ShowMessage(string message, float fillTime, float displayTime)
        {
            _messageBox.ShowMessage(message, fillTime, displayTime);
        }

        public void ShowTutorial(bool toggle)
        {
            _messageBox.ShowTutorial(toggle);
        }

        public void Update()
        {
            _messageBox.Update();
        }
    }
}
