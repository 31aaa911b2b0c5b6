/*
 * Checks the discussion viewer in two ways. One test drives the plugin program against the shipped
 * site through its standard input and reads what it prints. The other calls the view model's
 * message formatting directly.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using DORMERIA.Silverlight.SPDiscussion.ViewModels;
using Xunit;
using DiscussionHeader = DORMERIA.Silverlight.Components.SPDiscussion.DiscusssionManager.DiscussionHeader;
using Person = DORMERIA.Silverlight.Components.SPDiscussion.DiscusssionManager.Person;

namespace DORMERIA.Tests
{
    [Collection("Sites")]
    public class AppTests
    {
        private readonly Sites sites;

        public AppTests(Sites sites)
        {
            this.sites = sites;
        }

        [Fact]
        public void Plugin_StartsTheAppFromThePage_AndShowsWhatIsSelected()
        {
            Process plugin = SharePointServer.Start("SilverlightPlugin", sites.Shipped.Url + "default.aspx 1");
            plugin.StandardInput.Write("select grid row 0\nselect tree item 1\nselect grid row 1\nselect grid row 0\nselect grid row 9\n");
            // The test relies on the plugin ending once its input closes, so ReadToEnd below
            // returns only after all five commands are handled.
            plugin.StandardInput.Close();
            // The lookahead splits before each line starting with "message: " and keeps the
            // marker. shown[0] is the grid printed before any message, and shown[1] to shown[4]
            // follow the four selections that show one. Row 9 prints no message, so its script
            // line lands at the end of shown[4].
            string[] shown = Regex.Split(plugin.StandardOutput.ReadToEnd(), "(?=^message: )", RegexOptions.Multiline);
            plugin.WaitForExit();

            Assert.Matches(@"grid:\n  \[0\] .*ID=1 \| Title=Release & rollout.*\n  \[1\] .*ID=2 \| Title=Lunch on Friday", shown[0]);
            string tree = "tree:\n  [0] Ben Cole\n    [1] Ann Baker\n  [2] Cara Diaz\n";
            Assert.StartsWith("message: <b>From:&nbsp</b>Ann Baker<br/>", shown[1]);
            Assert.Contains("<b>Subject:&nbsp</b>Release &amp; rollout<br/><div>When do we ship the viewer?</div>\n" + tree, shown[1]);
            // The reply's time is held in UTC and shown in local time, so the expected text
            // converts it the same way.
            Assert.Contains("<b>Posted:&nbsp</b>" + new DateTime(2026, 11, 3, 8, 30, 0, DateTimeKind.Utc).ToLocalTime() + "<br/>", shown[2]);
            Assert.Contains("<div>Monday works.</div>\n" + tree, shown[2]);
            // Row 1 is the second topic, whose tree holds a single reply, so the tree is rebuilt
            // on each grid selection.
            Assert.EndsWith("tree:\n  [0] Cara Diaz\n", shown[3]);
            Assert.Contains("<br/><div>When do we ship the viewer?</div>\n" + tree + "script: throw new Error(\"Unhandled Error in Silverlight Application Object reference not set", shown[4]);
        }

        [Fact]
        public void GetMessageBody_EncodesTheAuthorAndTitle()
        {
            DiscussionHeader header = new DiscussionHeader
            {
                Author = new Person("7;#Ann <Admin>"),
                Title = "Q&A",
                DiscussionLastUpdated = new DateTime(2026, 11, 3, 8, 30, 0),
                Body = "<div>Hi</div>"
            };

            // The Person text keeps only the name after ";#". Author and title are HTML-encoded
            // ("<" to "&lt;", "&" to "&amp;"), while the body goes in as given. The lines are
            // joined with CRLF.
            Assert.Equal("<b>From:&nbsp</b>Ann &lt;Admin&gt;<br/>\r\n<b>Posted:&nbsp</b>" + header.DiscussionLastUpdated + "<br/>\r\n<b>Subject:&nbsp</b>Q&amp;A<br/><div>Hi</div>",
                new MainPageVM().GetMessageBody(header));
        }
    }
}
