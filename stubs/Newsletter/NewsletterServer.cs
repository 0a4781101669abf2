// Stand-in for the mailing-list service that the newsletter form posts to. It cannot be had
// here, so this small HTTP server on this machine accepts the form and keeps the addresses.
// Point the game's request at it with the proxy setting that the HTTP client honours:
// http_proxy=http://127.0.0.1:<Port>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public sealed class NewsletterServer : IDisposable
{
    private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
    private readonly List<string> _addresses = new List<string>();

    public NewsletterServer()
    {
        _listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public int Port { get { return ((IPEndPoint)_listener.LocalEndpoint).Port; } }

    /// <summary>The subscribed addresses, in the order they came.</summary>
    public string[] Addresses
    {
        get { lock (_addresses) return _addresses.ToArray(); }
    }

    public void Dispose() { _listener.Stop(); }

    private void Serve()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = _listener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                return;
            }
            using (client)
            {
                Answer(client.GetStream());
            }
        }
    }

    /// <summary>A form posted to /subscribe/post with an EMAIL field subscribes that address.</summary>
    private void Answer(Stream stream)
    {
        var reader = new StreamReader(stream, Encoding.ASCII);
        var requestLine = reader.ReadLine() ?? string.Empty;
        var contentLength = 0;
        string header;
        while (!string.IsNullOrEmpty(header = reader.ReadLine()))
        {
            if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) contentLength = int.Parse(header.Substring(15).Trim());
        }
        var body = new char[contentLength];
        for (var read = 0; read < contentLength;) read += reader.Read(body, read, contentLength - read);

        var parts = requestLine.Split(' ');
        string email = null;
        foreach (var field in new string(body).Split('&'))
        {
            var pair = field.Split('=');
            if (pair.Length == 2 && pair[0] == "EMAIL") email = WebUtility.UrlDecode(pair[1]);
        }
        var accepted = parts.Length == 3 && parts[0] == "POST" && new Uri(parts[1], UriKind.RelativeOrAbsolute).ToString().Contains("/subscribe/post") && !string.IsNullOrEmpty(email);
        if (accepted)
        {
            lock (_addresses) _addresses.Add(email);
            Console.WriteLine("Newsletter: kept " + email);
        }
        var answer = accepted ? "Subscribed" : "Not a subscription";
        var response = (accepted ? "HTTP/1.1 200 OK" : "HTTP/1.1 400 Bad Request") + "\r\nContent-Type: text/plain\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n" + answer;
        var bytes = Encoding.ASCII.GetBytes(response);
        stream.Write(bytes, 0, bytes.Length);
    }
}
