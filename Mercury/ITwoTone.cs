/*
 * Two settable colours applied to a material, with OnChange raised as an Action.
 */
using System;
using UnityEngine;

namespace Imagine.Mercury
{
    public interface ITwoTone
    {
        event Action OnChange;

        Color Color1 { get; set; }
        Color Color2 { get; set; }

        void SetMaterial(Material material);
    }
}
