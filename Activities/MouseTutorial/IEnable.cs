namespace Imagine.Activities.MouseTutorial
{
    public interface IEnable
    {
        /// <summary>
        /// A single method covers both directions: true switches the object on, false switches it
        /// off. With no argument it switches the object on.
        /// </summary>
        void Enable(bool enable = true);
    }
}
