/*
 * Handler signature raised when a sentence is selected, with SentenceSelectedArgs.
 */
using QuaviTix.DynamicDataPOCOs.English;

namespace Imagine.Activities.SolveIt.Utilities {
    public delegate void SentenceSelected(object sender, SentenceSelectedArgs args);
}
