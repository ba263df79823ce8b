/*
 * Button that moves the student on to the next activity. A click, a ForceLetsGo call and the
 * reward timer's ForceLetsGo event all run the same LetsGo sequence. The timer's OutOfTime event
 * only makes the sibling nav button blink.
 */
using Imagine.Activities;
using QuaviTix.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Uniject.Impl;
using Zenject;

namespace Imagine.Mercury {

	/// <summary>
	/// Lets go button - this button gives the student the option of immediately 
	/// proceeding to the next activity. It also invokes an OnLetsGo event.
	/// </summary>
	[RequireComponent(typeof(uNavMenuButton)), RequireComponent(typeof(Button))]
	public class uLetsGoButton : MonoBehaviour, ILetsGoButton {
		#region Events

		public event System.Action OnLetsGo;
        
		#endregion

        #region Injection
        [Inject]
        IRewardGameTimer _rewardGameTimer;

        [Inject]
        Activity _activity;

        [Inject]
        OverlayScreen _overlayScreen;
        #endregion

        #region Member Variables
        protected Button _button;
        protected uNavMenuButton _navButton;
        #endregion
		#region MonoBehaviour Callbacks

		public virtual void Start() {
			_button = GetComponent<Button>();
		    _button.onClick.AddListener(OnClick);

		    _navButton = GetComponent<uNavMenuButton>();

		    _rewardGameTimer.OutOfTime += OutOfTime;
		    _rewardGameTimer.ForceLetsGo += LetsGo;
		}
        
		#endregion
		#region Custom Callbacks
        public void OnClick() {
            LetsGo();
        }

        private void OutOfTime() {
            _navButton.Blink();
        }
        
        protected virtual void LetsGo() {
            // The order is: stop blinking, notify OnLetsGo subscribers, show the overlay, then let
            // the activity proceed. Subscribers therefore run before the activity's LetsGo.
            // Subclasses that override this method replace the whole sequence.
            _navButton.StopBlink();
            RaiseLetsGo();
            _overlayScreen.Show();
            _activity.LetsGo();
        }

		protected void RaiseLetsGo() {
			OnLetsGo.RaiseAction();
		}

        public void ForceLetsGo() {
            LetsGo();
        }
        #endregion
	}
}
