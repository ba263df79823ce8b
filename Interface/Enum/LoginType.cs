using System;

namespace Imagine.Interface.Enum
{
    public enum LoginType
    {
        Student,
        Teacher,
        None,
        User,
        Other,
        StudentOrTeacher,
        Unknown,
        Failure,
        Demo,
        Any,
        StudentAccountName,
    }
}
