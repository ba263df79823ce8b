/*
 * Exposes a single parameterless Action event raised when a sell-back is requested.
 */
using System;

namespace Imagine.Mercury
{
    public interface ISellbackTrigger
    {
        event Action SellbackRequested;
    }
}
