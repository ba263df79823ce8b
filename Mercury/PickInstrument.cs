/*
 * Chooses a random instrument from the context and prepares the monkey to play it. The
 * instrument's position to face, its PlayerPosition child as the run-to location, and a zero
 * offset all go into the context. The animation node is then pointed at the bongo animation or a
 * randomly chosen piano animation, depending on the instrument's name. An instrument without a
 * PlayerPosition, or whose name contains neither word, gives Failure with a warning.
 */
using System.Collections.Generic;
using QuaviTix.Extensions;
using Imagine.Interface.Factory;
using Imagine.Interface.Framework;
using Imagine.Mercury.AI.BehaviorTree;
using UnityEngine;

namespace Imagine.Mercury
{
    public class PickInstrument : Behavior
    {
        /// <summary>
        /// The node whose animation SetNode replaces with the one for the chosen instrument.
        /// </summary>
        private IDynamic _animationNode;
        private IRandomFactory _randomFactory;

        private IBehavior _bongoAnimation;
        private IBehavior[] _pianoAnimations;


        public PickInstrument(ILogger logger, string behaviorName, IDynamic animationNode,
            IRandomFactory randomFactory, IBehavior bongoAnimation, params IBehavior[] pianoAnimations)
            : base(logger, behaviorName)
        {
            _animationNode = animationNode;
            _randomFactory = randomFactory;
            _bongoAnimation = bongoAnimation;
            _pianoAnimations = pianoAnimations;
        }

        protected override void OnInitialize()
        {}

        protected override Status Update()
        {
            var instruments = (List<GameObject>)Context[MonkeyContextKeys.Instruments_ListGameObjects.ToString()];

            if (instruments.Count <= 0)
                return Status.Failure;

            var chosenIndex = _randomFactory.Next(0, instruments.Count);
            var chosenGameObject = instruments[chosenIndex];
            var playerPosition = chosenGameObject.transform.FindChild("PlayerPosition");
            if (playerPosition == null)
            {
                _logger.Warning("The instrument, " + chosenGameObject.name +
                                ", does not have a specified PlayerPosition.");
                return Status.Failure;
            }

            // These context values are written before the name check, so they stay set even when
            // an unexpected instrument ends in Failure.
            Context[MonkeyContextKeys.PositionToFace_Vector3.ToString()] = chosenGameObject.transform.position;
            Context[MonkeyContextKeys.RunToLocation_Vector3.ToString()] = playerPosition.position;
            Context[MonkeyContextKeys.RunToOffset_Float.ToString()] = 0.0f;

            // Piano is tested first, so a name containing both words gets a piano animation.
            if (chosenGameObject.name.Contains("Piano"))
            {
                var pianoAnimation = _randomFactory.Next(0, _pianoAnimations.Length);
                _animationNode.SetNode(_pianoAnimations[pianoAnimation]);
                // Success clears the just-purchased flag in the context.
                Context[MonkeyContextKeys.InstrumentJustPurchased_Bool.ToString()] = false;
                return Status.Success;
            }
            if (chosenGameObject.name.Contains("Bongo"))
            {
                _animationNode.SetNode(_bongoAnimation);
                Context[MonkeyContextKeys.InstrumentJustPurchased_Bool.ToString()] = false;
                return Status.Success;
            }

            _logger.Warning("Unexpected instrument: " + chosenGameObject.name);
            return Status.Failure;
        }

        protected override void OnTerminate()
        {

        }
    }
}
