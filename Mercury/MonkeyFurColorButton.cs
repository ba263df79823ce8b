/*
 * Turns a button click into a fur-colour choice: Start finds the child image named Fur and hooks
 * the click, and each click publishes that image's colour on the event bus.
 */
using QuaviTix.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Imagine.Mercury
{
    [RequireComponent(typeof (Button))]
    public class MonkeyFurColorButton : MonoBehaviour
    {
        [Inject]
        private IEventBus _eventBus;

        private Image _colorSprite;
        private Button _button;

        public void Start()
        {
            _colorSprite = transform.Find("Fur").GetComponent<Image>();
            _button = GetComponent<Button>();
            _button.onClick.AddListener(OnClick);
        }

        public void OnClick()
        {
            // The colour is read when the click happens, and null is passed as the sender.
            _eventBus.OnMonkeyFurColorSelected.RaiseEvent(null, new MonkeyColorSelectedArgs(_colorSprite.color));
        }
    }
}
