/*
 * An ItemManager subclass that adds no members of its own.
 */
using Imagine.Interface;

namespace Imagine.Mercury
{
    public class AvatarColorItemManager : ItemManager
    {
    }
}
