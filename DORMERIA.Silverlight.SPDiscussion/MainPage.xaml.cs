/*
 * Shows a list's discussions in a grid and renders the selected discussion or reply into an HTML
 * element of the hosting page. On load it builds a MainPageVM, makes it the DataContext and asks a
 * DiscusssionManager to load headers for App.ListID into the view model's Discussions collection,
 * passing this page's Dispatcher. Selecting a grid row writes that header's formatted body into
 * the page element, clears the shown messages and requests that discussion's messages. Selecting a
 * tree node writes that message's body instead. Both handlers read the static values App sets from
 * init parameters at startup.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using DORMERIA.Silverlight.Components.SPDiscussion;
using DiscussionHeader = DORMERIA.Silverlight.Components.SPDiscussion.DiscusssionManager.DiscussionHeader;
using DiscussionMessage = DORMERIA.Silverlight.Components.SPDiscussion.DiscusssionManager.DiscussionMessage;
using DORMERIA.Silverlight.SPDiscussion.ViewModels;
using System.Windows.Browser;

namespace DORMERIA.Silverlight.SPDiscussion
{
    public partial class MainPage : UserControl
    {
        private MainPageVM mainPageVM;
        public MainPageVM MainPageVM
        {
            get { return mainPageVM; }
            set { mainPageVM = value; }
        }

        public MainPage()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            MainPageVM = new MainPageVM();
            MainPageVM.ListID = App.ListID;            
            // DataContext is the view model, so bindings on this page resolve against its ListID,
            // Discussions and Messages properties.
            DataContext = MainPageVM;

            DiscusssionManager discusssionManager = new DiscusssionManager();
            // Passes the same collection instance the view model exposes, so Discussions is never
            // reassigned.
            discusssionManager.GetDiscussionHeaders(App.ListID, mainPageVM.Discussions, null, this.Dispatcher);

        }

        private void dgDiscussions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DiscussionHeader discussionHeader = dgDiscussions.SelectedItem as DiscussionHeader;

            var html = HtmlPage.Document.GetElementById(App.MessageControlName);
            html.SetProperty("innerHTML", MainPageVM.GetMessageBody(discussionHeader));

            mainPageVM.Messages.Clear();

            DiscusssionManager discusssionManager = new DiscusssionManager();
            // The header's own Messages are emptied before the request, so a repeated selection of
            // the same row starts from an empty list.
            discussionHeader.Messages.Clear();
            discusssionManager.GetDiscussionMessages(App.ListID, discussionHeader, null, this.Dispatcher);

        }

        private void myTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // The element id is the messagecontrolname init parameter that App read at startup.
            var html = HtmlPage.Document.GetElementById(App.MessageControlName);

            // Get the actual message content
            DiscussionMessage discussionMessage = e.NewValue as DiscussionMessage;
            html.SetProperty("innerHTML", MainPageVM.GetMessageBody(discussionMessage));

        }
    }
}
