/*
 * Builds the jungle habitat's UI controller. The base UIFactory's Create runs first. The store,
 * sell-back confirmation and monkey customizer panels are then created under the UI root. Clips
 * and messages are taken from the asset loader and the store's scroll view and grid are found.
 * Everything, together with the injected services and the inherited UI fields, goes into a new
 * JungleHabitatUIController.
 */
using Imagine.Interface.Model;
using Imagine.Interface.Framework;
using Imagine.Unity3D;
using UnityEngine;
using QuaviTix.Util;
using QuaviTix;
using Imagine.Interface.Common;
using Imagine.Interface.Mercury;
using Imagine.Mercury;
using Imagine.Mercury.Utility;
using Imagine.Interface.Manager;
using Imagine.Activities3D;
using Uniject;

namespace Imagine.Mercury
{
	public class JungleHabitatUIFactory : UIFactory
	{
		private IEventBus _eventBus;
		private IAssetLoader _assetLoader;
		private IStoreFactory _storeFactory;
		private ISellBackConfirmFactory _sellBackConfirmFactory;
		private IMonkeyCustomizerFactory _monkeyCustomizerFactory;
		private IInputController _inputController;
		private ITutorialArrowFactory _tutorialArrowFactory;
		private ITutorialStateData _tutorialStateData;
		private IHatData _hatData;
		private IMonkeyData _monkeyData;
		private IPlaceableItemsManager _placeableItemsManager;
		private IStudentData _studentData;
		private IInstructionFactory _instructionFactory;
		private IAudioSourceManager _audioSourceManager;

		public JungleHabitatUIFactory(
			IEventBus eventBus,
		    IAnalytics analytics,
            IAssetLoader assetLoader,
            IStoreFactory storeFactory,
            ISellBackConfirmFactory sellBackConfirmFactory,
            IMonkeyCustomizerFactory monkeyCustomizerFactory,
		    IUIRootFactory uiRootFactory,
            INavMenuFactory navMenuFactory,
		    IAdminMenuFactory adminMenuFactory,
			IInputController inputController,
			IStudentDataManager studentDataManager,
			ITutorialArrowFactory tutorialArrowFactory,
			ITutorialStateData tutorialStateData,
			IHatData hatData,
			IMonkeyData monkeyData,
			IAudioSourceFactory audioSourceFactory,
			IPlaceableItemsManager placeableItemsManager,
			IStudentData studentData,
			IInstructionFactory instructionFactory,
			IAudioSourceManager audioSourceManager,
			ILogger logger,
			IPauseScreen pauseScreen)
			: base(analytics, uiRootFactory, navMenuFactory, adminMenuFactory, studentDataManager, audioSourceFactory, logger, pauseScreen)
		{
			_eventBus = eventBus;
			_assetLoader = assetLoader;
			_storeFactory = storeFactory;
			_sellBackConfirmFactory = sellBackConfirmFactory;
		    _monkeyCustomizerFactory = monkeyCustomizerFactory;
			_inputController = inputController;
			_tutorialArrowFactory = tutorialArrowFactory;
			_tutorialStateData = tutorialStateData;
			_hatData = hatData;
			_monkeyData = monkeyData;
			_audioSourceFactory = audioSourceFactory;
			_placeableItemsManager = placeableItemsManager;
			_studentData = studentData;
			_instructionFactory = instructionFactory;
			_audioSourceManager = audioSourceManager;
		}

		/// <summary>
		/// Each call builds a new set of panels and a new controller. The IUIController that
		/// base.Create returns is not kept.
		/// </summary>
		public override IUIController Create(ISceneManager sceneManager)
		{
			// Runs before any line below reads the inherited _uiRoot, _panel, _camera and
			// _uiAudioSource fields.
			base.Create (sceneManager);

			GameObject store = _storeFactory.Create(_uiRoot, _panel);
			// Only the store's GameObject is kept; these two panels are created under the same
			// root and panel, and their return values are dropped.
			_sellBackConfirmFactory.Create(_uiRoot, _panel);
		    _monkeyCustomizerFactory.Create(_uiRoot, _panel);

			// The store object must have a child at ClippedPanel/Scroller with a UIScrollView.
			// Transform.Find returns null when the path is missing, and GetComponent then throws.
			UIScrollView storeScroll = store.transform.Find("ClippedPanel/Scroller").GetComponent<UIScrollView>();
			// GetComponentInChildren searches the scroller and its children and returns the first
			// UIGrid it finds.
			UIGrid storeGrid = storeScroll.transform.GetComponentInChildren<UIGrid>();
			AudioClip buttonPressAudioClip = _assetLoader.ButtonPressAudioClip;
			AudioClip welcomeAudioClip = _assetLoader.WelcomeAudioClip;
			string welcomeMessage = _assetLoader.WelcomeMessage;
			AudioClip tutorialAudioClip = _assetLoader.MonkeyTutorialAudioClip;
			string tutorialMessage = _assetLoader.MonkeyTutorialMessage;
			AudioClip storeTutorialAudioClip = _assetLoader.StoreTutorialAudioClip;
			string storeTutorialMessage = _assetLoader.StoreTutorialMessage;
			IInstruction instructionPlayer = _instructionFactory.GetInstructionPlayer();
            // Wraps the inherited Unity camera in the ICamera interface that the controller takes.
            Imagine.Interface.Primitives.ICamera unityCamera = new UnityCamera(_camera);

			// The tutorial arrows are read from the arrow factory at this point, not handed over
			// as the factory itself.
			return new JungleHabitatUIController(
				_eventBus, 
				_analytics, 
				unityCamera,
				_inputController, 
				sceneManager, 
				_placeableItemsManager,
				_studentDataManager,
				_tutorialStateData, 
				_studentData, 
				_hatData, 
				_monkeyData,
				instructionPlayer,
				_audioSourceManager, 
				_logger, 
				_pauseScreen, 
				_tutorialArrowFactory.TutorialArrows, 
				_uiAudioSource, 
				buttonPressAudioClip,
				welcomeAudioClip, 
				welcomeMessage, 
				tutorialAudioClip, 
				tutorialMessage, 
				storeTutorialAudioClip,
				storeTutorialMessage,
				storeScroll,
				storeGrid);
		}
	}
}
