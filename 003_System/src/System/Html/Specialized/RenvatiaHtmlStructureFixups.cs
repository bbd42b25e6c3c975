/*
 * A static entry point that takes an HtmlDocument; its body is empty, so calling it leaves the
 * document unchanged.
 */
using System.Html;
using System.Html.Specialized.Html401;

namespace System.Html.Specialized {
    internal static class RenvatiaHtmlStructureFixups {
        internal static void ApplyFixups(HtmlDocument doc) {
        }
    }
}
