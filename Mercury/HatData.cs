/*
 * Holds the student's equipped hat and which hats they own. At construction it loads this from the
 * student data provider, and it saves the whole object back whenever a different hat is equipped.
 * DataReceived fills the properties, falling back to a default ownership table, then marks the
 * data as downloaded and raises Downloaded. Anyone subscribing to Downloaded after that is called
 * at once with the stored result. UpdateHat persists the change and raises HatSelected.
 */
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;
using Imagine.Mercury;
using System.Collections.Generic;

namespace Imagine.Mercury
{
    public class HatData : System.IDisposable, IHatData
    {
        #region Fields
        private IStudentDataProvider _studentDataProvider;
        private ILogger _logger;
        private bool _isDownloaded;
        private bool _success;
        #endregion

        #region Constructor
        /// <summary>
        /// Leaves the provider and logger unset; on an instance built this way only the three data
        /// properties are usable.
        /// </summary>
        public HatData()
        {
        }

		[Zenject.Inject]
		public HatData(IStudentDataProvider studentDataProvider, ILogger logger)
		{
			_studentDataProvider = studentDataProvider;
			_logger = logger;

			// Subscribes before making the request, so a completion raised during GetValueAsync is
			// still received.
			_studentDataProvider.OnGetValueCompleted += DataReceived;
			_studentDataProvider.GetValueAsync(StudentDataKey.EquippedHat.ToString());
		}
		#endregion

		#region IHatData Implementation
		public HatType CurrentlyEquippedHatType { get; set; }
        public string CurrentlyEquippedHatPrefabName { get; set; }
        public Dictionary<HatType, bool> PurchasedHats { get; set; }

		#region Events
		public event System.EventHandler<SuccessArgs> Downloaded
		{
			add
            {
				// A late subscriber is called at once, with a null sender and the stored success
				// flag. It is also added, so it hears any later completion too.
				if (value != null && _isDownloaded)
				{
					value(null, new SuccessArgs(_success));
				}

				_downloaded += value;
			}
			remove { _downloaded -= value; }
		}

		private event System.EventHandler<SuccessArgs> _downloaded;
		
		public event System.EventHandler<HatEquippedArgs> HatSelected;
		#endregion

		#region Dispose
		public void Dispose()
		{
			_studentDataProvider.OnGetValueCompleted -= DataReceived;
		}
		#endregion

		#region Do
		private void DataReceived(object sender, StudentDataProviderEventArgs e)
		{
			// Success needs both a successful fetch and a stored value with a non-null
			// PurchasedHats. Otherwise ownership is reset to defaults, the equipped type and
			// prefab name keep their current values, and Downloaded reports false.
			_success = false;

			if (e.Success)
			{
				var temp = e.GetValue<HatData>();

				if (temp != null && temp.PurchasedHats != null)
				{
					_success = true;
					PurchasedHats = temp.PurchasedHats;
					CurrentlyEquippedHatType = temp.CurrentlyEquippedHatType;
					CurrentlyEquippedHatPrefabName = temp.CurrentlyEquippedHatPrefabName;
				}
				else
				{
					InitializePurchasedHats();
				}
			}
			else
			{
				InitializePurchasedHats();
			}

			// Set before raising, so a handler that subscribes during the raise is also called at
			// once.
			_isDownloaded = true;
			_downloaded.RaiseEvent(null, new SuccessArgs(_success));
		}

		private void InitializePurchasedHats()
		{
			PurchasedHats = new Dictionary<HatType, bool>();

			foreach (HatType item in System.Enum.GetValues(typeof(HatType)))
			{
				// None is always owned; every other hat type starts unowned.
				if (item == HatType.None)
				{
					PurchasedHats[item] = true;
				}
				else
				{
					PurchasedHats[item] = false;
				}
			}
		}

		public void UpdateHat(HatType hatType, string prefabName)
		{
			// Asking for the hat that is already equipped does nothing: nothing is saved and no
			// event is raised.
			if (CurrentlyEquippedHatType != hatType)
			{
				PurchasedHats[hatType] = true;
				CurrentlyEquippedHatType = hatType;
				CurrentlyEquippedHatPrefabName = prefabName;
				_studentDataProvider.SetValueAsync(StudentDataKey.EquippedHat.ToString(), this);
				HatSelected.RaiseEvent(null, new HatEquippedArgs(hatType, prefabName));
			}
		}

		public void Clear()
		{
			InitializePurchasedHats();
			// If the equipped type is already None, UpdateHat returns early, so the reset table
			// stays in memory and is neither saved nor announced.
			UpdateHat(HatType.None, string.Empty);
		}

		public void Debug()
		{
			_logger.Debug("\n=================== HAT DATA DUMP ====================\n");
			_logger.Debug(string.Concat("Currently Equipped Hat - Type: ", CurrentlyEquippedHatType, " - Prefab Name: ", CurrentlyEquippedHatPrefabName));
			_logger.Debug("Purchased Hats List:");
			// PurchasedHats is null until DataReceived runs, and DataReceived sets it on every
			// path.
			foreach (var item in PurchasedHats)
			{
				_logger.Debug(string.Concat(item.Key, " - purchased? -> ", item.Value));
			}
			_logger.Debug("\n======================================================\n");
		}
		#endregion
		#endregion
	}
}
