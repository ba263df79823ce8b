/*
 * Keeps the sell-back confirm menu's price label current: Start subscribes to the sellback
 * manager's change event, and each time it fires, PriceText is rewritten.
 */
using Imagine.Mercury;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury.JungleHabitat
{
    public class JungleHabitatSellbackConfirmMenu : uConfirmMenu
    {
        [Inject]
        private ISellbackManager _sellbackManager;

        public Text PriceText;
        private int _price;

        public void Start()
        {
            _sellbackManager.SellbackValueChanged += SetPriceText;
        }

        private void SetPriceText()
        {
            // The label stays unchanged until the first change event fires.
            _price = _sellbackManager.SellbackValue();
            PriceText.text = _price.ToString();
        }
    }
}
