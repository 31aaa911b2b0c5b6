/*
 * Holds the page's bound data and turns a discussion header or a reply into an HTML fragment for
 * display in the host page. Discussions and Messages are created once in the constructor and
 * exposed as observable collections, so the page can bind to them while other code fills them.
 * Both GetMessageBody overloads fill the same header template with author, last-updated time and
 * subject, then append the item's Body after it.
 */
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Windows.Browser;
using System.Collections.ObjectModel;
using DORMERIA.Silverlight.Components.SPDiscussion;
using DiscussionHeader = DORMERIA.Silverlight.Components.SPDiscussion.DiscusssionManager.DiscussionHeader;
using DiscussionMessage = DORMERIA.Silverlight.Components.SPDiscussion.DiscusssionManager.DiscussionMessage;

namespace DORMERIA.Silverlight.SPDiscussion.ViewModels
{
    public class MainPageVM
    {
        /// <summary>
        /// Placeholders: {0} is the author name, {1} is the last-updated value and {2} is the
        /// subject. Each line ends with a br tag, so the three fields stack above the body.
        /// </summary>
        private const string MessageHeaderFormat = "<b>From:&nbsp</b>{0}<br/>\r\n<b>Posted:&nbsp</b>{1}<br/>\r\n<b>Subject:&nbsp</b>{2}<br/>";
        private ObservableCollection<DiscussionHeader> discussions;
        private ObservableCollection<DiscussionMessage> messages;
        private string listID;

        public string ListID
        {
            get { return listID; }
            set { listID = value; }
        }

        public ObservableCollection<DiscussionHeader> Discussions
        {
            get { return discussions; }
            set { discussions = value; }
        }

        public ObservableCollection<DiscussionMessage> Messages
        {
            get { return messages; }
            set { messages = value; }
        }

        public MainPageVM()
        {
            discussions = new ObservableCollection<DiscussionHeader>();
            messages = new ObservableCollection<DiscussionMessage>();
        }

        public string GetMessageBody(DiscussionHeader discussionHeader)
        {
            StringBuilder sb = new StringBuilder();

            // Author name and title are HTML-encoded because the result is assigned to innerHTML.
            // For example, an author named a<b> shows as the text a&lt;b&gt; rather than as
            // markup.
            sb.Append(string.Format(MessageHeaderFormat, HttpUtility.HtmlEncode(discussionHeader.Author.PersonName), discussionHeader.DiscussionLastUpdated, HttpUtility.HtmlEncode(discussionHeader.Title)));
            sb.Append(discussionHeader.Body);
            return sb.ToString();
        }

        public string GetMessageBody(DiscussionMessage discussionMessage)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(string.Format(MessageHeaderFormat, HttpUtility.HtmlEncode(discussionMessage.Author.PersonName), discussionMessage.DiscussionLastUpdated, " da title:"));
            sb.Append(discussionMessage.Body);
            return sb.ToString();
        }
    }
}
