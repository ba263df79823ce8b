/*
 * Nav menu control that also caches its required TwoStateToggle after the base Start has set up
 * the button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(TwoStateToggle))]
    public class NavMenuToggle : NavMenuControl
    {
        protected TwoStateToggle _toggle;

        public override void Start()
        {
            base.Start();
            _toggle = GetComponent<TwoStateToggle>();
        }
    }
}
