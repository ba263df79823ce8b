/*
 * Drives a monkey through a tire-swing animation on the hut stored in the context. OnInitialize
 * cross-fades to the TireSwing state and finds the hut's swing-hand and jump-start targets. Update
 * then steps by the animation's normalized time: it eases onto the hand target, rides it while the
 * hut's Swing animation and looping audio run, eases toward the jump-start point, and finishes
 * above 0.99. EndSwing restores the CharacterController, stops the audio and marks the swing
 * finished. OnTerminate raises the swing-ended event to match the swing-started event OnInitialize
 * raises when a hut is found.
 */
using System;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;
using Imagine.Mercury;
using Imagine.Mercury.AI.BehaviorTree;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;

public class DoTireSwing : Behavior
{
    /// <summary>
    /// Phase boundaries as fractions of the TireSwing clip's normalized time; for example 0.5 falls
    /// between SWING_START_TIME and JUMP_OFF_TIME, the riding phase.
    /// </summary>
    private const float JUMP_START_TIME = 0.08f;
    private const float SWING_START_TIME = 0.172f;
    private const float JUMP_OFF_TIME = 0.83250f;

    private CharacterController _characterController;
    private Animator _monkeyAnimator;
    private Animator _swingAnimator;
    private Transform _transform;
    private GameObject _hut;
    private Transform _swingTarget;
    private Transform _jumpOffTarget;

    /// <summary>
    /// Guards the one-time start of the hut animation and audio within a run.
    /// </summary>
    private bool _swingStarted;
    /// <summary>
    /// Set once the animator reports the TireSwing state, so normalized time from the previous
    /// state is ignored during the cross-fade.
    /// </summary>
    private bool _enteredMyState;


    private string _tireSwing = MonkeyAnimations.TireSwing.ToString();
    private IEventBus _eventBus;

    private AudioSource _interactionAudioSource;
    private AudioClip _audioClip;

    /// <summary>
    /// True after construction, false while a swing runs, and true again after EndSwing.
    /// </summary>
    private bool _tireSwingFinished;

    public DoTireSwing(ILogger logger, string behaviorName, CharacterController characterController, Animator monkeyAnimator, Transform transform,  
        IEventBus eventBus, AudioSource interactionInteractionAudioSource, AudioClip audioClip) : base(logger, behaviorName)
    {
        _characterController = characterController;
        _tireSwingFinished = true;
        _monkeyAnimator = monkeyAnimator;
        _transform = transform;
        _eventBus = eventBus;
        _interactionAudioSource = interactionInteractionAudioSource;
        _audioClip = audioClip;
        // Looping audio keeps playing until EndSwing stops it.
        _interactionAudioSource.loop = true;
        _interactionAudioSource.rolloffMode = AudioRolloffMode.Linear;
    }

    public bool TireSwingFinished
    {
        get
        {
            // Reading the property while a swing is unfinished also sets the _initialized flag.
            if (!_tireSwingFinished)
            {
                _initialized = true;
            }
            return _tireSwingFinished;
        }
    }

    protected override void OnInitialize()
    {
        _tireSwingFinished = false;
        _monkeyAnimator.CrossFade(_tireSwing, 0.1f);
        _hut = null;
        if (Context.ContainsKey(MonkeyContextKeys.ChosenHut_GameObject.ToString()))
        {
            _hut = (GameObject)Context[MonkeyContextKeys.ChosenHut_GameObject.ToString()];
        }

        // Without a hut the targets are not looked up, and Update returns Failure on its first
        // call.
        if (_hut == null)
            return;

        _swingStarted = false;

        // Raised only when a hut was found.
        _eventBus.OnMonkeySwingStarted.RaiseEvent(null, new EventArgs());
        _enteredMyState = false;

        _swingAnimator = _hut.GetComponent<Animator>();
        // Find returns null if these child paths are missing; Update checks for that and fails.
        _swingTarget = _hut.transform.Find("joint4/joint5/joint6/SwingHandTarget");
        _jumpOffTarget = _hut.transform.Find("JumpStartPosition");

    }

    protected override Status Update()
    {
        if (_hut == null || _swingTarget == null || _jumpOffTarget == null | _swingAnimator == null)
        {
            EndSwing();
            return Status.Failure;
        }

        var animatorInfo = _monkeyAnimator.GetCurrentAnimatorStateInfo(0);

        if (animatorInfo.IsName(_tireSwing))
        {
            _enteredMyState = true;
        }

        if (_enteredMyState)
        {
            if (animatorInfo.normalizedTime > JUMP_START_TIME && animatorInfo.normalizedTime < SWING_START_TIME)
            {
                // The CharacterController is disabled while the transform is written directly;
                // EndSwing re-enables it.
                _characterController.enabled = false;
                // A Lerp factor of 0.15 each frame closes 15% of the remaining gap, so a 1 m gap
                // shrinks to 0.85 m, then 0.7225 m.
                _transform.position = Vector3.Lerp(_transform.position, _swingTarget.position, 0.15f);
                _transform.rotation = Quaternion.Lerp(_transform.rotation, _swingTarget.rotation, 0.15f);
            }
            else if (animatorInfo.normalizedTime > SWING_START_TIME && animatorInfo.normalizedTime < JUMP_OFF_TIME)
            {
                // During the ride the monkey is pinned to the hand target, which moves with the
                // hut's swing joints.
                _transform.position = _swingTarget.position;
                _transform.rotation = _swingTarget.rotation;
                if (!_swingStarted)
                {
                    // Restarts the hut's Swing state from its beginning, once per run because of
                    // _swingStarted.
                    _swingAnimator.Play("Swing", 0, 0f);
                    if (_interactionAudioSource != null)
                    {
                        _interactionAudioSource.clip = _audioClip;
                        _interactionAudioSource.Play();
                    }
                    _swingStarted = true;
                }
            }
            else if (animatorInfo.normalizedTime > JUMP_OFF_TIME)
            {
                _transform.position = Vector3.Lerp(_transform.position, _jumpOffTarget.position, 0.15f);
                _transform.rotation = Quaternion.Lerp(_transform.rotation, _jumpOffTarget.rotation, 0.15f);
            }

            // Near the end of the clip the swing ends with Success; until then Update keeps
            // returning Running.
            if (animatorInfo.normalizedTime > 0.99f)
            {
                EndSwing();
                return Status.Success;
            }
        }

        return Status.Running;
    }

    private void EndSwing()
    {
        _characterController.enabled = true;
        if (_interactionAudioSource != null)
        {
            _interactionAudioSource.Stop();
        }
        _tireSwingFinished = true;
    }

    protected override void OnTerminate()
    {
        // Pairs with the swing-started event raised in OnInitialize.
        _eventBus.OnMonkeySwingEnded.RaiseEvent(null, new EventArgs());
    }
}
