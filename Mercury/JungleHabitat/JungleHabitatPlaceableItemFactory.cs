/*
 * Turns a placeable type and a transform into a habitat item object, builds the bananapult and its
 * banana-bunch loading indicator from a prefab, and attaches volcano and flytrap effects to items
 * that already exist. Create picks the item class from the type, registers the item for pause and
 * passes this factory into the item's constructor. CreateBananapult and SetupPlaceableItem both
 * look up required children by name with Transform.Find. Each wraps plain objects in hooks from
 * the hook factory, so every piece gets its engine callbacks through the game object it is
 * attached to. All collaborators arrive through the constructor from the dependency container.
 */
using Imagine.Automation;
using QuaviTix;
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Mercury.Utility;
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace Imagine.Mercury.JungleHabitat
{
    /// <summary>
    /// Builds every placed habitat item and wires the extra behaviour that volcanoes, flytraps and
    /// the bananapult need on top of their prefabs.
    /// </summary>
    public class JungleHabitatPlaceableItemFactory : IPlaceableItemFactory
    {
        private readonly IEventBus _eventBus;
        private readonly Interface.Framework.IAnalytics _analytics;
        private readonly ITimerFactory _timerFactory;
        private readonly IMonoBehaviourHookFactory _hookFactory;
        private readonly ILaunchableBananaFactory _launchableBananaFactory;
        private readonly IMonkeyFactory _monkeyFactory;
        private readonly IStudentData _studentData;
        /// <summary>
        /// Injected by the Bananapult id, and the same arrow instance is handed to every bananapult
        /// this factory builds.
        /// </summary>
        private ITutorialArrow _bananapultTutorialArrow;
        private readonly ITutorialStateData _tutorialStateData;
        private readonly IAudioSourceFactory _audioSourceFactory;
        private readonly Interface.Primitives.ITime _time;
        private readonly Imagine.Interface.Framework.ILogger _logger;
        /// <summary>
        /// Used both to build the bananapult's game object and passed into every item created, so
        /// items build their own prefabs through it.
        /// </summary>
        private readonly IStorePrefabFactory _prefabFactory;
        private readonly IPauseableManager _pauseableManager;
        /// <summary>
        /// Only climbable trees receive this manager; plain items are built without it.
        /// </summary>
        private readonly IClimbableTreeManager _treeManager;
        private readonly IStoreInfo _storeInfo;
        private readonly ISellbackManager _sellbackManager;
        private readonly IItemManager _itemManager;
        private readonly IRewardGameTimer _rewardGameTimer;

        private bool _debug = false;
        /// <summary>
        /// Source of the audio clips and assets handed to the bananapult, volcano effects and
        /// flytrap.
        /// </summary>
        private IAssetLoader _assetLoader;
        private IInput _input;
        private Utilities _utilities;

        private ActivatableAction _customizerOpenAction;

        /// <summary>
        /// The Id attributes pick specific container bindings: the Bananapult arrow, the Store item
        /// manager and the Customizer action. The constructor only stores references and does no
        /// other work.
        /// </summary>
        public JungleHabitatPlaceableItemFactory(
            IEventBus eventBus,
            IInput input,
            Utilities utilities,
            Interface.Framework.IAnalytics analytics,
            ITimerFactory timerFactory,
            IMonoBehaviourHookFactory hookFactory,
            ILaunchableBananaFactory launchableBananaFactory,
            IMonkeyFactory monkeyFactory,
            IStudentData studentData,
            [Inject(Id = "Bananapult")] ITutorialArrow bananapultTutorialArrow,
            ITutorialStateData tutorialStateData,
            IAudioSourceFactory audioSourceFactory,
            Interface.Primitives.ITime time,
            Imagine.Interface.Framework.ILogger logger,
            IStorePrefabFactory prefabFactory,
            IPauseableManager pauseableManager,
            IClimbableTreeManager treeManager,
            IStoreInfo storeInfo,
            IAssetLoader assetLoader,
            ISellbackManager sellbackManager,
            [Inject(Id = "Store")] IItemManager itemManager,
            [Inject(Id = "Customizer")] ActivatableAction customizerOpenAction,
            IRewardGameTimer rewardGameTimer)
        {
            _utilities = utilities;
            _input = input;
            _assetLoader = assetLoader;
            _sellbackManager = sellbackManager;
            _itemManager = itemManager;
            _rewardGameTimer = rewardGameTimer;

            _eventBus = eventBus;
            _analytics = analytics;
            _timerFactory = timerFactory;
            _hookFactory = hookFactory;
            _launchableBananaFactory = launchableBananaFactory;
            _monkeyFactory = monkeyFactory;
            _studentData = studentData;
            _bananapultTutorialArrow = bananapultTutorialArrow;
            _tutorialStateData = tutorialStateData;
            _audioSourceFactory = audioSourceFactory;
            _time = time;
            _logger = logger;
            _prefabFactory = prefabFactory;
            _pauseableManager = pauseableManager;
            _treeManager = treeManager;
            _storeInfo = storeInfo;
            _customizerOpenAction = customizerOpenAction;
        }

        /// <summary>
        /// itemPrefabName is not read here; the class built depends only on placeableType.
        /// </summary>
        public HabitatPlaceableItem Create(IPlaceableItemsManager placeableItemsManager, string itemPrefabName, PlaceableType placeableType, Vector3 position, Quaternion rotation, Vector3 scale)
        {
            // For example, Tree_2 gives "Tree_2", which contains "Tree", so it becomes a
            // HabitatClimableTree. Banana_Bunch gives "Banana_Bunch", which does not, so it
            // becomes a plain HabitatPlaceableItem.
            HabitatPlaceableItem item;
            // Any placeable type whose enum name contains "Tree" becomes a climbable tree, so a
            // new tree type only needs that word in its name to get climbing behaviour.
            if (placeableType.ToString().Contains("Tree"))
                item = new Imagine.Mercury.HabitatClimableTree(_eventBus, _analytics, placeableItemsManager, _storeInfo, _logger, _hookFactory, _prefabFactory, this, placeableType, position, rotation, scale, _treeManager);
            else
                item = new HabitatPlaceableItem(_eventBus, _analytics, placeableItemsManager, _storeInfo, _logger, _hookFactory, _prefabFactory, this, placeableType, position, rotation, scale);

            // Every created item is registered for pause, so pausing the scene also stops placed
            // items.
            _pauseableManager.Register(item);

            // SetupPlaceableItem is not called from here, so volcano and flytrap effects only
            // appear once that method is called separately for the item.
            return item;
        }

        /// <summary>
        /// Builds the bananapult from its prefab at a fixed spot and angle, loads it with the
        /// student's saved banana count, and adds the bunch indicator used to refill it.
        /// </summary>
        public Bananapult CreateBananapult(string itemPrefabName)
        {
            // The prefab's own placement is overwritten at once. The bananapult always sits at
            // this fixed world position, turned -39 degrees about the up axis.
            GameObject bananapultGameObject = _prefabFactory.CreateItemGameObject(itemPrefabName);
            bananapultGameObject.transform.position = new Vector3(-4.762f, 0.01f, -1.06f);
            bananapultGameObject.transform.rotation = Quaternion.Euler(Vector3.up * -39);
            // The 3D audio source is attached to the bananapult root before construction, so the
            // bananapult receives a ready source rather than making one.
            AudioSource bananapultAudioSource = _audioSourceFactory.Create3DAudioSource(bananapultGameObject);
            // The prefab must hold children named Banana_1 through Banana_12; Find returns null
            // for a missing name and the .gameObject access then throws.
            List<GameObject> bananas = new List<GameObject>
                {
                    bananapultGameObject.transform.Find("Banana_1").gameObject,
                    bananapultGameObject.transform.Find("Banana_2").gameObject,
                    bananapultGameObject.transform.Find("Banana_3").gameObject,
                    bananapultGameObject.transform.Find("Banana_4").gameObject,
                    bananapultGameObject.transform.Find("Banana_5").gameObject,
                    bananapultGameObject.transform.Find("Banana_6").gameObject,
                    bananapultGameObject.transform.Find("Banana_7").gameObject,
                    bananapultGameObject.transform.Find("Banana_8").gameObject,
                    bananapultGameObject.transform.Find("Banana_9").gameObject,
                    bananapultGameObject.transform.Find("Banana_10").gameObject,
                    bananapultGameObject.transform.Find("Banana_11").gameObject,
                    bananapultGameObject.transform.Find("Banana_12").gameObject
                };

            // Joint, Joint/BananaInstantiateLocation, Joint/Bananapult1 and BananapultBase are
            // required child paths of the prefab, looked up by name.
            Bananapult bananapult = new Bananapult(
                _eventBus,
                _analytics,
                _assetLoader,
                _launchableBananaFactory,
                bananapultGameObject,
                bananapultGameObject.transform.Find("Joint"),
                bananapultGameObject.transform.Find("Joint/BananaInstantiateLocation"),
                bananapultGameObject.transform.Find("Joint/Bananapult1").GetComponent<Collider>(),
                bananapultGameObject.transform.Find("BananapultBase").GetComponent<Collider>(),
                bananas,
                _bananapultTutorialArrow,
                _studentData,
                _tutorialStateData,
                bananapultAudioSource,
                _time,
                _logger);

            // The hook is created only after construction, so its engine callbacks reach a fully
            // built bananapult.
            _hookFactory.Create(bananapult, bananapultGameObject);
            _pauseableManager.Register(bananapult);
            // The count is applied after the hook and pause registration, so the bananapult is
            // fully wired when it first shows its loaded bananas.
            bananapult.SetBananaCount(_studentData.BananasLoaded);

            // The indicator is a required child of the bananapult prefab. Its root holds the
            // collider, and its Banana_Bunch child is the mesh shown to the learner.
            GameObject indicatorGameObject = bananapultGameObject.transform.Find("BananaBunchPlacementIndicator").gameObject;
            Collider indicatorCollider =indicatorGameObject.GetComponent<Collider>();
            GameObject indicatorMesh = indicatorGameObject.transform.Find("Banana_Bunch").gameObject;
            // GetComponentsInChildren includes the indicator root's own renderer, so the indicator
            // gets the renderers of the root and of every child. It is tagged as Banana_Bunch, and
            // its Placement wraps the indicator transform.
            PlacementIndicator indicator = new JungleHabitatPlacementIndicator(
                indicatorMesh,
                indicatorCollider,
                indicatorGameObject.transform,
                indicatorGameObject.GetComponentsInChildren<Renderer>(),
                new Placement(indicatorGameObject.transform),
                PlaceableType.Banana_Bunch,
                _eventBus);

            // Hooked on the indicator object, not the bananapult root, so its callbacks follow
            // that child object.
            _hookFactory.Create(indicator, indicatorGameObject);

            // The loader shares the indicator's game object, so both get their hooks from the same
            // object.
            BananapultLoader loader = new BananapultLoader(_eventBus, indicator);

            // The loader gets its own hook on the same indicator object, so both objects receive
            // callbacks from one game object.
            _hookFactory.Create(loader, indicatorGameObject);

            // Only the bananapult is returned; the factory keeps no reference to the indicator or
            // the loader.
            return bananapult;
        }

        /// <summary>
        /// Adds per-type effects after an item exists; types other than Volcano and VenusFlyTrap
        /// get nothing here.
        /// </summary>
        public void SetupPlaceableItem(HabitatPlaceableItem item)
        {
            // Worked case: if Dormant has its own particle system plus two child systems,
            // dormantChildren ends up with four entries: the root twice, then the two children.
            if(item.PlaceableType == PlaceableType.Volcano)
            {
                // The volcano's sound comes from a new 3D source on the item root, so it plays
                // from the volcano's position.
                AudioSource volcanoAudioSource = _audioSourceFactory.Create3DAudioSource(item.GameObject);

                GameObject lava = item.GameObject.transform.Find("LavaFlow").gameObject;
                // The LavaFlow component goes on the LavaFlow child, not on the root. Each call
                // for the same volcano adds another LavaFlow component and another effects hook.
                lava.AddComponent<LavaFlow>();

                GameObject dormant = item.GameObject.transform.Find("Dormant").gameObject;
                // Both children must exist, because .gameObject on a missing Find result throws
                // before any effect is built.
                GameObject eruption = item.GameObject.transform.Find("Eruption").gameObject;

                List<ParticleSystem> dormantChildren = new List<ParticleSystem>();
                List<ParticleSystem> eruptionChildren = new List<ParticleSystem>();

                // GetComponentsInChildren also returns the root's own component, so the root
                // particle system ends up in each list twice.
                dormantChildren.Add(dormant.GetComponent<ParticleSystem>());
                eruptionChildren.Add(eruption.GetComponent<ParticleSystem>());

                foreach (ParticleSystem particleSystem in dormant.GetComponentsInChildren<ParticleSystem>())
                {
                    dormantChildren.Add(particleSystem);
                }

                foreach (ParticleSystem particleSystem in eruption.GetComponentsInChildren<ParticleSystem>())
                {
                    eruptionChildren.Add(particleSystem);
                }

                // The two lists stay separate, so VolcanoEffects can drive the dormant and
                // eruption systems on their own. The hook sits on the item root.
                VolcanoEffects volcanoEffects = new VolcanoEffects(_eventBus, _assetLoader, dormantChildren, eruptionChildren, volcanoAudioSource);
                _hookFactory.Create(volcanoEffects, item.GameObject);
            }

            else if(item.PlaceableType == PlaceableType.VenusFlyTrap)
            {
                // The Animator is read from the item root only. Unity's GetComponent returns null
                // when the root has none, and that null is passed on as it is.
                VenusFlytrap flytrap = new VenusFlytrap(
                    _timerFactory,
                    _monkeyFactory,
                    item.GameObject.transform,
                    item.GameObject.GetComponent<Animator>(),
                    _audioSourceFactory.Create3DAudioSource(item.GameObject),
                    _assetLoader.VenusFlytrapAudioClip);

                // The hook on the item root gives the flytrap its engine callbacks. Types other
                // than Volcano and VenusFlyTrap leave this method with no hook added.
                _hookFactory.Create(flytrap, item.GameObject);
            }
        }
    }
}
