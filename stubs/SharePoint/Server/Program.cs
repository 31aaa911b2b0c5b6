// Stand-in for the SharePoint server (SharePoint can't be had here): listens on 127.0.0.1 and
// serves the site's ASP.NET pages through Mono's System.Web hosting and the Lists web service,
// both from the site data file.
using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Microsoft.SharePoint;

namespace SharePoint.Server
{
    public static class Program
    {
        /// <summary>The site's root: the folder above the bin folder that holds this program.</summary>
        private static readonly string Site = Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar));

        /// <summary>Arguments, each optional: the port, then the site data file.</summary>
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["Port"];
            string siteData = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(Site, ConfigurationManager.AppSettings["SiteData"]));

            PageHost pages = (PageHost)ApplicationHost.CreateApplicationHost(typeof(PageHost), "/", Site);
            pages.SetSiteData(siteData);
            ListsService lists = new ListsService(siteData);

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(context, pages, lists));
            }
        }

        private static void Serve(HttpListenerContext context, PageHost pages, ListsService lists)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                string body;
                if (path.Equals("/_vti_bin/Lists.asmx", StringComparison.OrdinalIgnoreCase))
                {
                    response.ContentType = "text/xml; charset=utf-8";
                    // The SOAP body is read whatever the HTTP method; SharePoint's Lists.asmx also
                    // answers GET requests, such as the one for its WSDL.
                    response.StatusCode = lists.Answer(context.Request, out body);
                }
                else if (path.StartsWith("/_layouts/", StringComparison.OrdinalIgnoreCase))
                {
                    response.ContentType = "text/javascript";
                    // Every file under /_layouts/ is sent as text/javascript whatever its kind;
                    // SharePoint's web server picks the content type from the file's extension.
                    body = File.ReadAllText(Path.Combine(Site, "_LAYOUTS", path.Substring("/_layouts/".Length)));
                }
                else
                {
                    response.ContentType = "text/html; charset=utf-8";
                    StringWriter output = new StringWriter();
                    response.StatusCode = pages.Process(path.TrimStart('/'), context.Request.Url.Query.TrimStart('?'), output);
                    body = output.ToString();
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                response.StatusCode = 500;
            }
            response.Close();
        }
    }

    /// <summary>Runs requests in the ASP.NET application domain that ApplicationHost creates.</summary>
    public class PageHost : MarshalByRefObject
    {
        public void SetSiteData(string siteData)
        {
            SPContext.SiteDataFile = siteData;
        }

        public int Process(string page, string query, TextWriter output)
        {
            PageRequest request = new PageRequest(page, query, output);
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne();
            return request.Status;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private class PageRequest : SimpleWorkerRequest
        {
            public readonly ManualResetEvent Done = new ManualResetEvent(false);
            public int Status = 200;

            public PageRequest(string page, string query, TextWriter output) : base(page, query, output)
            {
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
            }

            public override void EndOfRequest()
            {
                base.EndOfRequest();
                Done.Set();
            }
        }
    }
}
