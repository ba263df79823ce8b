/*
 * Base class for factories that turn a monkey GameObject into an AI. The constructor stores shared
 * services and builds one path finder. DefineBehaviors attaches a CharacterController to the
 * monkey and reads its Animator. It then builds a PlayAnimation for every MonkeyAnimations value,
 * plus movement, check and object behaviours that share a single mover. The per-monkey fields and
 * behaviour fields stay null until DefineBehaviors has run. Subclasses implement Create to
 * assemble these pieces into an IAI.
 */
using System;
using UnityEngine;
using Imagine.Mercury.AI.BehaviorTree;
using Imagine.Unity3D.SimplyAStar;
using QuaviTix.Extensions;
using Imagine.Interface.Framework;

namespace Imagine.Mercury.JungleHabitat
{
	public abstract class MonkeyBaseAIFactory : IMonkeyAIFactory 
	{
		protected Imagine.Interface.Framework.ILogger _logger;
		protected Imagine.Interface.Factory.IRandomFactory _randomFactory;
        private IClimbableTreeManager _treeManager;
		private IAudioSourceFactory _audioSourceFactory;
		protected IAssetLoader _assetLoader;
        private Camera _camera;
        /// <summary>
        /// Built once in the constructor and passed to both waypoint-based behaviours of every
        /// monkey this factory instance defines.
        /// </summary>
        protected IPathFinder _pathFinder;

        /// <summary>
        /// Per-monkey state: each DefineBehaviors call overwrites these, so they always describe
        /// the most recently defined monkey.
        /// </summary>
        protected Animator _animator;
        protected CharacterController _controller;
        protected Transform _transform;
        protected IAI _ai;
        protected AudioSource _interactionAudioSource;

		//
		// THE BEHAVIOURS
		//
		protected Behavior _chooseBanana;
		protected Behavior _climb;
		protected Behavior _destroyBanana;
		protected Behavior _followObject;
		protected Behavior _lookAtCamera;
		protected Behavior _pickATree;
		protected Behavior _pickRandomLocation;
		protected Behavior _runStraightToLocation;
		protected Behavior _runToLocationViaWaypoints;
		protected Behavior _timeWarning;
		protected Behavior _timeToLeave;
		protected Behavior _turnToFaceDestination;

		//
		// ANIMATIONS
		//
		protected System.Collections.Generic.Dictionary< MonkeyAnimations, PlayAnimation > _animationBehaviors;
		/// <summary>
		/// Names of the enum values in the order Enum.GetValues returns them, so index i matches
		/// the i-th value.
		/// </summary>
		protected string[] _animations;
		private IValidPositionProvider _validPositionProvider;

        protected MonkeyBaseAIFactory( Imagine.Interface.Framework.ILogger logger, Imagine.Interface.Factory.IRandomFactory randomFactory, IClimbableTreeManager treeManager, IAudioSourceFactory audioSourceFactory, IAssetLoader assetLoader, IValidPositionProvider validPositionProvider, Camera camera )
		{
            _validPositionProvider = validPositionProvider;
			_logger = logger;
			_randomFactory = randomFactory;
            _treeManager = treeManager;
			_audioSourceFactory = audioSourceFactory;
			_assetLoader = assetLoader;

            _camera = camera;
            _pathFinder = new Pathfinding( PathfinderType.FullGridRayCast );
        }

        /// <summary>
        /// Sets the animator, controller, transform and audio source first, because the behaviours
        /// built afterwards take them as constructor arguments.
        /// </summary>
        protected void DefineBehaviors( GameObject monkeyGO )
        {
            _interactionAudioSource = _audioSourceFactory.Create3DAudioSource( monkeyGO );
            _animator = monkeyGO.GetComponent<Animator>();
            _controller = monkeyGO.AddComponent< CharacterController >();

            // Must be set AFTER component has been added
            _controller.center = new Vector3( 0, 0.23f, 0 );
            _controller.radius = 0.18f;
            // With center y 0.23 and height 0.36, the capsule spans from 0.05 to 0.41 above the
            // object's origin. Because the height is exactly twice the 0.18 radius, the capsule is
            // a sphere.
            _controller.height = 0.36f;
            _transform = monkeyGO.transform;

            //
            // PARTS
            //

            //Animation
            Array values = Enum.GetValues( typeof( MonkeyAnimations ) );
            _animationBehaviors = new System.Collections.Generic.Dictionary<MonkeyAnimations, PlayAnimation>();
            _animations = new string[ values.Length ];

            for ( int i = 0; i < values.Length; i++ )
            {
                MonkeyAnimations animation = (MonkeyAnimations)values.GetValue( i );

                // The branches differ only in the sixth argument: 0.99 for names containing Piano
                // and 0.9 for all others. The match is a case-sensitive substring test.
                if ( animation.ToString().Contains( "Piano" ) )
                {
                    // For PianoScales, the behaviour is named "PianoScalesAnimation" and plays the
                    // state "PianoScales" on the "Base Layer".
                    _animationBehaviors[ animation ] = new PlayAnimation( _logger, animation.ToString() + "Animation", _animator, animation.ToString(), _interactionAudioSource, 1, .99f, "Base Layer" );
                }
                else
                {
                    _animationBehaviors[ animation ] = new PlayAnimation( _logger, animation.ToString() + "Animation", _animator, animation.ToString(), _interactionAudioSource, 1, .9f, "Base Layer" );
                }

                _animations[ i ] = animation.ToString();
            }

            // The loop added an entry for every enum value, so the four indexer lookups below
            // always find one. Only these four animations get interaction audio.
            AudioClip pianoChopAudio = _assetLoader.PianoChopsticks;
            AudioClip pianoScaleAudio = _assetLoader.PianoScales;
            AudioClip pianoSlamAudio = _assetLoader.PianoSlam;
            AudioClip bongosAudio = _assetLoader.Bongos;

            _animationBehaviors[ MonkeyAnimations.PianoChopsticks ].SetInteractionAudio( pianoChopAudio );
            _animationBehaviors[ MonkeyAnimations.PianoScales ].SetInteractionAudio( pianoScaleAudio );
            _animationBehaviors[ MonkeyAnimations.PianoSlam ].SetInteractionAudio( pianoSlamAudio );
            _animationBehaviors[ MonkeyAnimations.Bongos ].SetInteractionAudio( bongosAudio );
            

            //Movers
            ICharacterMover mover = new JungleHabitatCharacterMover( _logger, _controller, _transform );
            // One mover wraps the controller and transform and is shared by climbing,
            // random-location picking, running, turning and object following.
            _climb = new Climb( _logger, "Climb", _animator, mover );
            _lookAtCamera = new LookAt( _logger, "LookAtTheCamera", _transform, _camera.transform, 0.1f, 0.1f );
            _pickATree = new PickATree( _logger, "PickATree", _treeManager, _randomFactory, _transform );
            _pickRandomLocation = new PickRandomLocation(_logger, "PickARandomLocation", mover, _validPositionProvider );
            _runStraightToLocation = new RunStraightToLocation( _logger, "RunStraightToLocation", _animator, mover );
            _runToLocationViaWaypoints = new RunToLocationViaWaypoints( _logger, "RunToLocationViaWayPoints", _animator, mover, _pathFinder );
            // Both checks look up a context key by the enum member's name string, not by the enum
            // value.
            _timeWarning = new CheckContextBool( _logger, "TimeWarning", MonkeyContextKeys.TimeWarning_Bool.ToString() );
            _timeToLeave = new CheckContextBool( _logger, "TimeToLeave", MonkeyContextKeys.TimeToLeave_Bool.ToString() );
            _turnToFaceDestination = new TurnToFace( _logger, "TurnToFaceDestination", mover, _animator );

            //Object
            _chooseBanana = new PickClosestBanana( _logger, "ChooseBanana", monkeyGO.transform );
            _destroyBanana = new DestroyBanana( _logger, "DestroyBanana" );
            // Uses the same path finder as RunToLocationViaWaypoints.
            _followObject = new FollowObjectViaWayPoints( _logger, "FollowContextObject", _animator, mover, _pathFinder );
        }
		
		/// <summary>
		/// Called per monkey GameObject; the implementation is expected to run DefineBehaviors
		/// before reading the behaviour fields.
		/// </summary>
		public abstract IAI Create ( GameObject monkeyGO );
	}
}
