// Service reference to SharePoint's Lists web service: the GetListItems operation.
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.Xml.Linq;

namespace DORMERIA.Silverlight.Components.SPDiscussion.SPLists
{
    /// <summary>
    /// ConfigurationName ties this contract to an endpoint entry of that name in the client
    /// configuration, which ListsSoapClient's constructor selects by endpointConfigurationName.
    /// </summary>
    [ServiceContract(Namespace = "http://schemas.microsoft.com/sharepoint/soap/", ConfigurationName = "SPLists.ListsSoap")]
    public interface ListsSoap
    {
        /// <summary>
        /// AsyncPattern pairs this method with EndGetListItems as a single SOAP operation; Action
        /// is the SOAPAction header the Lists service dispatches on, and ReplyAction "*" accepts a
        /// reply with any action.
        /// </summary>
        [OperationContract(AsyncPattern = true, Action = "http://schemas.microsoft.com/sharepoint/soap/GetListItems", ReplyAction = "*")]
        IAsyncResult BeginGetListItems(GetListItemsRequest request, AsyncCallback callback, object asyncState);

        GetListItemsResponse EndGetListItems(IAsyncResult result);
    }

    /// <summary>
    /// With IsWrapped false, Body is written straight into the SOAP body, so its member name
    /// GetListItems becomes the operation element itself.
    /// </summary>
    [MessageContract(IsWrapped = false)]
    public class GetListItemsRequest
    {
        [MessageBodyMember(Name = "GetListItems", Namespace = "http://schemas.microsoft.com/sharepoint/soap/", Order = 0)]
        public GetListItemsRequestBody Body;
    }

    [DataContract(Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public class GetListItemsRequestBody
    {
        /// <summary>
        /// EmitDefaultValue false leaves a null parameter out of the message entirely rather than
        /// sending an empty element. Order keeps the elements in the sequence the service's schema
        /// expects.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 0)]
        public string listName;

        [DataMember(EmitDefaultValue = false, Order = 1)]
        public string viewName;

        /// <summary>
        /// query, viewFields and queryOptions carry CAML fragments as XElement, so they are written
        /// as nested XML rather than as escaped text.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 2)]
        public XElement query;

        [DataMember(EmitDefaultValue = false, Order = 3)]
        public XElement viewFields;

        /// <summary>
        /// rowLimit travels as a string; null omits it.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 4)]
        public string rowLimit;

        [DataMember(EmitDefaultValue = false, Order = 5)]
        public XElement queryOptions;

        [DataMember(EmitDefaultValue = false, Order = 6)]
        public string webID;
    }

    [MessageContract(IsWrapped = false)]
    public class GetListItemsResponse
    {
        [MessageBodyMember(Name = "GetListItemsResponse", Namespace = "http://schemas.microsoft.com/sharepoint/soap/", Order = 0)]
        public GetListItemsResponseBody Body;
    }

    [DataContract(Namespace = "http://schemas.microsoft.com/sharepoint/soap/")]
    public class GetListItemsResponseBody
    {
        /// <summary>
        /// Holds the listitems element the service returns; callers read the rows from its rs:data
        /// and z:row children.
        /// </summary>
        [DataMember(EmitDefaultValue = false, Order = 0)]
        public XElement GetListItemsResult;
    }

    /// <summary>
    /// Begin and End are implemented explicitly, so they can be called only through a ListsSoap
    /// reference.
    /// </summary>
    public class ListsSoapClient : ClientBase<ListsSoap>, ListsSoap
    {
        /// <summary>
        /// remoteAddress replaces the address of the named endpoint while keeping that endpoint's
        /// binding.
        /// </summary>
        public ListsSoapClient(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        IAsyncResult ListsSoap.BeginGetListItems(GetListItemsRequest request, AsyncCallback callback, object asyncState)
        {
            // Channel is created from the endpoint by ClientBase on first use; both calls go
            // through the same channel.
            return Channel.BeginGetListItems(request, callback, asyncState);
        }

        GetListItemsResponse ListsSoap.EndGetListItems(IAsyncResult result)
        {
            return Channel.EndGetListItems(result);
        }
    }
}
