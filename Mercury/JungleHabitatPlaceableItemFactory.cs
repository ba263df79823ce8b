/*
 * Builds habitat objects and attaches their runtime logic. Create chooses between a climbable tree
 * and a plain item from the PlaceableType name, then registers the item with the pause manager.
 * CreateBananapult instantiates the launcher at a fixed spot and wires it up from named child
 * objects. That wiring covers the bananapult, its banana-bunch placement indicator and loader, and
 * two tutorial arrows, each attached through the hook factory. SetupPlaceableItem adds extra
 * behaviour only for volcanoes and Venus flytraps. The factory hands itself to every item it
 * constructs.
 */
using System.Collections.Generic;
using UnityEngine;
using Imagine.Interface.Factory;
using QuaviTix.Extensions;
using Imagine.Services.RequestsAndResponses;

namespace Imagine.Mercury
{
	using Imagine.Unity3D;

	public class JungleHabitatPlaceableItemFactory : IPlaceableItemFactory
	{
		private readonly IEventBus _eventBus;
		private readonly Imagine.Interface.Framework.IAnalytics _analytics;
		private readonly ITimerFactory _timerFactory;
		private readonly IMonoBehaviourHookFactory _hookFactory;
		private readonly ILaunchableBananaFactory _launchableBananaFactory;
		private readonly ITutorialArrowFactory _tutorialArrowFactory;
		private readonly IMonkeyFactory _monkeyFactory;
		private readonly IStudentData _studentData;
		private readonly ITutorialStateData _tutorialStateData;
		private readonly IAudioSourceFactory _audioSourceFactory;
		private readonly IStoreInfo _storeInfo;
		private readonly Imagine.Interface.Primitives.ITime _time;
		private readonly Imagine.Interface.Framework.ILogger _logger;
		private readonly IStorePrefabFactory _prefabFactory;
		private readonly IPauseableManager _pauseableManager;
		private readonly IClimbableTreeManager _treeManager;

		/// <summary>
		/// Starts false, so Create writes its debug log line only when this flag is set.
		/// </summary>
		private bool _debug = false;

		private IAssetLoader _assetLoader;

		public JungleHabitatPlaceableItemFactory ( IEventBus eventBus, Imagine.Interface.Framework.IAnalytics analytics, ITimerFactory timerFactory, IMonoBehaviourHookFactory hookFactory, ILaunchableBananaFactory launchableBananaFactory, ITutorialArrowFactory tutorialArrowFactory, IMonkeyFactory monkeyFactory, IStudentData studentData, ITutorialStateData tutorialStateData, IAudioSourceFactory audioSourceFactory, IStoreInfo storeInfo, Imagine.Interface.Primitives.ITime time, Imagine.Interface.Framework.ILogger logger, IStorePrefabFactory prefabFactory, IPauseableManager pauseableManager, IClimbableTreeManager treeManager, IAssetLoader assetLoader )
		{
			_assetLoader = assetLoader;
			_eventBus = eventBus;
			_analytics = analytics;
			_timerFactory = timerFactory;
			_hookFactory = hookFactory;
			_launchableBananaFactory = launchableBananaFactory;
			_tutorialArrowFactory = tutorialArrowFactory;
			_monkeyFactory = monkeyFactory;
			_studentData = studentData;
			_tutorialStateData = tutorialStateData;
			_audioSourceFactory = audioSourceFactory;
			_storeInfo = storeInfo;
			_time = time;
			_logger = logger;
			_prefabFactory = prefabFactory;
			_pauseableManager = pauseableManager;
			_treeManager = treeManager;
		}
		
		public Imagine.Mercury.JungleHabitat.HabitatPlaceableItem Create ( IPlaceableItemsManager placeableItemsManager, string itemPrefabName, Imagine.Mercury.JungleHabitat.PlaceableType placeableType, Vector3 position, Quaternion rotation, Vector3 scale )
		{			
			if ( _debug )
			{
				_logger.Debug ( "Creating habitat item: " + itemPrefabName );
			}

			Imagine.Mercury.JungleHabitat.HabitatPlaceableItem item;

			//
			// Check to see if its a tree
			//
			if ( placeableType.ToString().Contains ( "Tree" ) )
			{
				item = new HabitatClimableTree( _eventBus, _analytics, placeableItemsManager, _storeInfo, _logger, _hookFactory, _prefabFactory, this, placeableType, position, rotation, scale, _treeManager );
			}
			else
			{
				item = new Imagine.Mercury.JungleHabitat.HabitatPlaceableItem( _eventBus, _analytics, placeableItemsManager, _storeInfo, _logger, _hookFactory, _prefabFactory, this, placeableType, position, rotation, scale );
			}

			// Both kinds of item are registered with the pause manager before being returned.
			_pauseableManager.Register(item);

			return item;
		}
		
		/// <summary>
		/// The prefab name selects the model only. The position and the -39 degree turn about the
		/// vertical axis are fixed here for every bananapult.
		/// </summary>
		public Imagine.Mercury.JungleHabitat.Bananapult CreateBananapult ( string itemPrefabName )
		{
			GameObject goBananaPult = _prefabFactory.CreateItemGameObject ( itemPrefabName );
			goBananaPult.transform.position = new Vector3 ( -4.762f, 0.01f, -1.06f );
			goBananaPult.transform.rotation = Quaternion.Euler ( Vector3.up * -39f );

			AudioSource audioSource = _audioSourceFactory.Create3DAudioSource ( goBananaPult );

			//
			// Tutorial Arrow
			//
			ITutorialArrow tutorialArrow = _tutorialArrowFactory.Create3D ( goBananaPult.transform.Find ( "Joint/BananaInstantiateLocation" ).gameObject, TutorialArrowType.Bananapult, new Vector2 ( 50.0f, 130.0f ), new Vector2 ( 0.0f, 0.0f ), -100.0f );
			// An explicit cast, so it throws InvalidCastException if the arrow does not implement
			// IMonoBehaviourHookReceiver.
			_hookFactory.Create ( (IMonoBehaviourHookReceiver)tutorialArrow , goBananaPult );

			// The prefab must contain twelve children named Banana_1 to Banana_12. Transform.Find
			// returns null for a missing name, and reading .gameObject then throws.
			List<GameObject> loadableBananaGameObjects = new List<GameObject> () 
			{ 
				goBananaPult.transform.Find( "Banana_1" ).gameObject, 
				goBananaPult.transform.Find( "Banana_2" ).gameObject, 
				goBananaPult.transform.Find( "Banana_3" ).gameObject, 
				goBananaPult.transform.Find( "Banana_4" ).gameObject, 
				goBananaPult.transform.Find( "Banana_5" ).gameObject, 
				goBananaPult.transform.Find( "Banana_6" ).gameObject, 
				goBananaPult.transform.Find( "Banana_7" ).gameObject, 
				goBananaPult.transform.Find( "Banana_8" ).gameObject, 
				goBananaPult.transform.Find( "Banana_9" ).gameObject, 
				goBananaPult.transform.Find( "Banana_10" ).gameObject, 
				goBananaPult.transform.Find( "Banana_11" ).gameObject, 
				goBananaPult.transform.Find( "Banana_12" ).gameObject 
			};

			//
			// Instantiate the bananapult
			//
			Imagine.Mercury.JungleHabitat.Bananapult bananapult = new Imagine.Mercury.JungleHabitat.Bananapult ( _eventBus, _analytics, _assetLoader, _launchableBananaFactory, goBananaPult, goBananaPult.transform.Find ( "Joint" ), goBananaPult.transform.Find( "Joint/BananaInstantiateLocation" ), goBananaPult.transform.Find( "Joint/Bananapult1" ).GetComponent< Collider >(), goBananaPult.transform.Find( "BananapultBase" ).GetComponent< Collider >(), loadableBananaGameObjects, tutorialArrow, _studentData, _tutorialStateData, audioSource, _time, _logger );
			// The bananapult is hooked to its GameObject and registered with the pause manager
			// before its banana count is set.
			_hookFactory.Create ( bananapult, goBananaPult );

			_pauseableManager.Register(bananapult);

			// The starting load comes from the stored student data rather than from the prefab.
			bananapult.SetBananaCount ( _studentData.BananasLoaded );

				// Banana Pult Loader
				GameObject bunchIndicatorGO = goBananaPult.transform.Find( "BananaBunchPlacementIndicator" ).gameObject;
				Collider indicatorCollider = bunchIndicatorGO.GetComponent< Collider >();
				GameObject indicatorMesh = bunchIndicatorGO.transform.Find ( "Banana_Bunch" ).gameObject;
				
				// The indicator is typed as Banana_Bunch, and its Placement is built from the
				// indicator's own transform.
				Imagine.Mercury.JungleHabitat.PlacementIndicator bunchIndicator = new JungleHabitatPlacementIndicator ( indicatorMesh, indicatorCollider, bunchIndicatorGO.transform, bunchIndicatorGO.GetComponentsInChildren< Renderer > (), new Imagine.Mercury.JungleHabitat.Placement ( bunchIndicatorGO.transform ), Imagine.Mercury.JungleHabitat.PlaceableType.Banana_Bunch, _eventBus );	
				_hookFactory.Create ( bunchIndicator, bunchIndicatorGO );

				// The loader is given the indicator; both are hooked onto the same indicator
				// GameObject.
				BananapultLoader bananaPultLoader = new BananapultLoader( _eventBus, bunchIndicator );
				_hookFactory.Create ( bananaPultLoader , bunchIndicatorGO );

				//
				// Tutorial Arrow
				//
				ITutorialArrow ta = _tutorialArrowFactory.Create3D ( bunchIndicatorGO, TutorialArrowType.BananaPlacement, new Vector2 ( 0.0f, 165.0f ), new Vector2 ( 0.0f, -10.0f ), -90.0f );
				// This second arrow sits on the indicator itself, whereas the first arrow sits on
				// the launch point under Joint.
				_hookFactory.Create ( (IMonoBehaviourHookReceiver)ta , bunchIndicatorGO );

			return bananapult;
		}

		/// <summary>
		/// Only Volcano and VenusFlyTrap items receive extra behaviour; any other type is left
		/// unchanged.
		/// </summary>
		public void SetupPlaceableItem ( Imagine.Mercury.JungleHabitat.HabitatPlaceableItem item )
		{
			//
			// Setup the special behaviors based on the specific placeable item
			// 
			if ( item.PlaceableType == Imagine.Mercury.JungleHabitat.PlaceableType.Volcano )
			{
				AudioSource audioSource = _audioSourceFactory.Create3DAudioSource( item.GameObject );

				// A LavaFlow component is added to the LavaFlow child, so the volcano prefab must
				// contain children named LavaFlow, Dormant and Eruption.
				GameObject lavaObject = item.GameObject.transform.Find( "LavaFlow" ).gameObject;
				lavaObject.AddComponent< LavaFlow >();

				GameObject dormant = item.GameObject.transform.Find( "Dormant" ).gameObject;
				GameObject erupt = item.GameObject.transform.Find( "Eruption" ).gameObject;

				List< ParticleSystem > dormantSystems = new List<ParticleSystem>();
				List< ParticleSystem > eruptSystems = new List<ParticleSystem>();

				// Each list starts with the child's own ParticleSystem and then appends what
				// GetComponentsInChildren returns.
				dormantSystems.Add ( dormant.GetComponent< ParticleSystem >() );
				eruptSystems.Add ( erupt.GetComponent< ParticleSystem >() );

				// GetComponentsInChildren with a Type returns Component[], and the foreach casts
				// each element to ParticleSystem.
				foreach ( ParticleSystem ps in dormant.GetComponentsInChildren ( typeof ( ParticleSystem ) ) )
				{
					dormantSystems.Add ( ps );
				}
				
				foreach ( ParticleSystem ps in erupt.GetComponentsInChildren ( typeof ( ParticleSystem ) ) )
				{
					eruptSystems.Add ( ps );
				}

				// The effects receive both particle lists and the audio source created above, and
				// are hooked onto the volcano root.
				VolcanoEffects ve = new VolcanoEffects( _eventBus, _assetLoader, dormantSystems, eruptSystems, audioSource );
				_hookFactory.Create ( ve, item.GameObject );
			}
			else if ( item.PlaceableType == Imagine.Mercury.JungleHabitat.PlaceableType.VenusFlyTrap )
			{
				// The flytrap gets a new 3D audio source, its Animator, the timer and monkey
				// factories, and its audio clip from the asset loader.
				VenusFlytrap vft = new VenusFlytrap(_timerFactory, _monkeyFactory, item.GameObject.transform, item.GameObject.GetComponent< Animator > (), _audioSourceFactory.Create3DAudioSource( item.GameObject ), _assetLoader.VenusFlytrapAudioClip );
				_hookFactory.Create ( vft, item.GameObject );
			}
		}
	}
}
