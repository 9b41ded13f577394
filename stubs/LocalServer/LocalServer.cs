// Stand-in for the game's own server: serves the files of a folder over HTTP on 127.0.0.1 and
// takes the crash reports posted to /logerror.php, one report a line in "logerror.txt" beside the
// served folder.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public class LocalServer : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string folder;
    public readonly string Url;
    public readonly string ReportFile;

    public LocalServer(string servedFolder)
    {
        folder = Path.GetFullPath(servedFolder);
        ReportFile = Path.Combine(Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar)), "logerror.txt");
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(Url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    private void Serve()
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
                return;
            }
            Answer(context);
        }
    }

    private void Answer(HttpListenerContext context)
    {
        string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        byte[] body;
        if (context.Request.HttpMethod == "POST" && path == "/logerror.php")
        {
            string report = new StreamReader(context.Request.InputStream).ReadToEnd();
            lock (this)
                File.AppendAllText(ReportFile, report.Replace("\n", " ") + "\n");
            body = System.Text.Encoding.UTF8.GetBytes("OK");
        }
        else
        {
            string file = Path.GetFullPath(Path.Combine(folder, path.TrimStart('/')));
            if (!file.StartsWith(folder) || !File.Exists(file))
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }
            body = File.ReadAllBytes(file);
        }
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    public void Dispose()
    {
        listener.Close();
    }
}
