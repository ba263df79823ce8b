/*
 * Acts as a shared hub of notification slots that gameplay, habitat and UI code use to reach each
 * other without direct references. Every slot is a delegate-typed auto-property with a public
 * getter and setter, not a C# event. Subscribers attach with += and -= through the property, and
 * any holder of the bus can invoke or overwrite a whole delegate. A slot stays null until
 * something subscribes, so whoever raises it has to allow for that. The class holds no other
 * state.
 */
using Imagine.Mercury.JungleHabitat;

namespace Imagine.Mercury
{
	/// <summary>
	/// Handlers live only on the instance they were added to, so publishers and subscribers must
	/// hold the same EventBus for a message to get through.
	/// </summary>
	public class EventBus : IEventBus
	{
		#region Constructors

		/// <summary>
		/// Sets nothing, so every slot starts out null.
		/// </summary>
		public EventBus()
		{
		}
		#endregion

		#region IEventBus Implementation
		#region Habitat
		/// <summary>
		/// A += on one of these properties reads the current delegate, combines it with the new
		/// handler and writes the result back. Removing with -= needs an equal delegate, such as
		/// the same method group on the same target, so an inline lambda cannot be removed later.
		/// </summary>
		public System.EventHandler<PlacementIndicatorClickedArgs> OnPlacementIndicatorClicked { get; set; }
		public System.EventHandler OnMonkeySwingEnded { get; set; }
		public System.EventHandler<VolcanoAboutToEruptArgs> OnVolcanoAboutToErupt { get; set; }
		public System.EventHandler<EnumEventArgs> OnUIStateChanged { get; set; }
		public System.EventHandler OnMonkeyCustomizationStarted { get; set; }
		public System.EventHandler OnMonkeyCustomizationEnded { get; set; }
		public System.EventHandler<EnumEventArgs> OnExitHabitat { get; set; }
		public System.EventHandler<PlaceableItemPurchasedArgs> OnPlaceableItemPurchased { get; set; }
		public System.EventHandler<PlaceableItemSoldArgs> OnPlaceableItemSold { get; set; }
		public System.EventHandler<HatPurchasedArgs> OnHatPurchased { get; set; }
		public System.EventHandler<HatEquippedArgs> OnHatEquipped { get; set; }
		/// <summary>
		/// The Selected slots and the Set...Requested slots below share argument types;
		/// HabitatMonkeyController changes the material only on the Requested ones.
		/// </summary>
		public System.EventHandler<MonkeyTextureSelectedArgs> OnMonkeySkinColorSelected { get; set; }
		public System.EventHandler<MonkeyColorSelectedArgs> OnMonkeyFurColorSelected { get; set; }
		public System.EventHandler<MonkeyTextureSelectedArgs> OnSetMonkeyTextureRequested { get; set; }
		public System.EventHandler<MonkeyColorSelectedArgs> OnSetMonkeyColorRequested { get; set; }
		public System.EventHandler<PlaceableTypeVacancyArgs> OnPlaceableTypeMaxed { get; set; }
		public System.EventHandler<PlaceableTypeVacancyArgs> OnPlaceableTypeVacancy { get; set; }
		public System.EventHandler<PlaceableItemArgs> OnItemBeingPlaced { get; set; }
		public System.EventHandler<PlaceableItemArgs> OnItemPlaced { get; set; }
		public System.EventHandler OnAllItemsPlaced { get; set; }
		public System.EventHandler OnMonkeySwingStarted { get; set; }
		public System.EventHandler<StudentDataUpdateArgs> OnStudentDataUpdate { get; set; }
		public System.EventHandler<NavMenuStateButtonChangeRequestedArgs> OnNavMenuStateButtonChangeRequested { get; set; }
		public System.EventHandler<NavMenuStateButtonRevertRequestedArgs> OnNavMenuStateButtonRevertRequested { get; set; }
		public System.EventHandler<CustomizerTabStateButtonChangeRequestedArgs> OnCustomizerTabStateButtonChangeRequested { get; set; }
		public System.EventHandler<AdminPasswordMenuSubmitArgs> OnAdminPasswordMenuSubmit { get; set; }
		public System.EventHandler OnStudentDataUpdateRequested { get; set; }
		public System.EventHandler OnMonkeySelectionComplete { get; set; }
		#endregion

		#region 3D Concepts
		/// <summary>
		/// OnTimerWarning and OnTimeWarning are separate slots; HabitatMonkeyController listens
		/// only to OnTimeWarning, so raising OnTimerWarning does not reach it.
		/// </summary>
		public System.EventHandler OnTimerWarning { get; set; }
		public System.EventHandler OnOutOfTime { get; set; }
		public System.EventHandler OnTimeWarning { get; set; }
		public System.EventHandler OnHungerMeterFull { get; set; }
		public System.EventHandler OnBananasLoaded { get; set; }
		/// <summary>
		/// The args carry the fired banana, which HabitatMonkeyController appends to the AI's
		/// bananas list.
		/// </summary>
		public System.EventHandler<BananaFiredEventArgs> OnBananaFired { get; set; }
		public System.EventHandler OnItemSellRequested { get; set; }
		public System.EventHandler OnPlaceableItemTutorialFinished { get; set; }
		#endregion

		#region UI
		/// <summary>
		/// Button slots are plain EventHandler delegates with no payload, so handlers get only the
		/// sender and an empty EventArgs.
		/// </summary>
		public System.EventHandler OnNextButtonPressed { get; set; }
		public System.EventHandler OnBackButtonPressed { get; set; }
		public System.EventHandler OnPlayAudioButtonPressed { get; set; }
		public System.EventHandler OnStoreOpenPressed { get; set; }
		public System.EventHandler OnStoreClosePressed { get; set; }
		public System.EventHandler OnAdminMenuClosePressed { get; set; }
		public System.EventHandler OnAdminMenuResetStudentDataPressed { get; set; }
		public System.EventHandler OnAdminMenuDebugStudentDataPressed { get; set; }
		public System.EventHandler OnAdminMenuDisableTimerPressed { get; set; }
		public System.EventHandler OnAdminPasswordMenuClosePressed { get; set; }
		public System.EventHandler OnSellBackButtonPressed { get; set; }
		public System.EventHandler OnSellBackConfirmYesButtonPressed { get; set; }
		public System.EventHandler OnSellBackConfirmNoButtonPressed { get; set; }
		public System.EventHandler OnLetsGoPressed { get; set; }
		public System.EventHandler OnTutorialNextButtonPressed { get; set; }
		public System.EventHandler OnMonkeyCustomizerOpenPressed { get; set; }
		public System.EventHandler OnMonkeyCustomizerClosePressed { get; set; }
		public System.EventHandler OnMonkeyCustomizerSkinColorTabPressed { get; set; }
		public System.EventHandler OnMonkeyCustomizerFurColorTabPressed { get; set; }
		public System.EventHandler OnMonkeyCustomizerHatTabPressed { get; set; }
		public System.EventHandler OnLetsGoConfirmPressed { get; set; }
		public System.EventHandler OnPauseButtonPressed { get; set; }
		public System.EventHandler OnContinueButtonPressed { get; set; }
		public System.EventHandler OnExitButtonPressed { get; set; }
		public System.EventHandler OnEndSessionNoButtonPressed { get; set; }
		public System.EventHandler OnEndSessionYesButtonPressed { get; set; }
		#endregion
		#endregion
	}
}
