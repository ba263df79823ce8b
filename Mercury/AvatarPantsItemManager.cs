using Imagine.Interface;

namespace Imagine.Mercury
{
    /// <summary>
    /// Holds the avatar's pants items; exists so AvatarModule can bind it under its own id.
    /// </summary>
    public class AvatarPantsItemManager : ItemManager
    {
    }
}
