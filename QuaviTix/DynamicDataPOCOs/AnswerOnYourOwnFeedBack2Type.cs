/*
 * Lists feedback kinds; None is zero, so an unset value reads as None.
 */
namespace QuaviTix.DynamicDataPOCOs
{
    public enum AnswerOnYourOwnFeedBack2Type
    {
        None,
        Words,
        Sentence,
        Graphic
    }
}
