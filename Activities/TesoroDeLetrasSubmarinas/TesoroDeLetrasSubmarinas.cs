/*
 * Adapts the UnderwaterAdventure activity to Spanish clips, choosing them by DataSet. Datasets 53
 * and 54 use prompt clips alone, while every other dataset appends the current target letter's
 * audio from _letterAudios. State1InitializeAudio sets _lg39 and _noAudio, which the
 * incorrect-press audio and the last-letter timeout reuse, so it must run before them. The win and
 * loss states each play a two-clip sequence and then go to state 5.
 */
using Imagine.Activities;
using Imagine.Activities.UnderwaterAdventure;
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Extensions;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;
using Imagine.Interface.Static;


namespace Imagine.Activities.TesoroDeLetrasSubmarinas
{
	[ActivityVisibility(ReleaseLevel.Staging, ReleaseVisibility.Limited)]
	[ProductFeature(Product.Imagine)]
	
	public class TesoroDeLetrasSubmarinas : UnderwaterAdventure.UnderwaterAdventure
	{
		#region Private/Protected Variables
		
		#region Private/Protected Properties
		
		/// <summary>
		/// TS_10, played between the incorrect sound effect and the prompt after a wrong press.
		/// </summary>
		private IAudio _noAudio;
        private IAudio _rewardAudio;
        /// <summary>
        /// Second clips of the loss and win sequences, played right after _lg311 and _rewardAudio.
        /// </summary>
        private IAudio _lg311B;
        private IAudio _lg39B;
        #endregion
		
		#endregion
		 
		#region Constructor and Destructor
		
		public TesoroDeLetrasSubmarinas(ActivityDependencies dependencies)
		: base(dependencies)
		{
			StateManager.WaitFor(AddMediaFromAnotherMediaSet("UnderwaterAdventure"));
		}
		
		#endregion
		
		#region Public/Protected Methods
		
		#region Overrides of UnderwaterAdventure

        /// <summary>
        /// Interaction 0 waits on _vidWait and a delay of 1000 while loading the optional reward
        /// clips, and 1 plays them in order. 2 places and sizes the outro video with ZIndex 10 and
        /// waits for it, and 3 disposes it and jumps to state 5.
        /// </summary>
        public override void State3PlayerWon()
        {
            switch (StateManager.Interaction)
            {
                case 0:
                    StateManager.WaitFor(_vidWait);
                    StateManager.WaitFor(Delay(1000));
                    _rewardAudio = InitializeAudio("TS_9", requirement: AudioRequirement.Optional);
                    _lg39B = InitializeAudio("TS_9b", requirement: AudioRequirement.Optional);
                    break;

                case 1:
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_rewardAudio, _lg39B)));
                    break;

                case 2:
                    _outroVid.Location = new QuaviTix.Point(0, -7);
                    _outroVid.Resize(800, 614);
                    _outroVid.ZIndex = 10;
                    StateManager.WaitFor(_outroVid.Play());
                    break;

                case 3:
                    _outroVid.Dispose();
                    // Nulling the field after Dispose leaves no reference to the disposed video.
                    _outroVid = null;
                    StateManager.GoToState(5);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        public override void State4_PlayerLost()
        {
            // Set the Lost audio
            switch (StateManager.Interaction)
            {
                case 0:
                    _lg311 = InitializeAudio("TS_6", requirement: AudioRequirement.Optional);
                    _lg311B = InitializeAudio("TS_6b", requirement: AudioRequirement.Optional);
                    StateManager.WaitFor(Delay(1000));
                    break;

                case 1:
                    // The gold stays highlighted while the loss clips play and is unhighlighted in
                    // the next interaction, before leaving for state 5.
                    _sTreasure.Gold.Highlight();
                    StateManager.WaitFor(AudioManager.Play(new AudioSequence(_lg311, _lg311B)));
                    break;

                case 2:
                    _sTreasure.Gold.Unhighlight();
                    StateManager.GoToState(5);
                    break;

                default:
                    StateManager.RepeatInteraction();
                    break;
            }
        }

        protected override void State1InitializeAudio()
        {
            _lg32 = InitializeAudio("TS_2");
            _lg33 = InitializeAudio("TS_3");
            // DataSet 50 to 52 use TS_1 and SLDL_5, 53 and 54 use TS_11 and TS_12, and any other
            // value uses TS_1 and TS_5. _lg310 and _lg39 load the same clip as separate audio
            // objects.
            if (DataSet == 50 || DataSet == 51 || DataSet == 52)
            {
                _lg31 = InitializeAudio("TS_1");
                _lg310 = InitializeAudio("SLDL_5");
                _lg39 = InitializeAudio("SLDL_5");
            }
            else if (DataSet == 53 || DataSet == 54)
            {
                _lg31 = InitializeAudio("TS_11");
                _lg310 = InitializeAudio("TS_12");
                _lg39 = InitializeAudio("TS_12");
            }
            else
            {
                _lg31 = InitializeAudio("TS_1");
                _lg310 = InitializeAudio("TS_5");
                _lg39 = InitializeAudio("TS_5");
            }
            _noAudio = InitializeAudio("TS_10");
            if (DataSet == 53 || DataSet == 54)
            {
                ClickBubbleAudioSequence = new AudioSequence(_lg310);
                ClickAudioSequence = new AudioSequence(_lg39);
            }
            else
            {
                // Looks up the target's audio by _currLetterSet.TargetAudio, so the current letter
                // set and its audio must already be loaded.
                ClickBubbleAudioSequence = new AudioSequence(_lg310, _letterAudios[_currLetterSet.TargetAudio]);
                ClickAudioSequence = new AudioSequence(_lg39, _letterAudios[_currLetterSet.TargetAudio]);
            }
        }

        protected override void PlayInstructionAudio()
        {
            StateManager.WaitFor(AudioManager.Play(_lg31));
        }

        protected override void State5InitializeAudio()
        {
            // The first time through, NextDown is highlighted during TS_7 and NextRight during
            // TS_8, played in sequence. Later, only TS_8 is prepared in _lg313, highlighting
            // NextRight.
            if (_timesThrough == 0)
            {
                _lg37 = InitializeAudio("TS_7", requirement: AudioRequirement.Optional);
                _lg37.Started += (s, e) => NavBar.Highlight(NavBarButton.NextDown);
                _lg37.Stopped += (s, e) => NavBar.Unhighlight(NavBarButton.NextDown);

                _letsgo = InitializeAudio("TS_8");
                _letsgo.Started += (s, e) => NavBar.Highlight(NavBarButton.NextRight);
                _letsgo.Stopped += (s, e) => NavBar.Unhighlight(NavBarButton.NextRight);
                LetsGoAudioSequence = new AudioSequence(_lg37, _letsgo);
            }
            else
            {
                _lg313 = InitializeAudio("TS_8");
                _lg313.Started += (s, e) => NavBar.Highlight(NavBarButton.NextRight);
                _lg313.Stopped += (s, e) => NavBar.Unhighlight(NavBarButton.NextRight);
            }
        }

        protected override void InitializeBubblePressAudio()
        {
            // A one-element array holding only the target letter's audio.
            _lg3_9 = new[] { _letterAudios[_currLetterSet.TargetAudio] };
        }

        protected override void InitializeIncorrectPressAudio()
        {
            if (DataSet == 53 || DataSet == 54)
            {
                // The wrong-press sequence is sound effect, TS_10, then the prompt, with the
                // target letter's audio added outside datasets 53 and 54.
                IncorrectAudioSequence = new AudioSequence(_incorrectSfx, _noAudio, _lg39);
            }
            else
            {
                IncorrectAudioSequence = new AudioSequence(_incorrectSfx, _noAudio, _lg39, _letterAudios[_currLetterSet.TargetAudio]);
            }
        }

        /// <summary>
        /// When the last letter times out, the prompt is replayed; this call is not awaited through
        /// StateManager.WaitFor.
        /// </summary>
        protected override void LastLetterTimedOut(object sender, ActivityTimerEventArgs e)
        {
            if (DataSet == 53 || DataSet == 54)
            {
                AudioManager.Play(new AudioSequence(_lg39));
            }
            else
            {
                AudioManager.Play(new AudioSequence(_lg39, _letterAudios[_currLetterSet.TargetAudio]));
            }
        }

        #endregion

        #endregion
	}
}
