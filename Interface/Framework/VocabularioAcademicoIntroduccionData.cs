namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A target word in Spanish and English, with its definition and sentences.
    /// </summary>
    public class VocabularioAcademicoIntroduccionData
    {
        public string SkillName { get; set; }
        public string TargetWordEsp { get; set; }
        public string TargetWordEng { get; set; }
        public string Definition { get; set; }
        public string ContextSentenceEsp { get; set; }
        public string ContextSentenceEng { get; set; }
        public string PersonalQuestionEsp { get; set; }
        public string PersonalQuestionEng { get; set; }
        public string NounWithArticle { get; set; }
        public bool IsPhrase { get; set; }
    }
}
