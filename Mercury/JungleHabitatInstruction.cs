/*
 * Plays voiced instructions and tutorial audio in sequence on one dialog AudioSource.
 * PlayInstruction queues clip and message pairs, and PlayTutorialAudio queues bare clips. Each
 * method starts its queue, and every clip schedules a one-shot timer that plays the next item or,
 * once the queue is empty, runs the caller's callback. Both queues share the dialog source and the
 * _pauseable flag, so the pause mode set by the latest PlayInstruction call also decides how
 * tutorial clips are played.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Mercury
{
    public class JungleHabitatInstruction : IInstruction
    {
        private IAudioSourceManager _audioSourceManager;
        private IMessageBox _messageBox;
        private ITimerFactory _timerFactory;
        private ILogger _logger;
        private AudioSource _dialogAudioSource;
        private System.Action _instructionCallback;
        private System.Action _tutorialAudioCallback;
        private Queue<InstructionData> _instructionQueue = new Queue<InstructionData>();
        private Queue<AudioClip> _tutorialAudioClipsQueue = new Queue<AudioClip>();
        /// <summary>
        /// Defaults to true and is only changed by PlayInstruction; tutorial playback reads it but
        /// never sets it.
        /// </summary>
        private bool _pauseable = true;

        public JungleHabitatInstruction(IAudioSourceManager audioSourceManager,
                                        IMessageBox messageBox,
                                        ITimerFactory timerFactory,
                                        ILogger logger,
                                        AudioSource dialogAudioSource) {
            _audioSourceManager = audioSourceManager;
            _messageBox = messageBox;
            _timerFactory = timerFactory;
            _logger = logger;
            _dialogAudioSource = dialogAudioSource;
        }

        public void PlayInstruction(AudioClip[] clips, string[] messages, bool pauseable = true,
                                     System.Action callback = null) {
            // Both values are stored before validation, so a rejected call still replaces the
            // previous pause mode and callback.
            _pauseable = pauseable;
            _instructionCallback = callback;

            if (clips.Length != messages.Length) {
                _logger.Error("Number of audio clips doesn't match number of messages for PlayInstruction!");
                return;
            }

            // Empty arrays are only logged: the queue is then cleared, nothing plays and no timer
            // is started, so the callback is not invoked.
            if (clips.Length == 0 && messages.Length == 0) {
                _logger.Error("No audio clip or message provided to PlayInstruction");                
            }

            // Clearing drops anything still pending from an earlier call. A timer already running
            // for that call still fires afterwards and then plays from the new queue.
            _instructionQueue.Clear();
            for (int i = 0; i < clips.Length; i++) {
                // A pair with a null clip or a null message is skipped rather than rejected, so
                // the queue can be shorter than the arrays.
                if (clips[i] != null && messages[i] != null) {
                    _instructionQueue.Enqueue(new InstructionData(clips[i], messages[i]));
                }
            }
            PlayInstructionQueue();
        }

        // callback is called when audio is finished playing
        public void PlayTutorialAudio(AudioClip[] clips, System.Action callback = null) {
            _tutorialAudioCallback = callback;

            if (clips.Length == 0) {
                _logger.Error("No audio clips provided to PlayTutorialAudio");
                return;
            }

            _tutorialAudioClipsQueue.Clear();
            for (int i = 0; i < clips.Length; i++) {
                _tutorialAudioClipsQueue.Enqueue(clips[i]);
            }
            PlayTutorialAudioQueue();
        }

        public void DisableTutorialMessage() {
            _messageBox.ShowTutorial(false);
        }

        private void PlayInstructionQueue() {
            if (_instructionQueue.Count > 0) {
                InstructionData instruction = _instructionQueue.Dequeue();

                // In pauseable mode the clip becomes the source's own clip and is started with
                // Play, replacing whatever the source held. Otherwise PlayOneShot layers the clip
                // without changing the source's clip.
                if (_pauseable) {
                    _dialogAudioSource.clip = instruction.Clip;
                    _dialogAudioSource.Play();
                } else {
                    _dialogAudioSource.PlayOneShot(instruction.Clip);
                }
                _audioSourceManager.DuckingOn();
                _messageBox.ShowMessage(instruction.Message, instruction.Clip.length, 1.0f);
                // The next step waits one second beyond the clip length, which leaves a gap
                // between lines. For clips of 3 s and 2 s, playback starts at 0 s and 4 s, and the
                // callback runs at 7 s. The timer's pause flag follows _pauseable.
                _timerFactory.Create(InstructionQueueCallback, instruction.Clip.length + 1.0f, false /*repeat*/, _pauseable);
            }
        }

        private void InstructionQueueCallback() {
            if (_instructionQueue.Count > 0) {
                PlayInstructionQueue();
            } else if (_instructionCallback != null) {
                _instructionCallback();
            }
        }

        private void PlayTutorialAudioQueue() {
            // Dequeue is called with no emptiness check. It is reached only from PlayTutorialAudio
            // after its length check and from TutorialAudioQueueCallback after a count check.
            AudioClip tutorialAudioClip = _tutorialAudioClipsQueue.Dequeue();
            
            if (_pauseable) {
                _dialogAudioSource.clip = tutorialAudioClip;
                _dialogAudioSource.Play();
            } else {
                _dialogAudioSource.PlayOneShot(tutorialAudioClip);
            }            
            _audioSourceManager.DuckingOn();
            // Tutorial clips chain with no extra gap, and their timers always get true as the last
            // argument, regardless of _pauseable.
            _timerFactory.Create(TutorialAudioQueueCallback, tutorialAudioClip.length, false /*repeat*/, true);
        }

        private void TutorialAudioQueueCallback() {
            if (_tutorialAudioClipsQueue.Count > 0) {
                PlayTutorialAudioQueue();
            } else if (_tutorialAudioCallback != null) {
                _tutorialAudioCallback();
            }
        }
    }
}
