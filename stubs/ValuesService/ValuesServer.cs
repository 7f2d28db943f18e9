// A plain stand-in for the game's values web service (the real server can't be had): a small HTTP
// server on 127.0.0.1 that answers GET <path> with the document stored under "<path>" in its data
// file, and 404 for any other path. The file is read on every request, so edits apply at once.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;

public class ValuesServer
{
    readonly HttpListener listener = new HttpListener();
    readonly string dataPath;

    public ValuesServer(int port, string dataPath)
    {
        this.dataPath = dataPath;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public void Start()
    {
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public void Stop()
    {
        listener.Close();
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return; // stopped
            }
            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Console.WriteLine("[ValuesService] " + e.Message);
                context.Response.Abort();
            }
        }
    }

    void Answer(HttpListenerContext context)
    {
        string path = context.Request.Url.AbsolutePath;
        int status = 404;
        string body = "not found";
        using (JsonDocument data = JsonDocument.Parse(File.ReadAllText(dataPath)))
        {
            JsonElement document;
            if (data.RootElement.TryGetProperty(path, out document))
            {
                status = 200;
                body = document.GetRawText();
            }
        }
        Console.WriteLine("[ValuesService] GET " + path + " " + status);
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = status == 200 ? "application/json" : "text/plain";
        context.Response.ContentLength64 = bytes.Length;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }
}
