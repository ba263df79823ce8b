/*
 * Informational text paragraph roles: title, heading or body paragraph.
 */
namespace Imagine.Activities.InformationalText {
    public enum ParagraphType {
        Title,
        Heading,
        Paragraph
    }
}
