/*
 * Holds a target word, two distractor words and a media type string for one question.
 */
namespace Imagine.Interface.Framework
{
    /// <summary>
    /// One CoolCars question.
    /// </summary>
    public class CoolCarsQuestion
    {
        public string TargetWord { get; set; }
        public string Distractor1 { get; set; }
        public string Distractor2 { get; set; }
        public string MediaType { get; set; }
    }
}
