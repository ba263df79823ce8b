/*
 * Runs an avatar's idle animation loop, with occasional reactions to clothing changes, and times
 * each clip with a coroutine. PlayAnimation records the clip, cross-fades to it and starts
 * WaitForAnim for the clip's length. When that timer ends, HandleAnimationEnd uses _state to
 * choose the next clip, so the loop keeps itself going after the first PickNormalIdle in Start. A
 * pants, shirt or glasses event has a 10% chance to stop the running timer and play a matching
 * look clip, after which the loop returns to a normal idle.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Imagine.Interface.Factory;
using Zenject;

namespace Imagine.Mercury
{
    [RequireComponent (typeof (Animation))]
    public class AvatarCustomizationAnimations: MonoBehaviour
    {
        private enum AnimationState
        {
            NormalIdle,
            SpecialIdle,
            Reaction
        }
        private enum AnimationRequestedType
        {
            Pants,
            Shirt,
            Glasses
        }

        /// <summary>
        /// Every name in these lists, and the three look clips below, must exist on the Animation
        /// component, because PlayAnimation reads each clip's length.
        /// </summary>
        private List<string> _idleAnimations = new List<string> {"Idle1", "Idle2", "Idle3", "Idle4"};
        private List<string> _specialAnimations = new List<string> {"Yawn", "Bored1", "LookAround", "Idle5"};

        private string _lookPants = "LookPants";
        private string _lookArms = "LookArms";
        private string _lookGlasses = "GlassLook";

        private Animation _animation;

        /// <summary>
        /// Clip most recently started; IdleTransition replays it when no new idle is chosen.
        /// </summary>
        private string _currentClipName;

        private const float REACTION_ANIM_CHANCE = 0.10f;
        private const float SPECIAL_IDLE_CHANCE = 0.05f;
        /// <summary>
        /// A cumulative bound: with SPECIAL_IDLE_CHANCE it gives a fresh normal idle a 35% chance
        /// (rolls from 0.05 up to 0.40).
        /// </summary>
        private const float NEW_IDLE_CHANCE = 0.40f;

        [Inject]
        private IAvatarData _avatarData;

        [Inject]
        private IRandomFactory _randomFactory;

        /// <summary>
        /// Decides what follows the current clip. A normal idle may repeat, while a special idle or
        /// a reaction always returns to a normal idle.
        /// </summary>
        private AnimationState _state;

        [PostInject]
        public void ManualInjection()
        {
            _animation = GetComponent<Animation>();
        }

        public void Start()
        {
            _avatarData.PantsTypeSet += PantsChanged;
            _avatarData.PantsColorSet += PantsChanged;
            _avatarData.PantsPatternSet += PantsChanged;

            _avatarData.ShirtTypeSet += ShirtChanged;
            _avatarData.ShirtColorSet += ShirtChanged;
            _avatarData.ShirtPatternSet += ShirtChanged;

            _avatarData.GlassesSet += GlassesChanged;

            PickNormalIdle();
        }

        private void PantsChanged(object sender, EventArgs e)
        {
            DecideIfReact(AnimationRequestedType.Pants);
        }

        private void ShirtChanged(object sender, EventArgs e)
        {
            DecideIfReact(AnimationRequestedType.Shirt);
        }

        private void GlassesChanged(object sender, GlassesEventArgs e)
        {
            DecideIfReact(AnimationRequestedType.Glasses);
        }

        private void InterruptAnimTimer()
        {
            // Stops every WaitForAnim started by name on this behaviour, so the interrupted clip's
            // timer cannot call HandleAnimationEnd after the reaction has begun.
            StopCoroutine("WaitForAnim");
        }

        private void PickNormalIdle()
        {
            _state = AnimationState.NormalIdle;
            var randomNum = _randomFactory.Next(0, _idleAnimations.Count);
            PlayAnimation(_idleAnimations[randomNum]);
        }

        private void PickSpecialIdle()
        {
            _state = AnimationState.SpecialIdle;
            var randomNum = _randomFactory.Next(0, _specialAnimations.Count);
            PlayAnimation(_specialAnimations[randomNum]);
        }

        private void DecideIfReact(AnimationRequestedType requestedType)
        {
            var rando = _randomFactory.NextDouble();
            // With a roll of 0.07 the avatar reacts; with 0.5 the change is ignored and the
            // current clip plays on.
            if (rando < REACTION_ANIM_CHANCE)
            {
                InterruptAnimTimer();
                _state = AnimationState.Reaction;
                switch (requestedType)
                {
                    case AnimationRequestedType.Pants:
                        PlayAnimation(_lookPants);
                        break;
                    case AnimationRequestedType.Shirt:
                        PlayAnimation(_lookArms);
                        break;
                    case AnimationRequestedType.Glasses:
                        PlayAnimation(_lookGlasses);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException("requestedType");
                }
            }
        }

        private void IdleTransition()
        {
            var rando = _randomFactory.NextDouble();
            // Example: 0.03 picks a special idle, 0.2 picks a new normal idle, which may be the
            // same clip, and 0.7 (the remaining 60%) replays the current clip.
            if (rando < SPECIAL_IDLE_CHANCE)
            {
                PickSpecialIdle();
            }
            else if (rando >= SPECIAL_IDLE_CHANCE && rando < NEW_IDLE_CHANCE)
            {
                PickNormalIdle();
            }
            else
            {
                PlayAnimation(_currentClipName);
            }
        }

        private void PlayAnimation(string clipName)
        {
            _currentClipName = clipName;
            _animation.CrossFade(clipName);
            // The coroutine is started by name so that InterruptAnimTimer can stop it by name; the
            // clip length is passed as a boxed float.
            StartCoroutine("WaitForAnim", _animation.GetClip(clipName).length);
        }

        private void HandleAnimationEnd()
        {
            switch (_state)
            {
                case AnimationState.NormalIdle:
                    IdleTransition();
                    break;
                case AnimationState.SpecialIdle:
                case AnimationState.Reaction:
                    PickNormalIdle();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private System.Collections.IEnumerator WaitForAnim(object value)
        {
            var time = (float)value;
            yield return new WaitForSeconds(time);
            HandleAnimationEnd();
        }
    }
}
