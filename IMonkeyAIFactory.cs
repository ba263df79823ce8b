/*
 * Builds an IAI instance for a given monkey GameObject.
 */
using Imagine.Mercury.AI.BehaviorTree;
using UnityEngine;
public interface IMonkeyAIFactory
{
    IAI Create(GameObject monkeyGO);
}
