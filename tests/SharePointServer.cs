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
            // Port 0 lets the OS choose a free loopback port, and the listener is stopped so the
            // server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port + "/";

            // Site data is made absolute against the test directory and quoted for spaces. Without
            // it the server runs its default site, as Sites.Shipped does.
            process = Start("SharePointServer", port + (siteData == null ? "" : " \"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, siteData) + "\""));
            // The first line the server prints is awaited, so that no request is sent before the
            // server has started.
            process.StandardOutput.ReadLine();
        }

        /// <summary>Starts one of the stand-ins' programs, as its assembly metadata names it, under Mono.</summary>
        public static Process Start(string program, string arguments)
        {
            // Single throws unless exactly one metadata entry has this key.
            string exe = typeof(SharePointServer).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .Single(a => a.Key == program).Value;
            return Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            });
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
