/*
 * Newsbreak comprehension question formats, with Unknown for any format not recognized.
 */
namespace Imagine.Activities.NewsbreakComprehension {
    public enum NewsbreakComprehensionQuestionType {
        MultipleChoice,
        MultipleCorrect,
        SupportingDetail,
        SupportingDetails,
        Sequence,
        Unknown,
    }
}
