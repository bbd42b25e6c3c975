/*
 * Says how an element's optional end tag relates to a list of tags.
 */
namespace System.Html
{
    internal enum OptionalClosingTagType
    {
        None,
        MustOnlyContainSpecifiedTags,
        MustBeOnlyContainedInsideSpeficiedTags
    }
}
