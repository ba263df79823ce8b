namespace Imagine.Mercury
{
    /// <summary>
    /// Takes IPauseable registrations and offers Pause and Unpause for the group.
    /// </summary>
    public interface IPauseableManager
    {
        void Register(IPauseable pauseable);

        void Pause();

        void Unpause();
    }
}
