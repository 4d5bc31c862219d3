// Stand-in for the program's HTTP server: answers, on loopback, the addresses that the login
// program and UI.exe call, from accounts and tasks read from the data folder and kept in memory.
// Start: mono Server.exe [port] [data folder] [published program version]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;

namespace StandInServer
{
    /// <summary>Marks a handler with the path it answers, e.g. "ashxs/Login.ashx".</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public string Path;
        public RouteAttribute(string path) { Path = path; }
    }

    /// <summary>One request: its form fields (query string and posted body) and the caller's address.</summary>
    public class Request
    {
        public string Path;
        public Dictionary<string, string> Form = new Dictionary<string, string>();
        public string RemoteIP;
        /// <summary>Set by a handler that answers something other than utf-8 text.</summary>
        public string ContentType = "text/html; charset=utf-8";

        public string this[string name]
        {
            get { string v; return Form.TryGetValue(name, out v) ? v : ""; }
        }
    }

    public static partial class Handlers
    {
    }

    public static class Program
    {
        /// <summary>Every request answered, in order.</summary>
        public static readonly List<Request> Log = new List<Request>();
        private static readonly Dictionary<string, MethodInfo> routes = new Dictionary<string, MethodInfo>(StringComparer.OrdinalIgnoreCase);

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string data = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ServerData");
            Start(port, data);
            if (args.Length > 2)
            {
                Store.Version = args[2];
            }
            Console.WriteLine("Stand-in server on http://127.0.0.1:" + port + "/ (data: " + data + ", program version " + Store.Version + ")");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Loads the data folder and answers requests on a background thread, one at a time.</summary>
        public static HttpListener Start(int port, string dataFolder)
        {
            foreach (MethodInfo m in typeof(Handlers).GetMethods(BindingFlags.Static | BindingFlags.Public))
            {
                foreach (RouteAttribute r in m.GetCustomAttributes(typeof(RouteAttribute), false))
                {
                    routes[r.Path] = m;
                }
            }
            Store.Load(dataFolder, port);
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Thread loop = new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    Answer(context);
                }
            });
            loop.IsBackground = true;
            loop.Start();
            return listener;
        }

        private static void Answer(HttpListenerContext context)
        {
            Request request = new Request { Path = context.Request.Url.AbsolutePath.TrimStart('/'), RemoteIP = context.Request.RemoteEndPoint.Address.ToString() };
            Read(request, context.Request.Url.Query.TrimStart('?'));
            if (context.Request.HasEntityBody)
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    Read(request, reader.ReadToEnd());
                }
            }
            MethodInfo handler;
            object body = null;
            if (routes.TryGetValue(request.Path, out handler))
            {
                body = handler.Invoke(null, new object[] { request });
                lock (Log)
                {
                    Log.Add(request);
                }
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            byte[] bytes = body as byte[] ?? Encoding.UTF8.GetBytes((string)body ?? "");
            Console.WriteLine(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + (body is byte[] ? bytes.Length + " bytes" : (string)body));
            context.Response.ContentType = request.ContentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static void Read(Request request, string fields)
        {
            foreach (string pair in fields.Split('&'))
            {
                int i = pair.IndexOf('=');
                if (i > 0)
                {
                    request.Form[HttpUtility.UrlDecode(pair.Substring(0, i))] = HttpUtility.UrlDecode(pair.Substring(i + 1));
                }
            }
        }
    }
}
