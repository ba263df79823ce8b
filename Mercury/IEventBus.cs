/*
 * Declares a shared hub of game and UI notifications. Each one is a settable delegate property
 * rather than a C# event, so any holder of the bus can subscribe to it, raise it or overwrite it.
 * Subscribers add handlers with +=, which reads the property, combines the handler and writes the
 * result back. A property with no handlers holds null, and invoking a null delegate throws
 * NullReferenceException, so raisers should use ?.Invoke. Assigning with = drops every handler
 * attached earlier.
 */
using System;

namespace Imagine.Mercury
{
    public interface IEventBus
    {
        /// <summary>
        /// Plain EventHandler members carry no typed payload beyond the sender and an EventArgs.
        /// </summary>
        EventHandler OnAllItemsPlaced { get; set; }

        EventHandler<CustomizerTabStateButtonChangeRequestedArgs> OnCustomizerTabStateButtonChangeRequested { get; set; }

        EventHandler<HatPurchasedArgs> OnHatPurchased { get; set; }

        EventHandler<HatEquippedArgs> OnHatEquipped { get; set; }

        EventHandler<AdminPasswordMenuSubmitArgs> OnAdminPasswordMenuSubmit { get; set; }

        EventHandler<NavMenuStateButtonChangeRequestedArgs> OnNavMenuStateButtonChangeRequested { get; set; }

        EventHandler<NavMenuStateButtonRevertRequestedArgs> OnNavMenuStateButtonRevertRequested { get; set; }

        EventHandler<PlaceableItemSoldArgs> OnPlaceableItemSold { get; set; }

        EventHandler<PlaceableItemPurchasedArgs> OnPlaceableItemPurchased { get; set; }

        /// <summary>
        /// These button-press notifications all share the untyped EventHandler signature, so one
        /// handler method can be attached to several of them.
        /// </summary>
        EventHandler OnNextButtonPressed { get; set; }

        EventHandler OnBackButtonPressed { get; set; }

        EventHandler OnLetsGoPressed { get; set; }

        EventHandler OnStoreOpenPressed { get; set; }

        EventHandler OnStoreClosePressed { get; set; }

        EventHandler OnItemSellRequested { get; set; }

        EventHandler OnSellBackButtonPressed { get; set; }

        EventHandler OnSellBackConfirmYesButtonPressed { get; set; }

        EventHandler OnSellBackConfirmNoButtonPressed { get; set; }

        EventHandler OnPauseButtonPressed { get; set; }

        EventHandler OnContinueButtonPressed { get; set; }

        EventHandler OnExitButtonPressed { get; set; }

        EventHandler OnTutorialNextButtonPressed { get; set; }

        EventHandler OnPlayAudioButtonPressed { get; set; }

        EventHandler OnAdminMenuClosePressed { get; set; }

        EventHandler OnAdminMenuResetStudentDataPressed { get; set; }

        EventHandler OnAdminMenuDebugStudentDataPressed { get; set; }

        EventHandler OnAdminMenuDisableTimerPressed { get; set; }

		EventHandler OnAdminPasswordMenuClosePressed { get; set; }

        /// <summary>
        /// The payload is EventArgs-derived EnumEventArgs rather than a UIState-typed argument.
        /// </summary>
        EventHandler<EnumEventArgs> OnUIStateChanged { get; set; }

        EventHandler OnStudentDataUpdateRequested { get; set; }

        /// <summary>
        /// Vacancy and maxed share PlaceableTypeVacancyArgs, so the same handler method can be
        /// attached to both.
        /// </summary>
        EventHandler<PlaceableTypeVacancyArgs> OnPlaceableTypeVacancy { get; set; }

        EventHandler<PlaceableTypeVacancyArgs> OnPlaceableTypeMaxed { get; set; }

        /// <summary>
        /// Being-placed and placed share PlaceableItemArgs in the same way.
        /// </summary>
        EventHandler<PlaceableItemArgs> OnItemBeingPlaced { get; set; }

        EventHandler<PlaceableItemArgs> OnItemPlaced { get; set; }

        EventHandler OnMonkeyCustomizationEnded { get; set; }

        EventHandler OnMonkeyCustomizationStarted { get; set; }

        /// <summary>
        /// Each colour or texture request uses the same argument type as its matching selected
        /// notification, so a handler can pass one payload on to the other unchanged.
        /// </summary>
        EventHandler<MonkeyColorSelectedArgs> OnSetMonkeyColorRequested { get; set; }

        EventHandler<MonkeyColorSelectedArgs> OnMonkeyFurColorSelected { get; set; }

        EventHandler<MonkeyTextureSelectedArgs> OnSetMonkeyTextureRequested { get; set; }

        EventHandler<MonkeyTextureSelectedArgs> OnMonkeySkinColorSelected { get; set; }

        EventHandler OnMonkeyCustomizerSkinColorTabPressed { get; set; }

        EventHandler OnMonkeyCustomizerFurColorTabPressed { get; set; }

        EventHandler OnMonkeyCustomizerHatTabPressed { get; set; }

        EventHandler OnMonkeyCustomizerOpenPressed { get; set; }

        EventHandler OnMonkeyCustomizerClosePressed { get; set; }

        EventHandler OnMonkeySwingStarted { get; set; }

        EventHandler OnMonkeySwingEnded { get; set; }

        EventHandler<VolcanoAboutToEruptArgs> OnVolcanoAboutToErupt { get; set; }

        EventHandler<StudentDataUpdateArgs> OnStudentDataUpdate { get; set; }

        EventHandler OnMonkeySelectionComplete { get; set; }

        EventHandler OnOutOfTime { get; set; }

        EventHandler OnTimeWarning { get; set; }

        EventHandler OnHungerMeterFull { get; set; }

        EventHandler OnBananasLoaded { get; set; }

        EventHandler<BananaFiredEventArgs> OnBananaFired { get; set; }

        EventHandler<PlacementIndicatorClickedArgs> OnPlacementIndicatorClicked { get; set; }
    }
}
