namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The kinds of item a question row can carry.
    /// </summary>
    public enum QuestionItemType
    {
        SkillName,
        LtaTitlePageItem,
        Word,
        CorectAnswer,
        Config,
        Source,
        TargetSyllableNumber,
        WrongSyllableNumber,
        TargetWord,
        DistractorWord,
        MetaData
    }
}
