/*
 * A picker whose three Select overloads do nothing; AvatarModule binds it to every customization
 * id.
 */
using UnityEngine;

namespace Imagine.Mercury
{
    public class NoopPicker : AvatarCustomizationPicker
    {
        public NoopPicker () : base () { }

        public override void Select (int id) { }
        public override void Select (Color color) { }
        public override void Select (float value) { } 
    }
}
