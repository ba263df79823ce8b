namespace SilenusMesh
{
    /// <summary>
    /// What kind of instance an animation entry is: a sprite drawn from an atlas, or a sound.
    /// </summary>
    public enum InstanceType
    {
        Raster,
        Sound
    }
}
