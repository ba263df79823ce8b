using Imagine.Interface;

namespace Imagine.Mercury
{
    /// <summary>
    /// Holds the avatar's pattern items; exists so AvatarModule can bind it under its own id.
    /// </summary>
    public class AvatarPatternItemManager : ItemManager
    {
    }
}
