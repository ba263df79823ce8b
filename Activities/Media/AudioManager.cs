/*
 * Plays instruction audio sequences one clip at a time on a single main channel, and runs sound
 * effects on separate channels that play alongside it. Every Play, PlayInstruction and replay call
 * goes through PlayNewAudioInSequence, which ends any sequence still playing, builds an
 * AudioSequenceHelper and starts the first clip through PlayNextAudio. After that, Update calls
 * GameLoop every frame; it notices when the main channel has stopped and plays the next clip until
 * the helper returns none, and then SequenceStopped raises the stop events and clears the sequence
 * state. GameLoop also raises cue points, counts running time per channel in _channelAudioTimes so
 * clips that run well past their length are stopped, and removes finished sound effect channels. A
 * sequence can ask for all listed sound effects to be paused while it plays; the cooldown timer
 * resumes them once the manager is finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuaviTix;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;
using Imagine.Activities.Media.AudioFiles;
using ILogger = Imagine.Interface.Framework.ILogger;

namespace Imagine.Activities.Media
{
    /// <summary>
    /// All state lives on this instance and is advanced by the per-frame Update, so clip changes,
    /// cue points and sfx clean-up only happen while the component is being updated.
    /// </summary>
    public class AudioManager : ComponentBase, IAudioManager
    {
        /// <summary>
        /// Returned by GetFadeL1TimesThrough.
        /// </summary>
        public const int FADE_L1_TIMES_THROUGH = 1;
        public const int FADE_L1BUTTON_TIMES_THROUGH = 2;
        private readonly IMediaSet _mediaSet;
        /// <summary>
        /// Passed to each AudioSequenceHelper created for a new sequence.
        /// </summary>
        private readonly int _timesThrough;
        private readonly ISoundChannelFactory _soundChannelFactory;
        private readonly ITime _time;
        private readonly ILogger _logger;
        private readonly IAudioFactory _audioFactory;
        private readonly IMediaElementLoaderFactory _mediaElementLoaderFactory;
        /// <summary>
        /// Given every instruction through HandlePlayInstruction while set; Dispose clears it,
        /// after which PlayInstruction skips that call.
        /// </summary>
        private NavBar _navBar;
        private readonly IStub _stub;

        // Main channel used for instruction audio that should block all other audio channels
        protected readonly IAudioSource MainChannel;

        /// <summary>
        /// The sequence the ReplayLastInstruction methods play again; set by PlayInstruction and
        /// SetLastInstruction, never by plain Play.
        /// </summary>
        private AudioSequence _lastInstruction;
        /// <summary>
        /// Cleared by SequenceStopped; a non-null value while the main channel is playing makes the
        /// next play call end this sequence first.
        /// </summary>
        private AudioSequence _currentSequencePlaying;
        private AudioSequencePlayingMode _currentSequencePlayingMode;
        /// <summary>
        /// When true, PlayNextAudio plays no further clip and ends the sequence instead, and the
        /// stop event reports the sequence as interrupted.
        /// </summary>
        private bool _currentSequenceInterrupted;

        /// <summary>
        /// Filled from the helper by PlayNextAudio and set to null once the sequence has been
        /// cleared.
        /// </summary>
        private IAudio _currentAudioPlaying;
        private AudioRecord _currentAudioRecordPlaying;
        /// <summary>
        /// The last cue point reported for the current clip; reset to null whenever a clip starts,
        /// so a cue that is still the latest one passed is not raised again.
        /// </summary>
        private CuePoint _currentCue;

        /// <summary>
        /// Running-time bookkeeping for one channel, counted in milliseconds from frame deltas
        /// rather than read back from the channel.
        /// </summary>
        private class AudioTimes
        {
            /// <summary>
            /// Grace period past the expected length. Example: a 3.5 s clip gives ExpectedTime
            /// 3500, so Expired turns true once CurrentlyRunningTime exceeds 5500.
            /// </summary>
            public const int ClipLengthBuffer = 2000;
            public int ExpectedTime { get; set; }
            public int CurrentlyRunningTime { get; set; }
            /// <summary>
            /// The comparison is strict, so at exactly ExpectedTime + 2000 the entry is not yet
            /// expired. When the expected time could not be determined it is 0, and the entry
            /// expires after more than 2000 ms of running.
            /// </summary>
            public bool Expired { get
                                  {
                                      return CurrentlyRunningTime > ExpectedTime + ClipLengthBuffer;
                                  }
            }
        }

        /// <summary>
        /// Keyed by audio source: the main channel has an entry while a clip runs, non-looping sfx
        /// get one when started, and entries are removed when a channel finishes. An sfx channel
        /// without an entry is never force-finished.
        /// </summary>
        private readonly Dictionary<IAudioSource, AudioTimes> _channelAudioTimes;
        /// <summary>
        /// Lets a derived class switch off the forced stop of overrunning audio; running time is
        /// still counted either way.
        /// </summary>
        protected bool CheckAudioTimes;
        /// <summary>
        /// Set by InterruptAudio and passed in the AudioStopped arguments for the current clip;
        /// cleared when the next clip starts.
        /// </summary>
        private bool _currentAudioInterrupted;

        /// <summary>
        /// Replaced for each new non-null sequence; PlayNextAudio pulls clips from it in turn.
        /// </summary>
        private AudioSequenceHelper _audioSequenceHelper;

        // List of all the different sound effect channels (a channel for each sound effect being played).
        private readonly List<IAudio> _sfxChannels;

        // The single channel used for the looping sound effects. Is a wrapper around a single sound effect channel which itself can switch between multiple sound effects.
        private IAudio _singleSoundFxChannel;

        /// <summary>
        /// Whether the current sequence asked for the listed sfx to be paused while it plays.
        /// </summary>
        private bool _pauseAllSfx;
        /// <summary>
        /// Whether PauseAllSfx has paused the sfx and ResumeAllSfx has not yet run; stops
        /// PlayNextAudio from pausing them again for every clip.
        /// </summary>
        private bool _pausedAllSfx;
        /// <summary>
        /// Started by SequenceStopped when the sequence paused sfx; its handler resumes them only
        /// if no new sequence has started by the time it fires.
        /// </summary>
        private readonly IActivityTimer _pauseSfxCoolDownTimer;

        public AudioManager(GameObjectBase gameObjectBase, ITime time, IMediaSet mediaSet, int timesThrough, ISoundChannelFactory factory, ILogger logger, IAudioFactory audioFactory, IMediaElementLoaderFactory mediaElementLoaderFactory,
            NavBar navBar, IStub stub, IActivityTimerFactory activityTimerFactory)
            :base(gameObjectBase)
        {
            GameObject.Name = "AudioManager";
            _time = time;
            _logger = logger;
            _audioFactory = audioFactory;
            _mediaElementLoaderFactory = mediaElementLoaderFactory;
            _navBar = navBar;
            _stub = stub;
            _mediaSet = mediaSet;
            _timesThrough = timesThrough;
            _soundChannelFactory = factory;

            // Created once and reused for every clip of every sequence; PlayNextAudio assigns it
            // to each clip before playing.
            MainChannel = _soundChannelFactory.Create("MainChannel").AudioSource;
            _sfxChannels = new List<IAudio>();
            _channelAudioTimes = new Dictionary<IAudioSource, AudioTimes>();
            _pauseSfxCoolDownTimer =
                activityTimerFactory.Create(
                    250, PauseSfxTimerEventHandler,
                    false);
            // Overrunning audio is force-stopped by default.
            CheckAudioTimes = true;
        }

        public event AudioEventHandler AudioStarted;
        public event AudioEventHandler AudioStopped;
        public event AudioSequenceEventHandler AudioSequenceStarted;
        public event AudioSequenceEventHandler AudioSequenceStopped;
        /// <summary>
        /// Set true by SequenceStopped and false when a new sequence starts or PlayBytes is called;
        /// while false, GameLoop tracks the main channel each frame.
        /// </summary>
        public bool IsFinished { get; set; }

        /// <summary>
        /// If a new sequence started before this tick, IsFinished is false and the sfx stay paused
        /// for it.
        /// </summary>
        private void PauseSfxTimerEventHandler(object sender, ActivityTimerEventArgs activityTimerEventArgs)
        {
            if (IsFinished)
            {
                ResumeAllSfx();
            }
        }

        public AudioWaitEvent Play(string audioName, AudioType audioType, bool pauseAllSfxWhilePlaying = false)
        {
            // Wraps the single clip looked up in the media set in a one-item sequence, so it takes
            // the same path as a full sequence.
            var audioSequence = new AudioSequence(new []{_audioFactory.Create(_mediaSet, audioName, audioType)});
            return Play(audioSequence, pauseAllSfxWhilePlaying);
        }

        public AudioWaitEvent Play(IAudio audio, bool pauseAllSfxWhilePlaying = false)
        {
            var audioSequence = new AudioSequence(new [] { audio });
            return Play(audioSequence, pauseAllSfxWhilePlaying);
        }

        public AudioWaitEvent Play(AudioSequence audioSequence, bool pauseAllSfxWhilePlaying = false)
        {
            return PlayNewAudioInSequence(audioSequence, AudioSequencePlayingMode.Play, pauseAllSfxWhilePlaying);
        }

        /// <summary>
        /// Replays pass the current pause flag, not the one the instruction was first played with.
        /// If no instruction has been set, a null sequence is passed and no new helper is created.
        /// </summary>
        public AudioWaitEvent ReplayLastInstruction()
        {
            return PlayNewAudioInSequence(_lastInstruction, AudioSequencePlayingMode.Replay, _pauseAllSfx);
        }

        public AudioWaitEvent ReplayLastInstructionL1()
        {
            return PlayNewAudioInSequence(_lastInstruction, AudioSequencePlayingMode.L1Replay, _pauseAllSfx);
        }

        public virtual AudioWaitEvent ReplayLastInstructionTimeOut()
        {
            return PlayNewAudioInSequence(_lastInstruction, AudioSequencePlayingMode.Timeout, _pauseAllSfx);
        }

        /// <summary>
        /// Plays a clip directly on a new sfx channel. No running-time entry is made, so it is
        /// never force-finished and leaves the list only once its source reports it has been
        /// played.
        /// </summary>
        public void Play(string audioName, IAudioClip audioClip)
        {
            var channel = _soundChannelFactory.Create(audioName);
            channel.AudioSource.Clip = audioClip;

            var audio = _audioFactory.Create(channel, null);
            audio.Play();
            _sfxChannels.Add(audio);
        }

        /// <summary>
        /// Order matters here: the old sequence is ended and its stop events raised before the
        /// fields are overwritten, the pause flag is settled before the first clip can pause sfx,
        /// and the start events fire before PlayNextAudio so listeners see the sequence start
        /// before its first clip.
        /// </summary>
        private AudioWaitEvent PlayNewAudioInSequence(AudioSequence audioSequence, AudioSequencePlayingMode audioSequencePlayingMode, bool pauseAllSfxWhilePlaying = false)
        {
            // Only a main channel that is still playing counts as an interruption; a finished or
            // paused one is simply replaced.
            if (MainChannel.IsPlaying)
            {
                _currentSequenceInterrupted = true;
                if (_currentAudioPlaying != null || _currentSequencePlaying != null)
                {
                    // Ends the old sequence while the interrupted flag is set, so its stop events
                    // report it as cut off.
                    SequenceStopped();
                }
            }

            // Sfx paused by the previous sequence are not kept paused for one that does not pause
            // them; the cooldown would find this one playing and never resume them.
            if (_pauseAllSfx && _pausedAllSfx && !pauseAllSfxWhilePlaying)
            {
                ResumeAllSfx();
            }

            // The flag now belongs to the new sequence and decides whether its first clip pauses
            // the sfx.
            _pauseAllSfx = pauseAllSfxWhilePlaying;

            _currentSequencePlaying = audioSequence;
            _currentSequencePlayingMode = audioSequencePlayingMode;

            // The interrupted flag set above applied only to the old sequence; it is cleared so
            // the new one can play.
            _currentSequenceInterrupted = false;
            IsFinished = false;

            if (AudioSequenceStarted != null)
            {
                AudioSequenceStarted(null, new AudioSequenceEventArgs(_currentSequencePlaying, _currentSequencePlayingMode, false));
            }

            if (_currentSequencePlaying != null)
            {
                _currentSequencePlaying.RaiseStartedEvent(null, new AudioSequenceEventArgs(_currentSequencePlaying, _currentSequencePlayingMode, false));
                // A new helper is made only for a non-null sequence.
                _audioSequenceHelper = new AudioSequenceHelper(_logger, _timesThrough, _currentSequencePlaying, _currentSequencePlayingMode, _stub);
            }
            
            // Either starts the first clip or, when there is none, ends the sequence straight
            // away.
            PlayNextAudio();

            return new AudioWaitEvent(this);
        }

        /// <summary>
        /// This adds some extra instruction behaviour on top of the Play() method
        /// </summary>
        public AudioWaitEvent PlayInstruction(string audioName, AudioType audioType, bool pauseAllSfxWhilePlaying = false)
        {
            var audioSequence = new AudioSequence(new[] { _audioFactory.Create(_mediaSet, audioName, audioType) });
            return PlayInstruction(audioSequence, pauseAllSfxWhilePlaying);
        }

        /// <summary>
        /// This adds some extra instruction behaviour on top of the Play() method
        /// </summary>
        public AudioWaitEvent PlayInstruction(IAudio audio, bool pauseAllSfxWhilePlaying = false)
        {
            var audioSequence = new AudioSequence(new[] { audio });
            return PlayInstruction(audioSequence, pauseAllSfxWhilePlaying);
        }

        /// <summary>
        /// This adds some extra instruction behaviour on top of the Play() method
        /// </summary>
        public AudioWaitEvent PlayInstruction(AudioSequence audioSequence, bool pauseAllSfxWhilePlaying = false)
        {
            // The nav bar receives the sequence before it is recorded and played.
            if (_navBar != null)
            {
                _navBar.HandlePlayInstruction(audioSequence);
            }

            // Recording it before playing means a replay requested during this playback repeats
            // this instruction.
            SetLastInstruction(audioSequence);
            return Play(audioSequence, pauseAllSfxWhilePlaying);
        }

        public AudioWaitEvent PlayBytes(byte[] bytes)
        {
            // Marks the manager unfinished, so on the next frame GameLoop resumes its main-channel
            // handling.
            IsFinished = false;
            return new AudioWaitEvent(this);
        }

        public AudioSequence GetLastInstruction()
        {
            return _lastInstruction;
        }

        public void SetLastInstruction(string audioName, AudioType audioType)
        {
            SetLastInstruction(new AudioSequence(new[] { _audioFactory.Create(_mediaSet, audioName, audioType) }));
        }

        public void SetLastInstruction(IAudio audio)
        {
            SetLastInstruction(new AudioSequence(new[] { audio }));
        }

        public void SetLastInstruction(AudioSequence audioSequence)
        {
            _lastInstruction = audioSequence;
        }

        /// <summary>
        /// Plays a simple sound effect.
        /// Does not stop whatever is already playing.
        /// </summary>
        public SfxWaitEvent PlaySfx(string sfx)
        {
            // Each call gets a channel of its own, so the same sfx can play several times at once.
            var channel = _soundChannelFactory.Create(sfx);
            var record = _mediaSet.LookupAudio(sfx);
            var mediaElementLoader = _mediaElementLoaderFactory.Create(record);

            // Playback still goes ahead after the warning.
            if (!mediaElementLoader.CheckDownloadStatus())
            {
                _logger.WarnFormat("Trying to play sfx [{0}] before it is downloaded.", sfx);
            }

            // If the MediaElement is null then it's probably loaded via the ExternalMediaSet and will have an
            // AudioSource attached to it already so both cases are being catered for here.
            if (mediaElementLoader.MediaElement != null)
            {
                channel.AudioSource.Clip = ((AudioElement)mediaElementLoader.MediaElement).Clip;
            }

            var audio = _audioFactory.Create(channel, null);
            // The running-time entry lets GameLoop force the channel finished once it runs more
            // than 2000 ms past its clip length.
            var expectedAudioTime = GetExpectedAudioTimeInMs(record);
            _channelAudioTimes[channel.AudioSource] = new AudioTimes { CurrentlyRunningTime = 0, ExpectedTime = expectedAudioTime };
            audio.Play();
            _sfxChannels.Add(audio);

            return new SfxWaitEvent(channel);
        }

        /// <summary>
        /// Plays a sound effect from an IAudio.
        /// Does not stop whatever is already playing.
        /// </summary>
        public SfxWaitEvent PlaySfx(IAudio audio, float volume = 0.5f, bool loop = false, bool singleChannel = false)
        {
            // Only one single-channel sfx exists at a time: a new one stops and disposes the
            // previous one. It is kept outside _sfxChannels, so PauseAllSfx, ResumeAllSfx and
            // name-based pausing do not reach it.
            if (singleChannel)
            {
                if (_singleSoundFxChannel != null)
                {
                    _singleSoundFxChannel.Stop();
                    _singleSoundFxChannel.Dispose();
                }
                _singleSoundFxChannel = CreateAndPlaySfx(audio, volume, loop);
                return new SfxWaitEvent(_singleSoundFxChannel.GetSoundChannel());
            }
            var newSound = CreateAndPlaySfx(audio, volume, loop);
            _sfxChannels.Add(newSound);
            return new SfxWaitEvent(newSound.GetSoundChannel());
        }

        public IAudio GetSingleSoundFxChannel()
        {
            return _singleSoundFxChannel;
        }

        /// <summary>
        /// Builds a channel for the named sfx from the audio's own media set, sets volume and loop,
        /// starts it and raises the started event; the caller decides where the returned audio is
        /// kept.
        /// </summary>
        private IAudio CreateAndPlaySfx(IAudio sfxAudio, float volume, bool loop)
        {
            var channel = _soundChannelFactory.Create(sfxAudio.AudioName);
            var record = sfxAudio.MediaSet.LookupAudio(sfxAudio.AudioName);
            var mediaElementLoader = _mediaElementLoaderFactory.Create(record);

            if (!mediaElementLoader.CheckDownloadStatus())
            {
                _logger.WarnFormat("Trying to play sfx [{0}] before it is downloaded.", sfxAudio.AudioName);
            }

            // If the MediaElement is null then it's probably loaded via the ExternalMediaSet and will have an
            // AudioSource attached to it already so both cases are being catered for here.
            if (mediaElementLoader.MediaElement != null)
            {
                channel.AudioSource.Clip = ((AudioElement)mediaElementLoader.MediaElement).Clip;
            }

            channel.AudioSource.Volume = volume;
            channel.AudioSource.Loop = loop;

            var audio = _audioFactory.Create(channel, sfxAudio.AudioName);
            audio.Play();

            // Add all non-looping ones to our non-looping sfx audio time dictionary...
            if (!loop)
            {
                // Looping channels get no entry, so they are never force-finished and run until
                // stopped.
                var expectedAudioTime = GetExpectedAudioTimeInMs(record);
                _channelAudioTimes[channel.AudioSource] = new AudioTimes { CurrentlyRunningTime = 0, ExpectedTime = expectedAudioTime };
            }

            // The started event is raised on the IAudio passed in, not on the new channel audio
            // that is returned.
            sfxAudio.RaiseStartedEvent(null, new AudioEventArgs(sfxAudio, null, false));

            return audio;
        }

        /// <summary>
        /// With singleChannel the name is ignored and whatever plays on the single channel is
        /// paused.
        /// </summary>
        public void PauseSfx(string sfxName, bool singleChannel = false)
        {
            // Single channel sfx...
            if(singleChannel)
            {
                if (_singleSoundFxChannel != null)
                {
                    _singleSoundFxChannel.Pause();
                }
                else
                {
                    _logger.Warning("Couldn't pause sfx. No single channel sfx playing.");
                }
            }
            // Non-single channel sfx...
            else
            {
                var found = false;
                // Every listed sfx channel with this name is paused, not only the first match.
                foreach (var sfxChannel in _sfxChannels.Where(sfxChannel => sfxChannel.AudioName == sfxName))
                {
                    sfxChannel.Pause();
                    found = true;
                }
                if(!found)
                {
                    _logger.WarnFormat("Couldn't pause sfx. No sfx playing matching the name: {0}", sfxName);
                }
            }
        }

        public void PauseSfx(IAudio audio, bool singleChannel = false)
        {
            PauseSfx(audio.AudioName, singleChannel);
        }

        /// <summary>
        /// Mirrors PauseSfx: by name, every match resumes; with singleChannel the name is ignored.
        /// </summary>
        public void ResumeSfx(string sfxName, bool singleChannel = false)
        {
            // Single channel sfx...
            if (singleChannel)
            {
                if (_singleSoundFxChannel != null)
                {
                    _singleSoundFxChannel.Resume();
                }
                else
                {
                    _logger.Warning("Couldn't resume sfx. No single channel sfx paused.");
                }
            }
            // Non-single channel sfx...
            else
            {
                var found = false;
                foreach (var sfxChannel in _sfxChannels.Where(sfxChannel => sfxChannel.AudioName == sfxName))
                {
                    sfxChannel.Resume();
                    found = true;
                }
                if (!found)
                {
                    _logger.WarnFormat("Couldn't resume sfx. No sfx playing matching the name: {0}", sfxName);
                }
            }
        }

        public void ResumeSfx(IAudio audio, bool singleChannel = false)
        {
            ResumeSfx(audio.AudioName, singleChannel);
        }

        /// <summary>
        /// Pauses only the listed sfx; the single channel and the main channel keep playing.
        /// </summary>
        public void PauseAllSfx()
        {
            _pausedAllSfx = true;
            foreach (var sfxChannel in _sfxChannels)
            {
                sfxChannel.Pause();
            }
        }

        /// <summary>
        /// Resumes every listed channel, including ones that were paused one by one through
        /// PauseSfx.
        /// </summary>
        public void ResumeAllSfx()
        {
            foreach (var sfxChannel in _sfxChannels)
            {
                sfxChannel.Resume();
            }

            _pausedAllSfx = false;
        }

        public void SetLoopSfxChannel(bool loop)
        {
            if (_singleSoundFxChannel != null)
            {
                _singleSoundFxChannel.SetLoop(loop);
            }
        }

        /// <summary>
        /// Stops only the current clip: GameLoop then finds the channel stopped, reports the clip
        /// as interrupted and moves on to the next clip of the sequence.
        /// </summary>
        public void InterruptAudio()
        {
            _currentAudioInterrupted = true;
            MainChannel.Stop();
        }

        public int GetFadeL1TimesThrough()
        {
            return FADE_L1_TIMES_THROUGH;
        }

        /// <summary>
        /// Marking the sequence first makes the PlayNextAudio call that follows the stop end the
        /// sequence instead of playing the next clip, and SequenceStopped reports it as
        /// interrupted.
        /// </summary>
        public void InterruptAudioSequence()
        {
            _currentSequenceInterrupted = true;
            InterruptAudio();
        }

        /// <summary>
        /// Interrupt the audio channel used for sound effects.
        /// </summary>
        public void InterruptSfxChannel()
        {
            InterruptSingleChannelSfx();
            InterruptNonSingleChannelSfx();
        }

        /// <summary>
        /// Interrupt only the single channel sfx.
        /// </summary>
        public void InterruptSingleChannelSfx()
        {
            if (_singleSoundFxChannel != null)
            {
                _singleSoundFxChannel.Stop();
                _singleSoundFxChannel.Dispose();
                _singleSoundFxChannel = null;
            }
        }

        /// <summary>
        /// Interrupt only the non-single channel sfx.
        /// </summary>
        public void InterruptNonSingleChannelSfx()
        {
            // The channels are stopped and disposed but stay in the list; nothing is removed from
            // it here.
            foreach (var sfxChannel in _sfxChannels)
            {
                sfxChannel.Stop();
                sfxChannel.Dispose();
            }
        }

        /// <summary>
        /// Interrupts all sound and audio being played on the audio manager.
        /// </summary>
        public void InterruptAllAudio()
        {
            InterruptAudioSequence();
            InterruptSfxChannel();
        }

        /// <summary>
        /// Plays the next audio from the audio sequence.
        /// </summary>
        private void PlayNextAudio()
        {
            // Without a helper the current audio fields keep their values.
            if (_audioSequenceHelper != null)
            {
                _audioSequenceHelper.GetNextAudio(out _currentAudioPlaying, out _currentAudioRecordPlaying);
            }

            // A sequence marked interrupted ends here even when clips remain.
            if (_currentAudioPlaying != null && !_currentSequenceInterrupted)
            {
                _currentAudioInterrupted = false;
                // Every clip of every sequence plays through the same main channel.
                _currentAudioPlaying.SetAudioSource(MainChannel);

                _logger.DebugFormat("Playing audio {0}", _currentAudioPlaying.AudioName);

                // Handling when the MediaElement is null because it was an external sound file which was decided at compile time...
                var mediaElementLoader = _mediaElementLoaderFactory.Create(_currentAudioRecordPlaying);

                if (!mediaElementLoader.CheckDownloadStatus())
                {
                    _logger.WarnFormat("Trying to play audio [{0}] before it is downloaded.", _currentAudioPlaying.AudioName);
                }

                // Sfx are paused just before the first clip that needs it; later clips find
                // _pausedAllSfx set and skip this.
                if(_pauseAllSfx && !_pausedAllSfx)
                {
                    _pauseSfxCoolDownTimer.Stop(); // just in case it's started before the audio has stopped
                    PauseAllSfx();
                }

                // With no media element the clip already on the channel is kept.
                if (mediaElementLoader.MediaElement != null)
                {
                    MainChannel.Clip = ((AudioElement)mediaElementLoader.MediaElement).Clip;
                }

                _currentAudioPlaying.Play();
                // Timing restarts at 0 for each clip, replacing the previous clip's entry.
                _channelAudioTimes[MainChannel] = new AudioTimes { CurrentlyRunningTime = 0, ExpectedTime = GetExpectedAudioTimeInMs(_currentAudioRecordPlaying) };
                _currentCue = null;

                if (AudioStarted != null)
                {
                    AudioStarted(null, new AudioEventArgs(_currentAudioPlaying, _currentAudioRecordPlaying, false));
                }

                _currentAudioPlaying.RaiseStartedEvent(null, new AudioEventArgs(_currentAudioPlaying, _currentAudioRecordPlaying, false));
            }
            else
            {
                // Reached when the helper has no more clips or the sequence was interrupted.
                SequenceStopped();
            }
        }

        /// <summary>
        /// After a sequence or a piece of audio in a sequence has finished...
        /// </summary>
        private void SequenceStopped()
        {
            // Set first so the cooldown handler and any stop handler that checks IsFinished see
            // the sequence as done.
            IsFinished = true;

            // Snapshots used below to detect whether a stop handler started new audio.
            var lastPlayedSequence = _currentSequencePlaying;
            var lastPlayedAudio = _currentAudioPlaying;

            var sequenceOrAudioChanged = false;

            if (_currentSequencePlaying != null)
            {
                if (AudioSequenceStopped != null)
                {
                    AudioSequenceStopped(null, new AudioSequenceEventArgs(_currentSequencePlaying, _currentSequencePlayingMode, _currentSequenceInterrupted));
                }

                _currentSequencePlaying.RaiseStoppedEvent(null, new AudioSequenceEventArgs(_currentSequencePlaying, _currentSequencePlayingMode, _currentSequenceInterrupted));

                // A handler that called Play during the event has replaced the current sequence,
                // which this comparison detects.
                if (lastPlayedSequence != _currentSequencePlaying)
                {
                    sequenceOrAudioChanged = true;
                }
            }

            if (_currentAudioPlaying != null)
            {
                _logger.Debug(string.Format("Finished playing audio: '{0}'", _currentAudioRecordPlaying.Name));

                if (AudioStopped != null)
                {
                    AudioStopped(null, new AudioEventArgs(_currentAudioPlaying, _currentAudioRecordPlaying, _currentAudioInterrupted));
                }

                _currentAudioPlaying.RaiseStoppedEvent(null, new AudioEventArgs(_currentAudioPlaying, _currentAudioRecordPlaying, _currentAudioInterrupted));

                if (lastPlayedAudio != _currentAudioPlaying)
                {
                    sequenceOrAudioChanged = true;
                }
            }

            // Starts the cooldown after which sfx paused by this sequence may resume; stopping
            // first leaves a single pending tick.
            if(_pauseAllSfx)
            {
                _pauseSfxCoolDownTimer.Stop(); // just in case it's started when it's not supposed to be
                _pauseSfxCoolDownTimer.Start();
            }

            // If a stop handler started new audio, the fields now belong to it and must not be
            // cleared.
            if (sequenceOrAudioChanged)
            {
                return;
            }

            _currentSequencePlaying = null;
            _currentSequenceInterrupted = false;
            _currentAudioPlaying = null;

            if (_channelAudioTimes.ContainsKey(MainChannel))
            {
                _channelAudioTimes.Remove(MainChannel);
            }

            // The main channel stays empty until the next clip assigns one.
            MainChannel.Clip = null;
        }

        protected void GameLoop(float deltaTime)
        {
            // Frame time in whole milliseconds; a 0.0166 s frame gives 16.6, rounded to 17.
            var deltaTimeInMs = (int)Math.Round(deltaTime * 1000);

            // Main channel...
            if (!IsFinished)
            {
                // The counter advances on every frame until IsFinished, except frames where the
                // channel is paused.
                if (_channelAudioTimes.ContainsKey(MainChannel) && !MainChannel.IsPaused)
                {
                    _channelAudioTimes[MainChannel].CurrentlyRunningTime += deltaTimeInMs;
                }

                // The current audio has finished, so move on to the next one in the sequence...
                if (!MainChannel.IsPlaying && !MainChannel.IsPaused)
                {
                    // Both must be set because the record is used in the log and the events; on
                    // the first frame after a cleared sequence they are null and only
                    // PlayNextAudio runs.
                    if (_currentAudioPlaying != null && _currentAudioRecordPlaying != null)
                    {
                        _logger.Debug(string.Format("Finished playing audio: '{0}'", _currentAudioRecordPlaying.Name));

                        if (AudioStopped != null)
                        {
                            AudioStopped(null, new AudioEventArgs(_currentAudioPlaying, _currentAudioRecordPlaying, _currentAudioInterrupted));
                        }

                        _currentAudioPlaying.RaiseStoppedEvent(null, new AudioEventArgs(_currentAudioPlaying, _currentAudioRecordPlaying, _currentAudioInterrupted));
                    }

                    // Pulls the next clip or ends the sequence.
                    PlayNextAudio();
                }
                // Still playing, so check the cue points...
                else if (_currentAudioRecordPlaying != null)
                {
                    var mediaElementLoader = _mediaElementLoaderFactory.Create(_currentAudioRecordPlaying);

                    if (!mediaElementLoader.CheckDownloadStatus())
                    {
                        _logger.WarnFormat("Trying to access cue points of audio [{0}] before it is downloaded.", _currentAudioRecordPlaying.Name);
                    }

                    // Cue points are read only when the media element exists.
                    var cuePoints = mediaElementLoader.MediaElement == null ? null : ((AudioElement)mediaElementLoader.MediaElement).CuePoints;

                    if (cuePoints != null && cuePoints.Count > 0 && !MainChannel.IsPaused)
                    {
                        // Scans all cue points and keeps the last one in list order whose time has
                        // been passed; with cue times 1000 and 3000 and a running time of 2500,
                        // the 1000 one is picked. An event is raised only when this differs from
                        // the cue already reported.
                        var latestCue = _currentCue;
                        for (int i = 0; i < cuePoints.Count; i++)
                        {
                            var cuePoint = cuePoints[i];
                            if (_channelAudioTimes[MainChannel].CurrentlyRunningTime > cuePoint.Time)
                            {
                                latestCue = cuePoint;
                            }
                        }

                        if (latestCue != _currentCue)
                        {
                            _currentCue = latestCue;
                            if (_currentCue != null)
                            {
                                MainChannel.RaiseCuePointsReached(MainChannel, new CuePointReachedEventArgs(_currentCue.Name, _currentCue.Time));
                            }
                        }
                    }
                }

                // Let's force it to finish if it has been playing well past its expected length.
                if (CheckAudioTimes && MainChannel.IsPlaying && !MainChannel.IsPaused && _currentAudioPlaying != null && _currentAudioRecordPlaying != null
                    && _channelAudioTimes[MainChannel].CurrentlyRunningTime > MainChannel.TotalTime * 1000 && _channelAudioTimes[MainChannel].Expired)
                {
                    _logger.Debug(string.Format("Detected audio playing longer than it should. Forcing finished playing audio: '{0}'", _currentAudioRecordPlaying.Name));
                    _logger.Debug(string.Format("Length: {0}. Forced finished after {1} ms", _channelAudioTimes[MainChannel].ExpectedTime, _channelAudioTimes[MainChannel].CurrentlyRunningTime));
                    MainChannel.Stop();
                }
            }

            // SFX Channels - step the index back after removing one so none are skipped
            for (int i = 0; i < _sfxChannels.Count; i++)
            {
                var sfxChannel = _sfxChannels[i];

                // The check also advances the channel's running time, so it has to run exactly
                // once per channel per frame.
                if (CleanupSfxChannelIfDone(sfxChannel, deltaTimeInMs))
                {
                    _sfxChannels.Remove(sfxChannel);
                    sfxChannel.Dispose();
                    i--;
                }
            }

            // The single channel is checked the same way but is kept outside the list.
            if (_singleSoundFxChannel != null)
            {
                if (CleanupSfxChannelIfDone(_singleSoundFxChannel, deltaTimeInMs))
                {
                    _singleSoundFxChannel.Dispose();
                    _singleSoundFxChannel = null;
                }
            }
        }

        /// <summary>
        /// Checks if the given sfx channel has finished playing it's audio, and if so, cleans it up by removing it from the channel.
        /// </summary>
        /// <returns>True if the sfx has finished.</returns>
        private bool CleanupSfxChannelIfDone(IAudio sfxChannel, int deltaTimeInMs)
        {
            var channelFinished = false;
            var audioSource = sfxChannel.GetSoundChannel().AudioSource;

            // Paused channels do not advance their time, so a pause does not count toward the
            // overrun limit.
            if(_channelAudioTimes.ContainsKey(audioSource) && !sfxChannel.IsPaused)
            {
                _channelAudioTimes[audioSource].CurrentlyRunningTime += deltaTimeInMs;
            }

            // Let's force it to finish if we expect it to have stopped a few seconds ago. 
            // Plugin crashes on Windows 10, 64-bit can cause it to take longer than the length of the mp3 file
            var forceFinished = CheckAudioTimes && !audioSource.Loop && _channelAudioTimes.ContainsKey(audioSource) && _channelAudioTimes[audioSource].Expired;

            // Finished...
            if ((audioSource.HasBeenPlayed && !sfxChannel.IsPaused) /*dont want annimation to stop paused sfx*/  || forceFinished)
            {
                if(forceFinished)
                {
                    _logger.Debug(string.Format("Forcing finished on sfx audio: '{0}'", sfxChannel.AudioName));
                    _logger.Debug(string.Format("Length: {0}. Forced finished after {1} ms", _channelAudioTimes[audioSource].ExpectedTime, _channelAudioTimes[audioSource].CurrentlyRunningTime));
                    sfxChannel.Stop(); // force to end (can cause it to loop)
                }

                _logger.Debug(string.Format("Finished playing sfx audio: '{0}'", sfxChannel.AudioName));
                sfxChannel.RaiseStoppedEvent(null, new AudioEventArgs(sfxChannel, null, false));

                // Removing the entry here leaves the caller only the disposing and dropping of the
                // channel.
                _channelAudioTimes.Remove(audioSource);
                channelFinished = true;
            }
            return channelFinished;
        }

        /// <summary>
        /// Returns expected time in milliseconds - if 0 then that mean it couldn't be determined
        /// </summary>
        private int GetExpectedAudioTimeInMs(AudioRecord record)
        {
            // The clip length is multiplied by 1000 and truncated, so 2.3456 gives 2345; a missing
            // media element or clip gives 0.
            var mediaElementLoader = _mediaElementLoaderFactory.Create(record);
            var clip = mediaElementLoader.MediaElement == null ? null : ((AudioElement)mediaElementLoader.MediaElement).Clip;
            var length = (clip == null ? 0 : clip.Length) * 1000;
            return (int) length;
        }

        protected override void Update()
        {
            // Drives all playback bookkeeping once per frame with the time source's delta.
            this.GameLoop(_time.DeltaTime);
        }

        public override void Dispose()
        {
            // Drops every subscriber before the channels are released.
            AudioStarted = AudioStopped = null;
            AudioSequenceStarted = AudioSequenceStopped = null;
            _navBar = null;

            if(_sfxChannels != null)
            {
                // Only the listed sfx channels are disposed here.
                for (int i = 0; i < _sfxChannels.Count; i++)
                {
                    _sfxChannels[i].Dispose();
                }
                _sfxChannels.Clear();
            }

            _pauseSfxCoolDownTimer.Dispose();

            base.Dispose();
        }
    }
}
