/*
 * Exposes one TeacherSessionData held in a static field, so every instance reads and writes the
 * same token and force-login flag, and Reset clears them for all instances. The shared object is
 * created on first access through Instance.
 */
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    public class StaticTeacherSessionData : ITeacherSessionData
    {
        private static TeacherSessionData _data;

        public StaticTeacherSessionData()
        {
        }

        private TeacherSessionData Instance
        {
            get
            {
                if (_data == null)
                {
                    _data = new TeacherSessionData();
                }

                return _data;
            }
        }

        public byte[] Token
        {
            get { return Instance.Token; }
            set { Instance.Token = value; }
        }

        public bool ForceLogin
        {
            get { return Instance.ForceLogin; }
            set { Instance.ForceLogin = value; }
        }

        public void Reset()
        {
            Instance.Reset();
        }
    }
}
