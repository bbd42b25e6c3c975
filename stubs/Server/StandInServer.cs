// Stand-in for the web services the program calls (the planner SOAP service, feed pages, the
// small-body database, VizieR, the weather service, the update location). One HTTP server for
// this machine; each service is a handler in its own file. It works on what it is sent and on the
// files in its data folder; the program is pointed at it through its own URL settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace StandIn
{
    public interface IServiceHandler
    {
        /// <summary>True when the request's path belongs to this service.</summary>
        bool Handles(HttpListenerRequest request);
        void Handle(HttpListenerContext context, StandInServer server);
    }

    public class StandInServer : IDisposable
    {
        private readonly HttpListener m_Listener = new HttpListener();
        private readonly List<IServiceHandler> m_Handlers = new List<IServiceHandler>();
        private Thread m_Thread;

        public readonly int Port;
        public readonly string DataFolder;
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

        public StandInServer(int port, string dataFolder)
        {
            Port = port;
            DataFolder = Path.GetFullPath(dataFolder);
            Directory.CreateDirectory(DataFolder);
            // Any host on the port: a request sent through it as a proxy (http_proxy) names the
            // service's own host, such as the weather's fixed address; handlers go by path.
            m_Listener.Prefixes.Add("http://+:" + port + "/");
            // The file handler comes last: it answers whatever no service claims.
            m_Handlers.Add(new FileHandler());
        }

        public void AddHandler(IServiceHandler handler)
        {
            m_Handlers.Insert(m_Handlers.Count - 1, handler);
        }

        public void Start()
        {
            m_Listener.Start();
            m_Thread = new Thread(Serve) { IsBackground = true };
            m_Thread.Start();
        }

        public void Dispose()
        {
            m_Listener.Close();
        }

        private void Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext context;
                try { context = m_Listener.GetContext(); }
                catch (HttpListenerException) { return; }
                catch (ObjectDisposedException) { return; }
                ThreadPool.QueueUserWorkItem(delegate { Dispatch(context); });
            }
        }

        private void Dispatch(HttpListenerContext context)
        {
            try
            {
                // The listener takes every address of the machine; only this machine is answered.
                if (!IPAddress.IsLoopback(context.Request.RemoteEndPoint.Address))
                {
                    Reply(context, 403, "text/plain", "Forbidden");
                    return;
                }
                foreach (IServiceHandler handler in m_Handlers)
                    if (handler.Handles(context.Request))
                    {
                        handler.Handle(context, this);
                        break;
                    }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                try { Reply(context, 500, "text/plain", ex.Message); } catch { }
            }
            finally
            {
                try { context.Response.Close(); } catch { }
            }
        }

        public static void Reply(HttpListenerContext context, int status, string contentType, string text)
        {
            Reply(context, status, contentType, System.Text.Encoding.UTF8.GetBytes(text));
        }

        public static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
        }

        /// <summary>
        /// Runs the server until it is stopped (Ctrl+C or a signal): Server.exe [port] [data folder] [planner shared key].
        /// The planner service answers only when it is given the shared key the client uses.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string data = args.Length > 1 ? args[1] : "ServerData";
            using (StandInServer server = new StandInServer(port, data))
            {
                server.AddHandler(new VizierHandler());
                server.AddHandler(new SmallBodyHandler());
                server.AddHandler(new WeatherHandler());
                if (args.Length > 2)
                    server.AddHandler(new PlannerService(args[2]));
                server.Start();
                Console.WriteLine("Listening on {0}, data in {1}", server.BaseUrl, server.DataFolder);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }

    /// <summary>
    /// Serves the files of the data folder by path: feed pages, the update location's downloads.
    /// </summary>
    public class FileHandler : IServiceHandler
    {
        public bool Handles(HttpListenerRequest request) { return true; }

        public void Handle(HttpListenerContext context, StandInServer server)
        {
            string relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string path = Path.GetFullPath(Path.Combine(server.DataFolder, relative));
            if (!path.StartsWith(server.DataFolder) || !File.Exists(path))
            {
                StandInServer.Reply(context, 404, "text/plain", "Not found");
                return;
            }
            DateTime modified = File.GetLastWriteTimeUtc(path);
            context.Response.Headers["Last-Modified"] = modified.ToString("R");
            string since = context.Request.Headers["If-Modified-Since"];
            DateTime sinceTime;
            if (since != null && DateTime.TryParse(since, null, System.Globalization.DateTimeStyles.AdjustToUniversal, out sinceTime) &&
                modified <= sinceTime.AddSeconds(1))
            {
                context.Response.StatusCode = 304;
                return;
            }
            StandInServer.Reply(context, 200, "application/octet-stream", File.ReadAllBytes(path));
        }
    }
}
