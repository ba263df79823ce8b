namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Troubleshooting information that is a fixed text.
    /// </summary>
    public class StaticTroubleshootingInfo : ITroubleshootingInfo
    {
        private readonly string _info;

        public StaticTroubleshootingInfo(string info)
        {
            _info = info;
        }

        public string Info
        {
            get { return _info; }
        }
    }
}
