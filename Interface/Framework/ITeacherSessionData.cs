/*
 * Holds a teacher session's token bytes and force-login flag, with Reset.
 */
namespace Imagine.Interface.Framework
{
    public interface ITeacherSessionData
    {
        byte[] Token { get; set; }
        bool ForceLogin { get; set; }
        void Reset();
    }
}
