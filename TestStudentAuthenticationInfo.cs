/*
 * Always reports a logged-in student, under the fixed user name "Mercury".
 */
using Imagine.Framework.ServerCommunication;

public class TestStudentAuthenticationInfo : IAuthenticationInfo
{
    public TestStudentAuthenticationInfo()
    {
    }

    public bool IsStudentLoggedIn { get { return true; } }

    public string LoggedInUser { get { return "Mercury"; } }
}
