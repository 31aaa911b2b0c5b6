using System;
using System.Text.RegularExpressions;
using Xunit;

namespace DORMERIA.Tests
{
    public sealed class Sites : IDisposable
    {
        /// <summary>
        /// Both servers start as the fixture is built, each on its own port.
        /// </summary>
        public readonly SharePointServer Shipped = new SharePointServer();
        public readonly SharePointServer WithoutList = new SharePointServer("Data/other-site.xml");

        public void Dispose()
        {
            Shipped.Dispose();
            WithoutList.Dispose();
        }
    }

    /// <summary>
    /// xUnit creates Sites once and shares it with every class marked [Collection("Sites")], and it
    /// does not run those classes in parallel.
    /// </summary>
    [CollectionDefinition("Sites")]
    public class SitesCollection : ICollectionFixture<Sites>
    {
    }

    [Collection("Sites")]
    public class WebPartTests
    {
        /// <summary>
        /// Also used, in braces, by DiscusssionManagerTests.
        /// </summary>
        public const string ListID = "a3c1e7d2-4b5f-4e8a-9d6c-1f2b3c4d5e6f";
        private readonly Sites sites;

        public WebPartTests(Sites sites)
        {
            this.sites = sites;
        }

        private static string Part(string page, string id)
        {
            // The lazy match ends at the first closing div that is followed by another div id or
            // by the form's end, so nested divs stay inside the part. An id that is not found
            // gives an empty string.
            return Regex.Match(page, "<div id=\"" + id + "\">\\s*(.*?)\\s*</div>\\s*(<div id|</form>)", RegexOptions.Singleline).Groups[1].Value;
        }

        [Fact]
        public void SLDiscussion_WritesTheHostForTheNamedList_OrOnlyTheError()
        {
            string part = Part(sites.Shipped.Get("default.aspx"), "SLDiscussion1");
            Assert.Contains("<div id=\"slhost\"", part);
            // The list id and the message div's name reach the plugin as one comma-separated init
            // string.
            Assert.Contains("createSL('slhost', null, null, '/_layouts/SLDiscussion/DORMERIA.Silverlight.SPDiscussion.xap', 'listid=" + ListID + ",messagecontrolname=msgdiv');", part);
            Assert.Contains("<div id=\"msgdiv\"", part);

            string page = sites.WithoutList.Get("default.aspx");
            Assert.Equal("Object reference not set to an instance of an object", Part(page, "SLDiscussion1"));
            // The error replaces only the part's content, and the rest of the page still renders
            // up to </html>.
            Assert.Contains("</html>", page);
        }

        [Fact]
        public void SilverlightDiscussion_WritesTheHostForTheNamedList_OrOnlyTheError()
        {
            string part = Part(sites.Shipped.Get("default.aspx"), "SilverlightDiscussion1");
            Assert.Contains("<div id=\"slhost2\"", part);
            Assert.Contains("createSL('slhost2', null, null, '/_layouts/SilverlightDiscussion/DORMERIA.Silverlight.SPDiscussion.xap', 'listid=" + ListID + ",messagecontrolname=msgdiv2');", part);
            Assert.Contains("<div id=\"msgdiv2\"", part);

            // Alone on new-part.aspx, this part takes slhost and msgdiv, the ids it leaves to
            // SLDiscussion1 on default.aspx.
            part = Part(sites.Shipped.Get("new-part.aspx"), "SilverlightDiscussion1");
            Assert.Contains("<div id=\"slhost\"", part);
            Assert.Contains("createSL('slhost', null, null, '/_layouts/SilverlightDiscussion/DORMERIA.Silverlight.SPDiscussion.xap', 'listid=" + ListID + ",messagecontrolname=msgdiv');", part);
            Assert.Contains("<div id=\"msgdiv\"", part);

            Assert.Equal("Object reference not set to an instance of an object", Part(sites.WithoutList.Get("default.aspx"), "SilverlightDiscussion1"));
        }

        [Fact]
        public void ScriptIncludes_StandOnceWithTwoPartsOnThePage()
        {
            string page = sites.Shipped.Get("default.aspx");
            // With both parts on default.aspx, each script is still included just once.
            Assert.Single(Regex.Matches(page, "<script src=\"/_LAYOUTS/SL3/Silverlight.js\""));
            Assert.Single(Regex.Matches(page, "<script src=\"/_LAYOUTS/SL3/SpSilverlight.js\""));
        }

        [Fact]
        public void DefaultPage_OpensWithItsForm()
        {
            Assert.Contains("id=\"form1\"", sites.Shipped.Get("_Default.aspx"));
        }
    }
}
