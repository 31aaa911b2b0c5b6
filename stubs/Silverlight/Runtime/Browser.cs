// Stand-in for Silverlight's bridge to the browser (the plug-in can't be had here): the page's
// elements by id, with the properties the application sets, and the window's script.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlDocument Document { get; set; }

        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlDocument
    {
        private readonly Dictionary<string, HtmlElement> elements = new Dictionary<string, HtmlElement>();

        /// <summary>The document of a page: each element with an id can be found.</summary>
        public HtmlDocument(string html)
        {
            foreach (Match id in Regex.Matches(html, "\\sid=\"([^\"]*)\""))
                elements[System.Web.HttpUtility.HtmlDecode(id.Groups[1].Value)] = new HtmlElement();
        }

        public HtmlElement GetElementById(string id)
        {
            HtmlElement element;
            return elements.TryGetValue(id, out element) ? element : null;
        }
    }

    public class HtmlElement
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

        public void SetProperty(string name, object value)
        {
            properties[name] = value;
        }

        public object GetProperty(string name)
        {
            object value;
            return properties.TryGetValue(name, out value) ? value : null;
        }
    }

    public class HtmlWindow
    {
        /// <summary>Prints the script; no script runs here.</summary>
        public object Eval(string code)
        {
            Console.WriteLine("script: " + code);
            return null;
        }
    }

    public static class HttpUtility
    {
        public static string HtmlEncode(string html)
        {
            return System.Web.HttpUtility.HtmlEncode(html);
        }
    }
}
