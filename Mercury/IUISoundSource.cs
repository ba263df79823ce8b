namespace Imagine.Mercury
{
    /// <summary>
    /// Plays a UI sound through a single parameterless call.
    /// </summary>
    public interface IUISoundSource
    {
        void PlaySound (); 
    }
}
