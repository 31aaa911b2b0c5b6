// Stand-in for the SharePoint server's Lists web service (SharePoint can't be had here):
// answers GetListItems from the site data file, computing each row for the request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace SharePoint.Server
{
    public class ListsService
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace SP = "http://schemas.microsoft.com/sharepoint/soap/";
        private static readonly XNamespace RS = "urn:schemas-microsoft-com:rowset";
        private static readonly XNamespace Z = "#RowsetSchema";

        private readonly string siteData;

        public ListsService(string siteData)
        {
            this.siteData = siteData;
        }

        /// <summary>Answers one SOAP request; returns the HTTP status and the response envelope.</summary>
        public int Answer(HttpListenerRequest request, out string envelope)
        {
            XElement call;
            using (StreamReader reader = new StreamReader(request.InputStream))
                call = XDocument.Load(reader).Root.Element(Soap + "Body").Elements().First();
            XElement web = XDocument.Load(siteData).Root;
            try
            {
                // Only GetListItems is answered here; any other operation gets a SOAP fault with
                // status 500, unlike SharePoint's Lists service, which also serves operations such
                // as GetList and UpdateListItems.
                if (call.Name != SP + "GetListItems")
                    throw new ArgumentException("Unknown operation " + call.Name.LocalName);
                XElement result = GetListItems(web, call);
                envelope = Envelope(new XElement(SP + "GetListItemsResponse", new XElement(SP + "GetListItemsResult", result)));
                return 200;
            }
            catch (ArgumentException ex)
            {
                envelope = Envelope(new XElement(Soap + "Fault",
                    new XElement("faultcode", "soap:Server"),
                    new XElement("faultstring", ex.Message)));
                return 500;
            }
        }

        private static string Envelope(XElement content)
        {
            return new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap),
                new XElement(Soap + "Body", content)).ToString(SaveOptions.DisableFormatting);
        }

        private static XElement GetListItems(XElement web, XElement call)
        {
            string listName = (string)call.Element(SP + "listName");
            string webID = (string)call.Element(SP + "webID");
            if (webID != null && new Guid(webID) != (Guid)web.Attribute("ID"))
                throw new ArgumentException("The web " + webID + " does not exist.");
            XElement list = web.Elements("List").FirstOrDefault(l =>
                ("{" + (string)l.Attribute("ID") + "}").Equals(listName, StringComparison.OrdinalIgnoreCase)
                || (string)l.Attribute("Title") == listName);
            if (list == null)
                throw new ArgumentException("List does not exist.");

            // viewName, query and rowLimit are never read, so every item of the list (or of the
            // Folder) comes back; SharePoint filters and orders rows by the CAML query and caps
            // them at rowLimit.
            List<string> fields = Descendants(call, "viewFields", "FieldRef").Select(f => (string)f.Attribute("Name")).ToList();
            if (Option(call, "IncludeMandatoryColumns") == "TRUE" && !fields.Contains("ID"))
                fields.Add("ID");
            bool utc = Option(call, "DateInUtc") == "TRUE";
            string folder = Option(call, "Folder");

            IEnumerable<XElement> items = folder == null
                ? list.Elements("Item")
                : list.Elements("Item").Where(h => Path(list, h) == folder).SelectMany(h => h.Descendants("Item"));
            List<XElement> rows = items.Select(item => new XElement(Z + "row",
                fields.Select(f => new { f, value = Field(list, item, f, utc) })
                      .Where(p => p.value != null)
                      .Select(p => new XAttribute("ows_" + p.f, p.value)))).ToList();

            return new XElement("listitems",
                new XAttribute(XNamespace.Xmlns + "rs", RS), new XAttribute(XNamespace.Xmlns + "z", Z),
                new XElement(RS + "data", new XAttribute("ItemCount", rows.Count), rows));
        }

        private static IEnumerable<XElement> Descendants(XElement call, string parameter, string name)
        {
            XElement p = call.Element(SP + parameter);
            return p == null ? Enumerable.Empty<XElement>() : p.Descendants().Where(e => e.Name.LocalName == name);
        }

        private static string Option(XElement call, string name)
        {
            return Descendants(call, "queryOptions", name).Select(e => e.Value.Trim()).FirstOrDefault();
        }

        /// <summary>The value of a field of an item in SharePoint's form, or null when the item has none.</summary>
        private static string Field(XElement list, XElement item, string name, bool utc)
        {
            string id = (string)item.Attribute("ID");
            switch (name)
            {
                case "ID":
                    return id;
                case "Title":
                case "LinkDiscussionTitleNoMenu":
                    return (string)item.Attribute("Title");
                case "Body":
                    return (string)item.Attribute("Body");
                case "Author":
                    return (string)item.Attribute("AuthorID") + ";#" + (string)item.Attribute("Author");
                case "Created":
                    return Date((DateTime)item.Attribute("Created"), utc);
                case "DiscussionLastUpdated":
                    return Date(item.DescendantsAndSelf("Item").Max(i => (DateTime)i.Attribute("Created")), utc);
                case "ItemChildCount":
                    return id + ";#" + item.Descendants("Item").Count();
                case "FileRef":
                    return id + ";#" + Path(list, item);
                case "Threading":
                    return Thread(item);
                // A field outside this set gives no attribute at all; SharePoint returns any field
                // of the list that viewFields asks for.
                default:
                    return null;
            }
        }

        private static string Date(DateTime value, bool utc)
        {
            return utc ? value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ") : value.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>A header is a folder of the list; its replies, at every depth, are stored in it.</summary>
        private static string Path(XElement list, XElement item)
        {
            XElement header = item.AncestorsAndSelf("Item").Last();
            string path = "Lists/" + list.Attribute("Title").Value + "/" + header.Attribute("Title").Value;
            return item == header ? path : path + "/" + item.Attribute("ID").Value + "_.000";
        }

        /// <summary>A header's 46 characters, and 10 more for each reply level.</summary>
        private static string Thread(XElement item)
        {
            XElement parent = item.Parent;
            return parent.Name == "Item"
                ? Thread(parent) + ((int)item.Attribute("ID")).ToString("D10")
                : ((DateTime)item.Attribute("Created")).ToUniversalTime().ToString("yyyyMMddHHmmss") + ((int)item.Attribute("ID")).ToString("D32");
        }
    }
}
