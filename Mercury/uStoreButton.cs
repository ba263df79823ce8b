/*
 * Base for store buttons that track whether an item can be bought. The item is level-locked while
 * the student's level is below _levelReq, and bits-locked while BoosterBits is below _price.
 * _soldOut is not changed here. Initialize must be called to hook the click and student-data
 * events. Each update recomputes both locks and then asks the subclass to redraw through
 * UpdateButton.
 */
using UnityEngine;
using UnityEngine.UI;
using Imagine.Interface.Framework;
using Zenject;

namespace Imagine.Mercury
{
	[RequireComponent (typeof(Button))]
	public abstract class uStoreButton : MonoBehaviour
	{
		[Inject]
		protected IStudentData _studentData;
		[Inject]
		protected IAnalytics _analytics;
		[Inject]
		protected IColors _colors;
		protected Button _button;
		/// <summary>
		/// Both locks start set, so nothing is purchasable before the first student-data update.
		/// </summary>
		protected bool _levelLocked = true;
		protected bool _boosterBitsLocked = true;
		protected bool _soldOut;
		public int _price;
		public int _levelReq;

		public bool LevelLocked { get { return _levelLocked; } }
		public bool BoosterBitsLocked { get { return _boosterBitsLocked; } }
		public bool SoldOut { get { return _soldOut; } }
		/// <summary>
		/// All three flags must be clear. For example, price 100 and level requirement 3 with a
		/// student at level 2 holding 150 bits gives bits unlocked but still level-locked.
		/// </summary>
		public virtual bool Purchasable { get { return (!_levelLocked && !_boosterBitsLocked && !_soldOut); } }

		public virtual void Initialize() 
		{
			_button = GetComponent<Button>();
			_button.onClick.AddListener(OnClick);
			_studentData.OnBoosterBitsChanged += StudentDataUpdate;
			_studentData.OnBoosterBitsChanged += StudentDataUpdate;
			_studentData.OnDownloadComplete += (s, e) => StudentDataUpdate();
		}

		protected virtual void StudentDataUpdate () 
		{
		    if (_studentData != null)
            {
                _boosterBitsLocked = (_studentData.BoosterBits < _price);
            }
			_levelLocked = (_studentData.Level < _levelReq);
			UpdateButton();
		}

		public virtual void OnClick() {}
		protected abstract void UpdateButton();
	}
}
