namespace Imagine.Interface.Framework
{
    /// <summary>
    /// The kinds of item in a question row.
    /// </summary>
    public enum QuestionItemTypeEnum
    {
        MLFTargetWord,
        MLFCorrectAudio,
        MLFDistractorWord,
        MLFShape
    }
}
