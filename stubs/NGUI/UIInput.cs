// Stand-in for NGUI's UIInput: a text field. Headless, nobody types; the value is what the code
// sets.
using Imagine.Mercury;
using UnityEngine;

public class UIInput : MonoBehaviour, IUIInput
{
    public string value { get; set; }
}
