namespace Imagine.Interface.Framework
{
    /// <summary>
    /// A word to sort, with its category, article and skill.
    /// </summary>
    public class AClasificarPracticaWordData
    {
        public string Word { get; set; }
        public string Category { get; set; }
        public string Artcle { get; set; }
        public string SkillName { get; set; }
    }
}
