/*
 * Builds the monkey customizer UI inside an existing NGUI scene and wires every control to the
 * shared event bus. Create turns the fourth nav menu button into the opener, instantiates the
 * customizer widget under the given panel, and hooks up a close button, three tabs and three
 * option grids. Each control gets an EventButton that raises a bus event. Tabs and hat buttons
 * also get a state controller, and the hook factory attaches both to the same GameObject. Grid
 * contents come from two locally deserialized files: the monkey options for colours and the hat
 * store for hats.
 */
namespace Imagine.Mercury
{
	using System;
	using Imagine.Activities.Extensions;
	using QuaviTix;
	using QuaviTix.Extensions;
	using Imagine.Interface.Framework;
	using Uniject.Impl;
	using UnityEngine;

	/// <summary>
	/// Each call to Create instantiates a fresh widget and attaches new hooks, and nothing is kept
	/// between calls except the injected services and sprite names.
	/// </summary>
	public class MonkeyCustomizerFactory : IMonkeyCustomizerFactory
	{
		private IEventBus _eventBus;
		private IAnalytics _analytics;
		private IColors _colors;
		private IAssetLoader _assetLoader;
		private IMonoBehaviourHookFactory _hookFactory;
		private ITweenWidgetFactory _tweenWidgetFactory;
		private ITutorialArrowFactory _tutorialArrowFactory;
		/// <summary>
		/// Used only by the hat button controllers, together with _analytics.
		/// </summary>
		private IHatData _hatData;
		/// <summary>
		/// The sprite name that the nav menu button's icon is switched to.
		/// </summary>
		private string _monkeyCustomizeButtonSpriteName = "MonkeyIcon";
		/// <summary>
		/// The three tab sprite names are passed unchanged to every TabStateButton, one for each
		/// visual state.
		/// </summary>
		private string _tabActiveSpriteName = "TabActive";
		private string _tabInactiveSpriteName = "TabInactive";
		private string _tabPressSpriteName = "TabPress";

		public MonkeyCustomizerFactory(IEventBus eventBus, IAnalytics analytics, IColors colors, IAssetLoader assetLoader, IMonoBehaviourHookFactory hookFactory, ITweenWidgetFactory tweenWidgetFactory, ITutorialArrowFactory tutorialArrowFactory, IHatData hatData)
		{
			this._eventBus = eventBus;
			this._analytics = analytics;
			this._colors = colors;
			this._assetLoader = assetLoader;
			this._hookFactory = hookFactory;
			this._tweenWidgetFactory = tweenWidgetFactory;
			this._tutorialArrowFactory = tutorialArrowFactory;
			this._hatData = hatData;
		}

		public void Create(GameObject uiRoot, GameObject panel)
		{
			// Transform.Find returns null for a missing path, so the nav menu clone must already
			// exist under uiRoot; otherwise reading gameObject throws. The fourth nav slot is
			// reused as the customizer opener.
			GameObject navMenu = uiRoot.transform.Find("Camera/Panel/NavMenu(Clone)").gameObject;
			GameObject navMenuButton = navMenu.transform.Find("CenterPanel/4Button").gameObject;

			// The opener only raises OnMonkeyCustomizerOpenPressed, and the actual opening is left
			// to whatever listens on the bus.
			EventButton eventButton = new EventButton(() =>
			{
				_eventBus.OnMonkeyCustomizerOpenPressed.RaiseEvent(null, new EventArgs());
			});

			this._hookFactory.Create(eventButton, navMenuButton);

			var navMenuButtonSprite = navMenuButton.transform.Find("Sprite").GetComponent<UISprite>();

			navMenuButtonSprite.spriteName = this._monkeyCustomizeButtonSpriteName;

			// A second hook on the same button switches it between the asset loader's active,
			// inactive, pressed and highlight sprites. It is registered for slot _4 and starts
			// Active.
			StateButtonController monkeyCustomizerOpenButtonController = new NavMenuStateButton(
				this._eventBus,
				navMenuButton.transform.Find("Background").GetComponent<UISprite>(), 
				navMenuButtonSprite, 
				navMenuButton.GetComponent<BoxCollider>(), 
				this._assetLoader.ActiveStateButtonSpriteName, 
				this._assetLoader.InactiveStateButtonSpriteName, 
				this._assetLoader.PressedStateButtonSpriteName, 
				this._assetLoader.HighlightStateButtonSpriteName, 
				NavMenuButtons._4, 
				ButtonState.Active);

			this._hookFactory.Create(monkeyCustomizerOpenButtonController, navMenuButton);

			// Attaches a 2D tutorial arrow of type MonkeyCustomize to the nav button's widget,
			// using fixed offsets and a fixed angle.
			this._tutorialArrowFactory.Create2D(navMenuButton.GetComponent<UIWidget>(), TutorialArrowType.MonkeyCustomize, new Vector2(0f, 100f), new Vector2(0f, -15f), -90f);

			// Setting transform.parent keeps the world position, which would change the local one.
			// The prefab's own local position is therefore saved first and restored after
			// reparenting, and the scale is reset to one so the widget takes on the panel's scale.
			var widgetPrefab =UnityEngine.Object.Instantiate(this._assetLoader.MonkeyCustomizerWidgetPrefab);
			var prefabLocalPosition = widgetPrefab.transform.localPosition;
			widgetPrefab.transform.parent = panel.transform;
			widgetPrefab.transform.localScale = Vector3.one;
			widgetPrefab.transform.localPosition = prefabLocalPosition;

			// The whole widget is registered under all three customizer states, while each section
			// below is registered only under its own state.
			this._tweenWidgetFactory.Create(
				new System.Collections.Generic.List<string>() {
					UIState.MonkeySkinColor.ToString(),
					UIState.MonkeyFurColor.ToString(),
					UIState.MonkeyHats.ToString()
				},
				widgetPrefab);
		
		
			GameObject monkeyCustomizerWidgetCloseButton = widgetPrefab.transform.Find("CloseButton").gameObject;

			// The close button likewise only raises OnMonkeyCustomizerClosePressed.
			EventButton monkeyCustomizerWidgetCloseButtoneventButton = new EventButton(() =>
			{
				_eventBus.OnMonkeyCustomizerClosePressed.RaiseEvent(null, new EventArgs());
			});
			
			this._hookFactory.Create(monkeyCustomizerWidgetCloseButtoneventButton, monkeyCustomizerWidgetCloseButton);
			GameObject skinColorWidget = widgetPrefab.transform.Find("SkinColor").gameObject;
			GameObject furColorWidget = widgetPrefab.transform.Find("FurColor").gameObject;
			GameObject monkeyCustomizerHatsWidget = widgetPrefab.transform.Find("Hats").gameObject;

			this._tweenWidgetFactory.Create(
				new System.Collections.Generic.List<string>() { UIState.MonkeySkinColor.ToString() },
				skinColorWidget);

			this._tweenWidgetFactory.Create(
				new System.Collections.Generic.List<string>() { UIState.MonkeyFurColor.ToString() },
				furColorWidget);

			this._tweenWidgetFactory.Create(
				new System.Collections.Generic.List<string>() { UIState.MonkeyHats.ToString() },
				monkeyCustomizerHatsWidget);
		
			// Each tab gets two hooks on one GameObject: an EventButton that raises its
			// tab-pressed event and a TabStateButton that swaps between the three tab sprites. The
			// skin tab starts Active and the other two start Inactive.
			GameObject monkeyCustomizeSkinColorTabButton = widgetPrefab.transform.Find("Tabs/SkinColorTab").gameObject;
			IUISprite monkeyCustomizeSkinColorTabUISprite = monkeyCustomizeSkinColorTabButton.GetComponent<UISprite>();
			
			EventButton monkeyCustomizerSkinColorTabButtonsEventButton = new EventButton(() =>
			{
				_eventBus.OnMonkeyCustomizerSkinColorTabPressed.RaiseEvent(null, new EventArgs());
			});
			
			this._hookFactory.Create(monkeyCustomizerSkinColorTabButtonsEventButton, monkeyCustomizeSkinColorTabButton);

			// The skin tab passes its Skin sprite before its Fur sprite. The fur tab below swaps
			// the two, and the hat tab passes its single Sprite and null as the last argument.
			TabStateButton skinColorTabStateButtonController = new TabStateButton(
				this._eventBus,
				monkeyCustomizeSkinColorTabUISprite, 
				monkeyCustomizeSkinColorTabButton.transform.Find("Skin").GetComponent<UISprite>(), 
				_colors, 
				this._tabActiveSpriteName, 
				this._tabInactiveSpriteName, 
				this._tabPressSpriteName,
				MonkeyCustomizerTab.SkinColor, 
				ButtonState.Active,
				monkeyCustomizeSkinColorTabButton.transform.Find("Fur").GetComponent<UISprite>());
			
			this._hookFactory.Create(skinColorTabStateButtonController, monkeyCustomizeSkinColorTabButton);


			GameObject monkeyCustomizeFurColorTabButtonGameObject = widgetPrefab.transform.Find("Tabs/FurColorTab").gameObject;
			IUISprite monkeyCustomizeFurColorTabUISprite = monkeyCustomizeFurColorTabButtonGameObject.GetComponent<UISprite>();
			
			EventButton monkeyCustomizerFurColorTabButtonsEventButton = new EventButton(() =>
			{
				_eventBus.OnMonkeyCustomizerFurColorTabPressed.RaiseEvent(null, new EventArgs());
			});
			
			this._hookFactory.Create(monkeyCustomizerFurColorTabButtonsEventButton, monkeyCustomizeFurColorTabButtonGameObject);

			TabStateButton furColorTabStateButtonController = new TabStateButton(
				this._eventBus,
				monkeyCustomizeFurColorTabUISprite, 
				monkeyCustomizeFurColorTabButtonGameObject.transform.Find("Fur").GetComponent<UISprite>(), 
				this._colors, 
				this._tabActiveSpriteName, 
				this._tabInactiveSpriteName, 
				this._tabPressSpriteName,
				MonkeyCustomizerTab.FurColor, 
				ButtonState.Inactive,
				monkeyCustomizeFurColorTabButtonGameObject.transform.Find("Skin").GetComponent<UISprite>());
			
			this._hookFactory.Create(furColorTabStateButtonController, monkeyCustomizeFurColorTabButtonGameObject);

			GameObject monkeyCustomizeHatsTabButtonGameObject = widgetPrefab.transform.Find("Tabs/HatsTab").gameObject;
			IUISprite monkeyCustomizeHatsTabUISprite = monkeyCustomizeHatsTabButtonGameObject.GetComponent<UISprite>();
			
			EventButton monkeyCustomizeHatsTabButtonEventButton = new EventButton(() =>
			{
				_eventBus.OnMonkeyCustomizerHatTabPressed.RaiseEvent(null, new EventArgs());
			});
			
			this._hookFactory.Create(monkeyCustomizeHatsTabButtonEventButton, monkeyCustomizeHatsTabButtonGameObject);

			TabStateButton hatTabStateButtonController = new TabStateButton(
				this._eventBus,
				monkeyCustomizeHatsTabUISprite, 
				monkeyCustomizeHatsTabButtonGameObject.transform.Find("Sprite").GetComponent<UISprite>(), 
				this._colors, 
				this._tabActiveSpriteName, 
				this._tabInactiveSpriteName, 
				this._tabPressSpriteName,
				MonkeyCustomizerTab.Hats, 
				ButtonState.Inactive,
				null);
			
			this._hookFactory.Create(hatTabStateButtonController, monkeyCustomizeHatsTabButtonGameObject);

			// Each of these lookups throws on a missing child, because Find returns null and
			// GetComponent is then called on it.
			UIGrid skinColorGrid = skinColorWidget.transform.Find("SkinColorGrid").GetComponent<UIGrid>();
			UIGrid furColorGrid = furColorWidget.transform.Find("FurColorGrid").GetComponent<UIGrid>();
			UIGrid hatsGrid = monkeyCustomizerHatsWidget.transform.Find("HatButtonGrid").GetComponent<UIGrid>();

			// Both loops below read entry 0 of the other colour list, so each list needs at least
			// one entry whenever the other list is non-empty.
			var monkeyOptions = this._assetLoader.DeserializeLocalFile<MonkeyOptions>(this._assetLoader.MonkeyOptionsPath);

			for (int i = 0; i < monkeyOptions.SkinColorOptions.Count; i++)
			{
				// The button is parented to the grid and its local transform is reset, so the grid
				// alone decides where it sits.
				var colorButtonGameObject = UnityEngine.Object.Instantiate(this._assetLoader.MonkeyCustomizerColorButtonPrefab);

				colorButtonGameObject.transform.parent = skinColorGrid.transform;
				colorButtonGameObject.transform.localScale = Vector3.one;
				colorButtonGameObject.transform.localPosition = Vector3.zero;
				colorButtonGameObject.transform.localRotation = Quaternion.identity;
				
				var monkeySkinSprite = colorButtonGameObject.transform.Find("MonkeySkin").GetComponent<UISprite>();
				var monkeyFurSprite = colorButtonGameObject.transform.Find("MonkeyFur").GetComponent<UISprite>();

				// A skin button previews its own skin colour over the first fur colour, so these
				// buttons differ only in skin.
				monkeySkinSprite.color = monkeyOptions.SkinColorOptions[i].Color.ToUnityColor();
				monkeyFurSprite.color = monkeyOptions.FurColorOptions[0].ToUnityColor();
				// Named from the texture name plus _Button; for example, a TextureName of Spots
				// gives Spots_Button.
				colorButtonGameObject.name = monkeyOptions.SkinColorOptions[i].TextureName + "_Button";

				// The texture is loaded here while the UI is built, and the lambda captures this
				// iteration's local, so each button raises its own texture.
				Texture2D skinColorTexture = this._assetLoader.MonkeyCustomizerSkinColorTexture(monkeyOptions.SkinColorOptions[i].TextureName);
				EventButton colorButtonEventButton = new EventButton(
					() =>
					{
						this._eventBus.OnMonkeySkinColorSelected.RaiseEvent(
							null,
							new MonkeyTextureSelectedArgs(skinColorTexture));
					});
			
				this._hookFactory.Create(colorButtonEventButton, colorButtonGameObject);
			}

			// Once this flag is set, NGUI lays out the grid's children on its next update, after
			// all the buttons exist.
			skinColorGrid.repositionNow = true;

			for (int i = 0; i < monkeyOptions.FurColorOptions.Count; i++)
			{
				var colorButtonGameObject = UnityEngine.Object.Instantiate(this._assetLoader.MonkeyCustomizerColorButtonPrefab);

				colorButtonGameObject.transform.parent = furColorGrid.transform;
				colorButtonGameObject.transform.localScale = Vector3.one;
				colorButtonGameObject.transform.localPosition = Vector3.zero;
				colorButtonGameObject.transform.localRotation = Quaternion.identity;

				var monkeySkinSprite = colorButtonGameObject.transform.Find("MonkeySkin").GetComponent<UISprite>();
				var furColorSprite = colorButtonGameObject.transform.Find("MonkeyFur").GetComponent<UISprite>();

				// Mirrors the skin loop: the first skin colour is shown under this entry's fur
				// colour.
				monkeySkinSprite.color = monkeyOptions.SkinColorOptions[0].Color.ToUnityColor();
				furColorSprite.color = monkeyOptions.FurColorOptions[i].ToUnityColor();
				// Named from the hex form of the fur colour plus _Button.
				colorButtonGameObject.name = monkeyOptions.FurColorOptions[i].ToHexColor() + "_Button";

				EventButton colorButtonEventButton = new EventButton(
					() =>
					{
						// The colour is read from the sprite when the button is clicked, not
						// copied now, so the event carries whatever tint the sprite has at that
						// moment.
						this._eventBus.OnMonkeyFurColorSelected.RaiseEvent(
							null,
							new MonkeyColorSelectedArgs(furColorSprite.color));
					});
			
				this._hookFactory.Create(colorButtonEventButton, colorButtonGameObject);
			}

			furColorGrid.repositionNow = true;
			
			// Each hat store entry becomes one button named after the entry's Name.
			var hatStoreHats = this._assetLoader.DeserializeLocalFile<HatStore>(this._assetLoader.HatStoreDataPath);
			var hatStoreButtonPrefab = this._assetLoader.MonkeyCustomizerHatButtonPrefab;

			foreach (var hatButton in hatStoreHats.HatButtons)
			{
				var hatButtonGameObject = UnityEngine.Object.Instantiate(hatStoreButtonPrefab);

				hatButtonGameObject.name = hatButton.Name;
				IUISprite hatIconSprite = hatButtonGameObject.transform.Find("Sprite").gameObject.GetComponent<UISprite>();
				IUILabel hatLabel = hatButtonGameObject.transform.Find("Label/Label").gameObject.GetComponent<UILabel>();
				IUISprite hatBackgroundSprite = hatButtonGameObject.transform.Find("Background").gameObject.GetComponent<UISprite>();

				hatsGrid.AddChild(hatButtonGameObject.transform);
				// The local transform is reset after AddChild so the button starts at the grid
				// origin with no rotation and unit scale.
				hatButtonGameObject.transform.localPosition = Vector3.zero;
				hatButtonGameObject.transform.localRotation = Quaternion.identity;
				hatButtonGameObject.transform.localScale = Vector3.one;

				// The controller receives the entry's type, price, level requirement, sprite file
				// and prefab name, along with the button's icon, label and background sprites and
				// the grid itself.
				HatButtonController hatButtonController = new HatButtonController(_eventBus, _analytics, _colors, _hatData, hatButton.HatType, hatButton.Price, hatButton.LevelReq, hatButton.SpriteFileName, hatButton.PrefabName, hatIconSprite, hatLabel, hatBackgroundSprite, hatsGrid, this._assetLoader.ActiveStateButtonSpriteName, this._assetLoader.InactiveStateButtonSpriteName, this._assetLoader.PressedStateButtonSpriteName);

				this._hookFactory.Create(hatButtonController, hatButtonGameObject);
			}

			hatsGrid.repositionNow = true;

			var monkeyCustomizerController = new MonkeyCustomizer(this._eventBus);
		}
	}
}
