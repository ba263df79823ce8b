using System;

namespace Imagine.Automation
{
    /// <summary>
    /// Flag values, so a test can carry several types at once.
    /// </summary>
    [Flags]
    public enum TestTypes
    {
        /// <summary>
        /// Zero means no type bits are set. HasFlag(NoAutomation) is always true, so compare for
        /// equality.
        /// </summary>
        NoAutomation = 0,
        /// <summary>
        /// Each following member takes the next single bit, from 1 up to 32 for Student.
        /// </summary>
        Activity = 1 << 0,
        Sequence = 1 << 1,
        SimCLI = 1 << 2,
        Custom1 = 1 << 3,
        Custom2 = 1 << 4,
        Student = 1 << 5,
        /// <summary>
        /// Names the automation and loader use for the modes above: None is no automation, a
        /// conventional run tests one activity, and student passthrough follows a student's path.
        /// </summary>
        None = NoAutomation,
        ConventionalMode = Activity,
        SequenceMode = Sequence,
        StudentAutomationPassthroughMode = Student,
        /// <summary>
        /// Script takes the bit TestType.Script names. The rest take the bits above TestType's.
        /// </summary>
        Script = 1 << 6,
        SequenceModeSingleActivityMode = 1 << 15,
        ActivityRange = 1 << 16,
        StudentSequence = 1 << 17,
        /// <summary>
        /// Test-type flags single activity tests look for beside a script.
        /// </summary>
        NEW_SCRIPTING = 1 << 18,
        StandAlone = 1 << 19,
        Playback = 1 << 20,
        MouseData = 1 << 21,
        Dynamic = 1 << 22,
        AutomationScript = 1 << 23,
        PerformTrackerValidation = 1 << 24,
        HelpTest = 1 << 25,
        TestMatrix = 1 << 26,
        NoScriptUsed = 1 << 27,
    }
}
