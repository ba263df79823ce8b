/*
 * Runs the high score celebration once DoCelebration is called: each frame it keeps its offset
 * from the player, shows the flag and best-distance text after 0.2 s, and starts the fireworks
 * after 0.7 s. When the fireworks report they have finished, it stops, clears its timer and raises
 * FinishedCelebrating. A game reset hides the flag and text and cancels any celebration. The
 * best-distance labels are also refreshed when the saved data finishes downloading.
 */
using System;
using QuaviTix.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class HighScoreCelebration : MonoBehaviour, ICelebration
    {
		[Inject] Game _game;
        [Inject] MazelCannonData _mazelCannonData;
		
		public event Action FinishedCelebrating;
		public FireworksCelebration Fireworks;
		public Transform Player;
		public GameObject HighScoreFlag;
		public GameObject HighScoreCelebrationText;
		public Text[] HighScoreText;
		
		bool _celebrating = false;
		public bool IsCelebrating { get { return _celebrating; } }
		float _delayTimer = 0;
		const float FlagDelay = 0.2f;
		const float FireworksDelay = 0.7f;
		Vector3 _offset;

		void Start()
        {
            _game.OnReset += Reset;
            _mazelCannonData.Downloaded += SetHighScoreText;
			Fireworks.FinishedCelebrating += FireworksFinished;
			Reset();
			// The offset is captured once, so Update keeps this object at the same position
			// relative to the player as in the scene.
			_offset = this.transform.position - Player.position;
		}

		void FireworksFinished()
		{
			_celebrating = false;
			_delayTimer = 0;
			FinishedCelebrating.RaiseAction();
		}
        void Update()
        {
			if(!_celebrating)
				return;

			this.transform.position = Player.position + _offset;
			_delayTimer += Time.deltaTime;
			if(_delayTimer > FlagDelay)
			{
				// Once past the delay, the text is reformatted and the objects re-enabled on every
				// frame for the rest of the celebration.
				SetHighScoreText();
				HighScoreCelebrationText.SetActive(true);
				HighScoreFlag.SetActive(true);
			}
			if(_delayTimer > FireworksDelay)
			{
				// The IsCelebrating check keeps the fireworks from being restarted on every frame
				// after the 0.7 s mark.
				if(!Fireworks.IsCelebrating)
					Fireworks.DoCelebration();
			}
        }
		public void DoCelebration()
		{
			_celebrating = true;
		}
        public void Reset()
        {
			SetHighScoreText();
			_celebrating = false;
			_delayTimer = 0;
			HighScoreFlag.SetActive(false);
			HighScoreCelebrationText.SetActive(false);
		}

		void SetHighScoreText()
		{
			foreach(var elem in HighScoreText)
				elem.text = string.Format("{0:0.0}", _game.BestDistance);
		}
    }
}
