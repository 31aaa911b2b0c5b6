using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using DORMERIA.Silverlight.Components.SPDiscussion;
using Xunit;
using DiscussionHeader = DORMERIA.Silverlight.Components.SPDiscussion.DiscusssionManager.DiscussionHeader;

namespace DORMERIA.Tests
{
    [Collection("Sites")]
    public class DiscusssionManagerTests
    {
        /// <summary>
        /// Wrapped in braces, the same form the headers are expected to carry back in ListRef.
        /// </summary>
        private const string ListID = "{" + WebPartTests.ListID + "}";
        private readonly DiscusssionManager manager;

        public DiscusssionManagerTests(Sites sites)
        {
            // Set before the manager is created, so the manager is built after the host already
            // names the site.
            new Application().Host.Source = new Uri(sites.Shipped.Url + "_layouts/SLDiscussion/DORMERIA.Silverlight.SPDiscussion.xap");
            manager = new DiscusssionManager();
        }

        private ObservableCollection<DiscussionHeader> Headers()
        {
            ObservableCollection<DiscussionHeader> headers = new ObservableCollection<DiscussionHeader>();
            // The fetch completes through the dispatcher, so headers stays unfilled until Run
            // below processes the queued work for up to three seconds.
            manager.GetDiscussionHeaders(ListID, headers, null, Deployment.Current.Dispatcher);
            Deployment.Current.Dispatcher.Run(TimeSpan.FromSeconds(3));
            return headers;
        }

        [Fact]
        public void GetDiscussionHeaders_FillsEachHeaderOfTheList()
        {
            ObservableCollection<DiscussionHeader> headers = Headers();

            // IDs 1 and 2 are the list's two topics; replies carry 3, 4 and 5 in the next test.
            Assert.Equal(new[] { 1, 2 }, headers.Select(h => h.ID));
            DiscussionHeader header = headers[0];
            Assert.Equal("Ann Baker", header.Author.PersonName);
            Assert.Equal("Release & rollout", header.Title);
            Assert.Equal(new DateTime(2026, 11, 3, 8, 30, 0, DateTimeKind.Utc), header.DiscussionLastUpdated.Value.ToUniversalTime());
            // Three counts every reply under the topic: 3 and 4 directly, and 5 beneath 3, though
            // Messages later holds only the two direct ones.
            Assert.Equal(3, header.ItemChildCount);
            Assert.Equal("<div>When do we ship the viewer?</div>", header.Body);
            Assert.Equal("Lists/Team Discussion/Release & rollout", header.FileRef);
            Assert.Equal(46, header.Thread.Length);
            Assert.Equal(ListID, header.ListRef);
            // WebID stays null for this site's data.
            Assert.Null(header.WebID);
        }

        [Fact]
        public void GetDiscussionMessages_FillsDirectRepliesEachHoldingItsDeeperOnes()
        {
            DiscussionHeader header = Headers()[0];

            // Messages are filled into the header passed in, so this test first needs a header
            // fetched from the list.
            manager.GetDiscussionMessages(ListID, header, null, Deployment.Current.Dispatcher);
            Deployment.Current.Dispatcher.Run(TimeSpan.FromSeconds(3));

            // Replies nest by depth. 3 and 4 answer the topic, and 5 answers 3, so it appears only
            // under 3.
            Assert.Equal(new[] { 3, 4 }, header.Messages.Select(m => m.ID));
            Assert.Equal(new[] { 5 }, header.Messages[0].ChildMessages.Select(m => m.ID));
            Assert.Empty(header.Messages[1].ChildMessages);
            Assert.Equal("Ben Cole", header.Messages[0].Author.PersonName);
            Assert.Equal(new DateTime(2026, 11, 2, 10, 0, 0, DateTimeKind.Utc), header.Messages[0].DiscussionLastUpdated.Value.ToUniversalTime());
            Assert.Equal(new DateTime(2026, 11, 3, 8, 30, 0, DateTimeKind.Utc), header.Messages[0].ChildMessages[0].DiscussionLastUpdated.Value.ToUniversalTime());
        }

        [Fact]
        public void SPFields_ReadTheIdAndValueForm()
        {
            DiscusssionManager.Person person = new DiscusssionManager.Person("12;#Ann Baker");
            Assert.Equal(12, person.PersonID);
            Assert.Equal("Ann Baker", person.PersonName);
            // SplitSPField splits at ";#" into id and value. GetSPFieldString returns the value
            // part. GetSPFieldNumeric parses that part and throws FormatException when it is not a
            // number.
            Assert.Equal(new[] { "5", "Lists/Team Discussion/Topic" }, manager.SplitSPField("5;#Lists/Team Discussion/Topic"));
            Assert.Equal("Lists/Team Discussion/Topic", manager.GetSPFieldString("5;#Lists/Team Discussion/Topic"));
            Assert.Equal(3, manager.GetSPFieldNumeric("5;#3"));
            Assert.Throws<FormatException>(() => manager.GetSPFieldNumeric("5;#three"));
        }
    }
}
