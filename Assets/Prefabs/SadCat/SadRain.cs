using UnityEngine;

namespace Assets.Prefabs.SadCat
{
    /// <summary>
    /// The rain effect on the slow-network panel. The notifier disables it while the panel's exit
    /// animation runs, which stops the rain.
    /// </summary>
    public class SadRain : MonoBehaviour
    {
    }
}
