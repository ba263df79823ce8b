/*
 * While launched, moves this object left at SpeedX times SpeedMod and, if AdjustHeight is set,
 * shifts it by the change in HeightDifferential since Start. It is destroyed past x -60 or on game
 * reset, and it unsubscribes from reset when destroyed.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
	public class SimpleWorldObject : MonoBehaviour
	{
		[Inject]Game _game;
		
		public bool AdjustHeight = true;
		public float SpeedMod = 1;

		float _initialHeight;
		float _initialDifferential;
		bool _initialized;
		
		public void Start()
		{
			_game.OnReset += Reset;
			_initialHeight = this.transform.position.y;
			_initialDifferential = _game.HeightDifferential;
			_initialized = true;
		}

		public void Update()
		{
			if(_game.State != GameState.Launched || !_initialized)
				return;
				
			var ypos = this.transform.position.y;
			if(AdjustHeight)
				ypos = _initialHeight + _game.HeightDifferential - _initialDifferential;

			this.transform.position = new Vector3(
				this.transform.position.x - _game.SpeedX * Time.deltaTime * SpeedMod,
				ypos,
				this.transform.position.z);

			if (this.transform.position.x < -60)
				Recycle();
		}

		public void OnDestroy()
		{
			_game.OnReset -= Reset;
		}

		public virtual void Recycle()
		{
			Destroy(this.gameObject);
		}
		public void Reset()
		{
			Destroy(this.gameObject);
		}
	}
}
