/*
 * Connects two color pickers to the two colors of the attached two-tone component: a pick in the
 * first sets Color1, and a pick in the second sets Color2. Events whose arguments are not color
 * event arguments are ignored, because the as cast yields null.
 */
using Imagine.Interface.Framework;
using UnityEngine;

namespace Imagine.Mercury
{
    [RequireComponent(typeof(TwoTone))]
    public class TwoToneColorDriver : MonoBehaviour
    {
        public uColorPicker ColorPicker1;
        public uColorPicker ColorPicker2;

        private TwoTone _twoTone;

        public void Start()
        {
            _twoTone = GetComponent<TwoTone>();

            ColorPicker1.Selected += Color1Selected;
            ColorPicker2.Selected += Color2Selected;
        }

        private void Color1Selected(object sender, System.EventArgs e)
        {
            var eventArg = e as ColorEventArgs;

            if (eventArg != null)
                _twoTone.Color1 = eventArg.Color;
        }

        private void Color2Selected(object sender, System.EventArgs e)
        {
            var eventArg = e as ColorEventArgs;

            if (eventArg != null)
                _twoTone.Color2 = eventArg.Color;
        }
    }
}
