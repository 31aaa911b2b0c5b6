// Stand-in for the SharePoint server's object model (SharePoint can't be had here): the current
// site's web and its lists, read from the site data file, with only what the web parts call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.SharePoint
{
    public class SPContext
    {
        /// <summary>The site data file; the host sets it from its settings.</summary>
        public static string SiteDataFile;

        public static SPContext Current
        {
            get { return new SPContext { Web = new SPWeb(XDocument.Load(SiteDataFile).Root) }; }
        }

        public SPWeb Web { get; private set; }
    }

    public class SPWeb
    {
        public SPWeb(XElement web)
        {
            Lists = new SPListCollection(web.Elements("List").Select(l => new SPList
            {
                Title = (string)l.Attribute("Title"),
                ID = (Guid)l.Attribute("ID")
            }).ToList());
        }

        public SPListCollection Lists { get; private set; }
    }

    public class SPListCollection : IEnumerable
    {
        private readonly List<SPList> lists;

        public SPListCollection(List<SPList> lists)
        {
            this.lists = lists;
        }

        public IEnumerator GetEnumerator()
        {
            return lists.GetEnumerator();
        }
    }

    public class SPList
    {
        public string Title { get; set; }
        public Guid ID { get; set; }
    }
}
