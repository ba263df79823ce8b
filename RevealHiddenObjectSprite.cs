/*
 * Clickable sprite that also exposes an inspector-assigned GameObject through GetHiddenObject.
 */
using Imagine.Activities.MouseTutorial;
using UnityEngine;

public class RevealHiddenObjectSprite : MercurySprite, IRevealHiddenObjectSprite
{
    public GameObject HiddenObject;

    public GameObject GetHiddenObject()
    {
        return HiddenObject;
    }
}
