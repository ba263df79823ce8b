/*
 * Builds one store button per item in the inherited items list. Each button also gets a
 * JungleHabitatStoreButton component, initialized with that item's ID.
 */
using Imagine;
using UnityEngine;
using UnityEngine.UI;

namespace Imagine.Mercury
{
    public class JungleHabitatItemButtonFactory : ItemButtonFactory
    {
        public JungleHabitatItemButtonFactory()
        {

        }

        protected override void BuildButtons()
        {
            for (int i = 0; i < items.Count; i++)
            {
                BuildButton(items[i]);
            }
        }

        protected override void BuildButton(ItemData item)
        {
            base.BuildButton(item);

            //Attach the JungleHabitatStoreButton
            JungleHabitatStoreButton jungleStoreButton = _instantiator.AddComponent<JungleHabitatStoreButton>(button);
            jungleStoreButton.InitializeButton(item.ID);
        }
    }
}
