using UnityTest;

/// <summary>
/// Common summary for PlayMaker and Unity tests.
/// Allows indiferrent handling of test results in either of approaches.
/// </summary>
public interface ITestResult
{
    /// <summary>
    /// Read ResultState only when Executed is true.
    /// </summary>
    TestResultState ResultState { get; }
    string Message { get; }
    bool Executed { get; }
    string Name { get; }
    string FullName { get; }
    string Id { get; }
    bool IsSuccess { get; }
    /// <summary>
    /// Run time of the test.
    /// </summary>
    double Duration { get; }
    string StackTrace { get; }
}
