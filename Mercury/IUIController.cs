/*
 * Disposable UI controller with Start and Refresh calls.
 */
using System;

namespace Imagine.Mercury
{
    public interface IUIController : IDisposable
    {
        void Start();
        void Refresh();
    }
}
