// Stand-in for the browser and the Silverlight plug-in (neither can be had here): fetches a page,
// starts the app from one of its createSL calls as the plug-in would, prints what the app shows
// and reads the user's clicks from standard input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Threading;
using DORMERIA.Silverlight.SPDiscussion;

namespace Silverlight.Plugin
{
    public static class Program
    {
        /// <summary>How long the dispatcher waits for the Lists service's answers after a click.</summary>
        private static readonly TimeSpan Quiet = TimeSpan.FromSeconds(2);

        /// <summary>Arguments: the page's URL, then which of its createSL calls (0, the first, by default).</summary>
        public static void Main(string[] args)
        {
            string page;
            using (WebClient client = new WebClient())
                page = client.DownloadString(args[0]);
            Match call = Regex.Matches(page, @"createSL\('((?:[^'\\]|\\.)*)',[^,]*,[^,]*,\s*'((?:[^'\\]|\\.)*)',\s*'((?:[^'\\]|\\.)*)'\)")[args.Length > 1 ? int.Parse(args[1]) : 0];
            HtmlPage.Document = new HtmlDocument(page);

            App app = new App();
            app.Host.Source = new Uri(new Uri(args[0]), Unescape(call.Groups[2].Value));
            Dispatcher dispatcher = Deployment.Current.Dispatcher;
            dispatcher.BeginInvoke(() =>
            {
                app.RaiseStartup(Unescape(call.Groups[3].Value).Split(',').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]));
                ((FrameworkElement)app.RootVisual).RaiseLoaded();
            });
            dispatcher.Run(Quiet);

            FrameworkElement root = (FrameworkElement)app.RootVisual;
            DataGrid grid = (DataGrid)root.FindName("dgDiscussions");
            TreeView tree = (TreeView)root.FindName("myTreeView");
            PrintGrid(grid);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Match click = Regex.Match(line, @"^select (grid row|tree item) (-?\d+)$");
                if (!click.Success)
                {
                    Console.WriteLine("clicks: select grid row N | select tree item N");
                    continue;
                }
                int n = int.Parse(click.Groups[2].Value);
                if (click.Groups[1].Value == "grid row")
                    dispatcher.BeginInvoke(() => grid.SelectedItem = grid.ItemsSource.Cast<object>().ElementAtOrDefault(n));
                else
                    dispatcher.BeginInvoke(() => tree.SelectedItem = Flatten(tree.Items).Select(i => i.DataContext).ElementAtOrDefault(n));
                dispatcher.Run(Quiet);
                Console.WriteLine("message: " + HtmlPage.Document.GetElementById(App.MessageControlName).GetProperty("innerHTML"));
                PrintTree(tree);
            }
            app.RaiseExit();
        }

        /// <summary>Undoes the escapes of a script string.</summary>
        private static string Unescape(string script)
        {
            return Regex.Replace(script, @"\\u([0-9a-fA-F]{4})|\\(.)", m => m.Groups[1].Success ? ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString() : m.Groups[2].Value);
        }

        /// <summary>Each row with its columns, as the grid generates them: the item's plain values.</summary>
        private static void PrintGrid(DataGrid grid)
        {
            Console.WriteLine("grid:");
            int row = 0;
            foreach (object item in grid.ItemsSource ?? new object[0])
                Console.WriteLine("  [" + row++ + "] " + string.Join(" | ", item.GetType().GetProperties()
                    .Where(p => p.PropertyType == typeof(string) || p.PropertyType.IsValueType)
                    .Select(p => p.Name + "=" + p.GetValue(item))));
        }

        private static IEnumerable<TreeViewItem> Flatten(IEnumerable<TreeViewItem> items)
        {
            return items.SelectMany(i => new[] { i }.Concat(Flatten(i.Items)));
        }

        private static void PrintTree(TreeView tree)
        {
            Console.WriteLine("tree:");
            int index = 0;
            Print(tree.Items, 1, ref index);
        }

        private static void Print(IEnumerable<TreeViewItem> items, int depth, ref int index)
        {
            foreach (TreeViewItem item in items)
            {
                Console.WriteLine(new string(' ', 2 * depth) + "[" + index++ + "] " + ((TextBlock)item.Header).Text);
                Print(item.Items, depth + 1, ref index);
            }
        }
    }
}
