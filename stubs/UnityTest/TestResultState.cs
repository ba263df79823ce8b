// Stand-in for the Unity Test Tools enum UnityTest.TestResultState. The code only names the type
// (ITestResult.ResultState) and never one of its members, so none are declared.
namespace UnityTest
{
    public enum TestResultState
    {
    }
}
