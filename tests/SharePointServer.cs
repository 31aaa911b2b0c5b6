using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace DORMERIA.Tests
{
    /// <summary>The SharePoint stand-in's start, run as a user runs it, on a free port of 127.0.0.1.</summary>
    public sealed class SharePointServer : IDisposable
    {
        private readonly Process process;

        public SharePointServer(string siteData = null)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";

            string exe = typeof(SharePointServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .Single(a => a.Key == "SharePointServer").Value;
            string arguments = "\"" + exe + "\" " + port + (siteData == null ? "" : " \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, siteData) + "\"");
            process = Process.Start(new ProcessStartInfo("mono", arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            process.StandardOutput.ReadLine();
        }

        public string Url { get; private set; }

        public string Get(string page)
        {
            using (WebClient client = new WebClient())
                return client.DownloadString(Url + page);
        }

        public void Dispose()
        {
            process.Kill();
            process.WaitForExit();
        }
    }
}
