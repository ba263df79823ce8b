/*
 * Runs a song activity in two states: PlaySong plays a full-screen video while the option pictures
 * and prompts load, then lays out a screen of pressable pictures, and Review handles each press.
 * The constructor takes the option list, the screen points and the "or" flag for the current
 * DataSet from CancionesDataProvider. A press in OptionOnPressed records which option was hit and
 * switches to Review. Review plays that option's audio, dims its picture, and counts presses. Once
 * enough options are pressed, it prompts toward the finish button.
 */
using System;
using System.Collections.Generic;
using QuaviTix;
using Imagine.Interface;
using Imagine.Interface.Enum;
using Imagine.Interface.Attributes;
using Imagine.Interface.Sprites;
using Imagine.Interface.Media;
using Imagine.Interface.Framework;
using QuaviTix.DynamicDataPOCOs;

namespace Imagine.Activities.Canciones
{
    
	[Imagine.Interface.Attributes.ActivityVisibilityAttribute(Imagine.Interface.Enum.ReleaseLevel.Beta, Imagine.Interface.Enum.ReleaseVisibility.Student)]
	[ProductFeature(Product.Product100)]
	public class Canciones : Activity
	{
		/// <summary>
		/// These values tie the two state methods to their State attributes, and OptionOnPressed
		/// switches to Review by this value.
		/// </summary>
		protected const int PlaySong = 1;
		protected const int Review = 2;
		private IGraphic _background;
		private IAudio _instructClickGraphics;
		private CancionesDatasetData _datasetData;
		private IVideo _songAnimation;
		/// <summary>
		/// Counts the presses handled by Review; the first press brings the click-more prompt and
		/// the count drives the lets-go rule.
		/// </summary>
		private int _numClickablesClicked;
		/// <summary>
		/// Set by OptionOnPressed and read by Review to pick the option's audio and swap its
		/// pictures.
		/// </summary>
		private int _clickedOptionIndex;
		private IAudio _instructRepeat;
		private IAudio _instructClickMore;
		private IAudio _instructOr;
		private IAudio _instructClickLetsGo;
		/// <summary>
		/// _options, _dimmedOptions, _hiOptions and _optionAudios are parallel lists filled in one
		/// loop by DownloadClickables, so index i names the same option in each.
		/// </summary>
		private List<IGraphic> _options;
		private List<IGraphic> _dimmedOptions;
		private List<IGraphic> _hiOptions;
		private AudioSequence _repeatSequence;
		private List<IAudio> _optionAudios;
		protected List<IGraphic> test_options
		{ get { return _options; } }
		
		private bool _hasOrInstruction;	
		private Point[] _optionPoints;

		/// <summary>
		/// All three values come from one provider for the same DataSet, so the option list and the
		/// points describe the same screen.
		/// </summary>
		public Canciones(ActivityDependencies dependencies) : base(dependencies)
		{
			CancionesDataProvider dataProvider = new CancionesDataProvider(DynamicDataProvider);
			_hasOrInstruction = dataProvider.HasOrInstruction(DataSet);
			_datasetData = dataProvider.GetDatasetData(DataSet);
			_optionPoints = dataProvider.OptionPoints(DataSet);
		}

		[State(PlaySong)]
		public void PlaySong_State()
		{
			// Each case is one step keyed on StateManager.Interaction, and steps hand their play
			// result to WaitFor; any step past the last case repeats the interaction.
			switch (StateManager.Interaction)
			{
				case 0:	
					_songAnimation = InitializeVideo("songVideo");
					break;
				case 1:
					_songAnimation.Width = 800;
					_songAnimation.Height = 600;
					_songAnimation.Location = Point.Origin;
					break;
				case 2:
					// Prompts and option media are requested while the song plays, and
					// InitializeClickables in the next step relies on the lists DownloadClickables
					// fills here.
					State2DownloadMediaFirstTime();
					StateManager.WaitFor(_songAnimation.Play());
					DownloadClickables();
					break;
				case 3:
					_songAnimation.Visible = false;
					// The video is not used after this step, so it is hidden and disposed before
					// the option screen is set up.
					_songAnimation.Dispose();
					InitializeClickables();
					StateManager.WaitFor(AudioManager.PlayInstruction(_instructClickGraphics, false));
					break;
				case 4:
					EnableUserInput(15000, false); 
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		[State(Review)]
		public void Review_State()
		{
			switch (StateManager.Interaction)
			{
				case 0: 
					DisableUserInput(true);
					_numClickablesClicked++;
					// Option 7 of dataset 8 plays its audio once with no repeat prompt; every
					// other option plays its audio, the repeat prompt, then its audio again.
					if (DataSet != 8 || _clickedOptionIndex != 7)
					{
						_repeatSequence = new AudioSequence(new IAudio[]
						{
							_optionAudios[_clickedOptionIndex],
							_instructRepeat,
							_optionAudios[_clickedOptionIndex]
						});
					}
					else // no repeat on this option, they don't need help with this one!
					{
						_repeatSequence = new AudioSequence(new IAudio[]
						{
							_optionAudios[_clickedOptionIndex]
						});
					}
					break;
				case 1:
					StateManager.WaitFor(AudioManager.Play(_repeatSequence, false));
					break;
				case 2:
					// The highlighted picture shown on press is replaced by the dimmed one, which
					// marks the option as done.
					_hiOptions[_clickedOptionIndex].Visible = false;
					_dimmedOptions[_clickedOptionIndex].Visible = true;
					break;
				case 3:
					if (_numClickablesClicked == 1)
					{
						StateManager.WaitFor(AudioManager.PlayInstruction(_instructClickMore, false));
					}
					break;
				case 4:
					AudioSequence instructions = new AudioSequence();
					// The click-more prompt is added from the fifth press on while unpressed
					// options remain, and the "or" prompt follows it for datasets that use one.
					if (_numClickablesClicked >= 5 && _options.Count > _numClickablesClicked)
					{
						if (_hasOrInstruction)
						{
							instructions = new AudioSequence(new IAudio[]
							{
								_instructClickMore, 
								_instructOr
							});	
						}
						else
						{
							instructions = new AudioSequence(new IAudio[]
							{
								_instructClickMore, 
							});
						}
					}
					// While the lets-go audio plays, the finish button is enabled and flashes, and
					// the flashing stops when that audio stops.
					if (IsLetsGoCriteriaMet())
					{
						NavBar.EnableButton(NavBarButton.RefreshOrFinished, false);
						NavBar.LegacyShow(false, false);
						_instructClickLetsGo.Started += (sender, args) => NavBar.StartFlashing(NavBarButton.RefreshOrFinished);
						_instructClickLetsGo.Stopped += (sender, args) => NavBar.StopFlashing(NavBarButton.RefreshOrFinished);
						instructions.Audios.Add(_instructClickLetsGo);
					}
					if(instructions.Audios.Count > 0)
					{
						if(IsLetsGoCriteriaMet())
						{
							// The prompt plays only up to the fifth press or on the last option;
							// with 12 options, presses 5 and 12 play it and presses 6 to 11 do
							// not.
							if(_numClickablesClicked <= 5 || _numClickablesClicked == _options.Count)
							{
								StateManager.WaitFor(AudioManager.PlayInstruction(instructions, false));
							}
						}
						else
						{
							AudioManager.SetLastInstruction(instructions);						
						}					
					}
					break;
				case 5:
					EnableUserInput(15000, false);
					break;
				default:
					StateManager.RepeatInteraction();
					break;
			}
		}

		private void OptionOnPressed(object sender, Imagine.Interface.Manager.PressEventArgs pressEventArgs)
		{
			// The pressed graphic is found by reference, and its normal picture is swapped for the
			// highlighted one.
			for (int i = 0; i < _options.Count; i++)
			{
				if (sender == _options[i])
				{
					_options[i].Visible = false;
					_hiOptions[i].Visible = true;
					_clickedOptionIndex = i;
				}
			}
			// Click-more becomes the last instruction before Review handles the press.
			AudioManager.SetLastInstruction(_instructClickMore);
			StateManager.GoToState(Review);
		}
		
		private void DownloadClickables()
		{
			_options = new List<IGraphic>();
			_optionAudios = new List<IAudio>();
			_dimmedOptions = new List<IGraphic>();
			_hiOptions = new List<IGraphic>();			
			_instructClickGraphics = InitializeAudio("instruct");
			_background = InitializeGraphic("background");
			for (int i = 0; i < _datasetData.Options.Count; i++)
			{
				IGraphic graphic = InitializeGraphic(_datasetData.Options[i].OptionText);
				// For dataset 11, the gray and highlighted versions are extra copies of the same
				// asset changed in code; other datasets load separate assets named with _dim and
				// _hi suffixes.
				if (DataSet == 11)
				{
					IGraphic grayGraphic = InitializeGraphic(_datasetData.Options[i].OptionText);
					grayGraphic.Gray();
					_dimmedOptions.Add(grayGraphic);
					IGraphic hiGraphic = InitializeGraphic(_datasetData.Options[i].OptionText);
					hiGraphic.Highlight();
					_hiOptions.Add(hiGraphic);		
				}
				else
				{
					IGraphic dimmedGraphic = InitializeGraphic(_datasetData.Options[i].OptionText + "_dim");
					_dimmedOptions.Add(dimmedGraphic);		
					IGraphic hiGraphic = InitializeGraphic(_datasetData.Options[i].OptionText + "_hi");
					_hiOptions.Add(hiGraphic);						
				}

				_options.Add(graphic);
				// This matches the exception in Review: dataset 8, option 7 loads its audio
				// without the SoundFx type.
				if (DataSet != 8 || i != 7)
				{
					_optionAudios.Add(InitializeAudio(_datasetData.Options[i].OptionAudio, AudioType.SoundFx));
				}
				else
				{
					_optionAudios.Add(InitializeAudio(_datasetData.Options[i].OptionAudio));
				}
			}
		}
		
		private void InitializeClickables()
		{
			// assign the background
			_background.Location = Point.Origin;	
			
			// get optional images set up UP FRONT! (resizing overrides the saved resize)
			if(DataSet == 11)
			{
				for (int i = 0; i < _options.Count; i++)
				{
					_options[i].Resize(110, 110);
					_dimmedOptions[i].Resize(110, 110);
					_hiOptions[i].Resize(110, 110);
				}
			}
			
			// set up all option images
			for (int i = 0; i < _options.Count; i++)
			{
				_options[i].PressBegan += OptionOnPressed;
				// _optionPoints must hold a point for each option. The dimmed and highlighted
				// pictures are centred and moved to the option's location so all three overlap.
				_options[i].Location = _optionPoints[i];
				_options[i].Enable();
				_options[i].CenterRegPoint();
				_hiOptions[i].CenterRegPoint();
				_hiOptions[i].Location = _options[i].Location;
				_dimmedOptions[i].CenterRegPoint();
				_dimmedOptions[i].Location = _options[i].Location;
				// Only the normal picture starts out visible.
				_hiOptions[i].Visible = false;	
				_dimmedOptions[i].Visible = false;		
			}
		}

		private void State2DownloadMediaFirstTime()
		{
			// Dataset 11 loads repeat and more as SoundFx. The "or" audio loads only when the
			// dataset uses it, so it stays null otherwise, and Review reads it only under the same
			// flag.
			if (DataSet == 11)
			{
				_instructRepeat = InitializeAudio("repeat", AudioType.SoundFx);
				_instructClickMore = InitializeAudio("more", AudioType.SoundFx);					
			}
			else
			{
				_instructRepeat = InitializeAudio("repeat");
				_instructClickMore = InitializeAudio("more");	
			}
			if(_hasOrInstruction)
			{
				_instructOr = InitializeAudio("or");
			}
			_instructClickLetsGo = InitializeAudio("letsgo");
		}
		
		private bool IsLetsGoCriteriaMet()
		{
			// True at five presses or once every option is pressed; 3 options meet it at press 3,
			// and 12 options at press 5.
			return (_numClickablesClicked >= 5 || _numClickablesClicked >= _options.Count);
		}
	}
}
