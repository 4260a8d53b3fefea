// Stand-in for the lan-game club server, which can't be had here: own code, written from the calls
// of RgAuthWcf/src/API. It serves lan-game-data.json over HTTP on a given port and over HTTPS
// at 127.0.0.1:2556 (the local address LanGameAPILan names), with a self-signed certificate that
// openssl makes at its start. While it runs, that certificate stands in Mono's trust folder of the
// user, as the club server's own certificate is trusted on a club computer. Only the routes the
// libraries call are served.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading.Tasks;

namespace LanGameServer
{
    public class LanGameStub : IDisposable
    {
        public const int LocalPort = 2556;
        private readonly string key;
        private readonly JObject data;
        private readonly TcpListener http;
        private readonly TcpListener https;
        private readonly X509Certificate2 certificate;
        private string trusted;

        /// <summary>
        /// Starts listening at once: HTTP on port (0 picks a free one, see Port) and HTTPS at
        /// 127.0.0.1:2556. Requests to /public_api must carry key as X-API-KEY.
        /// </summary>
        public LanGameStub(int port, string key)
        {
            this.key = key;
            data = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lan-game-data.json")));
            certificate = MakeCertificate();
            http = new TcpListener(IPAddress.Loopback, port);
            https = new TcpListener(IPAddress.Loopback, LocalPort);
            http.Start();
            https.Start();
            Task.Run(() => Accept(http, false));
            Task.Run(() => Accept(https, true));
        }

        public int Port => ((IPEndPoint)http.LocalEndpoint).Port;

        public void Dispose()
        {
            http.Stop();
            https.Stop();
            File.Delete(trusted);
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            string key = args.Length > 1 ? args[1] : "test-key";
            using (var stub = new LanGameStub(port, key))
            {
                Console.WriteLine("lan-game stand-in: http://127.0.0.1:" + stub.Port + " key " + key + ", https://127.0.0.1:" + LocalPort + "; Enter stops it");
                Console.ReadLine();
            }
        }

        private async Task Accept(TcpListener listener, bool secure)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => Serve(client, secure));
            }
        }

        private async Task Serve(TcpClient client, bool secure)
        {
            using (client)
            {
                try
                {
                    Stream stream = client.GetStream();
                    if (secure)
                    {
                        var ssl = new SslStream(stream);
                        await ssl.AuthenticateAsServerAsync(certificate, false, SslProtocols.Tls12, false);
                        stream = ssl;
                    }
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string[] request = (await reader.ReadLineAsync() ?? "").Split(' ');
                    string apiKey = null;
                    string line;
                    while (!string.IsNullOrEmpty(line = await reader.ReadLineAsync()))
                    {
                        int colon = line.IndexOf(':');
                        if (colon > 0 && line.Substring(0, colon).Trim().Equals("X-API-KEY", StringComparison.OrdinalIgnoreCase))
                        {
                            apiKey = line.Substring(colon + 1).Trim();
                        }
                    }
                    var (status, body) = Answer(request.Length > 1 ? request[1] : "/", apiKey);
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    string head = "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : "Error") + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    await stream.WriteAsync(headBytes, 0, headBytes.Length);
                    await stream.WriteAsync(bytes, 0, bytes.Length);
                    await stream.FlushAsync();
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("lan-game stand-in: " + ex.Message);
                }
            }
        }

        private (int, string) Answer(string target, string apiKey)
        {
            string[] parts = target.Split(new[] { '?' }, 2);
            var query = (parts.Length > 1 ? parts[1] : "").Split('&').Select(x => x.Split(new[] { '=' }, 2)).Where(x => x.Length == 2).ToDictionary(x => x[0], x => x[1]);
            if (parts[0] == "/F5/ShowConfig")
            {
                return (200, data["config"].ToString(Formatting.None));
            }
            if (!parts[0].StartsWith("/public_api/"))
            {
                return (404, "{\"status\":false,\"error\":\"not found\"}");
            }
            if (apiKey != key)
            {
                return (401, "{\"status\":false,\"error\":\"wrong X-API-KEY\"}");
            }
            switch (parts[0])
            {
                case "/public_api/tariffs/types_groups/list":
                    return (200, Envelope(data["tariffs"]));
                case "/public_api/guests/sessions":
                    int limit = query.TryGetValue("page_limit", out string l) ? int.Parse(l) : 100;
                    int page = query.TryGetValue("page", out string p) ? int.Parse(p) : 1;
                    return (200, Envelope(new JArray(data["sessions"].Skip(Math.Max(page - 1, 0) * limit).Take(limit))));
                default:
                    return (404, "{\"status\":false,\"error\":\"not found\"}");
            }
        }

        private static string Envelope(JToken value)
        {
            return new JObject { ["status"] = true, ["data"] = value }.ToString(Formatting.None);
        }

        // openssl writes a key and a self-signed certificate for 127.0.0.1 into a PKCS#12 file.
        private X509Certificate2 MakeCertificate()
        {
            string dir = Path.Combine(Path.GetTempPath(), "lan-game-stub-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string key = Path.Combine(dir, "key.pem"), pem = Path.Combine(dir, "cert.pem"), pfx = Path.Combine(dir, "cert.pfx");
            Run("req -x509 -newkey rsa:2048 -nodes -days 2 -subj /CN=127.0.0.1 -addext subjectAltName=IP:127.0.0.1 -keyout \"" + key + "\" -out \"" + pem + "\" -batch");
            Run("pkcs12 -export -inkey \"" + key + "\" -in \"" + pem + "\" -out \"" + pfx + "\" -passout pass:stub -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1");
            var result = new X509Certificate2(pfx, "stub", X509KeyStorageFlags.Exportable);
            string trust = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "new-certs", "Trust");
            Directory.CreateDirectory(trust);
            trusted = Path.Combine(trust, Run("x509 -subject_hash -noout -in \"" + pem + "\"").Trim() + ".0");
            File.Copy(pem, trusted, true);
            Directory.Delete(dir, true);
            return result;
        }

        private static string Run(string arguments)
        {
            var start = new ProcessStartInfo("openssl", arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                {
                    throw new InvalidOperationException("openssl " + arguments + ": " + error);
                }
                return output;
            }
        }
    }
}
