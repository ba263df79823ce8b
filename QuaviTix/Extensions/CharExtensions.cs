/*
 * Maps single characters to KeyCode members and sorts characters by Unicode category. Punctuation,
 * whitespace and control characters go through a fixed table. Digits and every other character are
 * looked up by name in the KeyCode enum. Anything with no matching name becomes KeyCode.Null.
 */
using System;
using System.Globalization;

namespace QuaviTix.Extensions
{
    public static class CharExtensions
    {
        /// <summary>
        /// Never throws for an unknown character; the result is KeyCode.Null in that case.
        /// </summary>
        public static KeyCode ToImagineKeyCode(this char c)
        {
            // Kept as the answer unless a case below or the name lookup finds a member.
            KeyCode ret = KeyCode.Null;
            switch (c)
            {
                case ' '    : ret = KeyCode.Space; break;
                case '\t'   : ret = KeyCode.Tab; break;
                case '.'    : ret = KeyCode.Period; break;
                case ':'    : ret = KeyCode.Colon; break;
                case '/'    : ret = KeyCode.Slash; break;
                case '_'    : ret = KeyCode.Underscore; break;
                case '-'    : ret = KeyCode.Minus; break;
                case ','    : ret = KeyCode.Comma; break;
                case ';'    : ret = KeyCode.Semicolon; break;
                case '('    : ret = KeyCode.LeftParen; break;
                case ')'    : ret = KeyCode.RightParen; break;
                case '\''   : ret = KeyCode.Quote; break;
                case '^'    : ret = KeyCode.Caret; break;
                case '*'    : ret = KeyCode.Asterisk; break;
                case '?'    : ret = KeyCode.Question; break;
                case '@'    : ret = KeyCode.At; break;
                case '&'    : ret = KeyCode.Ampersand; break;
                case '#'    : ret = KeyCode.Hash; break;
                case '='    : ret = KeyCode.Equals; break;
                case '+'    : ret = KeyCode.Plus; break;
                case '!'    : ret = KeyCode.Exclaim; break;
                case '"'    : ret = KeyCode.DoubleQuote; break;
                case '$'    : ret = KeyCode.Dollar; break;
                case '\\'   : ret = KeyCode.Backslash; break;
                case '\b'   : ret = KeyCode.Backspace; break;
                case '<'    : ret = KeyCode.Less; break;
                case '>'    : ret = KeyCode.Greater; break;
                case '['    : ret = KeyCode.LeftBracket; break;
                case ']'    : ret = KeyCode.RightBracket; break;
                case '`'    : ret = KeyCode.BackQuote; break;
                // Letters are looked up by their own name with case ignored, so 'a' and 'A' give
                // the same member.
                default     :
                    {
                        try
                        {
                            // Enum.Parse also accepts numeric text, so a digit character is parsed
                            // as its AlphaN key name rather than as the KeyCode with that numeric value.
                            ret = (KeyCode)Enum.Parse(typeof(KeyCode), char.IsDigit(c) ? "Alpha" + c : c.ToString(), true);
                        }
                        catch (ArgumentException)
                        {
                            // Enum.Parse throws ArgumentException when no member has the given
                            // name, for example for "é" or for a non-ASCII digit that turns into
                            // "Alpha" plus that digit.
                            ret = KeyCode.Null;
                        }
                        break;
                    }
            }
            return ret;
        }

        /// <summary>
        /// Returns false if this character is in one of these unicode categories:
        /// other symbols, other letters, unassigned, other numbers; otherwise true.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        public static bool IsValidUtf16(this char c)
        {
            // For example, 'é' is a lowercase letter and passes. A CJK ideograph is OtherLetter
            // and fails. '©' is OtherSymbol and fails. '²' is OtherNumber and fails. Control
            // characters and surrogate halves are in none of the four categories, so they pass.
            var unicodeCategory = CharUnicodeInfo.GetUnicodeCategory(c);
            return unicodeCategory != UnicodeCategory.OtherSymbol && 
                   unicodeCategory != UnicodeCategory.OtherLetter &&
                   unicodeCategory != UnicodeCategory.OtherNotAssigned &&
                   unicodeCategory != UnicodeCategory.OtherNumber;
        }

    }
}
