// Stand-in for NGUI's UIRoot: the top object of a user interface. The code only passes it around.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}
