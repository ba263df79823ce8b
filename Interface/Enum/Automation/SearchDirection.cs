/*
 * Flag values for bitwise combination, each member owning one distinct bit from 0 to 15.
 */
using System;

namespace Imagine.Interface.Enum.Automation
{
    [Flags]
    public enum SearchDirection
    {
        DR = 1 << 0,

        DL = 1 << 1,

        /// <summary>
        /// Bits do not follow name order: V12, V37, V62 and V87 take bits 12 to 15.
        /// </summary>
        V12 = 1 << 12,

        V25 = 1 << 2,

        V37 = 1 << 13,

        V50 = 1 << 3,

        V62 = 1 << 14,

        V75 = 1 << 4,

        V87 = 1 << 15,


        H12 = 1 << 5,

        H25 = 1 << 6,

        H37 = 1 << 7,

        H50 = 1 << 8,

        H62 = 1 << 9,

        H75 = 1 << 10,

        H87 = 1 << 11,

        /// <summary>
        /// ALL sets all sixteen bits, so it equals 65535.
        /// </summary>
        ALL = DR | DL | V12 | V25 | V37 | V50 | V62 | V75 | V87 | H12 | H25 | H37 | H50 | H62 | H75 | H87,
    }
}
