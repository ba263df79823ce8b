/*
 * Adds a string extension that strips every plain space character.
 */
namespace Imagine.Activities.WordAlert
{
    public static class WordAlertExtensions
    {
        public static string RemoveSpaces(this string str)
        {
            return str.Replace(" ", "");
        } 
    }
}
