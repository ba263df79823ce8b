/*
 * Removes the chosen banana from the shared banana list in the context and destroys it. It goes
 * through its HabitatPlaceableItem hook receiver when it has one and uses Object.Destroy
 * otherwise, then reports Success.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;
using Imagine.Mercury;
using Imagine.Mercury.AI.BehaviorTree;
using Imagine.Mercury.Extensions;
using Imagine.Mercury.JungleHabitat;
using UnityEngine;

public class DestroyBanana : Behavior
{
    public DestroyBanana(ILogger logger, string behaviorName)
        : base(logger, behaviorName)
    {}

    protected override Status Update()
    {
        var chosenBanana = Context[MonkeyContextKeys.ChosenBanana_GameObject.ToString()] as GameObject;
        var bananasList = Context[MonkeyContextKeys.Bananas_ListGameObject.ToString()] as List<GameObject>;
        // Taken out of the list first so later picks from the same list no longer see it.
        bananasList.Remove(chosenBanana);
        var banana = chosenBanana.GetHookReceiver<HabitatPlaceableItem>();
        if (banana != null)
        {
            banana.DestroyItem();
        }
        else
        {
            Object.Destroy(chosenBanana);
        }
        return Status.Success;
    }

    protected override void OnInitialize()
    {
    }

    protected override void OnTerminate()
    {
    }
}
