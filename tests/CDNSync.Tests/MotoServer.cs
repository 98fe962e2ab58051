/*
 * Starts moto's S3 server as a child process on a free loopback port, waits until it answers HTTP,
 * and kills it on Dispose. Through MotoCollection, xUnit shares one instance among the test
 * classes of the "moto" collection and runs those classes one at a time. That matters because the
 * public constructor points the process-wide AWS_ENDPOINT_URL at this server once it is ready.
 */
namespace CDNSync.Tests
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Sockets;
    using System.Threading;
    using System.Xml.Linq;
    using Xunit;

    /// <summary>
    /// Runs moto's S3 server on a free loopback port until disposed.
    /// </summary>
    public sealed class MotoServer : IDisposable
    {
        private readonly Process process;

        public MotoServer() : this(false)
        {
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL", Url);
        }

        internal MotoServer(bool rejectUnknownKeys)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // Port 0 lets the OS pick a free port, and the listener is stopped so that moto can
            // bind to that port.
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port;
            var start = new ProcessStartInfo("moto_server", "-H 127.0.0.1 -p " + port) { RedirectStandardError = true, RedirectStandardOutput = true };
            if (rejectUnknownKeys)
            {
                // Makes moto check credentials from the very first request, so the unknown test
                // keys are refused.
                start.Environment["INITIAL_NO_AUTH_ACTION_COUNT"] = "0";
            }
            process = Process.Start(start);
            // Both redirected streams are drained so that full pipes cannot block the server.
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();
            // Any HTTP answer means the server is ready. A refused connection surfaces from Result
            // as an AggregateException and is retried every 200 ms, up to 101 attempts. After
            // that, or once moto has exited, the exception escapes.
            for (var tries = 0; ; tries++)
            {
                try
                {
                    Http.GetAsync(Url).Result.Dispose();
                    return;
                }
                catch (AggregateException) when (tries < 100 && !process.HasExited)
                {
                    Thread.Sleep(200);
                }
            }
        }

        public static HttpClient Http { get; } = new HttpClient();

        public string Url { get; }

        public HttpResponseMessage Get(string path)
        {
            return Http.GetAsync(Url + "/" + path).Result;
        }

        public List<string> Keys(string bucketName)
        {
            var listing = XDocument.Parse(Get(bucketName).Content.ReadAsStringAsync().Result);
            // Matching on the local name skips the namespace of S3's listing XML.
            return listing.Descendants().Where(e => e.Name.LocalName == "Key").Select(e => e.Value).ToList();
        }

        public void Dispose()
        {
            // Kill(true) ends the whole process tree, not just moto_server itself.
            process.Kill(true);
            process.WaitForExit();
        }
    }

    [CollectionDefinition("moto")]
    public class MotoCollection : ICollectionFixture<MotoServer>
    {
    }
}
