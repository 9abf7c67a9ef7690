// Replacement for the app's server, which can't be had here: an HTTP server on 127.0.0.1 that logs users
// on by their token, looked up in a users file (token,userId,schoolId a line).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading.Tasks;

namespace IxdeFen.Server
{
    public class AppServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string usersFile;

        AppServer(string usersFile, int port)
        {
            this.usersFile = usersFile;
            Url = $"http://127.0.0.1:{port}";
            listener.Prefixes.Add(Url + "/");
        }

        public string Url { get; }

        public static AppServer Start(string usersFile)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var server = new AppServer(usersFile, port);
            server.listener.Start();
            Task.Run(server.Serve);
            return server;
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    context.Response.StatusCode = 500;
                    Console.Error.WriteLine("server: " + e.Message);
                }
                context.Response.Close();
            }
        }

        void Answer(HttpListenerContext context)
        {
            if (context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/login")
            {
                context.Response.StatusCode = 404;
                return;
            }
            var token = JsonDocument.Parse(context.Request.InputStream).RootElement.GetProperty("token").GetString();
            var user = File.ReadLines(usersFile).Select(line => line.Split(','))
                .FirstOrDefault(fields => !string.IsNullOrEmpty(token) && fields[0] == token);
            if (user == null)
            {
                context.Response.StatusCode = 401;
                return;
            }
            context.Response.ContentType = "application/json";
            JsonSerializer.Serialize(context.Response.OutputStream, new { userId = user[1], schoolId = user[2] });
        }
    }
}
