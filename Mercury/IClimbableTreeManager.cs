/*
 * Keeps a duplicate-free registry of climbable objects that callers can add to, remove from and
 * read as a snapshot.
 */
namespace Imagine.Mercury
{
    public interface IClimbableTreeManager
    {
        void Register(IClimbable cimbable);
        void UnRegister(IClimbable climbable);
        IClimbable[] Climbables { get; }
    }

    public class ClimbableTreeManager : IClimbableTreeManager
    {
        private System.Collections.Generic.List<IClimbable> _climbables;

        public ClimbableTreeManager()
        {
            _climbables = new System.Collections.Generic.List<IClimbable>();
        }

        public void Register(IClimbable climbable)
        {
            // Contains uses equality, so registering the same object twice keeps one entry.
            if (!_climbables.Contains(climbable))
            {
                _climbables.Add(climbable);
            }
        }

        public void UnRegister(IClimbable climbable)
        {
            if (_climbables.Contains(climbable))
            {
                _climbables.Remove(climbable);
            }
        }

        public IClimbable[] Climbables
        {
            // Returns a new array on each call, so callers can iterate it while registrations
            // change.
            get { return _climbables.ToArray(); }
        }
    }
}
