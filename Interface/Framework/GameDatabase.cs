namespace Imagine.Interface.Framework
{
    /// <summary>
    /// Values shared with the game database.
    /// </summary>
    public static class GameDatabase
    {
        public static class GameDataEnum
        {
            /// <summary>
            /// The QuestionItemType numbers of question items. The numbers follow the order in
            /// which the VowelDrop data provider reads the items, from 1.
            /// </summary>
            public enum QuestionItemTypeEnum
            {
                vowel = 1,
                word,
                pattern,
                skill_name
            }
        }
    }
}
