/*
 * Audio source categories: InfoDialog, UI, Ambient, Music, Lights and ThreeD.
 */
namespace Imagine.Mercury
{
    public enum AudioSourceType
    {
        InfoDialog,
        UI,
        Ambient,
        Music,
        Lights,
        ThreeD,
    }
}
