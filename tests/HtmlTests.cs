/*
 * Exercises the HtmlDocument parser and its XPath queries. A small page with unclosed rows and
 * paragraphs, an entity and attributes is loaded, and node types, InnerText, sibling navigation
 * and EvaluateXPath results are checked. A second test loads a bare fragment and runs paths
 * relative to a node.
 */
using System.Html;
using System.Html.Specialized;
using System.Html.Specialized.Html401;
using Xunit;

namespace Tests
{
    public class HtmlTests
    {
        private const string PAGE =
            "<html><head><title>Small body</title></head><body>\n" +
            "<b>Classification:</b> <span>x</span><a HREF='class.html'>Main-belt Asteroid</a>\n" +
            "<a name='phys_par'></a><table bgcolor='#FFFFFF'><tr><td>H</td><td>11.2</td></tr>" +
            "<tr><td>diameter</td><td>64 &amp; more</td></tr><tr><td>albedo</td></table>\n" +
            "<p>one<p>two<br>three</body></html>";

        [Fact]
        public void PageIsParsedIntoElementsTextAndAttributes()
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml(PAGE);

            // table rows, the last one left unclosed
            HtmlNodeList rows = doc.SelectNodes("//table[@bgcolor='#FFFFFF']/tr", null);
            // Three rows are found although the third tr is never closed; it ends at the table's
            // end tag.
            Assert.Equal(3, rows.Count);
            Assert.Equal("H11.2", rows[0].InnerText);
            Assert.Equal("albedo", rows[2].InnerText);
            Assert.IsType<Table>(doc.SelectSingleNode("//table"));
            Assert.IsType<GenericHtmlElement>(rows[0]);

            // a text node, raw as it stands in the page
            HtmlNode text = doc.SelectSingleNode("//td[text()='diameter']/following-sibling::td/text()");
            Assert.IsType<HtmlTextElement>(text);
            // The text node keeps the entity as the page writes it: &amp; is not decoded.
            Assert.Equal("64 &amp; more", text.InnerText);

            // an attribute, and the element after a named anchor
            Assert.IsType<HtmlAttribute>(doc.SelectSingleNode("//a/@href"));
            // The page writes HREF, yet @href finds it.
            Assert.Equal("class.html", doc.SelectSingleNode("//a/@href").InnerText);
            Assert.IsType<Table>(doc.SelectSingleNode("//a[@name = 'phys_par']").NextSibling);
            Assert.Equal("Main-belt Asteroid", doc.SelectSingleNode("//b[text() = 'Classification:']/following-sibling::a").InnerText);

            // unclosed P elements end at the next P
            Assert.Equal(2, doc.SelectNodes("/html/body/p", null).Count);
            Assert.Equal(2.0, doc.EvaluateXPath("count(//p)", null));
            // count() gives a double, while a path that matches nothing gives null rather than an
            // empty result.
            Assert.Null(doc.EvaluateXPath("//missing", null));
        }

        [Fact]
        public void FragmentGetsAnHtmlRootAndRelativeXPathRunsFromTheNode()
        {
            HtmlDocument doc = new HtmlDocument();
            doc.LoadHtml("text <b>bold</b><i>it</i><!-- note -->");

            // The fragment has no html element of its own, yet /html finds one around it. The
            // comment adds nothing to the text.
            Assert.Equal("text boldit", doc.SelectSingleNode("/html").InnerText);
            HtmlNode bold = doc.SelectSingleNode("//b");
            Assert.Equal("it", bold.SelectSingleNode("following-sibling::i").InnerText);
            Assert.Equal("bold", bold.EvaluateXPath("string(.)", null));
            // A path with no axis looks only at children, and b has no i child.
            Assert.Null(bold.SelectSingleNode("i"));
        }
    }
}
