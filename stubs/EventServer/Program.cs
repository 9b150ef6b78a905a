// Stand-in for the game's event-collection server, which cannot be had: it listens on 127.0.0.1
// only (port: first argument, else EVENT_SERVER_PORT, else 7001), accepts the posts at /bury and
// prints each body it receives, one a line.
using System;
using System.IO;
using System.Net;
using System.Text;

static class Program
{
    static void Main(string[] args)
    {
        string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("EVENT_SERVER_PORT") ?? "7001";
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("listening on http://127.0.0.1:" + port + "/bury");
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            bool bury = context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/bury";
            if (bury)
            {
                using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    Console.WriteLine(reader.ReadToEnd());
                }
            }
            context.Response.StatusCode = bury ? 200 : 404;
            byte[] answer = Encoding.UTF8.GetBytes(bury ? "{\"code\":0}" : "{\"code\":404}");
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }
}
