using QuaviTix;
using WrittenLanguage = Imagine.Data.Runtime.WrittenLanguage;

namespace Imagine.Interface.Static
{
    /// <summary>
    /// The logged-in student's language settings and names, shared by every activity. Login fills
    /// it in and logout calls <see cref="SetToDefault"/>. L1 is the student's first language, L2
    /// the language being learned; activities play L1 support audio when they differ.
    /// </summary>
    public static class Student
    {
        static Student()
        {
            SetToDefault();
        }

        public static Language L1 { get; set; }

        public static Language L2 { get; set; }

        public static QuaviTix.Support.LanguageSupportOptions LanguageSupportOptions { get; set; }

        public static WrittenLanguage WrittenLanguage { get; set; }

        public static string StudentName { get; set; }

        public static string Nickname { get; set; }

        /// <summary>
        /// Returns every setting to its no-student value: English for both languages and no names.
        /// </summary>
        public static void SetToDefault()
        {
            L1 = Language.English;
            L2 = Language.English;
            LanguageSupportOptions = default(QuaviTix.Support.LanguageSupportOptions);
            WrittenLanguage = default(WrittenLanguage);
            StudentName = string.Empty;
            Nickname = string.Empty;
        }
    }
}
