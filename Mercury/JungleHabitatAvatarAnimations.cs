/*
 * Drives an avatar's idle cycle on its Animation component: footWiggle plays with FootTransition
 * queued after it, FootTransition leads into FenceTiptoe, and after a random number of tiptoe
 * lengths FootTransition runs backwards into a looping footWiggle. A single _timer serves every
 * phase and is reset at each switch.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class JungleHabitatAvatarAnimations : MonoBehaviour
    {
        private Animation _theAnimations;

        private float _timer;
        private float _randomNum;

        // Use this for initialization
        void Start()
        {
            if (gameObject.GetComponent<Animation>() == null)
            {
                Debug.Log("Attach an Animation Component to Avatar!");
                return;
            }

            _theAnimations = gameObject.GetComponent<Animation>();
            // Random.Range with int arguments excludes the upper bound, so this is a whole number
            // from 1 to 4; the tiptoe phase lasts that many clip lengths, e.g. 3 × a 2 s clip = 6
            // s.
            _randomNum = Random.Range(1, 5);
        }

        // Update is called once per frame
        void Update()
        {
            if (_theAnimations == null)
            {
                return;
            }

            // With nothing playing, as on the first frame, the wiggle-then-transition sequence
            // starts.
            if (!_theAnimations.isPlaying)
            {
                PlayTheFootWiggle();
            }

            //TimerControl 
            if (_theAnimations.IsPlaying("FootTransition") && _theAnimations["FootTransition"].speed > 0)
            {
                // Positive speed marks the forward pass; once the clip's length has elapsed the
                // avatar moves on to tiptoeing.
                _timer += Time.deltaTime;
                if (_timer >= _theAnimations["FootTransition"].length)
                {
                    _theAnimations.Play("FenceTiptoe");
                    _timer = 0;
                }
            }
            else if (_theAnimations.IsPlaying("FootTransition") && _theAnimations["FootTransition"].speed <= 0)
            {
                _timer += Time.deltaTime;
                if (_timer >= _theAnimations["FootTransition"].length)
                {
                    _theAnimations["footWiggle"].time = 0;
                    _theAnimations["footWiggle"].wrapMode = WrapMode.Loop;
                    _theAnimations.Play("footWiggle");
                    _timer = 0;
                }
            }

            if (_theAnimations.IsPlaying("FenceTiptoe"))
            {
                _timer += Time.deltaTime;
                if (_timer >= _theAnimations["FenceTiptoe"].length * _randomNum)
                {
                    // Starting at the clip's end with speed -1 plays FootTransition in reverse,
                    // which the speed <= 0 branch above then times; the speed stays -1 afterwards.
                    _theAnimations["FootTransition"].time = _theAnimations["FootTransition"].length;
                    _theAnimations["FootTransition"].speed = -1;
                    _theAnimations.Play("FootTransition");
                    _timer = 0;
                }
            }

        }

        void PlayTheFootWiggle()
        {
            _theAnimations.Play("footWiggle");
            _theAnimations.PlayQueued("FootTransition");
        }



    }
}
