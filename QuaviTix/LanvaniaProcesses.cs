/*
 * Fixed integer codes for product processes; Unknown is 0, and values 6 and 10 are unassigned.
 */
namespace QuaviTix
{
    public enum LanvaniaProcesses
    {
        Unknown = 0,
        Client = 1,
        ILE1 = 2,
        Engine = 3,
        Manager = 4,
        EngineTray = 5,
        BookmarkUtility = 7,
        SimClient = 8,
        MediaServer = 9,
        UnitTest = 11,
        LogViewer = 12,
        ManagerExpress = 13,
        MediaClient = 14
    }
}
