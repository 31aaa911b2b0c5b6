using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml.Linq;
using System.Linq;
using DORMERIA.Silverlight.Components.SPDiscussion.SPLists;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Threading;

namespace DORMERIA.Silverlight.Components.SPDiscussion
{
    /// <summary>
    /// Loads discussion headers and their replies from a SharePoint discussion list through the
    /// Lists web service. All calls are asynchronous, and results are delivered into
    /// caller-supplied collections through the caller's dispatcher.
    /// </summary>
    public class DiscusssionManager
    {
        /// <summary>
        /// ListService Properties
        /// </summary>
        private ListsSoap listsService = null;

        /// <summary>
        /// Constructor to start the Lists service with the sites WebServiceURL
        /// </summary>
        public DiscusssionManager()
        {
            Uri host = Application.Current.Host.Source;

            // The service address is built from the scheme, host and port the application itself
            // was loaded from, so the Lists service is always called on that same origin. Only the
            // site root's Lists.asmx is addressed, and the webID in each request selects the web.
            string connectionString = "{0}://{1}:{2}/_vti_bin/Lists.asmx";
            string URI = string.Format(connectionString, host.Scheme, host.Host, host.Port);
            this.listsService = new ListsSoapClient("ListsSoap", URI);
        }

        /// <summary>
        /// Method gets all discussion headers which are normally the title of a discussion wher body and author of the Headermessage is stored
        /// Messages however can add a child to their message by replying which threads their children.
        /// Discussion headers are not threads themselves - so they do not belong to a sub creation where a tread has childmessages
        /// but can have a child thread 
        /// </summary>
        /// <param name="listName">Guid of the Sharepoint Discussionboard list which can be obtainded by hovering over the discussion board link</param> 
        /// <param name="discussions">IEnumerable file that is attached to the Discussion Header</param> 
        /// <param name="webID">SiteID of the discussion board list; can be obtainded by hovering over the discussion board link</param> 
        /// <param name="dispatcher">Dispatcher used to run the callback code in the right thread</param> 
        public void GetDiscussionHeaders(string listName, ObservableCollection<DiscusssionManager.DiscussionHeader> discussions, string webID, Dispatcher dispatcher)
        {
            GetListItemsRequest request = new GetListItemsRequest();
            request.Body = new GetListItemsRequestBody();
            request.Body.listName = listName;
            // A null viewName makes the Lists service use the list's default view. The fields are
            // still limited by viewFields below.
            request.Body.viewName = null;
            request.Body.query = null;
            // Only these fields are returned as ows_ attributes. The parser reads each of them
            // except DiscussionLastUpdated without a null check, so removing one here makes the
            // callback throw.
            request.Body.viewFields = XElement.Parse(
                @"<ViewFields> 
                    <FieldRef Name='Author'/> 
                    <FieldRef Name='DiscussionLastUpdated' /> 
                    <FieldRef Name='Body' />
                    <FieldRef Name='LinkDiscussionTitleNoMenu' />
                    <FieldRef Name='ID' />
                    <FieldRef Name='FileRef' />
                    <FieldRef Name='ItemChildCount' />
                    <FieldRef Name='Threading'/>
                    </ViewFields>"
                );
            request.Body.rowLimit = null;
            // IncludeMandatoryColumns keeps ID and similar columns present even if the view lacks
            // them, which the parser relies on.
            request.Body.queryOptions = XElement.Parse(
                @"<QueryOptions>
                    <IncludeMandatoryColumns>TRUE</IncludeMandatoryColumns>
                    <DateInUtc>TRUE</DateInUtc></QueryOptions>"
                );

            request.Body.webID = webID;

            // Call the async service method passing a callback.
            listsService.BeginGetListItems(request, new AsyncCallback(OnGetDiscussionHeadersComplete), new GotDiscussionHeadersSavedState(listName, webID, discussions, dispatcher));
        }

        /// <summary>
        /// Callback form the discussion header service call
        /// </summary>
        /// <param name="res">asyncResult object that has the response of the call</param> 
        void OnGetDiscussionHeadersComplete(IAsyncResult res)
        {
            // Get the response from the service call
            GetListItemsResponse response = listsService.EndGetListItems(res);

            // Get the result element from the response
            XElement result = response.Body.GetListItemsResult;
            // AsyncState carries the target collection and dispatcher from the request, because
            // the callback runs on a background thread with no other access to them.
            GotDiscussionHeadersSavedState callbakInfo = (GotDiscussionHeadersSavedState)res.AsyncState;

            // Result rows from the Lists service live in this rowset namespace, so matching on a
            // bare "row" name would find nothing.
            XNamespace ns = "#RowsetSchema";
            // Run a LINQ Query against the XML results to get the desired response

            var query =
                from item in result.Descendants()
                where item.Name == (ns + "row")
                select new DiscussionHeader()
                {
                    // Person expects the "id;#name" form, and a value without ';' throws in its
                    // constructor.
                    Author = new Person(item.Attribute("ows_Author").Value),
                    Title = item.Attribute("ows_LinkDiscussionTitleNoMenu").Value,
                    DiscussionLastUpdated = item.Attribute("ows_DiscussionLastUpdated") == null ? (DateTime?)null : Convert.ToDateTime(item.Attribute("ows_DiscussionLastUpdated").Value),
                    ItemChildCount = GetSPFieldNumeric(item.Attribute("ows_ItemChildCount").Value),
                    ID = Convert.ToInt32(item.Attribute("ows_ID").Value),
                    Body = item.Attribute("ows_Body").Value,
                    FileRef = GetSPFieldString(item.Attribute("ows_FileRef").Value),
                    Thread = item.Attribute("ows_Threading").Value,
                    ListRef = callbakInfo.listname,
                    WebID = callbakInfo.webID
                };
            //run the actual insertion in the dispatcher this is needed to update the gui
            callbakInfo.dispatcher.BeginInvoke(() =>
                {
                    // The collection is bound to the UI, so items must be added on the dispatcher
                    // thread. Rows are added in the order the service returned them.
                    foreach (DiscussionHeader header in query)
                        callbakInfo.discussionList.Add(header);
                }
            );
        }

        public delegate void GotDiscussionHeaders(ObservableCollection<DiscussionHeader> discussions);

        /// <summary>
        /// GOTDISCUSSIONHEADERSSAVEDSTATE Class that provides a way to return some properties from the request,
        /// so we keep track of some of the properties that are submitted.
        /// </summary>
        class GotDiscussionHeadersSavedState
        {
            public string listname;
            public ObservableCollection<DiscussionHeader> discussionList;
            public string webID;
            public Dispatcher dispatcher;
            /// <summary>
            /// Holds what the header callback needs but cannot get from the response: the target
            /// collection, the dispatcher, and the list and web ids to stamp on each item.
            /// </summary>
            public GotDiscussionHeadersSavedState(string listname, string webID, ObservableCollection<DiscussionHeader> discussions, Dispatcher dispatcher)
            {
                this.discussionList = discussions;
                this.listname = listname;
                this.webID = webID;
                this.dispatcher = dispatcher;
            }
        }

        /// <summary>
        /// Method that retrieves a discussionmessage threat from the sharepoint list
        /// It retrieves the messages that belong to a certain thread. It puts the matching messages
        /// in a DiscuccionThread object, which holds a child / parent relation.
        /// </summary>
        /// <param name="listName">Guid of the Sharepoint Discussionboard list which can be obtainded by hovering over the discussion board link</param> 
        /// <param name="discussionHeader">The discussion header whose thread and folder identify the discussionthreat items</param> 
        /// <param name="webID">SiteID of the discussion board list; can be obtainded by hovering over the discussion board link</param> 
        /// <param name="dispatcher">Dispatcher used to run the callback code in the right thread</param> 
        public void GetDiscussionMessages(string listName, DiscussionHeader discussionHeader, string webID, Dispatcher dispatcher)
        {
            GetListItemsRequest request = new GetListItemsRequest();
            request.Body = new GetListItemsRequestBody();
            request.Body.listName = listName;
            request.Body.viewName = null;
            // Created is requested here instead of DiscussionLastUpdated, because replies are
            // dated by their creation time.
            request.Body.viewFields = XElement.Parse(
                @"<ViewFields> 
                    <FieldRef Name='Author'/> 
                    <FieldRef Name='Created' /> 
                    <FieldRef Name='Body' />
                    <FieldRef Name='Title' />
                    <FieldRef Name='ID' />
                    <FieldRef Name='FileRef' />
                    <FieldRef Name='ItemChildCount'/>
                    <FieldRef Name='Threading'/>
                    </ViewFields>"
                );
            request.Body.rowLimit = null;
            request.Body.queryOptions = XElement.Parse(
                @"
                 <QueryOptions>  
                    <IncludeMandatoryColumns>TRUE</IncludeMandatoryColumns>
                    <DateInUtc>TRUE</DateInUtc>
                    <Folder>" + new XText(discussionHeader.FileRef ?? string.Empty).ToString() + @"</Folder>
                  </QueryOptions>
                ");

            request.Body.webID = webID;

            // Call the async service method passing a callback.
            listsService.BeginGetListItems(request, new AsyncCallback(OnGetDiscussionMessagesComplete), new GotDiscussionMessagesSavedState(listName, webID, discussionHeader.Messages, dispatcher, discussionHeader.Thread));
        }

        /// <summary>
        /// Callback method of the GetDiscussionMessages
        /// </summary>
        /// <param name="res">asyncResult object that has the response of the call</param> 
        void OnGetDiscussionMessagesComplete(IAsyncResult res)
        {
            // Get the response from the service call
            GetListItemsResponse response = listsService.EndGetListItems(res);

            // Get the result element from the response
            XElement result = response.Body.GetListItemsResult;
            GotDiscussionMessagesSavedState callBackInfo = (GotDiscussionMessagesSavedState)res.AsyncState;

            XNamespace ns = "#RowsetSchema";
            // Run a LINQ Query against the XML results to get the desired response
            try
            {
                // A row is kept only if its Threading value, minus its last 10 characters, equals
                // the header's Thread. Each reply level appends 10 characters, so this selects the
                // direct replies of the header only. For example, a 46-character header thread
                // matches 56-character replies but not 66-character replies to those replies. A
                // row whose Threading is shorter than 10 characters makes Substring throw, and a
                // row without the attribute throws a NullReferenceException.
                var query = 
                    from item in result.Descendants()
                    where item.Name == (ns + "row") && 
                          item.Attribute("ows_Threading").Value
                          .Substring(0,item.Attribute("ows_Threading").Value.Length - 10) == callBackInfo.thread
                    select new DiscussionMessage
                    {
                        // Title is left null for replies, since only headers carry a displayed
                        // title.
                        Author = new Person(item.Attribute("ows_Author").Value),
                        Title = null,
                        DiscussionLastUpdated = item.Attribute("ows_Created") == null ? (DateTime?)null : Convert.ToDateTime(item.Attribute("ows_Created").Value),
                        ItemChildCount = GetSPFieldNumeric(item.Attribute("ows_ItemChildCount").Value),
                        ID = Convert.ToInt32(item.Attribute("ows_ID").Value),
                        Body = item.Attribute("ows_Body").Value,
                        FileRef = GetSPFieldString(item.Attribute("ows_FileRef").Value),
                        ListRef = callBackInfo.listname,
                        Thread = item.Attribute("ows_Threading").Value,
                        WebID = callBackInfo.webID
                    };

                callBackInfo.dispatcher.BeginInvoke( () =>
                    {
                        // The query is deferred, so it is enumerated here on the UI thread when
                        // the dispatcher runs the delegate, not when the response arrived. Any
                        // parse exception from the rows therefore surfaces on the dispatcher,
                        // outside the try block around it.
                        foreach (DiscussionMessage message in query)
                        {
                            callBackInfo.messageList.Add(message);
                            
                            // Fills each top-level reply's ChildMessages from the same response
                            // rows. This has to run after the message is added, so the UI shows
                            // the reply before its descendants are added.
                            FillChildren(message.ChildMessages, message.Thread, result.Descendants(), callBackInfo.listname,callBackInfo.webID);
                        }

                    }
                );
            }
            catch (Exception e)
            {
                throw e;
                
            }

        }

        /// <summary>
        /// Method that recursively fills the children of the thread it is first started with the result file that must hold the n key
        /// 
        /// </summary>
        /// <param name="children">For selecting the child messages of the parma: Thread</param> 
        /// <param name="threadID">Needed to identify discussionthreat items</param> 
        /// <param name="resultElements">Hold the resultselection XML</param> 
        /// <param name="listName">Guid of the Sharepoint Discussionboard list</param> 
        /// <param name="webID">SiteID of the discussion board list; can be obtainded by hovering over the discussion board link</param> 
        private void FillChildren(ObservableCollection<DiscussionMessage> children, string threadID, IEnumerable<XElement> resultElements, string listName, string webID)
        {
            // This must be the same rowset namespace as in the callback, or no rows match and
            // recursion stops at once.
            XNamespace ns = "#RowsetSchema";

            // Run a LINQ Query against the XML results to get the child result for a Message
            var query =
                from item in resultElements
                where item.Name == (ns + "row") &&
                                item.Attribute("ows_Threading").Value
                                    .Substring(0, item.Attribute("ows_Threading").Value.Length -10) == threadID
                select new DiscussionMessage()
                {
                    Author = new Person(item.Attribute("ows_Author").Value),
                    Title = null,
                    DiscussionLastUpdated = item.Attribute("ows_Created") == null ? (DateTime?)null : Convert.ToDateTime(item.Attribute("ows_Created").Value),
                    ItemChildCount = GetSPFieldNumeric(item.Attribute("ows_ItemChildCount").Value),
                    ID = Convert.ToInt32(item.Attribute("ows_ID").Value),
                    Body = item.Attribute("ows_Body").Value,
                    FileRef = GetSPFieldString(item.Attribute("ows_FileRef").Value),
                    ListRef = listName,
                    Thread = item.Attribute("ows_Threading").Value,
                    WebID = webID
                };
            // Each recursion level only matches threads exactly 10 characters longer than
            // threadID, so recursion depth is bounded by the longest Threading value divided by 10
            // and always ends. Every level rescans all rows, so the cost grows with rows times
            // depth.
            foreach (DiscussionMessage message in query)
            {
                    children.Add(message);
                    //recursively add the replies of this message to the same collection too!
                    this.FillChildren(children,message.Thread, resultElements, listName, webID);
            }
        }
        
        /// <summary>
        /// GetDisccussionMessages the delegate for the callback of the GetDiscussionMessages
        /// </summary>
        /// <param name="discussions">Ienumerable collection of the DiscussionMessages</param> 
        public delegate void GotDisccussionMessages(ObservableCollection<DiscussionHeader> discussions);

        /// <summary>
        /// Some metadata types come in the format "valueid;value"
        /// this method splits this format to return an array with both parts.
        /// </summary>
        /// <param name="spField">the string that needs to be split</param> 
        /// <returns>A string array that has holds value id and value</returns>
        public string[] SplitSPField(string spField)
        {
            //Split on the semi-column
            string[] strSplit = spField.Split(';');

            //Remove the space at beginning of string
            strSplit[1] = strSplit[1].Substring(1);

            //Return the string array
            return strSplit;
        }

        /// <summary>
        /// Some metadata types come in the format "valueid;value"
        ///     this method splits this format and returns just the value part.
        /// </summary>
        /// <param name="spField">The field to get the string value from</param>
        /// <returns>String value of the field</returns>
        public string GetSPFieldString(string spField)
        {
            // Split the field on the semi-colon
            string[] strSplit = SplitSPField(spField);

            // Return the value portion of the string
            return strSplit[1];
        }

        /// <summary>
        /// Some metadata types come in the format "valueid;value" this method splits this format and returns just the 
        /// integer value part.
        /// </summary>
        /// <param name="spField">The field to get the numeric value from</param>
        /// <returns>Integer value of the field</returns>
        public int GetSPFieldNumeric(string spField)
        {
            // Split the field on the semi-colon
            string[] strSplit = SplitSPField(spField);

            // Convert the value to an integer
            int value = Convert.ToInt32(strSplit[1]);

            // Return the value portion of the string
            return value;
        }

        /// <summary>
        /// Person class that is reached in a split of the sharepoint person "field"
        /// also exposes the properties: personName insc wich is parsed by the firstname of the sharepoint field
        /// this personName is used to bind in the listbox, might need to use FullName when thats the only avalible formate
        /// Does not cover cases such as work account information
        /// </summary>
        /// <param name="personString">The personstring which def. is a ; delimited information of personName and personID</param> 
        public class Person
        {
            /// <summary>
            /// The input has the form "id;#name". Splitting on ';' gives "id" and "#name", and
            /// Substring(1) drops the '#'. For example, "12;#Name" gives PersonID 12 and PersonName
            /// "Name". A name that itself contains ';' is cut at that character, and a non-numeric
            /// id makes Convert.ToInt32 throw.
            /// </summary>
            public Person(string personString)
            {
                string[] splitString = personString.Split(';');
                this.personID = Convert.ToInt32(splitString[0]);
                this.personName = splitString[1].Substring(1);
            }

            private int personID;

            public int PersonID
            {
                get { return personID; }
                set { personID = value; }
            }
            private string personName;

            public string PersonName
            {
                get { return personName; }
                set { personName = value; }
            }
        }

        /// <summary>
        /// The class that holds a thread of discsussion, where each DiscussionHeader belongs to a ThreadID and has a parent attribute
        /// as well as a children Enumerable File that holds other DiscussionHeader elements. Also holds all information for localizing
        /// information within the sharepoint system and provides PropertyChanged information implements the IPropertyChanged interface for 
        /// easy size binding
        /// </summary>
        public class DiscussionHeader : INotifyPropertyChanged
        {
            private DateTime? discussionLastUpdated;

            private int itemChildCount;

            private int id;

            private Person author;

            private string title;

            private string listRef;

            private string webID;

            private string body;

            private string thread;

            private string fileRef;

            private ObservableCollection<DiscussionMessage> messages;

            /// <summary>
            /// Messages is created up front, so GetDiscussionMessages can add into it without a
            /// null check and bindings see a live collection from the start.
            /// </summary>
            public DiscussionHeader()
            {
                this.messages = new ObservableCollection<DiscussionMessage>();
            }
           
            /// <summary>
            /// Time sintering that the discussion thread has been updated
            /// </summary>
            public DateTime? DiscussionLastUpdated
            {
                get { return discussionLastUpdated; }
                set {
                        discussionLastUpdated = value;
                        if(PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DiscussionLastUpdated"));
                }
            }
            
            /// <summary>
            /// Number of replies to the discussion
            /// </summary>
            public int ItemChildCount
            {
                get { return itemChildCount; }
                set
                {
                    itemChildCount = value ;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ItemChildCount"));
                }
            }
            
            /// <summary>
            /// SharePoint specific identifier key
            /// </summary>
            public int ID
            {
                get { return id; }
                set
                {
                    id = value ;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ID"));
                }
            }
            
            /// <summary>
            /// A lookup file that holds the ID and Name of the Author
            /// </summary>
            public Person Author
            {
                get { return author; }
                set{
                    author = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Author"));
                }
            }
            
            /// <summary>
            /// The title of the DiscussionMessage
            /// </summary>
            public string Title
            {
                get { return title; }
                set { 
                    title = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Title"));
                }
            }
            
            /// <summary>
            /// A Guid of the discussion board list (needed to support different instances)
            /// </summary>
            public string ListRef
            {
                get { return listRef; }
                set { 
                    listRef = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ListRef"));
                }
            }
            
            /// <summary>
            /// The sharepoint site (web) identification Guid (required to support different instances)
            /// </summary>
            public string WebID
            {
                get { return webID; }
                set { webID = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("WebID"));
                }
            }
            
            /// <summary>
            /// The message that belongs to the DiscussionMessage
            /// </summary>
            public string Body
            {
                get { return body; }
                set { body = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Body"));
                }
            }
            
            /// <summary>
            /// A guid that identifies a thread (which can be divided by answers... [ThreadID] +AnswerID
            /// *existing of a ;#]
            /// </summary>
            public string Thread
            {
                get { return thread; }
                set { thread = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Thread"));
                }
            }
            
            /// <summary>
            /// The thread of the parent messages only works if rootness is false thus a cell answered it
            /// </summary>
            public string ParentThread
            {
                // Removes the last 10 characters that one reply level adds. A thread shorter than
                // 10 characters makes Substring throw, and a null thread throws a
                // NullReferenceException.
                get { return thread.Substring(0, thread.Length - 10); }
            }

            public string FileRef
            {
                get { return fileRef; }
                set
                {
                    fileRef = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FileRef"));
                }
            }


            public ObservableCollection<DiscussionMessage> Messages
            {
                get { return messages; }
                set
                {
                    messages = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Messages"));
                }
            }

            public event PropertyChangedEventHandler PropertyChanged;

         }

        /// <summary>
        /// GOTDISCUSSIONMESSAGESSAVEDSTATE Class that provides a way to return some properties from the request to populate the discussionmessages thread,
        /// so we keep track of some of the properties that are submitted.
        /// </summary>
        class GotDiscussionMessagesSavedState
        {
            public string listname;
            public ObservableCollection<DiscussionMessage> messageList;
            public string webID;
            public Dispatcher dispatcher;
            public string thread;
            /// <summary>
            /// Also carries the header's Thread, which the callback uses to select the header's
            /// direct replies.
            /// </summary>
            public GotDiscussionMessagesSavedState(string listname, string webID, ObservableCollection<DiscussionMessage> messages, Dispatcher dispatcher, string thread)
            {
                this.messageList = messages;
                this.listname = listname;
                this.webID = webID;
                this.dispatcher = dispatcher;
                this.thread = thread;
            }
        }

        /// <summary>
        /// The class that holds a thread of discsussion messages, where each discussionmessage belongs to a ThreadID and a parent attribute
        /// * as well as a children Enumerable File that holds other DiscussionMessage elements. Also holds all information for localizing
        /// * information within the sharepoint system and provides PropertyChanged information implements the IPropertyChanged interface for 
        /// * easy size binding
        /// </summary>
        public class DiscussionMessage : INotifyPropertyChanged
        {
            /// <summary>
            /// ChildMessages is created up front, so FillChildren can always add into it.
            /// </summary>
            public DiscussionMessage()
            {
                this.childMessages = new ObservableCollection<DiscussionMessage>();
            }

            public ObservableCollection<DiscussionMessage> ChildMessages
            {
                get { return childMessages; }
                set { childMessages = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ChildMessages"));
                }
            }

            /// <summary>
            /// Time sintering that the discussion thread has been updated
            /// </summary>
            public DateTime? DiscussionLastUpdated
            {
                get { return discussionLastUpdated; }
                set
                {
                    discussionLastUpdated = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("DiscussionLastUpdated"));
                }
            }

            /// <summary>
            /// Number of replies to the message
            /// </summary>
            public int ItemChildCount
            {
                get { return itemChildCount; }
                set
                {
                    itemChildCount = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ItemChildCount"));
                }
            }

            /// <summary>
            /// SharePoint specific identifier key
            /// </summary>
            public int ID
            {
                get { return id; }
                set
                {
                    id = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ID"));
                }
            }

            /// <summary>
            /// A lookup file that holds the ID and Name of the Author
            /// * Usable properties: PersonID (int) lookup in separate members lisst for files or the full corporate profile
            /// * Displayname (string)
            /// * There are other information forlds avalible for the person type but these cover a standard request
            /// </summary>
            public Person Author
            {
                get { return author; }
                set
                {
                    author = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Author"));
                }
            }

            /// <summary>
            /// The title of the DiscussionMessage
            /// </summary>
            public string Title
            {
                get { return title; }
                set
                {
                    title = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Title"));
                }
            }

            /// <summary>
            /// A Guid of the discussion board list (needed to support different instances)
            /// </summary>
            public string ListRef
            {
                get { return listRef; }
                set
                {
                    listRef = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("ListRef"));
                }
            }

            /// <summary>
            /// The sharepoint site (web) identification Guid (required to support different instances)
            /// </summary>
            public string WebID
            {
                get { return webID; }
                set
                {
                    webID = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("WebID"));
                }
            }

            /// <summary>
            /// The message that belongs to the DiscussionMessage
            /// </summary>
            public string Body
            {
                get { return body; }
                set
                {
                    body = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Body"));
                }
            }
            
            /// <summary>
            /// A guid that identifies a thread (which can be divided by answers... [ThreadID] +AnswerID
            /// *existing of a ;#]
            /// </summary>
            public string Thread
            {
                get { return thread; }
                set
                {
                    thread = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Thread"));
                }
            }

            /// <summary>
            /// The thread of the parent messages only works if rootness is false thus a cell answered it
            /// </summary>
            public string ParentThread
            {
                // Removes the last 10 characters that one reply level adds. A thread shorter than
                // 10 characters makes Substring throw, and a null thread throws a
                // NullReferenceException.
                get { return thread.Substring(0, thread.Length - 10); }
            }

            public string FileRef
            {
                get { return fileRef; }
                set
                {
                    fileRef = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("FileRef"));
                }
            }


            public List<DiscussionHeader> Messages
            {
                get { return messages; }
                set
                {
                    messages = value;
                    if (PropertyChanged != null)
                        PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Messages"));
                }
            }

            /// <summary>
            /// The thread message child attributes ; an enumerable file that can be threaded to shows all childmesagges that hold the parents threadaddress
            /// </summary>
            private ObservableCollection<DiscussionMessage> childMessages;

            /// <summary>
            /// Time sintering that the discussion thread has been updated
            /// </summary>
            private DateTime? discussionLastUpdated;
            
            /// <summary>
            /// Number of replies to the message
            /// </summary>
            private int itemChildCount;
            
            /// <summary>
            /// SharePoint specific identifier key
            /// </summary>
            private int id;
            
            /// <summary>
            /// A lookup file that holds the ID and Name of the Author
            /// </summary>
            private Person author;

            /// <summary>
            /// The title of the DiscussionMessage
            /// </summary>
            private string title;

            /// <summary>
            /// A Guid of the discussion board list (needed to support different instances)
            /// </summary>
            private string listRef;

            /// <summary>
            /// The sharepoint site (web) identification Guid (required to support different instances)
            /// </summary>
            private string webID;

            /// <summary>
            /// The message that belongs to the DiscussionMessage
            /// </summary>
            private string body;

            /// <summary>
            /// A guid that identifies a thread (which can be divided by answers... [ThreadID] +AnswerID
            /// </summary>
            private string thread;


            /// <summary>
            /// A SharePoint Management variable that holds the filename header message belongs
            /// to
            /// </summary>
            private string fileRef;

            private List<DiscussionHeader> messages;

            public event PropertyChangedEventHandler PropertyChanged;

        }
    }
}
