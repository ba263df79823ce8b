/*
 * Lists keyboard kinds; Normal is zero and so is the default.
 */
namespace QuaviTix
{
    public enum KeyboardType
    {
        Normal,
        Email,
        Numbers,
        Password,
        URL,
        ASCIICapableEnglish
    }
}
