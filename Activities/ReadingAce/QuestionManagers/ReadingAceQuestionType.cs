/*
 * Reading Ace question formats, from multiple choice through table.
 */
namespace Imagine.Activities.ReadingAce.QuestionManagers {
    public enum ReadingAceQuestionType {
        MultipleChoice,
        MultipleCorrect,
        SelectableText,
        Ordering,
        Table,
    }
}
