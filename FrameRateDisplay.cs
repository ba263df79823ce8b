/*
 * An empty MonoBehaviour; it has no members, so attaching it adds no behaviour.
 */
using UnityEngine;

public class FrameRateDisplay :  MonoBehaviour
{
}
