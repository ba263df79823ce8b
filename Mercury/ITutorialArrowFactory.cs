/*
 * Creates tutorial arrows aimed at an NGUI widget (Create2D) or a scene GameObject (Create3D),
 * with position and tween offsets and a z rotation.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Imagine.Mercury
{
    public interface ITutorialArrowFactory
    {
        /// <summary>
        /// Dictionary keys are unique, so this holds at most one arrow per TutorialArrowType.
        /// </summary>
        Dictionary<TutorialArrowType, ITutorialArrow> TutorialArrows
        {
            get;
        }

        ITutorialArrow Create2D(UIWidget uiObject, TutorialArrowType arrowType, Vector2 positionOffset, Vector2 tweenOffset, float zRotation);

        ITutorialArrow Create3D(GameObject sceneObject, TutorialArrowType arrowType, Vector2 positionOffset, Vector2 tweenOffset, float zRotation);
    }
}
