/*
 * Selects a shirt by ShirtType enum, and reports the choice through ShirtSelected with
 * ShirtEventArgs.
 */
using System;

namespace Imagine.Mercury
{
    public interface IShirtPicker
    {
        event EventHandler<ShirtEventArgs> ShirtSelected;

        void SelectShirt(ShirtType type);
    }
}
