/*
 * Saved activity data entries returned together with a student session.
 */
namespace Imagine.Business.Model
{
    public class SavedActivityProgressData
    {
        public ActivitySavedData[] SavedData { get; set; }

        public StudentSession SessionState { get; set; }
    }
}
