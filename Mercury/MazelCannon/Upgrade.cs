using Imagine.Interface;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    /// <summary>
    /// Base shop upgrade: Buy raises Rank, charges the current Cost in booster bits unless loading,
    /// and saves the rank. Load replays the saved rank through Buy(true), so subclasses reapply
    /// their effects without charging.
    /// </summary>
    public class Upgrade : MonoBehaviour
    {
        [Inject] private IStudentData _studentData;
        [Inject] private MazelCannonData _mazelCannonData;

		public MazelCannonUpgrade Name;
		public int Rank;
		public int Maxranks;

		public int[] Prices;

		public int LevelRequirement;

		public virtual void Start()
		{
			
		}
		/// <summary>
		/// Ranks 0 and 1 use price 0, rank r uses price r-1, capped at the last price: three prices
		/// at rank 5 give index 2.
		/// </summary>
		int _costIndex { get{ if (Rank-1 >= Prices.Length) return Prices.Length - 1; if (Rank == 0) return 0; return Rank-1;}}
		public int Cost { get {return Prices[_costIndex];}}


        public virtual void Buy(bool loading = false)
        {
			Rank++;
			if (!loading)
				_studentData.RemoveBoosterBits(Cost);
            Save();
        }

		public void Save()
		{
			_mazelCannonData.SaveUpgrade(this);
		}

		public void Load()
		{
			var savedRank = _mazelCannonData.GetRank(Name);
			if (savedRank <= 0)
			    return;
			for (int i = 0; i < savedRank; i++)
				Buy(true);
		}
    }
}
