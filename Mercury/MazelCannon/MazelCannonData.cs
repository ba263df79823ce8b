/*
 * Holds one student's saved progress: upgrade ranks, the easter egg flag and the best distance.
 * The constructor requests the stored record, and the reply fills these fields, marks the data
 * downloaded and raises Downloaded. Each setter updates one field and then writes the whole record
 * back, but only after a successful download. MazelCannonDataSerializable is the record shape used
 * for both reading and writing.
 */
using System;
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Enum;
using Imagine.Interface.Framework;

namespace Imagine.Mercury.MazelCannon
{
	public class MazelCannonData
	{
		readonly IStudentDataProvider _studentDataProvider;
		bool _downloadSuccess;
		ILogger _logger;

		bool _isDownloaded;
		bool _success;
		Dictionary<MazelCannonUpgrade, int> _upgradeRanks;
		bool _easterEggBalloonCollected;
		float _bestDistance;

		/// <summary>
		/// A handler added after the download has finished runs at once, so subscribers get the
		/// data whether they register before or after the reply.
		/// </summary>
		public event Action Downloaded
		{
			add
			{
				if(_isDownloaded && value != null)
					value.Invoke();
				_downloaded += value;
			}
			remove
			{
				_downloaded -= value;
			}
		}
		event Action _downloaded;
		
		public MazelCannonData(IStudentDataProvider studentDataProvider, ILogger logger)
		{
			_studentDataProvider = studentDataProvider;
			_logger = logger;
			_upgradeRanks = new Dictionary<MazelCannonUpgrade, int>();
			_studentDataProvider.OnGetValueCompleted += DataReceived;
			_studentDataProvider.GetValueAsync(StudentDataKey.MazelCannonData.ToString());
		}

		void DataReceived(object sender, StudentDataProviderEventArgs e)
		{
			// A successful reply with no stored record keeps the empty defaults but still allows
			// saving, so a new player's first save creates the record.
			if (e.Success)
			{
				var data = e.GetValue<MazelCannonDataSerializable>();
				if(data != null)
				{
					Initialize(data);
					_logger.Debug("Download of MazelCannonData was successful.");
				}
				_success = true;
			}
			else
			{
				_logger.Error("Download of MazelCannonData failed.");
				_success = false;
			}
			// A failed download still counts as finished, so waiting subscribers run with the
			// defaults.
			_isDownloaded = true;
			_downloaded.RaiseAction();
		}

		void Initialize(MazelCannonDataSerializable data)
		{
			_upgradeRanks = data.UpgradeRanks;
			// A missing rank table is replaced with an empty one so that GetRank and SaveUpgrade
			// can rely on it.
			if(_upgradeRanks == null)
				_upgradeRanks = new Dictionary<MazelCannonUpgrade, int>();
			_easterEggBalloonCollected = data.EasterEggBalloonCollected;
			_bestDistance = data.BestDistance;
		}

		public void SaveUpgrade(Upgrade upgrade)
		{
			_upgradeRanks[upgrade.Name] = upgrade.Rank;
			Save();
		}
		public void SetBestDistance(float distance)
		{
			_bestDistance = distance;
			Save();
		}
		public void SetEasterEggAsCollected()
		{
			_easterEggBalloonCollected = true;
			Save();
		}
		public int GetRank(MazelCannonUpgrade upgrade)
		{
			// An upgrade never saved reports rank 0, which Upgrade.Load treats as nothing to
			// replay.
			if (!_upgradeRanks.ContainsKey(upgrade))
				return 0;

			return _upgradeRanks[upgrade];
		}
		public bool IsEasterEggBalloonCollected()
		{
			return _easterEggBalloonCollected;
		}
		public float GetBestDistance()
		{
			return _bestDistance;
		}

		void Save()
		{
			// Nothing is written before a successful download, including before any reply arrives,
			// so stored progress is not replaced by defaults.
			if(!_success)
				return;
			_studentDataProvider.SetValueAsync(StudentDataKey.MazelCannonData.ToString(),
				new MazelCannonDataSerializable() {
					UpgradeRanks = _upgradeRanks,
					EasterEggBalloonCollected = _easterEggBalloonCollected,
					BestDistance = _bestDistance
				});
		}
	}

	public class MazelCannonDataSerializable
	{
		public Dictionary<MazelCannonUpgrade, int> UpgradeRanks;
		public bool EasterEggBalloonCollected;
		public float BestDistance;
	}
}
