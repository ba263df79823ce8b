/*
 * Builds one button per item in list order. After the base class builds each button, a store
 * button component is attached to it and initialized with the same item data.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class MazelCoasterTrackItemButtonFactory : ItemButtonFactory
    {
        protected override void BuildButtons()
        {
            for(int i = 0; i < items.Count; i++)
                BuildButton(items[i]);
        }

        protected override void BuildButton(ItemData item)
        {
            base.BuildButton(item);
            
            var storeButton = _instantiator.AddComponent<MazelCoasterStoreButton>(button);

            storeButton.InitializeButton(item);
        }
    }
}
