namespace Imagine.Mercury
{
    /// <summary>
    /// An interface with access to admin-related tasks, such as saving data, debugging, and resetting students' data.
    /// </summary>
    public interface IAdminMenu
    {
        /// <summary>
        /// Saves all student data
        /// </summary>
        void SaveStudentData();
        /// <summary>
        /// Debugs student data for avatars and varki
        /// </summary>
        void DebugStudentData();
        /// <summary>
        /// Resets avatars and varki data for all students
        /// </summary>
        void ResetStudentData();
    }
}
