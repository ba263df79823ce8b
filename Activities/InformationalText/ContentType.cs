/*
 * Informational text page content kinds, including a Blank page.
 */
namespace Imagine.Activities.InformationalText {
    public enum ContentType {
        TableOfContents,
        Section,
        Glossary,
        Index,
        Blank
    }
}
