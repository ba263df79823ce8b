/*
 * Holds a teacher token and a force-login flag; Reset returns them to null and false.
 */
using Imagine.Interface.Framework;

namespace Imagine.Framework.ServerCommunication
{
    public class TeacherSessionData : ITeacherSessionData
    {
        public TeacherSessionData()
        {
        }

        public byte[] Token { get; set; }

        public bool ForceLogin { get; set; }

        public void Reset()
        {
            Token = null;
            ForceLogin = false;
        }
    }
}
