/*
 * Disposable AI contract with a context dictionary, per-tick updates and reevaluation.
 */
using System;
using System.Collections.Generic;
using Imagine.Mercury.AI.BehaviorTree;
using UnityEngine;

public interface IAI: IDisposable
{
    Dictionary<string, object> Context { get; }
    void Tick();
    void Reevaluate();
}
