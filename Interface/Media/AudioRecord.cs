using QuaviTix;

namespace Imagine.Interface.Media
{
    /// <summary>
    /// An audio item of a media set. The same audio name can exist once per spoken language; a
    /// null language is the language-neutral entry.
    /// </summary>
    public class AudioRecord : MediaRecord
    {
        public AudioRecord(int priority, string name, string md5Url, int fileSize, Language? oralLanguage)
            : base(MediaType.Audio, priority, name, md5Url, fileSize)
        {
            OralLanguage = oralLanguage;
        }

        public Language? OralLanguage { get; private set; }
    }
}
