/*
 * Builds reward tokens for a given color by loading the image named "Reward" plus the color's enum
 * name and wrapping it in a new holder rectangle. Each green token may instead be turned into a
 * purple one on collection, with the chance controlled by a probability that can be changed at run
 * time. Orange tokens are built the same way and then given an explicit point value.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Interface.Manager;
using Imagine.Interface.Media;
using Imagine.Interface.MediaNames;

namespace Imagine.Activities
{
	public class BoosterBitFactory : IBoosterBitFactory
	{
		private IRandomFactory _randomFactory;
		private IGraphicFactory _graphicFactory;
		private IRectangleFactory _rectangleFactory;
		private IInputManager _inputManager;
		private IMediaSet _mediaSet;
	    private ITextFactory _textFactory;
		private IActivityTimerFactory _activityTimerFactory;
		private ILogger _logger;

		private const string DAM_PREFIX = "Reward";

		/// <summary>
		/// Default 5% chance per green token; SetPurpleProbability replaces it with no range check.
		/// </summary>
		private float _purpleProbability = .05f;

		public BoosterBitFactory(IRandomFactory randomFactory, IGraphicFactory graphicFactory,
								 IRectangleFactory rectangleFactory, IInputManager inputManager,
								 GlobalMediaContainer mediaContainer,
								 ITextFactory textFactory, IActivityTimerFactory activityTimerFactory, ILogger logger)
		{
			_randomFactory = randomFactory;
			_graphicFactory = graphicFactory;
			_rectangleFactory = rectangleFactory;
			_inputManager = inputManager;
			_mediaSet = mediaContainer.MediaSet;
		    _textFactory = textFactory;
			_activityTimerFactory = activityTimerFactory;
			_logger = logger;
		}

		public IBoosterBit CreateOrangeBoosterBit(int value)
		{
			// SetValue gives orange 0 points, so the requested value is applied afterwards.
			var boosterBit = Create(BoosterBitColor.Orange);
			boosterBit.ChangeValue(value);
			return boosterBit;
		}

		public IBoosterBit Create(BoosterBitColor color)
		{
			var graphic = _graphicFactory.Create(_mediaSet, DAM_PREFIX + color, null, false);
			var graphicHolder = _rectangleFactory.Create(null);

			var boosterBit = new BoosterBit(graphic, graphicHolder, _inputManager, color, _textFactory, _activityTimerFactory, _logger);

			boosterBit = RandomlySwapToPurple(boosterBit);

			return boosterBit;
		}

		public void SetPurpleProbability(float probability)
		{
			_purpleProbability = probability;
		}

		private BoosterBit RandomlySwapToPurple(BoosterBit boosterBit)
		{
			// Only green tokens can switch. With the default .05, a draw of .03 switches and a
			// draw of .07 does not. The token keeps Color Green but gets the purple graphic and
			// purple's value of 50.
			if (boosterBit.Color == BoosterBitColor.Green)
			{
				var randomNumber = _randomFactory.NextDouble();
				if (randomNumber <= _purpleProbability)
				{
					boosterBit.SetCollectionColor(BoosterBitColor.Purple, _graphicFactory.Create(_mediaSet, DAM_PREFIX + BoosterBitColor.Purple, null, false));
				}
			}
			return boosterBit;
		}
	}
}
