using Imagine.Espanol3D;

namespace Imagine.Mercury
{
    /// <summary>
    /// All behaviour comes from ItemManager.
    /// </summary>
    public class AvatarColorItemManager : ItemManager
    {
    }
}
