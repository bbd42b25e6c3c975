/*
 * Enums for end-tag rules: whether an element needs one, and how stray end tags are handled.
 */
namespace System.Html
{
    internal enum ElementClosingTagRequirement
    {
        Required,
        Optional,
        Forbidden
    }


    internal enum EndTagWithoutStartTagHandling
    {
        Ignore,
        HandleAsStartTag
    }
}
