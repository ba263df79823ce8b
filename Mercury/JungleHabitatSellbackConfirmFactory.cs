/*
 * Builds the sell-back confirmation popup under a given panel. It registers the popup for tweening
 * on the SellBackConfirm UI state and binds a price controller to the Price/Label child. It also
 * hooks Yes and No buttons that raise their confirm events on the event bus.
 */
using UnityEngine;
using QuaviTix.Extensions;

namespace Imagine.Mercury
{
	public class JungleHabitatSellBackConfirmFactory : ISellBackConfirmFactory
	{
		private IEventBus _eventBus;
		private IAssetLoader _assetLoader;
		private IMonoBehaviourHookFactory _hookFactory;
		private ITweenWidgetFactory _tweenWidgetFactory;
		private IStoreInfo _storeInfo;

		public JungleHabitatSellBackConfirmFactory(IEventBus eventBus, IAssetLoader assetLoader, IMonoBehaviourHookFactory hookFactory, ITweenWidgetFactory tweenWidgetFactory, IStoreInfo storeInfo)
		{
			_eventBus = eventBus;
			_assetLoader = assetLoader;
			_hookFactory = hookFactory;
			_tweenWidgetFactory = tweenWidgetFactory;
			_storeInfo = storeInfo;
		}

		public void Create( GameObject uiRoot, GameObject panel )
		{
			GameObject confirmUI = GameObject.Instantiate (_assetLoader.JungleHabitatSellBackConfirmUIPrefab) as GameObject;

			// The prefab's local position is saved and restored, because assigning
			// Transform.parent keeps the world position and would otherwise shift the widget.
			Vector3 initialPosition = confirmUI.transform.localPosition;
			confirmUI.transform.parent = panel.transform;
			confirmUI.transform.localScale = Vector3.one;
			confirmUI.transform.localPosition = initialPosition;

			// The popup is tweened under the state name string "SellBackConfirm".
			_tweenWidgetFactory.Create (new System.Collections.Generic.List<string> () { UIState.SellBackConfirm.ToString() }, confirmUI);

			IUILabel priceLabel = confirmUI.transform.Find("Price/Label").GetComponent<UILabel>();
			new SellBackConfirmController(_eventBus, _storeInfo, priceLabel);

			//
			// Yes and no buttons
			//
			GameObject yesButtonObject = confirmUI.transform.Find( "YesButton" ).gameObject ;
			EventButton eventYesButton = new EventButton( () => { _eventBus.OnSellBackConfirmYesButtonPressed.RaiseEvent(); } );
			_hookFactory.Create ( eventYesButton, yesButtonObject );

			GameObject noButtonObject = confirmUI.transform.Find( "NoButton" ).gameObject;
			EventButton eventNoButton = new EventButton( () => { _eventBus.OnSellBackConfirmNoButtonPressed.RaiseEvent(); } );
			_hookFactory.Create ( eventNoButton, noButtonObject );
		}
	}
}
