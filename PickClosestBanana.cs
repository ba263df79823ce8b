/*
 * Finds the usable banana nearest to this transform and stores it in the context both as the
 * object to follow and as the chosen banana, the keys FollowObjectViaWayPoints and DestroyBanana
 * read. Destroyed or inactive entries are pruned from the shared list first, and an empty list
 * then gives Failure.
 */
using System.Collections.Generic;
using Imagine.Interface.Framework;
using Imagine.Mercury;
using Imagine.Mercury.AI.BehaviorTree;
using UnityEngine;
using System.Linq;

public class PickClosestBanana : Behavior
{
    private Transform _transform;

    public PickClosestBanana(ILogger logger, string behaviorName, Transform transform)
        : base(logger, behaviorName)
    {
        _transform = transform;
    }

    protected override Status Update()
    {
        List<GameObject> bananas = (List<GameObject>)Context[MonkeyContextKeys.Bananas_ListGameObject.ToString()];
        // Iterating backwards lets RemoveAt drop entries without skipping the next one; the
        // pruning changes the shared list itself.
        for (var i = bananas.Count - 1; i >= 0; i--)
        {
            if (bananas[i] == null || !bananas[i].activeInHierarchy)
            {
                bananas.RemoveAt(i);
            }
        }
        if (bananas.Count <= 0)
        {
            return Status.Failure;
        }
        var distance = Vector3.Distance(bananas[0].transform.position, _transform.position);
        var bananaToGet = bananas[0];

        foreach (var bananaPosition in bananas)
        {
            var temp = Vector3.Distance(bananaPosition.transform.position, _transform.position);

            // The strict comparison keeps the earlier banana when two are equally close.
            if (temp < distance)
            {
                distance = temp;
                bananaToGet = bananaPosition;
            }
        }
        Context[MonkeyContextKeys.ObjectToFollow_GameObject.ToString()] = bananaToGet;
        Context[MonkeyContextKeys.ChosenBanana_GameObject.ToString()] = bananaToGet;
        return Status.Success;
    }

    protected override void OnInitialize()
    {
    }

    protected override void OnTerminate()
    {
    }
}
