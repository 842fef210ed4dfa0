// Stand-in for the game's server (not rebuilt): a plain HTTP server on loopback that takes the
// client's API requests (POST, bodies in the client's own encoding, Cute.NetworkCodec) and answers
// each from the table in Answers, and on the same port takes the WebSocket connections of the
// real-time battle server (SocketIOConnection). Requests are served side by side, so a long-lived
// connection holds none up. The port is the first argument, else the port of the client's own
// server setting (the environment variable WIZARD_SERVER).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Cute;
using LitJson;

namespace WizardServer
{
    public static class Program
    {
        static int Main(string[] args)
        {
            string setting = Environment.GetEnvironmentVariable(CustomPreference.SERVER_SETTING);
            int port;
            if (args.Length > 0 && int.TryParse(args[0], out port)) { }
            else if (!string.IsNullOrEmpty(setting)) port = new Uri(setting.Contains("://") ? setting : "http://" + setting).Port;
            else
            {
                Console.Error.WriteLine($"usage: WizardServer <port>, or set {CustomPreference.SERVER_SETTING} to http://<loopback address>:<port>");
                return 2;
            }

            Serve(port);
            Console.WriteLine($"game server stand-in on http://{IPAddress.Loopback}:{port}/ (client: {CustomPreference.SERVER_SETTING}=http://{IPAddress.Loopback}:{port})");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        /// <summary>
        /// Starts serving on the loopback port, each request on its own task, until the listener is closed.
        /// </summary>
        public static HttpListener Serve(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://{IPAddress.Loopback}:{port}/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = listener.GetContext(); }
                    catch (HttpListenerException) { return; }
                    catch (ObjectDisposedException) { return; }
                    Task.Run(async () =>
                    {
                        if (context.Request.IsWebSocketRequest) await SocketIOConnection.Serve(context);
                        else Handle(context);
                    });
                }
            });
            return listener;
        }

        static void Handle(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (context.Request.HttpMethod != "POST")
                {
                    response.StatusCode = 404;
                    Console.WriteLine($"{context.Request.HttpMethod} {path}: 404");
                    return;
                }
                JsonData request;
                try
                {
                    using var reader = new StreamReader(context.Request.InputStream);
                    request = NetworkCodec.Decode(reader.ReadToEnd());
                }
                catch (Exception e)
                {
                    response.StatusCode = 400;
                    Console.WriteLine($"POST {path}: 400 ({e.Message})");
                    return;
                }
                JsonData answer = Answers.For(path, request, context.Request.Headers["UDID"]);
                Console.WriteLine($"POST {path}: result_code {answer["data_headers"]["result_code"]}");
                byte[] body = Encoding.UTF8.GetBytes(NetworkCodec.Encode(answer));
                response.ContentType = "text/plain";
                response.OutputStream.Write(body, 0, body.Length);
            }
            finally
            {
                response.Close();
            }
        }
    }
}
