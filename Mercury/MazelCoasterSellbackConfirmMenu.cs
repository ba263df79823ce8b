/*
 * Adds a price label to the confirm menu and rewrites it with the sellback manager's current value
 * each time that value changes. The label is not set until the first change event after Start.
 */
using Zenject;
using Imagine.Interface.Framework;
using UnityEngine.UI;

namespace Imagine.Mercury
{
    public class MazelCoasterSellbackConfirmMenu : uConfirmMenu
    {
        [Inject]
        private ILogger _logger;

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
            _price = _sellbackManager.SellbackValue();

            PriceText.text = _price.ToString();
        }
    }
}
