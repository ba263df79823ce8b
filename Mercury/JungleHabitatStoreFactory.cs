/*
 * Builds the store panel and wires the nav menu's first two buttons to it. The store prefab is
 * parented under the panel and tweened on the Store state. Nav buttons 0 (store, starting Active)
 * and 1 (sell back, starting Inactive) get event buttons, sprites and state controllers. Store
 * entries are read from a local data file. Each entry with a defined PlaceableType becomes a
 * button in the scroll view's grid with its own controller. A student-data update request is
 * raised after all the buttons are hooked.
 */
using UnityEngine;
using Imagine.Interface.Factory;
using QuaviTix.Extensions;

namespace Imagine.Mercury
{
	using Imagine.Unity3D;

	public class JungleHabitatStoreFactory : IStoreFactory
	{		
		private IEventBus _eventBus;
		private Imagine.Interface.Framework.IAnalytics _analytics;
		private IAssetLoader _assetLoader;
		private ITweenWidgetFactory _tweenWidgetFactory;
		private IMonoBehaviourHookFactory _hookFactory;
		private IPlaceableItemsManager _placeableItemsManager;
		private IColors _colors;
		private ITutorialArrowFactory _tutorialArrowFactory;
		private Imagine.Interface.Framework.ILogger _logger;
		
		/// <summary>
		/// Sprite names written onto the nav menu's store and sell-back button sprites.
		/// </summary>
		private string _storeButtonSpriteName = "Buy";
		private string _sellBackButtonSpriteName = "Sell";

		public JungleHabitatStoreFactory ( IEventBus eventBus, Imagine.Interface.Framework.IAnalytics analytics, IAssetLoader assetLoader, ITweenWidgetFactory tweenwidgetFactory, IMonoBehaviourHookFactory hookFactory, IPlaceableItemsManager placeableItemsManager, IColors colors, ITutorialArrowFactory tutorialArrowFactory, Imagine.Interface.Framework.ILogger logger )
		{	
			_eventBus = eventBus;
			_analytics = analytics;
			_assetLoader = assetLoader;
			_tweenWidgetFactory = tweenwidgetFactory;
			_hookFactory = hookFactory;
			_placeableItemsManager = placeableItemsManager;
			_colors = colors;
			_tutorialArrowFactory = tutorialArrowFactory;
			_logger = logger;
		}

		public GameObject Create ( GameObject uiRoot, GameObject panel )
		{			
			GameObject store = GameObject.Instantiate(_assetLoader.JungleHabitatUIStorePrefab) as GameObject;
			
			// The local position is preserved across reparenting, because setting parent keeps the
			// world position.
			Vector3 initialPosition = store.transform.localPosition;
			store.transform.parent = panel.transform;
			store.transform.localScale = Vector3.one;
			store.transform.localPosition = initialPosition;

			//
			// TWEEN
			//
			_tweenWidgetFactory.Create (new System.Collections.Generic.List<string> () { UIState.Store.ToString() }, store);


			//
			// NAVMENU
			//
			GameObject navMenu = uiRoot.transform.Find("Camera/Panel/NavMenu(Clone)").gameObject;

			// Looked up by a fixed path under uiRoot, so the nav menu clone must already exist
			// there.
			GameObject store0Button = navMenu.transform.Find( "CenterPanel/0Button" ).gameObject;
			EventButton eventStoreButton = new EventButton( () => { _eventBus.OnStoreOpenPressed.RaiseEvent(); } );
			_hookFactory.Create ( eventStoreButton, store0Button );
			UISprite store0Sprite = store0Button.transform.Find( "Sprite" ).GetComponent<UISprite>();
			store0Sprite.spriteName = _storeButtonSpriteName;
			// Store button controller, created in the Active state.
			StateButtonController navMenuStateButton = new NavMenuStateButton(_eventBus, store0Button.transform.Find("Background").GetComponent<UISprite>(), store0Sprite, store0Button.GetComponent<BoxCollider>(), _assetLoader.ActiveStateButtonSpriteName, _assetLoader.InactiveStateButtonSpriteName, _assetLoader.PressedStateButtonSpriteName, _assetLoader.HighlightStateButtonSpriteName, NavMenuButtons._0, ButtonState.Active);
			_hookFactory.Create ( navMenuStateButton, store0Button );

			//
			// Tutorial Arrow
			//
			_tutorialArrowFactory.Create2D ( store0Button.GetComponent < UIWidget > (), TutorialArrowType.Store, new Vector2( 0, 100 ), new Vector2( 0, -15 ), -90f );


			GameObject sell1Button = navMenu.transform.Find( "CenterPanel/1Button" ).gameObject;
			EventButton eventSellBackButton = new EventButton( () => { _eventBus.OnSellBackButtonPressed.RaiseEvent(); });
			_hookFactory.Create ( eventSellBackButton, sell1Button );
			UISprite sell1Sprite = sell1Button.transform.Find("Sprite").GetComponent<UISprite>();
			sell1Sprite.spriteName = _sellBackButtonSpriteName;
			// Same construction as the store button, but for NavMenuButtons._1, starting Inactive.
			StateButtonController sell1ButtonController = new NavMenuStateButton(_eventBus, sell1Button.transform.Find( "Background" ).GetComponent<UISprite>(), sell1Sprite, sell1Button.GetComponent<BoxCollider>(), _assetLoader.ActiveStateButtonSpriteName, _assetLoader.InactiveStateButtonSpriteName, _assetLoader.PressedStateButtonSpriteName, _assetLoader.HighlightStateButtonSpriteName, NavMenuButtons._1, ButtonState.Inactive);
			_hookFactory.Create ( sell1ButtonController, sell1Button );

			//
			// SCROLLVIEW
			//
			UIScrollView scrollViewPlaceables = store.transform.Find ( "ClippedPanel/Scroller" ).GetComponent < UIScrollView > ();
			// The first UIGrid under the scroller; every store button is added to it and also
			// passed to its controller.
			UIGrid grid = scrollViewPlaceables.transform.GetComponentInChildren<UIGrid>();
			
			
			//
			// CLOSE BUTTON
			// 
			GameObject closeButton = store.transform.Find ( "CloseButton" ).gameObject;
			EventButton eventCloseButton = new EventButton ( () => { _eventBus.OnStoreClosePressed.RaiseEvent(); } );
			_hookFactory.Create ( eventCloseButton, closeButton );


			//
			// STORE ITEMS
			//
			JungleHabitatStore storeData = _assetLoader.DeserializeLocalFile< JungleHabitatStore >( _assetLoader.JungleHabitatStoreDataPath );
			
			GameObject storeButtonPrefab = _assetLoader.StoreButtonPrefab;
			foreach ( StoreButtonData storeButtonData in storeData.StoreButtons )
			{
				// Protect against undefined enums being in the JSON
				if(!System.Enum.IsDefined(typeof(Imagine.Mercury.JungleHabitat.PlaceableType), storeButtonData.PlaceableType))
				{
					_logger.Warning ( "Undefined PlaceableType: " + storeButtonData.PlaceableType );
					continue;
				}

				// Enum.IsDefined with a string matches member names exactly and case-sensitively,
				// so numeric strings such as "3" are skipped above, and Parse here always receives
				// a valid name.
				Imagine.Mercury.JungleHabitat.PlaceableType placeableType = (Imagine.Mercury.JungleHabitat.PlaceableType) System.Enum.Parse( typeof (Imagine.Mercury.JungleHabitat.PlaceableType), storeButtonData.PlaceableType );

				GameObject storeButton = GameObject.Instantiate ( storeButtonPrefab ) as GameObject;
				storeButton.name = storeButtonData.Name;

				UISprite graphic = storeButton.transform.Find( "Graphic" ).gameObject.GetComponent<UISprite>();
				UILabel label = storeButton.transform.Find( "Label" ).gameObject.GetComponent<UILabel>();

				UISprite lockOverlay = storeButton.transform.Find( "LockOverlay" ).gameObject.GetComponent< UISprite >();
				
				// After AddChild, the local position, rotation and scale are reset so the button
				// sits at the grid slot with the prefab's own scale.
				grid.AddChild (storeButton.transform);

				storeButton.transform.localPosition = Vector3.zero;
				storeButton.transform.localRotation = Quaternion.identity;
				storeButton.transform.localScale = Vector3.one;

				StoreButtonController storeButtonController = new StoreButtonController (
					_eventBus, 
					_analytics, 
					_placeableItemsManager,
					_colors, storeButtonData.Price, 
					storeButtonData.LevelReq, 
					storeButtonData.SpriteFileName, 
					storeButtonData.PrefabName, 
					placeableType, 
					graphic, 
					label,
					lockOverlay,
					grid 
				);

				// Only Banana_Bunch buttons get an extra tutorial arrow, placed diagonally at a
				// 135 degree angle.
				if ( placeableType == Imagine.Mercury.JungleHabitat.PlaceableType.Banana_Bunch )
				{
					_tutorialArrowFactory.Create2D ( storeButton.GetComponent < UIWidget > (), TutorialArrowType.BananaButton, new Vector2( 150, -150 ), new Vector2( 20, -20 ), 135f );
				}

				_hookFactory.Create ( storeButtonController, storeButton );
			}

			// Raised once, after every store button has its controller hooked.
			_eventBus.OnStudentDataUpdateRequested.RaiseEvent ();

			return store;
		}
	}
}
