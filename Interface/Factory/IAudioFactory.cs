/*
 * Creates audio either from a media set entry, with type Unknown and requirement Required by
 * default, or from a sound channel with an optional name.
 */
using Imagine.Interface.Enum;
using Imagine.Interface.Media;
using Imagine.Interface.Primitives;
using Imagine.Interface.Sprites;

namespace Imagine.Interface.Factory
{
    public interface IAudioFactory
    {
        IAudio Create(IMediaSet mediaSet, string mediaName, AudioType audioType = AudioType.Unknown, AudioRequirement requirement = AudioRequirement.Required);
        IAudio Create(ISoundChannel soundChannel, string mediaName = null);
    }
}
