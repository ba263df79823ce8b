/*
 * Gives out a one-time true: the first IsFirstRequest after creation or Reset returns true and
 * later calls return false, all under a lock.
 */
namespace Imagine.Activities
{
    public class VolatileFlag
    {
        private bool _flag;

        public bool IsFirstRequest()
        {
            lock (this)
            {
                if (_flag == false)
                {
                    _flag = true;
                    return true;    
                }

                return false;
            }
        }

        public void Reset()
        {
            lock (this)
            {
                _flag = false;
            }
        }
    }
}
