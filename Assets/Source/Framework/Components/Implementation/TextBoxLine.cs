/*
 * Pairs a phrase with a line number; Equals compares both fields and throws on a null argument.
 */
using System;

namespace Assets.Source.Framework.Components.Implementation
{
    public class TextBoxLine : IEquatable<TextBoxLine>
    {
        public string Text;
        public int LineNumber;

        public TextBoxLine()
        {
        }

        public bool Equals(TextBoxLine other)
        {
            return Text == other.Text && LineNumber == other.LineNumber;
        }
    }
}
