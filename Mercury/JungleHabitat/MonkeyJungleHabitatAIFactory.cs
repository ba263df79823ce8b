/*
 * Builds the behavior tree that drives one monkey in the jungle habitat from nodes its base
 * factory defines. Create first has the base define the per-monkey nodes, then composes them into
 * sequences and selectors under one top-level selector whose earlier children are marked as
 * overrides and whose last child is a default clap animation. Several nodes, such as the waypoint
 * runner, the look-at-camera step and the tire-swing animator, are single instances reused in more
 * than one branch. Before returning, the tree's context is seeded with a flag and three empty
 * lists.
 */
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;
using Imagine.Unity3D.SimplyAStar;
using UnityEngine;

namespace Imagine.Mercury.JungleHabitat
{
    /// <summary>
    /// Adds only the event bus to the base factory, for the tire swing node.
    /// </summary>
    public class MonkeyJungleHabitatAIFactory : MonkeyBaseAIFactory
    {
        /// <summary>
        /// Not passed to the base constructor; in this class it is read only when building the
        /// DoTireSwing node.
        /// </summary>
        private IEventBus _eventBus;

        /// <summary>
        /// Every argument except the event bus goes straight to the base constructor.
        /// </summary>
        public MonkeyJungleHabitatAIFactory(
            ILogger logger,
            IRandomFactory randomFactory,
            IClimbableTreeManager treeManager,
            IEventBus eventBus,
            IAudioSourceFactory audioSourceFactory,
            IAssetLoader assetLoader,
            IValidPositionProvider validPositionProvider,
            Camera camera) : base(logger, 
                                  randomFactory, 
                                  treeManager, 
                                  audioSourceFactory,
                                  assetLoader,
                                  validPositionProvider, 
                                  camera)
        {
            _eventBus = eventBus;
        }

        /// <summary>
        /// Builds new composite nodes and a new BehaviorTree, with its own context, on every call.
        /// </summary>
        public override IAI Create(GameObject monkeyGO)
        {
            // Must come first: every inherited node used below, such as _animationBehaviors,
            // _runToLocationViaWaypoints and _lookAtCamera, is read after this call for the given
            // monkey.
            DefineBehaviors(monkeyGO);

            // Yawn, lie down, then sleep; used only as the last step of the goodbye branch.
            var goToSleep = new Sequence(_logger, 
                                  "GoToSleep",
                                  _animationBehaviors[MonkeyAnimations.Yawn],
                                  _animationBehaviors[MonkeyAnimations.LayDown],
                                  _animationBehaviors[MonkeyAnimations.Sleep]);

            // _timeToLeave is the first step, so the goodbye goes on only once that check passes;
            // then the monkey faces the camera, waves and goes to sleep.
            var sayGoodbye = new Sequence(_logger,
                                          "SayGoodbyeIfSceneEnding",
                                          _timeToLeave,
                                          _lookAtCamera,
                                          _animationBehaviors[MonkeyAnimations.Wave],
                                          goToSleep);

            // In this context, customization is happening. So, run over to the 
            // customization area and get excited!
            var checkForCustomization = new CheckContextBool(
                _logger,
                "CheckForBeingCustomized",
                MonkeyContextKeys.IsBeingCustomized_Bool.ToString());
            // Sets a fixed customization spot as the run target; it sits ahead of the shared
            // waypoint runner in cooperateForCustomization so the runner has a destination before
            // it starts.
            var runToCustomizationLocation = new SetRunToLocation(
                _logger,
                "SetRunToLocationForCustomization",
                new Vector3(-3.064f, 0, -3.9285f),
                0);

            // Reads the same context entry that resetCustomizationStatus clears, because both turn
            // the same enum member into its name with ToString.
            var checkForCustomizationOccurred = new CheckContextBool(
                _logger,
                "CustomizationOccured",
                MonkeyContextKeys.CustomizationOccured_Bool.ToString());
            // Eleven entries, five of them the same Idle node; if each entry is equally likely,
            // Idle comes up 5 times in 11, about 45%, and each other celebration about 9%.
            var doRandomCustomizationExcitement = new RandomSelector(
                _logger,
                "RandomCustomizationCelebration",
                _randomFactory,
                _animationBehaviors[MonkeyAnimations.Idle], // A bunch of idles 
                _animationBehaviors[MonkeyAnimations.Idle], // to try to keep the
                _animationBehaviors[MonkeyAnimations.Idle], // main idle's chance
                _animationBehaviors[MonkeyAnimations.Idle], // high.
                _animationBehaviors[MonkeyAnimations.Idle],
                _animationBehaviors[MonkeyAnimations.IdleHandClap],
                _animationBehaviors[MonkeyAnimations.CheckMeOut],
                _animationBehaviors[MonkeyAnimations.Flip],
                _animationBehaviors[MonkeyAnimations.ShimmyShake],
                _animationBehaviors[MonkeyAnimations.ShakeIt],
                _animationBehaviors[MonkeyAnimations.Splash]);
            // Clearing the flag after celebrating means one customization yields one celebration;
            // left set, checkForCustomizationOccurred would keep passing on later passes.
            var resetCustomizationStatus = new ClearContextBool(
                _logger,
                "ClearCustomizationOccured",
                MonkeyContextKeys.CustomizationOccured_Bool.ToString());
            // Check, celebrate, then clear, in that order, so the flag is cleared only after the
            // celebration step has run.
            var doCustomizationCelebration = new Sequence(
                _logger, 
                "MonkeyCustomizationCelebration",
                checkForCustomizationOccurred,
                doRandomCustomizationExcitement,
                resetCustomizationStatus);

            // Three Idle entries and one clap, so under an even pick Idle gets 3 of 4 draws.
            var doSomethingIdleForCustomization = new RandomSelector(
                _logger,
                "MonkeySelectRandomSelector",
                _randomFactory,
                _animationBehaviors[MonkeyAnimations.Idle],
                _animationBehaviors[MonkeyAnimations.Idle],
                _animationBehaviors[MonkeyAnimations.Idle],
                _animationBehaviors[MonkeyAnimations.IdleHandClap]);

            // The celebration is listed before random idling, so a pending customization takes
            // priority over ordinary idling while the monkey is being customized.
            var idleDuringCustomization = new Selector(
                _logger,
                "CustomizationBehavior",
                doCustomizationCelebration,
                doSomethingIdleForCustomization);

            // Final step of cooperateForCustomization, reached only after the monkey has run to
            // the spot and turned to the camera.
            var repeatIdleDuringCustomization = new Repeat(_logger,
                                                           "RepeatCustomizationBehavior",
                                                           idleDuringCustomization,
                                                           -1);                

            // Order matters: the IsBeingCustomized check gates the rest, the target is set before
            // the shared waypoint runner moves, and the monkey faces the camera before idling.
            var cooperateForCustomization = new Sequence(_logger,
                                                         "CooperateForCustomization",
                                                         checkForCustomization,
                                                         runToCustomizationLocation,
                                                         _runToLocationViaWaypoints,
                                                         _lookAtCamera,
                                                         repeatIdleDuringCustomization);

            // If the bananas are moved (or whatever it is the are collecting), chase it!
            var repeatChase = new RepeatOnFailure(_logger,
                                                  "RepeatBananaChase",
                                                  _followObject);
            // Choose a banana, chase it with the RepeatOnFailure-wrapped _followObject, eat,
            // remove it through _destroyBanana, then flip and splash.
            var collectBananas = new Sequence(
                _logger,
                "EatBananas",
                _chooseBanana,
                repeatChase,
                _animationBehaviors[MonkeyAnimations.Eat],
                _destroyBanana,                              
                _animationBehaviors[MonkeyAnimations.Flip],
                _animationBehaviors[MonkeyAnimations.Splash]);

            
            // First, select a tree to climb. Then run and then climb!      
            var climbATree = new Sequence(
                _logger, 
                "ClimbATree",
                _pickATree, 
                _runToLocationViaWaypoints,
                _climb,
                _animationBehaviors[MonkeyAnimations.IdleHandClap]);

            // Gates goSit; the flag is seeded to true at the end of Create, so sitting is allowed
            // from the first pass.
            var checkForItemBeingPlaced = new CheckContextBool(_logger, 
                                                               "NoItemBeingPlaced",
                                                               MonkeyContextKeys.NoItemBeingPlaced_Bool.ToString());

            var alreadySitting = new CheckContextBool(_logger,
                                                      "AlreadySitting",
                                                      MonkeyContextKeys.SittingDown_Bool.ToString());
            // The already-sitting check comes first, so the SitDown animation is the fallback used
            // when the SittingDown flag does not pass.
            var sitDown = new Selector(_logger,
                                       "SitDown",
                                       alreadySitting,
                                       _animationBehaviors[MonkeyAnimations.SitDown]);

            // Five sitting idles, each listed once, played after the monkey is seated.
            var doRandomSitIdle = new RandomSelector(
                _logger,
                "RandomSittingIdle",
                _randomFactory,
                _animationBehaviors[MonkeyAnimations.SittingBeeCatch],
                _animationBehaviors[MonkeyAnimations.SittingDrawInSand],
                _animationBehaviors[MonkeyAnimations.SittingFootJiggle],
                _animationBehaviors[MonkeyAnimations.SittingScratchArmPit],
                _animationBehaviors[MonkeyAnimations.SittingYawn]);

            var goSit = new Sequence(_logger,
                                     "BeChill",
                                     checkForItemBeingPlaced,
                                     sitDown,
                                     doRandomSitIdle);
            // Four entries listed once each, played at the end of a random run.
            var doRandomIdle = new RandomSelector(_logger, 
                                                  "DoRandomIdle",
                                                  _randomFactory,
                                                  _animationBehaviors[MonkeyAnimations.IdleHandClap],
                                                  _animationBehaviors[MonkeyAnimations.Flip],
                                                  _animationBehaviors[MonkeyAnimations.Splash],
                                                  _animationBehaviors[MonkeyAnimations.ADHD]);
            
            // Picks a random location first so the shared waypoint runner has a target, then plays
            // one random idle on arrival.
            var randomRun = new Sequence(_logger, 
                                         "RunToRandomLocations",
                                         _pickRandomLocation,
                                         _runToLocationViaWaypoints,
                                         doRandomIdle);

            // Inverts _timeWarning, so this step passes only when _timeWarning does not.
            var timeTooShortForTireSwing = new Inverter(_logger,
                                                        "EnoughTimeToSwing",
                                                        _timeWarning);

            // Chooses a hut as the swing's run target before the shared waypoint runner moves.
            var hutPicker = new PickHut(_logger, 
                                        "PicAHut",
                                        _randomFactory);
            // One instance is shared by swingOnTire and swingFiish, so FinishSwinging acts on the
            // same animator that started the swing; it gets this factory's event bus plus the
            // base's audio source and tire swing clip.
            var swingAnimator = new DoTireSwing(_logger, 
                                                "TireSwingAnimation",
                                                _controller,
                                                _animator,
                                                _transform,
                                                _eventBus,
                                                _interactionAudioSource,
                                                _assetLoader.TireSwingAudioClip);
                           

            // The time check is first, so no hut is picked and no run starts when _timeWarning
            // passes.
            var swingOnTire = new Sequence(_logger,
                                           "SwingOnTire",
                                           timeTooShortForTireSwing,
                                           hutPicker,
                                           _runToLocationViaWaypoints,
                                           swingAnimator);


            // Created empty and handed to PickInstrument along with the four instrument
            // animations; the same Dynamic node is then the last step of playInstrument.
            var dynamicInstrumentSongAnimation = new Dynamic(_logger,
                                                             "DynamicSongAnimation");

            var pickInstrument = new PickInstrument(_logger,
                                                    "PickInstrument",
                                                    dynamicInstrumentSongAnimation,
                                                    _randomFactory,
                                                    _animationBehaviors[MonkeyAnimations.Bongos],
                                                    _animationBehaviors[MonkeyAnimations.PianoChopsticks],
                                                    _animationBehaviors[MonkeyAnimations.PianoScales],
                                                    _animationBehaviors[MonkeyAnimations.PianoSlam]);

            // pickInstrument must run before the Dynamic node it was given; in between, the monkey
            // runs to the destination and turns to face it.
            var playInstrument = new Sequence(_logger,
                                              "PlayInstrument",
                                              pickInstrument,
                                              _runToLocationViaWaypoints,
                                              _turnToFaceDestination,
                                              dynamicInstrumentSongAnimation);

            // Check if an instrument has just been purchased. Only have to 
            // run over and play if so, otherwise can do whatever.
            var checkInstrumentJustPurchased = new CheckContextBool(
                _logger,
                "InstrumentJustPurchased",
                MonkeyContextKeys.InstrumentJustPurchased_Bool.ToString());
            // The same playInstrument instance also sits in the idle pool; this wrapper only adds
            // the InstrumentJustPurchased gate in front of it.
            var checkInstrumentAndPlay = new Sequence(
                _logger,
                "PlayInstrumentImmediatelyIfJustPurchased",
                checkInstrumentJustPurchased,
                playInstrument);

            // Wraps the shared swing animator and is listed first among the top-level children,
            // ahead of even the goodbye.
            var swingFiish = new FinishSwinging(_logger,
                                                "FinishTireSwinging",
                                                swingAnimator);


            // Six entries with goSit twice, so under an even pick sitting gets 2 of 6 draws and
            // each other idle 1 of 6.
            var idles = new RandomSelector(_logger,
                                           "MasterIdleNode",
                                           _randomFactory,
                                           swingOnTire,
                                           climbATree,
                                           randomRun,
                                           playInstrument,
                                           goSit,
                                           goSit);

            // Children are in priority order: five overrides, then the random idle pool, then the
            // clap animation as the last choice.
            var topLevelSelectors = new Selector(_logger, 
                                                 "TopLevelBehavior",
                                                 swingFiish, // Override
                                                 sayGoodbye, // Override
                                                 cooperateForCustomization, // Override
                                                 collectBananas, // Override
                                                 checkInstrumentAndPlay, // Override
                                                 idles, 
                                                 _animationBehaviors[MonkeyAnimations.IdleHandClap]); // Default

            // The top-level selector becomes the root; the context set below belongs to this tree
            // alone.
            var behaviorTree = new Imagine.Mercury.AI.BehaviorTree.BehaviorTree(topLevelSelectors);

            // Initialize context
            behaviorTree.Context[MonkeyContextKeys.NoItemBeingPlaced_Bool.ToString()] = true;
            // Each list starts empty rather than absent, so any node reading these keys finds a
            // list on the first pass.
            behaviorTree.Context[MonkeyContextKeys.Bananas_ListGameObject.ToString()] = 
                new System.Collections.Generic.List<GameObject>();
            behaviorTree.Context[MonkeyContextKeys.Huts_ListGameObjects.ToString()] = 
                new System.Collections.Generic.List<GameObject>();
            behaviorTree.Context[MonkeyContextKeys.Instruments_ListGameObjects.ToString()] = 
                new System.Collections.Generic.List<GameObject>();

            // Returned through the IAI interface.
            return behaviorTree;
        }
    }
}
