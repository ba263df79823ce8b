// Stand-in for the game engine's AudioListener: headless, written from the callers. Nothing is heard.
namespace UnityEngine
{
    public sealed class AudioListener : Behaviour
    {
    }
}
