/*
 * Builds a TweenWidget on a GameObject for a list of visible state names.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Imagine.Mercury
{
    public interface ITweenWidgetFactory
    {
        TweenWidget Create(List<string> visibleStates, GameObject gameObject);
    }
}
