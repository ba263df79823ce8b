using System;

namespace Imagine.Mercury
{
    /// <summary>
    /// EventArguments passed to subscribers: the student's current booster bits, level and XP.
    /// </summary>
    public class StudentDataUpdateArgs : EventArgs
    {
        public int BoosterBits;
        public int Level;
        public int XP;

        public StudentDataUpdateArgs(int boosterBits, int level, int xp)
        {
            this.BoosterBits = boosterBits;
            this.Level = level;
            this.XP = xp;
        }
    }
}
