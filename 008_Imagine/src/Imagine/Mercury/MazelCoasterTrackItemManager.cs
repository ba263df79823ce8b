using Imagine.Interface;
using Imagine.WLF;

namespace Imagine.Mercury
{
    /// <summary>
    /// Exists so the coaster can bind its own item manager type.
    /// </summary>
    public class MazelCoasterTrackItemManager : ItemManager
    {

    }
}
