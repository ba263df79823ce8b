using System;

namespace Imagine.Interface.Enum
{
    /// <summary>
    /// Who logs in. CloudLogin tests the Student bit of a login type, so the types are flags: a
    /// user of the login screen is a student or a teacher.
    /// </summary>
    [Flags]
    public enum LoginType
    {
        None = 0,
        Student = 1,
        Teacher = 2,
        StudentOrTeacher = Student | Teacher,
        User = StudentOrTeacher,
        Other = 4,
        Unknown = 8,
        Failure = 16,
        Demo = 32,
        StudentAccountName = 64,
        Any = Student | Teacher | Other,
    }
}
