namespace Imagine.Mercury
{
    public enum MazelCoasterCameraState
    {
        /// <summary>
        /// Scene comes first, so it is the default value.
        /// </summary>
        Scene,
        OverTheShoulder,
        Follow,
        Customizer
    }
}
