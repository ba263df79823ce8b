/*
 * Runs two numbered states of the activity, each a switch on StateManager.Interaction. State 8
 * replaces the previous story sprites with a map of three boxes, plays narration, and then turns
 * the boxes into pressable yellow targets. Each box's Pressed handler reveals its full graphic,
 * disposes the yellow box, stores a clip in _state9Audio and goes to state 9. State 9 plays that
 * stored clip, re-enables input and checks whether all three yellow boxes are gone. When they are,
 * it plays a closing clip, disposes every map sprite and moves to state 20.
 */
using Imagine.Interface;
using Imagine.Interface.Attributes;
using Imagine.Interface.Desktop;
using Imagine.Interface.Event;
using Imagine.Interface.Manager;
using Imagine.Interface.Sprites;
using Imagine.Interface.Enum;
using QuaviTix;

namespace Imagine.Activities.IntroToMainIdea
{
	public partial class IntroToMainIdea : Activity
	{
		/// <summary>
		/// Interaction 0 loads everything, 1 to 4 lay out the map and step through narration, and 5
		/// wires up the pressable boxes.
		/// </summary>
		[State(8)]
		public void State8()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					_topicBubble2.Dispose();
					_sorry2Box2.Dispose();
					_storyTitle.Dispose();
					_storyBullet2.Dispose();
					_storyBullet3.Dispose();
					_storyBullet4.Dispose();
					_storyLine1.Dispose();
					_storyLine2.Dispose();
					_storyLine3.Dispose();
					_storyLine4.Dispose();
					_storyLine5.Dispose();

					// The highlight sprite is created with the main map as its second argument, so
					// Highlight at interaction 3 and Unhighlight at interaction 4 have a sprite to
					// show.
					_sorryMapMain = InitializeGraphic("sorry_mapmain", null, false, true);
					_sorryMapMain.HighlightSprite = InitializeGraphic("sorry_mapmain_hi", _sorryMapMain, false, true);
					_sorryMapBox1Empty = InitializeGraphic("sorry_mapbox1_empty", null, false, true);
					_sorryMapBox2Empty = InitializeGraphic("sorry_mapbox2_empty", null, false, true);
					_sorryMapBox3Empty = InitializeGraphic("sorry_mapbox3_empty", null, false, true);
					_sorryMapBox1Full = InitializeGraphic("sorry_mapbox1_full", null, false, true);
					_sorryMapBox2Full = InitializeGraphic("sorry_mapbox2_full", null, false, true);
					_sorryMapBox3Full = InitializeGraphic("sorry_mapbox3_full", null, false, true);
					_sorryMapBox1Yellow = InitializeGraphic("sorry_mapbox1_hi", null, false, true);
					_sorryMapBox2Yellow = InitializeGraphic("sorry_mapbox2_hi", null, false, true);
					_sorryMapBox3Yellow = InitializeGraphic("sorry_mapbox3_hi", null, false, true);

					_imiq36 = InitializeAudio("IMIQ_36", AudioType.Instruction, AudioRequirement.Required, true);
					_imiq37 = InitializeAudio("IMIQ_37", AudioType.Narration, AudioRequirement.Required, true);
					_imiq38 = InitializeAudio("IMIQ_38", AudioType.Narration, AudioRequirement.Required, true);
					_imiq39 = InitializeAudio("IMIQ_39", AudioType.Narration, AudioRequirement.Required, true);
					_imiq40 = InitializeAudio("IMIQ_40", AudioType.Narration, AudioRequirement.Required, true);
					_imiq41 = InitializeAudio("IMIQ_41", AudioType.Narration, AudioRequirement.Required, true);
					_imiq42 = InitializeAudio("IMIQ_42", AudioType.Narration, AudioRequirement.Required, true);
					_imiq43 = InitializeAudio("IMIQ_43", AudioType.Narration, AudioRequirement.Required, true);
					break;
				case 1:
					_sorryMapMain.Location = new Point(201, 82);
					_sorryMapBox1Empty.Location = new Point(50, 225);
					_sorryMapBox2Empty.Location = new Point(298, 225);
					_sorryMapBox3Empty.Location = new Point(545, 225);
					StateManager.WaitFor(AudioManager.Play(_imiq36, false));
					break;
				case 2: StateManager.WaitFor(AudioManager.Play(_imiq37, false)); break;
				case 3:
					_sorryMapMain.Highlight();
					StateManager.WaitFor(AudioManager.Play(_imiq38, false));
					break;
				case 4:
					_sorryMapMain.Unhighlight();
					// The yellow boxes are placed before the empty boxes are disposed, so they
					// take the empty boxes' positions: (50, 225), (298, 225) and (545, 225).
					_sorryMapBox1Yellow.Location = _sorryMapBox1Empty.Location;
					_sorryMapBox2Yellow.Location = _sorryMapBox2Empty.Location;
					_sorryMapBox3Yellow.Location = _sorryMapBox3Empty.Location;
					_sorryMapBox1Empty.Dispose();
					_sorryMapBox2Empty.Dispose();
					_sorryMapBox3Empty.Dispose();
					StateManager.WaitFor(AudioManager.Play(_imiq39, false));
					break;
				case 5:
					_sorryMapBox1Yellow.PressBegan += (s, e) => _sorryMapBox1Yellow.Highlight();
					_sorryMapBox2Yellow.PressBegan += (s, e) => _sorryMapBox2Yellow.Highlight();
					_sorryMapBox3Yellow.PressBegan += (s, e) => _sorryMapBox3Yellow.Highlight();
					_sorryMapBox1Yellow.PressEnded += (s, e) => _sorryMapBox1Yellow.Unhighlight();
					_sorryMapBox2Yellow.PressEnded += (s, e) => _sorryMapBox2Yellow.Unhighlight();
					_sorryMapBox3Yellow.PressEnded += (s, e) => _sorryMapBox3Yellow.Unhighlight();

					// Box 1 picks _imiq41, box 2 picks _imiq42 and box 3 picks _imiq43 as the clip
					// state 9 plays. The full graphic is moved to where the yellow box stood, and
					// then the yellow box is disposed.
					_sorryMapBox1Yellow.Pressed += (s, e) =>
					{
						_sorryMapBox1Full.Location = _sorryMapBox1Yellow.Location;
						_sorryMapBox1Yellow.Dispose();
						_state9Audio = _imiq41;
						StateManager.GoToState(9);
					};
					_sorryMapBox2Yellow.Pressed += (s, e) =>
					{
						_sorryMapBox2Full.Location = _sorryMapBox2Yellow.Location;
						_sorryMapBox2Yellow.Dispose();
						_state9Audio = _imiq42;
						StateManager.GoToState(9);
					};
					_sorryMapBox3Yellow.Pressed += (s, e) =>
					{
						_sorryMapBox3Full.Location = _sorryMapBox3Yellow.Location;
						_sorryMapBox3Yellow.Dispose();
						_state9Audio = _imiq43;
						StateManager.GoToState(9);
					};

					_sorryMapBox1Yellow.Enable();
					_sorryMapBox2Yellow.Enable();
					_sorryMapBox3Yellow.Enable();

					// These handlers are attached before PlayInstruction, so they are in place
					// when the clip starts. The IsDisposed checks skip boxes already pressed,
					// since each Pressed handler disposes its yellow box.
					_imiq40.Started += (s, e) =>
					{
						if (!_sorryMapBox1Yellow.IsDisposed) _sorryMapBox1Yellow.StartFlashing();
						if (!_sorryMapBox2Yellow.IsDisposed) _sorryMapBox2Yellow.StartFlashing();
						if (!_sorryMapBox3Yellow.IsDisposed) _sorryMapBox3Yellow.StartFlashing();
					};
					_imiq40.Stopped += (s, e) =>
					{
						if (!_sorryMapBox1Yellow.IsDisposed) _sorryMapBox1Yellow.StopFlashing();
						if (!_sorryMapBox2Yellow.IsDisposed) _sorryMapBox2Yellow.StopFlashing();
						if (!_sorryMapBox3Yellow.IsDisposed) _sorryMapBox3Yellow.StopFlashing();
					};

					AudioManager.PlayInstruction(_imiq40, false);
					EnableUserInput(15000, false);
					break;
				default: StateManager.RepeatInteraction(); break;
			}
		}

		[State(9)]
		public void State9()
		{
			switch (StateManager.Interaction)
			{
				case 0:
					// Input is disabled while the chosen clip plays and is enabled again at
					// interaction 1.
					DisableUserInput(true);
					StateManager.WaitFor(AudioManager.Play(_state9Audio));
					break;
				case 1: EnableUserInput(15000, false); break;
				case 2:
					// A disposed yellow box marks a box already pressed. Until all three are
					// pressed, the state stays here, and a further box press re-enters state 9
					// through its Pressed handler.
					if (_sorryMapBox1Yellow.IsDisposed && _sorryMapBox2Yellow.IsDisposed && _sorryMapBox3Yellow.IsDisposed)
						StateManager.GoToInteraction(100);
					else
						StateManager.RepeatInteraction();
					break;
				// Interaction 100 is reached only by GoToInteraction from interaction 2 after all
				// three boxes are pressed.
				case 100: DisableUserInput(true); StateManager.WaitFor(AudioManager.Play(_imiq44)); break;
				case 101:
					// Disposes every sprite used on the map, including those already disposed
					// earlier, before leaving for state 20.
					_sorryIcon.Dispose();
					_sorryTextBox.Dispose();
					_sorryMapMain.Dispose();
					_sorryMapBox1Empty.Dispose();
					_sorryMapBox2Empty.Dispose();
					_sorryMapBox3Empty.Dispose();
					_sorryMapBox1Full.Dispose();
					_sorryMapBox2Full.Dispose();
					_sorryMapBox3Full.Dispose();
					_sorryMapBox1Yellow.Dispose();
					_sorryMapBox2Yellow.Dispose();
					_sorryMapBox3Yellow.Dispose();
					StateManager.GoToState(20);
					break;

				default: StateManager.RepeatInteraction(); break;
			}
		}
	}
}
