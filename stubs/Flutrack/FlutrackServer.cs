// Stand-in for the flutrack web API at Constant.BaseUrl, which can't be reached here: a small HTTP
// server on loopback that answers GET /?time=N, also as a proxy's absolute request target, with the
// reports of a JSON file whose tweet_date (unix seconds) lies within the last N days.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Flutrack
{
    public class FlutrackServer
    {
        private readonly TcpListener _listener;
        private readonly string _reportsFile;

        public FlutrackServer(string reportsFile, int port)
        {
            _reportsFile = reportsFile;
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _ = AnswerAsync();
        }

        public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

        public void Stop() => _listener.Stop();

        private async Task AnswerAsync()
        {
            while (true)
            {
                using var client = await _listener.AcceptTcpClientAsync();
                var stream = client.GetStream();
                var reader = new StreamReader(stream);
                var match = Regex.Match(await reader.ReadLineAsync() ?? "", @"^GET \S*/\?time=(\d+) ");
                while (!string.IsNullOrEmpty(await reader.ReadLineAsync()))
                {
                }

                var body = Encoding.UTF8.GetBytes(match.Success ? Reports(int.Parse(match.Groups[1].Value)) : "");
                var status = match.Success ? "200 OK" : "404 Not Found";
                await stream.WriteAsync(Encoding.ASCII.GetBytes(
                    $"HTTP/1.1 {status}\r\nContent-Type: application/json\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n"));
                await stream.WriteAsync(body);
            }
        }

        private string Reports(int days)
        {
            var since = DateTimeOffset.UtcNow.AddDays(-days).ToUnixTimeSeconds();
            var reports = JsonNode.Parse(File.ReadAllText(_reportsFile)).AsArray();
            return new JsonArray(reports.Where(r => (long)r["tweet_date"] >= since).Select(r => r.DeepClone()).ToArray()).ToJsonString();
        }

        /// <summary>
        /// Arguments: the reports file and the port.
        /// </summary>
        public static void Main(string[] args)
        {
            var server = new FlutrackServer(args[0], int.Parse(args[1]));
            Console.WriteLine($"flutrack stand-in on 127.0.0.1:{server.Port}");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
