using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

namespace Assets.Scripts.WebServer
{
    /// <summary>
    /// The admin's web server: HTTP on this machine's loopback address only. Each request's path
    /// goes to the HttpRequestHandlerBehaviour beside it, which writes the page on the main thread
    /// and closes the response.
    /// </summary>
    public class ServerBehaviour : MonoBehaviour
    {
        public int Port = 8085;

        private TcpListener _listener;
        private HttpRequestHandlerBehaviour _handler;

        public void StartServer()
        {
            _handler = GetComponent<HttpRequestHandlerBehaviour>();
            if (_handler == null)
            {
                _handler = gameObject.AddComponent<HttpRequestHandlerBehaviour>();
            }
            _listener = new TcpListener(IPAddress.Loopback, Port);
            _listener.Start();
            new Thread(listen) { IsBackground = true }.Start();
            Debug.Log(string.Format("Admin web server at http://127.0.0.1:{0}/main", Port));
        }

        private void listen()
        {
            try
            {
                while (true)
                {
                    var client = _listener.AcceptTcpClient();
                    var stream = client.GetStream();
                    var reader = new StreamReader(stream);
                    // "GET /main HTTP/1.1": the path is the second word. The headers are skipped.
                    var requestLine = reader.ReadLine() ?? string.Empty;
                    while (!string.IsNullOrEmpty(reader.ReadLine()))
                    {
                    }
                    var parts = requestLine.Split(' ');
                    var writer = new StreamWriter(stream);
                    writer.Write("HTTP/1.1 200 OK\r\nContent-Type: text/html; charset=utf-8\r\nConnection: close\r\n\r\n");
                    _handler.Handle(parts.Length > 1 ? parts[1] : "/", writer);
                }
            }
            catch (Exception ex)
            {
                // Stopping the listener ends the loop.
                if (_listener != null)
                {
                    Debug.Log("Admin web server stopped: " + ex.Message);
                }
            }
        }

        private void OnDestroy()
        {
            if (_listener != null)
            {
                var listener = _listener;
                _listener = null;
                listener.Stop();
            }
        }
    }
}
