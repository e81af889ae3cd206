// The example's host: runs one page of this folder through ASP.NET's runtime, as a web server would,
// and writes the page's HTML to standard output. Usage: Example.exe Default.aspx "page=4&cat=2"
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace Example
{
    public class Host : MarshalByRefObject
    {
        public string Run(string page, string query)
        {
            var output = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, output));
            return output.ToString();
        }

        static void Main(string[] args)
        {
            // The page folder is two levels above the assembly, i.e. the parent of bin, where the
            // application host must be able to load the Host type from.
            string root = Path.GetDirectoryName(Path.GetDirectoryName(typeof(Host).Assembly.Location));
            var host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", root);
            Console.Write(host.Run(args.Length > 0 ? args[0] : "Default.aspx", args.Length > 1 ? args[1] : ""));
        }
    }
}
