namespace Imagine.Framework.ServerCommunication
{
    /// <summary>
    /// Who is logged in, if anyone.
    /// </summary>
    public interface IAuthenticationInfo
    {
        bool IsStudentLoggedIn { get; }
        string LoggedInUser { get; }
    }
}
