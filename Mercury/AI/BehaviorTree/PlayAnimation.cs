/*
 * Plays one Animator state and reports Success once it has run far enough. OnInitialize
 * cross-fades to the state on layer 0 and records in the context whether the state name contains
 * "sit". Update waits until the animator reports the state under its layer-qualified name and
 * starts the interaction audio once on entry. It then compares normalized time with the exit
 * threshold. OnTerminate stops the audio source.
 */
using Imagine.Interface.Framework;
using UnityEngine;

namespace Imagine.Mercury.AI.BehaviorTree
{
    public class PlayAnimation : Behavior
    {
        private readonly Animator _animator;
        private readonly string _stateName;
        private AudioSource _interactionAudioSource;
        private readonly string _fullName;
        private readonly int _timesToPlay;
        private readonly float _exitTime;
        private bool _enteredMyState;
        private AudioClip _interactionAudio;

        public PlayAnimation(ILogger logger, string behaviorName, Animator animator, string animationName, 
                                AudioSource interactionAudioSource, int timesToPlay = 1, float exitTime = 0.9f, string layerName = "Base Layer") 
            : base(logger, behaviorName)
        {
            _animator = animator;
            _stateName = animationName;
            _interactionAudioSource = interactionAudioSource;
            // IsName is matched against the layer name and the state name joined by a dot, such as
            // "Base Layer.Jump".
            _fullName = layerName + "." + animationName;
            _timesToPlay = timesToPlay;

            _exitTime = exitTime;
        }

        /// <summary>
        /// The clip plays only when the state is entered, so a clip set after entry is first heard
        /// on the next run.
        /// </summary>
        public void SetInteractionAudio(AudioClip interactionAudio)
        {
            _interactionAudio = interactionAudio;
        }

        protected override void OnInitialize()
        {
            _animator.CrossFade(_stateName, .05f, 0, 0f);
            Context[MonkeyContextKeys.SittingDown_Bool.ToString()] = _stateName.ToLower().Contains("sit");
            _enteredMyState = false;
        }

        protected override Status Update()
        {
            var returnStatus = Status.Running;

            var currentAnimatorStateInfo = _animator.GetCurrentAnimatorStateInfo(0);

            // The cross-fade takes effect on a later frame, so the node returns Running until the
            // state shows up here.
            if (currentAnimatorStateInfo.IsName(_fullName))
            {
                if (!_enteredMyState && _interactionAudio != null && _interactionAudioSource != null)
                {
                    _interactionAudioSource.Stop();
                    _interactionAudioSource.clip = _interactionAudio;
                    _interactionAudioSource.Play();
                }
                _enteredMyState = true;
            }

            if (_enteredMyState)
            {
                // normalizedTime counts loops, so subtracting timesToPlay - 1 tests the last loop.
                // With 3 plays and exit 0.9, Success comes once normalizedTime passes 2.9.
                if(currentAnimatorStateInfo.normalizedTime - _timesToPlay + 1 > _exitTime)
                    returnStatus = Status.Success;
            }

            return returnStatus;
        }
            

        protected override void OnTerminate()
        {
            if(_interactionAudioSource != null)
                _interactionAudioSource.Stop();
        }
    }

}
