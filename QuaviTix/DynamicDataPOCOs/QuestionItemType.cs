/*
 * Enumerates ten item kinds with implicit values zero to nine in declaration order.
 */
namespace QuaviTix.DynamicDataPOCOs
{
    public enum QuestionItemType
    {
        Question,
        Answer,
        CorrectChoice,
        DistractorChoice,
        Scaffolding,
        Unknown,
        SkillName,
        DatasetName,
        PromptWord,
        Text
    }
}
