/*
 * Saves, clears and debugs student data, and overwrites its booster bits and XP.
 */
namespace Imagine.Mercury
{
    public interface IStudentDataManager
    {
        void Save();

        void OverwriteStudentData(int boosterBits, int xp);

        void Clear();

        void Debug();
    }
}
