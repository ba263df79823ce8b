/*
 * Base class for avatar customization toggles that each hold one item. Initialize stores the item,
 * finds the required Toggle and routes its value changes to OnValueChanged, which subclasses
 * override. SetToggleGroup needs Initialize to have run first; it joins the toggle to the parent's
 * ToggleGroup or logs an error if the parent has none.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Imagine.Interface.Framework;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(Toggle))]
    public abstract class AvatarCustomizationToggle : MonoBehaviour
    {
        [Inject]
        protected IAnalytics _analytics;

        [Inject]
        protected Imagine.Interface.Framework.ILogger _logger;

        protected ItemData _data;
        protected Toggle _toggle;

        /// <summary>
        /// Each subclass decides how to keep the picker it is given.
        /// </summary>
        public abstract void InjectPicker(AvatarCustomizationPicker picker);

        public virtual void Initialize(ItemData data)
        {
            _data = data;
            _toggle = GetComponent<Toggle>();
            _toggle.onValueChanged.AddListener(OnValueChanged);
        }

        public void SetToggleGroup(GameObject parent)
        {
            ToggleGroup tg = parent.GetComponent<ToggleGroup>();

            if (tg != null)
            {
                _toggle.group = tg;
            }
            else
            {
                _logger.Error("No Toggle Group found on " + parent.name +
                    ". It is assumed that the direct parent of the toggle will hold the group component.");
            }
        }

        public virtual void OnValueChanged(bool active) { }
    }
}
