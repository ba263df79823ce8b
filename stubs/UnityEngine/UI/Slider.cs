// Stand-in for the game engine's UnityEngine.UI.Slider: headless, written from the callers.
// The value is kept within 0..1 and changes call the listeners.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float _value;

        public SliderEvent onValueChanged { get; } = new SliderEvent();


        public float value
        {
            get { return _value; }
            set
            {
                // The engine's default range is 0 to 1.
                float v = Mathf.Clamp01(value);
                if (v == _value)
                {
                    return;
                }
                _value = v;
                onValueChanged.Invoke(v);
            }
        }
    }
}
