/*
 * Declares a UrlChanged event carrying URL data, and a Start call.
 */
using Imagine.Interface.Primitives;

namespace Imagine.Interface.Framework
{
    public interface IUrlUpdateNotifier
    {
        event System.EventHandler<UrlEventArgs> UrlChanged;
        void Start();
    }
}
