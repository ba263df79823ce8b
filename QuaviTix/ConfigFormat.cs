/*
 * Lists configuration formats, each pinned to an explicit integer from 0 to 7.
 */
namespace QuaviTix
{
    public enum ConfigFormat
    {
        Args = 0,
        Xml = 1,
        DotNetConfig = 2,
        Registry = 3,
        IniStandard = 4,
        IniPython = 5,
        IniSamba = 6,
        NonPersistent = 7
    }
}
