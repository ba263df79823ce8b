using QuaviTix.DynamicDataPOCOs.English.ProblemSolutionData;

namespace Imagine.Activities.SolveIt.Utilities {
    /// <summary>
    /// Raised when a sentence is selected.
    /// </summary>
    public delegate void SentenceSelected(object sender, SentenceSelectedArgs args);
}
