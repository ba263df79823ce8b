using System.Collections.Generic;

namespace Imagine.Interface
{
    /// <summary>
    /// An entry of the IML file list: the activity it belongs to, the MD5 of its file and the
    /// datasets it completes.
    /// </summary>
    public class IMLPath
    {
        public string ActivityName { get; set; }
        public string Md5 { get; set; }
        public List<short> CompletedDatasets { get; set; }
    }
}
