/*
 * Answers login questions from local state alone. A student counts as logged in when the session
 * variables hold a StartStudentResponse entry, and the user name is the StudentNumber preference.
 */
using Imagine.Interface.Framework;
using Imagine.Interface.Primitives;
using Imagine.Interface.Static;

namespace Imagine.Framework.ServerCommunication
{
    public class EngineAuthenticationInfo : IAuthenticationInfo
    {
        private readonly IPreferences _preferences;
        
        public EngineAuthenticationInfo(IPreferences preferences)
        {
            _preferences = preferences;
        }
        
        public bool IsStudentLoggedIn
        {
            get { return Persistent.SessionVariables.ContainsKey("StartStudentResponse"); }
        }
        
        public string LoggedInUser
        {
            get { return _preferences.GetString("StudentNumber"); }
        }
    }
}
