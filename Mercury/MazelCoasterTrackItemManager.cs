/*
 * Inherits the item manager and declares no members of its own.
 */
using Imagine.Interface;

namespace Imagine.Mercury
{
    public class MazelCoasterTrackItemManager : ItemManager
    {

    }
}
