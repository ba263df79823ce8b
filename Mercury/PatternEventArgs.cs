/*
 * Event arguments for a pattern choice. A null name is stored as "none", the list's key for no
 * pattern, and the pattern slot type is kept alongside.
 */
using System;

namespace Imagine.Mercury
{
    public class PatternEventArgs : EventArgs
    {
        public PatternEventArgs(string s, PatternType type)
        {
            if (s == null)
                Name = "none";
            else
                Name = s;

            Type = type;
        }

        public string Name { get; private set; }
        public PatternType Type { get; private set; }
    }
}
