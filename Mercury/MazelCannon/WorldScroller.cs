/*
 * Scrolls the main texture of this object's renderer sideways while the game is launched. The
 * accumulated offset grows by frame speed times ScrollMult, damped by 0.05; SpeedX 10, ScrollMult
 * 1 and a 0.02 s frame add 0.01.
 */
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.MazelCannon
{
    public class WorldScroller : MonoBehaviour
    {
        [Inject]
        private Game Game;
        private Renderer _rend;

        private float _offset;
        private float _speedDamp = .05f;

        public float ScrollMult;

        public void Start()
        {
            _rend = gameObject.GetComponent<Renderer>();
        }

        public void Update()
        {
            if (Game.State == GameState.Launched)
            {
                var scrollSpeed = (Game.SpeedX * Time.deltaTime) * ScrollMult;
                _offset += scrollSpeed * _speedDamp;
                _rend.material.SetTextureOffset("_MainTex", new Vector2(_offset, 0));
            }
        }
    }
}
