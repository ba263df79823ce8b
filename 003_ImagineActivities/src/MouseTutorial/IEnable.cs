namespace Imagine.Activities.MouseTutorial
{
    public interface IEnable
    {
        /// <summary>
        /// A single method covers both directions: true switches the object on, false switches it
        /// off.
        /// </summary>
        void Enable(bool enable);
    }
}
