/*
 * Two-passage comparison question built on PassageComprehensionPlayer. Initialize adds two
 * instruction audios and two passage buttons to the base wait events and disposables, and SetUp
 * then uses them, so Initialize must run first. SetUp rewrites the intro audio sequence, places
 * the buttons over the passage frame and wires their events. Pressing a button shows that
 * passage's scroll pane and icon and hides the other. While the switch-passages audio plays, both
 * buttons flash in their depressed state. Dispose detaches every handler that SetUp attached
 * before the base disposal runs.
 */
using System.Linq;
using QuaviTix;
using Imagine.Interface.Components;
using Imagine.Interface.Event;
using Imagine.Interface.Factory;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.PreAndPlacementTest
{
	class PassageComprehensionCompareContrast : PassageComprehensionPlayer
	{
		IAudio _readThePassages;
		IAudio _switchPassagesAudio;
		IButtonSprite _passage1Button;
		IButtonSprite _passage2Button;

		public PassageComprehensionCompareContrast(QuestionPlayerDependencies dependencies, IVerticalScrollPaneFactory scrollPaneFactory)
			:base(dependencies, scrollPaneFactory)
		{
			UnitTestPassageComp = true;

			// The attached audio is switched off only on a first run; later runs keep the base
			// setting.
			if (IsFirstTime)
				PlayTheAttachedAudio = false;
		}

		public override WaitEvent[] Initialize() 
		{
			// Extends the base wait events, so a caller waits for the inherited media as well as
			// the four items created here.
			var dls = base.Initialize().ToList();
			_readThePassages = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_readpassages_audio", GetAudioTypeByAudioName("PPT_instruction_readpassages_audio"));
			_switchPassagesAudio = Factory.AudioFactory.Create(MediaSet, "PPT_instruction_switchpassages_audio", GetAudioTypeByAudioName("PPT_instruction_switchpassages_audio"));
			
			_passage1Button = Factory.ButtonFactory.Create(MediaSet, "PPT_button_passage1", "PPT_button_passage1_selected", "PPT_button_passage1_hi");
			_passage2Button = Factory.ButtonFactory.Create(MediaSet, "PPT_button_passage2", "PPT_button_passage2_selected", "PPT_button_passage2_hi");
			
			dls.Add(_readThePassages.Download());
			dls.Add(_switchPassagesAudio.Download());
			dls.Add(_passage1Button.Download());
			dls.Add(_passage2Button.Download());

			QuestionDisposables.Add(_readThePassages);
			QuestionDisposables.Add(_switchPassagesAudio);
			QuestionDisposables.Add(_passage1Button);
			QuestionDisposables.Add(_passage2Button);
			
			return dls.ToArray();
		}

		public override void SetUp()
		{
			base.SetUp();
			
			// Replaces the first intro audio and then inserts the switch audio at index 1. The
			// sequence then opens with read-passages, then switch-passages, then whatever
			// followed. Audios must already hold at least one item.
			IntroAudioSequence.Audios[0] = _readThePassages;
			IntroAudioSequence.Audios.Insert(1, _switchPassagesAudio);
			
			_passage1Button.Resize(0.9);
			_passage2Button.Resize(0.9);
			
			// Centres button 1 on the frame's quarter point and button 2 on its three-quarter
			// point. For example, with a 600-wide frame at X 100 and 80-wide buttons: 100 + (300 -
			// 150 - 40) = 210 and 100 + (300 + 150 - 40) = 510, both at Y 27. Integer division
			// truncates odd widths.
			_passage1Button.Location = new Point(PassageTextFrame.Location.X + (PassageTextFrame.Width / 2 - PassageTextFrame.Width / 4 - _passage1Button.Width / 2), 27);
			_passage2Button.Location = new Point(PassageTextFrame.Location.X + (PassageTextFrame.Width / 2 + PassageTextFrame.Width / 4 - _passage2Button.Width / 2), 27);

			_passage1Button.ZIndex += 12;
			_passage2Button.ZIndex += 12;
			
			_passage1Button.Enable();
			_passage2Button.Enable();
			
			// Starts with passage 1 shown: the last icon is hidden and button 1 is highlighted,
			// which is the state the press handler treats as passage 1 selected.
			PassageIcons.Last().Visible = false;
			_passage1Button.Highlight();
					
			_switchPassagesAudio.Started += SwitchPassagesStarted;
			_switchPassagesAudio.Stopped += SwitchPassagesStopped;
		
			_passage1Button.Pressed += SwitchPassageButtonPressed;
			_passage2Button.Pressed += SwitchPassageButtonPressed;
		}

		public override void Dispose()
		{
			_switchPassagesAudio.Started -= SwitchPassagesStarted;
			_switchPassagesAudio.Stopped -= SwitchPassagesStopped;

			_passage1Button.Pressed -= SwitchPassageButtonPressed;
			_passage2Button.Pressed -= SwitchPassageButtonPressed;
			
			base.Dispose();
		}

		public override void PlayQuestionPart()
		{
			base.PlayQuestionPart();
			foreach(var icon in PassageIcons)
				icon.Dispose();
		}
		
		/// <summary>
		/// A press on the already highlighted button does nothing. Otherwise the pressed button's
		/// pane and icon are shown, the other pair is hidden, and the highlight swaps. Index 0
		/// belongs to passage 1 and index 1 to passage 2.
		/// </summary>
		void SwitchPassageButtonPressed(object sender, PressEventArgs pressEventArgs)
		{
			var button = (IButtonSprite)sender;
			if(!button.IsHighlighted)
			{
				if(button == _passage1Button)
				{
					ScrollPanes[1].Visible = false;
					ScrollPanes[0].Visible = true;

					// Icons are toggled only when the first entry is non-null; the panes and
					// highlighting switch regardless.
					if(PassageIcons[0] != null)
					{
						PassageIcons[1].Visible = false;
						PassageIcons[0].Visible = true;
					}
										
					_passage1Button.Highlight();
					_passage2Button.Unhighlight();
				}
				else
				{
					ScrollPanes[0].Visible = false;
					ScrollPanes[1].Visible = true;

					if(PassageIcons[0] != null)
					{
						PassageIcons[0].Visible = false;
						PassageIcons[1].Visible = true;
					}

					_passage2Button.Highlight();
					_passage1Button.Unhighlight();
				}
			}
		}

		/// <summary>
		/// When the switch audio ends, flashing stops, both buttons return to normal, and the
		/// highlight is rebuilt from whichever pane is visible rather than from a stored choice.
		/// </summary>
		void SwitchPassagesStopped(object sender, AudioEventArgs audioEventArgs)
		{
			_passage1Button.ButtonDepressed.StopFlashing();
			_passage2Button.ButtonDepressed.StopFlashing();
			
			_passage1Button.ShowNormal();
			_passage2Button.ShowNormal();
		
			if(ScrollPanes[0].Visible)
				_passage1Button.Highlight();
			else
				_passage2Button.Highlight();
		}
		
		/// <summary>
		/// During the switch audio, both buttons show depressed and flash, and each depressed
		/// sprite uses its own normal sprite as its highlight.
		/// </summary>
		void SwitchPassagesStarted(object sender, AudioEventArgs audioEventArgs)
		{
			_passage1Button.ShowDepressed();
			_passage2Button.ShowDepressed();
			
			_passage1Button.ButtonDepressed.HighlightSprite = _passage1Button.ButtonNormal;
			_passage2Button.ButtonDepressed.HighlightSprite = _passage2Button.ButtonNormal;
			
			_passage1Button.ButtonDepressed.StartFlashing();
			_passage2Button.ButtonDepressed.StartFlashing();
		}
	}
}
