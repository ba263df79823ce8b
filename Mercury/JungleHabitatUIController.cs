/*
 * Runs the jungle habitat screen's UI by reacting to event-bus notifications, switching UI states,
 * playing button sounds, sending analytics and driving tutorial arrows. The constructor subscribes
 * handlers for purchase, placement, store, sell-back, monkey-customizer, out-of-time and UI-state
 * events, and Dispose removes that same set. Start chains three spoken instructions (welcome,
 * monkey customize, store) through completion callbacks. Two in-memory flags, _bananapultPurchased
 * and _itemBeingPlaced, are shared across handlers: they gate the bananapult tutorial arrows and
 * decide when the Shop, MonkeyCustomize and Home nav buttons are disabled or re-enabled. Tutorial
 * progress is saved through SaveChanges on the tutorial-state and student data objects.
 */
using Imagine;
using QuaviTix.Extensions;
using Imagine.Mercury.JungleHabitat;
using System.Collections.Generic;
using System;
using UnityEngine;
using Uniject.Impl;

namespace Imagine.Mercury
{
	public class JungleHabitatUIController : UIController
	{
		private IPlaceableItemsManager _placeableItemsManager;
		private ITutorialStateData _tutorialStateData;
		private IStudentData _studentData;
		private IHatData _hatData;
		private IMonkeyData _monkeyData;
		private IInstruction _instruction;

		/// <summary>
		/// Set only when a bananapult purchase event arrives and never cleared or saved in this
		/// class. A new controller therefore starts with it false, whatever the saved tutorial data
		/// says.
		/// </summary>
		private bool _bananapultPurchased;
		/// <summary>
		/// True from the first ItemBeingPlaced of a placement run until AllItemsPlaced or OutOfTime
		/// clears it.
		/// </summary>
		private bool _itemBeingPlaced;

		private AudioClip _welcomeAudioClip;
		private string _welcomeMessage;
		private AudioClip _monkeyCustomizeTutorialAudioClip;
		private string _monkeyCustomizeTutorialMessage;
		private AudioClip _storeTutorialAudioClip;
		private string _storeTutorialMessage;

		private UIScrollView _storeScrollView;
		private UIGrid _storeGrid;

		/// <summary>
		/// Keeps the habitat-specific services, tutorial clips and messages, and store widgets,
		/// then subscribes every handler. Each += here needs a matching -= in Dispose, or the
		/// handler keeps firing on a disposed controller.
		/// </summary>
		public JungleHabitatUIController(IEventBus eventBus, Interface.Framework.IAnalytics analytics, Interface.Primitives.ICamera camera, Uniject.IInputController inputController, ISceneManager sceneManager, 
		                                 IPlaceableItemsManager placeableItemsManager, IStudentDataManager studentDataManager, ITutorialStateData tutorialStateData, IStudentData studentData, IHatData hatData, IMonkeyData monkeyData, 
		                                 IInstruction instruction, IAudioSourceManager audioSourceManager, Interface.Framework.ILogger logger, Interface.Manager.IPauseScreen pauseScreen, Dictionary<TutorialArrowType, ITutorialArrow> tutorialArrows, 
		                                 AudioSource uiAudioSource, AudioClip buttonPressClip,
		                                 AudioClip welcomeAudioClip, string welcomeMessage, AudioClip monkeyCustomizeTutorialAudioClip, string monkeyCustomizeTutorialMessage, AudioClip storeTutorialAudioClip, string storeTutorialMessage, 
		                                 UIScrollView storeScrollView, UIGrid storeGrid)
			: base(eventBus, analytics, camera, inputController, sceneManager, studentDataManager, audioSourceManager, tutorialArrows, logger, pauseScreen, uiAudioSource, buttonPressClip)
		{
			_placeableItemsManager = placeableItemsManager;
			_tutorialStateData = tutorialStateData;
			_studentData = studentData;
			_hatData = hatData;
			_monkeyData = monkeyData;
			_instruction = instruction;

			_welcomeAudioClip = welcomeAudioClip;
			_welcomeMessage = welcomeMessage;
			_monkeyCustomizeTutorialAudioClip = monkeyCustomizeTutorialAudioClip;
			_monkeyCustomizeTutorialMessage = monkeyCustomizeTutorialMessage;
			_storeTutorialAudioClip = storeTutorialAudioClip;
			_storeTutorialMessage = storeTutorialMessage;

			_storeScrollView = storeScrollView;
			_storeGrid = storeGrid;
			
			_eventBus.OnPlaceableItemPurchased += PlaceableItemPurchased;
			_eventBus.OnHatPurchased += HatPurchased;
			_eventBus.OnHatEquipped += HatEquipped;
			_eventBus.OnStoreOpenPressed += StoreOpenPressed;
			_eventBus.OnStoreClosePressed += StoreClosePressed;
			_eventBus.OnItemBeingPlaced += ItemBeingPlaced;
			_eventBus.OnItemPlaced += ItemPlaced;
			_eventBus.OnAllItemsPlaced += AllItemsPlaced;
			_eventBus.OnSellBackButtonPressed += SellBackButtonPressed;
			_eventBus.OnSellBackConfirmYesButtonPressed += SellBackConfirmYesButtonPressed;
			_eventBus.OnSellBackConfirmNoButtonPressed += SellBackConfirmNoButtonPressed;
			
			_eventBus.OnMonkeyCustomizerOpenPressed += MonkeyCustomizerOpenPressed;
			_eventBus.OnMonkeyCustomizerClosePressed += MonkeyCustomizerClosePressed;
			_eventBus.OnMonkeyCustomizerSkinColorTabPressed += MonkeyCustomizerSkinColorTabPressed;
			_eventBus.OnMonkeyCustomizerFurColorTabPressed += MonkeyCustomizerFurColorTabPressed;
			_eventBus.OnMonkeyCustomizerHatTabPressed += MonkeyCustomizerHatTabPressed;
			_eventBus.OnMonkeySkinColorSelected += MonkeySkinColorSelected;
			_eventBus.OnMonkeyFurColorSelected += MonkeyFurColorSelected;

			_eventBus.OnOutOfTime += OutOfTime;

			_eventBus.OnUIStateChanged += UIStateChanged;

			MoveTo(UIState.None);
		}
		
		/// <summary>
		/// Removes exactly the handlers added in the constructor before the base class disposes its
		/// own resources.
		/// </summary>
		public override void Dispose()
		{
			_eventBus.OnPlaceableItemPurchased -= PlaceableItemPurchased;
			_eventBus.OnHatPurchased -= HatPurchased;
			_eventBus.OnHatEquipped -= HatEquipped;
			_eventBus.OnStoreOpenPressed -= StoreOpenPressed;
			_eventBus.OnStoreClosePressed -= StoreClosePressed;
			_eventBus.OnItemBeingPlaced -= ItemBeingPlaced;
			_eventBus.OnItemPlaced -= ItemPlaced;
			_eventBus.OnAllItemsPlaced -= AllItemsPlaced;
			_eventBus.OnSellBackButtonPressed -= SellBackButtonPressed;
			_eventBus.OnSellBackConfirmYesButtonPressed -= SellBackConfirmYesButtonPressed;
			_eventBus.OnSellBackConfirmNoButtonPressed -= SellBackConfirmNoButtonPressed;

			_eventBus.OnMonkeyCustomizerOpenPressed -= MonkeyCustomizerOpenPressed;
			_eventBus.OnMonkeyCustomizerClosePressed -= MonkeyCustomizerClosePressed;
			_eventBus.OnMonkeyCustomizerSkinColorTabPressed -= MonkeyCustomizerSkinColorTabPressed;
			_eventBus.OnMonkeyCustomizerFurColorTabPressed -= MonkeyCustomizerFurColorTabPressed;
			_eventBus.OnMonkeyCustomizerHatTabPressed -= MonkeyCustomizerHatTabPressed;
			_eventBus.OnMonkeySkinColorSelected -= MonkeySkinColorSelected;
			_eventBus.OnMonkeyFurColorSelected -= MonkeyFurColorSelected;

			_eventBus.OnOutOfTime -= OutOfTime;
			
			_eventBus.OnUIStateChanged -= UIStateChanged;
			
			base.Dispose();
		}
		
		/// <summary>
		/// Resets to the None state. The intro sequence plays only while
		/// JungleHabitatTutorialFinished is false, and opening the store or the monkey customizer
		/// sets it true. Trace: welcome finishes, then PlayMonkeyTutorial runs, then
		/// PlayStoreTutorial, then StopStoreTutorial.
		/// </summary>
		public override void Start()
		{
			MoveTo(UIState.None);

			if(_studentData.JungleHabitatTutorialFinished == false)
			{
				_instruction.PlayInstruction(new [] {_welcomeAudioClip}, new [] {_welcomeMessage}, true, PlayMonkeyTutorial);
			}
		}

		/// <summary>
		/// Each instruction call passes a one-element clip array and a matching one-element message
		/// array. The MonkeyCustomize arrow started here is stopped when the store step begins.
		/// </summary>
		private void PlayMonkeyTutorial()
		{
			_instruction.PlayInstruction(new [] {_monkeyCustomizeTutorialAudioClip}, new [] {_monkeyCustomizeTutorialMessage}, true, PlayStoreTutorial);
			_tutorialArrows[TutorialArrowType.MonkeyCustomize].Play();
		}

		private void PlayStoreTutorial()
		{
			_instruction.PlayInstruction(new [] {_storeTutorialAudioClip}, new [] {_storeTutorialMessage}, true, StopStoreTutorial);
			_tutorialArrows[TutorialArrowType.MonkeyCustomize].Stop();

			_tutorialArrows[TutorialArrowType.Store].Play();
		}

		/// <summary>
		/// Last link of the intro chain. It stops the Store arrow and starts nothing further.
		/// </summary>
		private void StopStoreTutorial()
		{
			_tutorialArrows[TutorialArrowType.Store].Stop();
		}

		/// <summary>
		/// Placed items are deleted before the base reset runs. The three habitat data stores are
		/// cleared after it.
		/// </summary>
		protected override void AdminMenuResetStudentDataPressed(object sender, EventArgs e)
		{
			_placeableItemsManager.DeleteAllPlacedItems();
			base.AdminMenuResetStudentDataPressed(sender, e);

			_tutorialStateData.Clear();
			_hatData.Clear();
			_monkeyData.Clear();
		}

		protected override void AdminMenuDebugStudentDataPressed(object sender, EventArgs e)
		{
			base.AdminMenuDebugStudentDataPressed(sender, e);

			_tutorialStateData.Debug();
			_hatData.Debug();
			_monkeyData.Debug();
		}

		/// <summary>
		/// Only a bananapult purchase changes state. It records the flag and, while the store step
		/// of its tutorial is unfinished, points the Store arrow at the Shop button and highlights
		/// it. It then moves to None. The button sound plays for every purchase type.
		/// </summary>
		private void PlaceableItemPurchased (object sender, PlaceableItemPurchasedArgs e)
		{
			if (e.PlaceableType == PlaceableType.Bananapult)
			{
				_bananapultPurchased = true;
				if(_tutorialStateData.BananapultTutorialStoreFinished == false)
				{
					_tutorialArrows[TutorialArrowType.Store].Play();
					_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Shop, ButtonState.Highlight));
				}

				MoveTo(UIState.None);
			}

			_uiAudioSource.PlayOneShot (_buttonPress);
		}
		
		private void HatPurchased (object sender, HatPurchasedArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);
		}
		
		private void HatEquipped (object sender, HatEquippedArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);
		}

		private void ItemBeingPlaced(object sender, PlaceableItemArgs e)
		{
			// Nav buttons switch only on the first event of a placement run. While placing, Shop,
			// MonkeyCustomize and Home are inactive. AllItemsPlaced or OutOfTime ends the run.
			if(_itemBeingPlaced == false)
			{
				_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Shop, ButtonState.Inactive));
				_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.MonkeyCustomize, ButtonState.Inactive));
				_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Home, ButtonState.Inactive));
			}

			_itemBeingPlaced = true;

			// The banana placement arrow shows only for a banana bunch, while the placement step
			// is unfinished, and after a bananapult purchase in this session.
			if(e.Item.PlaceableType == PlaceableType.Banana_Bunch && _tutorialStateData.BananapultTutorialPlacementFinished == false && _bananapultPurchased)
			{
				_tutorialArrows[TutorialArrowType.BananaPlacement].Play();
			}

			// Every placement event, not only the first, moves the UI to SellBackAvailable.
			MoveTo(UIState.SellBackAvailable);
		}
		
		/// <summary>
		/// The first qualifying banana bunch placement marks the placement step done, swaps the
		/// BananaPlacement arrow for the Bananapult arrow and saves. Later placements fail the
		/// finished check and do nothing.
		/// </summary>
		private void ItemPlaced(object sender, PlaceableItemArgs e)
		{
			if(e.Item.PlaceableType == PlaceableType.Banana_Bunch && _tutorialStateData.BananapultTutorialPlacementFinished == false && _bananapultPurchased)
			{
				_tutorialStateData.BananapultTutorialPlacementFinished = true;
				_tutorialArrows[TutorialArrowType.BananaPlacement].Stop();
				_tutorialArrows[TutorialArrowType.Bananapult].Play();
				_tutorialStateData.SaveChanges();
			}
		}
		
		/// <summary>
		/// Clearing the flag means the next ItemBeingPlaced disables the three nav buttons again.
		/// </summary>
		private void AllItemsPlaced(object sender, EventArgs e)
		{
			_itemBeingPlaced = false;
			_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Shop, ButtonState.Active));
			_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.MonkeyCustomize, ButtonState.Active));
			_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Home, ButtonState.Active));
			MoveTo(UIState.None);
		}
		
		/// <summary>
		/// Works as a toggle: pressing while in Store returns to None, otherwise it opens Store. It
		/// also marks the habitat intro finished and saves, so Start skips the intro next time.
		/// </summary>
		private void StoreOpenPressed (object sender, EventArgs e)
		{
			_studentData.JungleHabitatTutorialFinished = true;
			_studentData.SaveChanges();
			_uiAudioSource.PlayOneShot (_buttonPress);

			_analytics.Event(MuseumRewardsAnalyticsEventCategory.JungleHabitatStore.ToString(), 
			                 MuseumRewardsAnalyticsEventAction.StoreButtonPressed.ToString(),
			                 null,
			                 0,
			                 true);

			MoveTo(_currentState == UIState.Store ? UIState.None : UIState.Store);

			// The scroll view and grid are reset on every press, whether the store is opening or
			// closing.
			_storeScrollView.ResetPosition();
			_storeGrid.repositionNow = true;

			// Trace: after a bananapult purchase, the first press sees the store step unfinished,
			// swaps the Store arrow for the BananaButton arrow and saves the step as done. The
			// next press takes the else branch and stops the BananaButton arrow.
			if(_tutorialStateData.BananapultTutorialStoreFinished == false && _bananapultPurchased)
			{
				_tutorialArrows[TutorialArrowType.Store].Stop();
				_tutorialArrows[TutorialArrowType.BananaButton].Play();
				_tutorialStateData.BananapultTutorialStoreFinished = true;
				_tutorialStateData.SaveChanges();
			}
			else
			{
				_tutorialArrows[TutorialArrowType.BananaButton].Stop();
			}

			// Sets Shop to Active on every press, replacing a Highlight requested on purchase or
			// in UIStateChanged.
			_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Shop, ButtonState.Active));
		}

		private void StoreClosePressed(object sender, EventArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);
			MoveTo(UIState.None);
		}

		private void SellBackButtonPressed(object sender, EventArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);
			MoveTo(UIState.SellBackConfirm);
		}

		/// <summary>
		/// Only asks for the sale through the bus. No state change is made here.
		/// </summary>
		private void SellBackConfirmYesButtonPressed(object sender, EventArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);
			_eventBus.OnItemSellRequested.RaiseEvent(null, new EventArgs());
		}

		private void SellBackConfirmNoButtonPressed(object sender, EventArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);
			MoveTo(UIState.None);
		}

		/// <summary>
		/// Works as a toggle: if any of the three customizer tabs is showing, it closes to None.
		/// Otherwise it opens on the skin color tab. The intro is marked finished and analytics are
		/// sent only when opening.
		/// </summary>
		private void MonkeyCustomizerOpenPressed(object sender, EventArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);

			if(_currentState == UIState.MonkeySkinColor ||
			   _currentState == UIState.MonkeyFurColor ||
			   _currentState == UIState.MonkeyHats)
			{
				MoveTo(UIState.None);
			}
			else
			{
				_studentData.JungleHabitatTutorialFinished = true;
				_studentData.SaveChanges();

				MoveTo(UIState.MonkeySkinColor);

				_analytics.Event(MuseumRewardsAnalyticsEventCategory.MonkeyCustomizer.ToString(), 
				                 MuseumRewardsAnalyticsEventAction.MonkeyCustomizerButtonPressed.ToString(),
				                 null,
				                 0,
				                 true);
			}
		}
		
		private void MonkeyCustomizerClosePressed(object sender, EventArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);
			MoveTo(UIState.None);
		}
		
		/// <summary>
		/// The tab handlers skip both the sound and the state change when their tab is already
		/// showing. The same holds for the fur and hat tabs below.
		/// </summary>
		private void MonkeyCustomizerSkinColorTabPressed(object sender, EventArgs e)
		{
			if(_currentState != UIState.MonkeySkinColor)
			{
				_uiAudioSource.PlayOneShot (_buttonPress);
				MoveTo(UIState.MonkeySkinColor);
			}
		}
		
		private void MonkeyCustomizerFurColorTabPressed(object sender, EventArgs e)
		{
			if(_currentState != UIState.MonkeyFurColor)
			{
				_uiAudioSource.PlayOneShot (_buttonPress);
				MoveTo(UIState.MonkeyFurColor);
			}
		}
		
		private void MonkeyCustomizerHatTabPressed(object sender, EventArgs e)
		{
			if(_currentState != UIState.MonkeyHats)
			{
				_uiAudioSource.PlayOneShot (_buttonPress);
				MoveTo(UIState.MonkeyHats);
			}
		}
		
		/// <summary>
		/// The analytics label is the chosen pattern's name. The same args object is forwarded
		/// unchanged as the texture request.
		/// </summary>
		private void MonkeySkinColorSelected (object sender, MonkeyTextureSelectedArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);

			_analytics.Event(MuseumRewardsAnalyticsEventCategory.MonkeyCustomizer.ToString(), 
			                 MuseumRewardsAnalyticsEventAction.SkinColorSelected.ToString(),
			                 e.Pattern.name,
			                 0,
			                 true);

			_eventBus.OnSetMonkeyTextureRequested.RaiseEvent(null, e);
		}
		
		/// <summary>
		/// The analytics label is the fur color converted with ToImagineColor and then turned into
		/// a string. The args are forwarded unchanged as the color request.
		/// </summary>
		private void MonkeyFurColorSelected (object sender, MonkeyColorSelectedArgs e)
		{
			_uiAudioSource.PlayOneShot (_buttonPress);

			_analytics.Event(MuseumRewardsAnalyticsEventCategory.MonkeyCustomizer.ToString(), 
			                 MuseumRewardsAnalyticsEventAction.FurColorSelected.ToString(),
			                 e.Color.ToImagineColor().ToString(),
			                 0,
			                 true);

			_eventBus.OnSetMonkeyColorRequested.RaiseEvent(null, e);
		}

		/// <summary>
		/// Stops every tutorial arrow in the dictionary. If a placement run is open, it requests
		/// the sale of the item in hand and ends the run. Shop and MonkeyCustomize are disabled and
		/// LetsGo is highlighted. Home is not touched here, so after an interrupted placement it
		/// stays Inactive. The base handling runs last.
		/// </summary>
		private void OutOfTime(object sender, EventArgs e)
		{
			foreach(ITutorialArrow arrow in _tutorialArrows.Values)
			{
				arrow.Stop();
			}
			
			if(_itemBeingPlaced)
			{
				_eventBus.OnItemSellRequested.RaiseEvent(null, new EventArgs());
				_itemBeingPlaced = false;
			}

			_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Shop, ButtonState.Inactive));
			_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.MonkeyCustomize, ButtonState.Inactive));
			_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.LetsGo, ButtonState.Highlight));
			
			base.OutOfTime ();
		}

		/// <summary>
		/// Matches the state by comparing enum names as strings. Only a change to None is handled.
		/// The Store arrow is stopped first. If the bananapult store step is done or no bananapult
		/// was bought, Shop is set Active. Otherwise the arrow is replayed and Shop highlighted.
		/// For example, closing the customizer after a bananapult purchase, before the store was
		/// opened, brings the arrow back.
		/// </summary>
		private void UIStateChanged(object sender, EnumEventArgs e)
		{
			if(e.EnumStringValue == UIState.None.ToString())
			{
				_tutorialArrows[TutorialArrowType.Store].Stop();

				if(_tutorialStateData.BananapultTutorialStoreFinished || _bananapultPurchased == false)
				{
					_tutorialArrows[TutorialArrowType.Store].Stop();
					_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Shop, ButtonState.Active));
				}
				else
				{
					_tutorialArrows[TutorialArrowType.Store].Play();
					_eventBus.OnNavMenuStateButtonChangeRequested(null, new NavMenuStateButtonChangeRequestedArgs(NavMenuButtons.Shop, ButtonState.Highlight));
				}
			}
		}
	}
}
