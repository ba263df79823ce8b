/*
 * Creates the monkey, returning an IDisposable, and exposes its Transform and readiness flag.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    public interface IMonkeyFactory : IReady
    {
        IDisposable Create();

        Transform GetMonkeyTransform();
    }
}
