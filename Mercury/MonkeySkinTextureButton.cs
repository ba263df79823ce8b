/*
 * When the required Button is clicked, raises OnMonkeySkinColorSelected on the event bus carrying
 * the assigned SkinTexture, with a null sender.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using QuaviTix.Extensions;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(Button))]
    public class MonkeySkinTextureButton:MonoBehaviour
    {

        [Inject] private IEventBus _eventBus;

        public Texture2D SkinTexture;
        private Button _button;

        public void Start ()
        {
            _button = GetComponent<Button>();
            // The listener is added in code, so the button needs no inspector wiring.
            _button.onClick.AddListener(OnClick);
        }

        public void OnClick()
        {
            _eventBus.OnMonkeySkinColorSelected.RaiseEvent(null, new MonkeyTextureSelectedArgs(SkinTexture));
        }
    }
}
