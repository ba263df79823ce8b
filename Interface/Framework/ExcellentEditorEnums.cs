namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Enums of ExcellentEditor.
    /// </summary>
    public static class ExcellentEditorEnums
    {
        /// <summary>
        /// The QuestionItemType numbers of ExcellentEditor's question items. The numbers follow
        /// the order in which the data provider reads the items, from 1.
        /// </summary>
        public enum QuestionType
        {
            Image = 1,
            FunFact,
            ObjectPoint,
            Text,
            Word
        }
    }
}
