/*
 * The web example: a handler that constructs SQLServerPara (which turns logging on into the web
 * application's LOG folder) and calls LOG.Add, served in-process by ApplicationHost and
 * HttpRuntime.ProcessRequest. Usage: WebExample.exe [title] [text]; it prints the handler's answer,
 * the file that the line landed in.
 */
using System;
using System.IO;
using System.Web;
using System.Web.Hosting;

namespace WebExample
{
    public class LogHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return false; }
        }

        public void ProcessRequest(HttpContext context)
        {
            new COMM.SQLServerPara();
            COMM.LOG.Add(context.Request["title"], context.Request["text"]);
            new Log.SQLServerPara();
            Log.LOG.Add("WEB", context.Request["title"], context.Request["text"]);
            string folder = Path.Combine(context.Server.MapPath("."), "LOG");
            string day = DateTime.Today.ToString("yyyy-MM-dd");
            context.Response.Write(Path.Combine(folder, day + ".LOG") + "\n" + Path.Combine(folder, day + "WEB.LOG"));
        }
    }

    public class WebHost : MarshalByRefObject
    {
        public string Get(string page, string query)
        {
            var answer = new StringWriter();
            HttpRuntime.ProcessRequest(new SimpleWorkerRequest(page, query, answer));
            return answer.ToString();
        }

        /// <summary>
        /// Lays out the site (web.config, and bin with this program and the toolkit) and starts
        /// the web application in its own domain.
        /// </summary>
        public static WebHost Start(string site)
        {
            string here = Path.GetDirectoryName(typeof(WebHost).Assembly.Location);
            string bin = Path.Combine(site, "bin");
            Directory.CreateDirectory(bin);
            File.Copy(Path.Combine(here, "site", "web.config"), Path.Combine(site, "web.config"), true);
            foreach (string file in Directory.GetFiles(here))
                if (file.EndsWith(".dll") || file.EndsWith(".exe") || file.EndsWith(".so") || file.EndsWith(".dll.config"))
                    File.Copy(file, Path.Combine(bin, Path.GetFileName(file)), true);
            return (WebHost)ApplicationHost.CreateApplicationHost(typeof(WebHost), "/", site);
        }

        static void Main(string[] args)
        {
            string site = Path.Combine(Path.GetDirectoryName(typeof(WebHost).Assembly.Location), "www");
            string title = args.Length > 0 ? args[0] : "WEB";
            string text = args.Length > 1 ? args[1] : "hello from the web";
            Console.WriteLine(Start(site).Get("log.axd", "title=" + HttpUtility.UrlEncode(title) + "&text=" + HttpUtility.UrlEncode(text)));
        }
    }
}
