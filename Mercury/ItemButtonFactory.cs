/*
 * On Start, fetches all item data from ItemManager and builds one button per item from
 * ButtonPrefab via the injected instantiator, naming it after the item and parenting it under
 * ButtonParent; both build steps are virtual for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;
using Imagine.Interface;
using Imagine.Mercury.Extensions;

namespace Imagine.Mercury
{
    public class ItemButtonFactory : MonoBehaviour {

        [Zenject.Inject]
        protected IInstantiator _instantiator;
        public ItemManager ItemManager;
        public RectTransform ButtonParent;
        public GameObject ButtonPrefab;
        /// <summary>
        /// Holds only the latest button; each BuildButton call overwrites it.
        /// </summary>
        protected GameObject button;

        protected List<ItemData> items = new List<ItemData>();

        // Use this for initialization
        public void Start () {
            // ItemManager must be set before Start, or this call throws.
            items = ItemManager.FetchAllData();
            BuildButtons();
        }

        protected virtual void BuildButtons()
        {
            for (int i = 0; i < items.Count; i++)
            {
                BuildButton(items[i]);
            }
        }

        protected virtual void BuildButton(ItemData item)
        {
            button = _instantiator.Instantiate(ButtonPrefab);
            button.name = item.Name;
            button.transform.ParentTo(ButtonParent);
        }
    }
}
