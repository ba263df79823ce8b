/*
 * Runs a karaoke activity as a chain of state methods, each a switch on StateManager.Interaction,
 * so every call handles one step. Steps that pass a playback to StateManager.WaitFor hold the next
 * step until that media finishes, and the default case calls RepeatInteraction. The flow is: intro
 * video, then the child presses the flashing wall screen, then countdown and song play, then the
 * room, record button and 16 volume bars appear. Recording the microphone during the song leads to
 * replaying it over an instrumental, then a reward, then an offer to record again until three
 * recordings exist. Media fields are created in one state and disposed in a later one, and null
 * checks let repeated visits reuse or recreate them.
 */
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface.Attributes;
using Imagine.Interface.Enum;
using Imagine.Interface.Event;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Static;
using Imagine.Interface.Media;
using Imagine.Interface.Sprites;

namespace Imagine.Activities.BeARecordingArtist
{
	[ActivityVisibility(ReleaseLevel.ReadyForTest, ReleaseVisibility.ImagineEyesOnly)]
	[ProductFeature(Product.ActivityScheduler)]
	public class BeARecordingArtist : Activity
	{
		/// <summary>
		/// Count of volume bars, used for both the dark placeholder bars and the visualizer's bar
		/// count; at 20 px spacing from x=249 the last bar sits at 249 + 20 * 15 = 549.
		/// </summary>
		private const int NUM_VOLUME_LINES = 16;

		private IGraphic _karaokeScreen;
		private IGraphic _movieStill;
		private IGraphic _karaokeRoom;
		private IGraphic _karaokeBackground;
		private IGraphic _karaokeCutout;
		private IButtonSprite _recordButton;
		private IButtonSprite _playButton;
		private IGraphic _line;
		private List<IGraphic> _darkLines;
		private IMicVisualizer _visualizer;
		private IAudio _instruct5;
		private IAudio _instruct9;
		private IAudio _instruct11;
		private IAudio _instruct14;
		private IAudio _instruct15;
		private IAudio _instruct16;
		private IAudio _instruct17;
		private IAudio _instruct18;
		private IAudio _instruct19;
		private IAudio _reward;
		private AudioSequence _recordAgain;
		private IVideo _mikeIntro;
		private IVideo _movieIntro;
		private IVideo _song;
		private IVideo _songInstrumental;
		/// <summary>
		/// Stays true until the first pass through Reward step 3; it gates attaching the flashing
		/// handlers so repeat passes do not add the same handler to an event twice.
		/// </summary>
		private bool _initialRecording;
		/// <summary>
		/// Incremented once per pass through Reward step 3 and compared against 3 to decide whether
		/// another recording is offered.
		/// </summary>
		private int _timesRecorded;
		private int _baseLayer;
		private int _karaokeCutoutLayer;
		private int _videoLayer;
		private int _buttonLayer;

		#region Test Interface
		protected IGraphic Test_KaraokeScreen { get { return _karaokeScreen; } }
		protected IButtonSprite Test_RecordButton { get { return _recordButton; } }
		protected IButtonSprite Test_PlayButton { get { return _playButton; } }
		#endregion
		
		public BeARecordingArtist(ActivityDependencies dependencies) : base(dependencies)
		{
		}
		
		/// <summary>
		/// Layer values are ordered base 1 &lt; video 20 &lt; cutout 30 &lt; buttons 40, placing
		/// the room cutout between the video and the buttons.
		/// </summary>
		protected override void Init()
		{
			_baseLayer = 1;
			_videoLayer = 20;
			_karaokeCutoutLayer = 30;
			_buttonLayer = 40;
			_initialRecording = true;
			_timesRecorded = 0;
		}
		
		#region States
		[State((int)BeARecordingArtistState.INITIALIZE)]
		public void InitializeState()
		{
			switch(StateManager.Interaction)
			{
				case 0:
				{
					UserInput.Disable();
					
					// Step 0 only loads media; later steps size and position it, so the load and
					// the layout happen in separate interactions.
					_mikeIntro = InitializeVideo("mike_dialog_4");
					
					_karaokeRoom = InitializeGraphic("KaraokeRoom");
					break;
				}
				
				case 1:
				{
					_mikeIntro.ZIndex = _videoLayer;
					_mikeIntro.Location = new Point(0, 0);
					_mikeIntro.Width = 800;
					_mikeIntro.Height = 600;
					_mikeIntro.Visible = true;
					
					_karaokeScreen = InitializeGraphic("wallscreen");
					// The only way out of this state: the handler disposes the screen and nulls
					// the field, which the instruction's Started and Stopped handlers check before
					// flashing, then jumps to PLAY_SONG.
					_karaokeScreen.Pressed += (s, e) =>  
					{
						DisableUserInput(true);
						_karaokeScreen.StopFlashing();
						AudioManager.InterruptAudioSequence();
						_karaokeScreen.Dispose();
						_karaokeScreen = null;
						StateManager.GoToState((int)BeARecordingArtistState.PLAY_SONG);
					};
					break;
				}
				
				case 2:
				{
					StateManager.WaitFor(_mikeIntro.Play());
					break;
				}
				
				case 3:
				{
					_mikeIntro.Dispose();
					_mikeIntro = null;
					
					_karaokeRoom.Location = new Point(0,0);
					break;
				}
			
				case 4:
				{
					_instruct14 = InitializeAudio("instruct14");
					break;
				}
			
				case 5:
				{
					// The screen is placed over the room at (505,27) and enabled before instruct14
					// plays, so it can be pressed during the instruction.
					_karaokeScreen.ZIndex = _karaokeCutoutLayer;
  					_karaokeScreen.Location = new Point(505,27);
  					_karaokeScreen.Enable();
  					
  					_instruct14.Started += (o,e) =>
  					{
						// The press handler may already have disposed the screen when this audio
						// event fires.
						if(_karaokeScreen != null)
							_karaokeScreen.StartFlashing();
  					};
  					
  					_instruct14.Stopped += (o,e) =>
  					{
						if(_karaokeScreen != null)
   							_karaokeScreen.StopFlashing();
 					};
  					
   					UserInput.Enable();
   					
					AudioManager.PlayInstruction(_instruct14);
   					break;
				}
				
				case 6:
				{
					NavBar.LegacyShow();
					// Starts a 15000 ms inactivity timeout while waiting for the screen press.
					TimeOutManager.Start(15000);
					break;
				}
				
				default:
				{
					StateManager.RepeatInteraction();
					break;
				}
			}
		}
		
		[State((int)BeARecordingArtistState.PLAY_SONG)]
		public void PlaySong()
		{
			switch(StateManager.Interaction)
			{
				case 0:
				{
					// The room graphic loaded in INITIALIZE is released here, since this state is
					// reached only from the screen press.
					_karaokeRoom.Dispose();
					_karaokeRoom = null;
					
					_movieIntro = InitializeVideo("movie_countdown");
					break;
				}
				
				case 1:
				{
					_movieIntro.Location = new Point(0,0);
					_movieIntro.Width = 800;
					_movieIntro.Height = 600;
					break;
				}
				
				case 2:
				{
					StateManager.WaitFor(_movieIntro.Play());
					break;
				}
				
				case 3:
				{
					_movieIntro.Dispose();
					_movieIntro = null;
				
					// _song is not disposed in this state; PREPARE_TO_RECORD hides it and RECORD
					// shows and reuses it.
					_song = InitializeVideo("Song");
					break;
				}
				
				case 4:
				{
					_song.Location = new Point(0,0);
					_song.Width = 800;
					_song.Height = 600;
					break;
				}
				
				case 5:
				{
					StateManager.WaitFor(_song.Play());
					break;
				}
				
				case 6:
				{
					StateManager.GoToState((int)BeARecordingArtistState.PREPARE_TO_RECORD);
					break;
				}
				
				default:
				{
					StateManager.RepeatInteraction();
					break;
				}
			}
		}
		
		[State((int)BeARecordingArtistState.PREPARE_TO_RECORD)]
		public void PrepareToRecord()
		{
			switch(StateManager.Interaction)
			{
				case 0:
				{
					_karaokeBackground = InitializeGraphic("KaraokeBackground");
					_karaokeCutout = InitializeGraphic("KaraokeCutout");
					_movieStill = InitializeGraphic(mediaName: "movie_still", visible: false);
					_recordButton = InitializeButtonSprite("Record", "Record_Rollover", "Record_Depressed");
					_instruct5 = InitializeAudio("instruct5");
  					_instruct15 = InitializeAudio("instruct15");
										
					_darkLines = new List<IGraphic>();
					// Loads one dark bar per volume line; the list index matches the bar position
					// laid out in step 1.
					for(int i = 0; i < NUM_VOLUME_LINES; i++)
					{
						_darkLines.Add(InitializeGraphic("lineDark"));
					}
					
					_line = InitializeGraphic("line", visible: false);
					
					break;
				}
				
				case 1:
				{
					for(int i = 0; i < NUM_VOLUME_LINES; i++)
					{
						// Bars go at x = 249, 269, ..., 549 on y = 540, with the registration
						// point at each bar's centre.
						_darkLines[i].Location = new Point(249 + 20 * i, 540);
						_darkLines[i].RegPoint = new Point(_darkLines[i].NaturalWidth/2, _darkLines[i].NaturalHeight/2);
						_darkLines[i].ZIndex = _buttonLayer;
					}
				
					_song.Visible = false;
  					
   					_karaokeBackground.ZIndex = _baseLayer;   					
   					_karaokeBackground.Location = new Point(0,0);
   					
  					_karaokeBackground.Location = new Point(0,0);
  					_karaokeCutout.Location = new Point(0,0);
  					_karaokeCutout.ZIndex = _karaokeCutoutLayer;
					
					_movieStill.Location = new Point(200, 45);
					_movieStill.Width = 400;
					_movieStill.Height = 300;
					_movieStill.ZIndex = _videoLayer;
  					
   					_recordButton.Location = new Point(437,388);
   					_recordButton.ZIndex = _buttonLayer;
   					_recordButton.Enable();
   					// The press handler builds the visualizer from the hidden line media at the
   					// dark bars' origin, bar count and 20 px spacing, and on the same layer. The
   					// live bars therefore line up with the dark ones. Reward re-enables this same
   					// button, so later presses also land here and create a new visualizer each
   					// time.
   					_recordButton.Pressed += (o,e) =>
   					{
						UserInput.Disable();
						TimeOutManager.Stop();
						NavBar.LegacyHide();
						AudioManager.InterruptAllAudio();
						
						_recordButton.Disable();
						_visualizer = Factory.MicVisualizerFactory.Create(_line, MediaSet, _line.MediaName, VisualizationType.FourierTransform, NUM_VOLUME_LINES, 20, 0);
						_visualizer.Location = new Point(249, 540);
						_visualizer.RegPoint = new Point(_line.NaturalWidth/2, _line.NaturalHeight/2);
						_visualizer.ZIndex = _buttonLayer;
						StateManager.GoToState((int)BeARecordingArtistState.RECORD);
					};
					
					if(_initialRecording)
					{
						_instruct15.Started += (o,e) =>
						{
							if(_recordButton != null)
								_recordButton.StartFlashing();
						};

						_instruct15.Stopped += (o,e) =>
						{
							if(_recordButton != null)
								_recordButton.StopFlashing();
						};
					}
					
					// instruct5 is waited on, so instruct15 and its button flashing start only in
					// step 2.
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct5));
					break;
				}
				
				case 2:
				{
					AudioManager.PlayInstruction(_instruct15);
					
					NavBar.LegacyShow();
					UserInput.Enable();
					TimeOutManager.Start(15000);
					break;
				}
				
				default:
				{
					StateManager.RepeatInteraction();
					break;
				}
			}
		}
		
		[State((int)BeARecordingArtistState.RECORD)]
		public void Record()
		{
			switch(StateManager.Interaction)
			{
				case 0:
				{
					// Reached from the record button, first from PREPARE_TO_RECORD and later from
					// Reward; on re-records _song was disposed in RECORDING_PLAYS, so it is
					// recreated here.
					_recordButton.StopFlashing();

					if(_instruct9 == null)
						_instruct9 = InitializeAudio("instruct9");
						
					if(_song == null)
						_song = InitializeVideo("Song", _karaokeBackground);
					
					break;
				}
				
				case 1:
				{
					// The song video takes the still's place at the same 400x300 rectangle at
					// (200,45).
					_movieStill.Visible = false;
					
					_song.Visible = true;	
					_song.Location = new Point(200, 45);
					_song.ZIndex = _videoLayer;
					_song.Resize(400, 300);
					break;
				}
				
				case 2:
				{
					// Recording starts under the key "Song" before the video plays; RecordingPlays
					// and OnLetsGoButton read it back by that key.
					RecordingManager.Start("Song");
					break;
				}
				
				case 3:
				{
					StateManager.WaitFor(_song.Play());
					break;
				}
				
				case 4:
				{
					// Runs after the song video ends: the recording and visualizer stop, and the
					// still returns while instruct9 is awaited.
					RecordingManager.Stop();
					_visualizer.Stop();
					
					StateManager.WaitFor(AudioManager.PlayInstruction(_instruct9));
					
					_movieStill.Visible = true;
					_song.Visible = false;
					
					break;
				}
				
				case 5:
				{
					StateManager.GoToState((int)BeARecordingArtistState.END_RECORD);
					break;
				}
				
				default:
				{
					StateManager.RepeatInteraction();
					break;
				}
			}
		}
		
		[State((int)BeARecordingArtistState.END_RECORD)]
		public void EndRecord()
		{
			switch(StateManager.Interaction)
			{
				case 0:
				{
					// The play button and its handler are created only on the first visit, so
					// repeat visits reuse them without a second subscription.
					if(_playButton == null)  
					{
						_playButton = InitializeButtonSprite("Play", "Play_Rollover", "Play_Depressed");
						_playButton.Pressed += (o,e) =>
						{
							UserInput.Disable();
							TimeOutManager.Stop();
							NavBar.LegacyHide();
							AudioManager.InterruptAudioSequence();
		
							_playButton.Disable();
							
							StateManager.GoToState((int)BeARecordingArtistState.RECORDING_PLAYS);
						};
						
						_playButton.Location = new Point(237, 389);
						_playButton.ZIndex = _buttonLayer;
					}
					
					if(_instruct16 == null)
  						_instruct16 = InitializeAudio("instruct16");
  					
 					break;
 				}
 				
 				case 1:
 				{
 					_playButton.Enable();
  										
					// Handlers are attached only on the first pass; later passes keep the earlier
					// subscriptions.
					if(_initialRecording)
 					{
 						_instruct16.Started += (o,e) =>
						{	
							if(_playButton != null)
 								_playButton.StartFlashing();
 						};
 					
 						_instruct16.Stopped += (o,e) =>
						{
 							if(_playButton != null)
 								_playButton.StopFlashing();
 						};
 					}
 					
 					AudioManager.PlayInstruction(_instruct16);
 					
 					NavBar.LegacyShow();
					UserInput.Enable();
					TimeOutManager.Start(15000);
 					break;
 				}

 				default:
 				{
 					StateManager.RepeatInteraction();
 					break;
 				}
			}
		}
		
		[State((int)BeARecordingArtistState.RECORDING_PLAYS)]
		public void RecordingPlays()
		{
			switch(StateManager.Interaction)
			{
				case 0:
				{
					// The song video is disposed here, so RECORD recreates it on any re-record.
					_playButton.StopFlashing();
					_song.Dispose();
					_song = null;
					break;
				}
					
				case 1:
				{
					if(_songInstrumental == null)
						_songInstrumental = InitializeVideo("SongInstrumental", _karaokeBackground);
					break;
				}
	
				case 2:
				{
					_movieStill.Visible = false;
					
					_songInstrumental.Location = new Point(200, 45);
					_songInstrumental.ZIndex = _videoLayer;
					_songInstrumental.Width = 400;
					_songInstrumental.Height = 300;
					break;
				}
				
				case 3:
				{
					// The stored "Song" recording plays alongside the instrumental video, and the
					// state waits on the video only.
					RecordingManager.PlayRecording("Song");
					StateManager.WaitFor(_songInstrumental.Play());
					break;
				}
									
				case 4:
				{
					AudioManager.InterruptAudio();
					
					StateManager.GoToState((int)BeARecordingArtistState.REWARD);
					break;
				}
				
				default:
				{
					StateManager.RepeatInteraction();
					break;
				}
			}
		}
		
		[State((int)BeARecordingArtistState.REWARD)]
		public void Reward()
		{
			switch(StateManager.Interaction)
			{
				case 0:
				{
					if(_reward == null)
						_reward = InitializeAudio("reward" + RandomFactory.Next(1,10), AudioType.Reward);

					if(_instruct11 == null)
						_instruct11 = InitializeAudio("instruct11");
					
					if(_instruct17 == null)
						_instruct17 = InitializeAudio("instruct17");
					
					if(_instruct18 == null)
						_instruct18 = InitializeAudio("instruct18");
					
					if(_instruct19 == null)
  						_instruct19 = InitializeAudio("instruct19");
  						
 					break;
 				}
 				
 				case 1:
 				{
 					if(_recordAgain == null)
 					{
 						// The sequence plays instruct17 and then instruct18, and is built only
 						// once.
 						_recordAgain = InitializeAudioSequence(_instruct17, _instruct18);
 					}
 					
  					_movieStill.Visible = true;
 					_songInstrumental.Dispose();
 					_songInstrumental = null;
 					
 					StateManager.WaitFor(AudioManager.Play(_reward));
 					break;
 				}
 				
 				case 2:
 				{
 					StateManager.WaitFor(AudioManager.Play(_instruct11));
  					break;
 				}
 				
 				case 3:
 				{
 					NavBar.EnableButton(NavBarButton.LetsGo, false);
 					
 					if(_initialRecording)
 					{
 						// These handlers flash Lets Go during instruct17 and the record button
 						// during instruct18, pointing to the two choices the sequence offers.
 						_instruct17.Started += (o,e) =>
						{
 							NavBar.StartFlashing(NavBarButton.LetsGo);
 						};
 						
 						_instruct17.Stopped += (o,e) =>
						{
 							NavBar.StopFlashing(NavBarButton.LetsGo);
 						};

						_instruct18.Started += (o,e) =>
						{
 							_recordButton.StartFlashing();
 						};
 					
						_instruct18.Stopped += (o,e) =>
						{
 							_recordButton.StopFlashing();
 						};
 					}
					
					// Trace: the first pass gives 1 and the second gives 2, and both offer a
					// re-record; the third gives 3 and plays instruct19 with Lets Go flashing. At
					// most three recordings are made.
					_timesRecorded++;
	 				
	 				if(_timesRecorded < 3)
	 				{
	 					// The record button's existing press handler sends the child straight to
	 					// RECORD, skipping PREPARE_TO_RECORD.
	 					_initialRecording = false;
	 					_recordButton.Enable();
	 					StateManager.WaitFor(AudioManager.PlayInstruction(_recordAgain));
	 				}
	 				else
	 				{
	 					NavBar.StartFlashing(NavBarButton.LetsGo);
						StateManager.WaitFor(AudioManager.PlayInstruction(_instruct19));
	 				}
	 					
 					NavBar.LegacyShow();
					UserInput.Enable();
					TimeOutManager.Start(15000);
					break;
				}
				
				default:
				{
					StateManager.RepeatInteraction();
					break;
				}
			}
		}
		#endregion
		
		/// <summary>
		/// Maps DataSet values 1 through 10 to a song title; any other value gets the generic
		/// fallback name.
		/// </summary>
		private string GetRecordingDisplayName()
		{
			switch(DataSet)
			{
				case 1:
					return "If You're Happy";
				case 2:
					return "Fuzzy Wuzzy";
				case 3:
					return "Row, Row, Row Your Boat";
				case 4:
					return "Good Morning, Good Night";
				case 5:
					return "Days of the Week";
				case 6:
					return "Colors";
				case 7:
					return "Buckle My Shoe";
				case 8:
					return "Hickory Dickory Dock";
				case 9:
					return "This is the Way";
				case 10:
					return "There was a Turtle";
				default:
					return "Unknown Be A Recording Artist Song";
			}
		}

		public override void OnLetsGoButton()
		{
			// Only the latest take exists under the "Song" key, so that is what is stored, named
			// by the current data set, before the base Lets Go handling.
			StoreRecordings(new RecordingInfo {RawAudioData = RecordingManager.GetRawAudioData("Song"),
				RecordingName = GetRecordingDisplayName()});
			
			base.OnLetsGoButton();
		}
		
	}
}
