// Stand-in for the quiz server and the quiz player / quiz center behind it: the server, in-process or run by Program.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CYTEVIO.DataTypes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QX.Client.Shared;

namespace QuizServer
{
    /// <summary>
    /// Serves the session's hub at /remote on loopback; a local session also answers discovery datagrams on
    /// 127.0.0.1. Every hub call received is kept and printed as one line.
    /// </summary>
    public sealed class QuizServerHost : IAsyncDisposable
    {
        public const string Remotes = "remotes";

        private readonly List<string> _calls = new List<string>();
        private WebApplication _app;
        private UdpClient _discovery;

        private QuizServerHost(Session session)
        {
            Session = session;
        }

        internal Session Session { get; }
        internal IHubContext<QuizHub> Hub { get; private set; }

        public string Url { get; private set; }
        public string QrText => JsonConvert.SerializeObject(new { Session.Token, Session.Name });

        public IReadOnlyList<string> Calls
        {
            get
            {
                lock (_calls)
                {
                    return _calls.ToArray();
                }
            }
        }

        public static async Task<QuizServerHost> StartAsync(Session session, string url = "http://127.0.0.1:0")
        {
            var host = new QuizServerHost(session);
            WebApplicationBuilder builder = WebApplication.CreateBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            builder.Services.AddSingleton<IHostLifetime, PlainLifetime>();
            builder.Services.Configure<HostOptions>(o => o.ShutdownTimeout = TimeSpan.FromSeconds(1));
            builder.Services.AddSingleton(host);
            builder.Services.AddSignalR().AddNewtonsoftJsonProtocol();
            host._app = builder.Build();
            host._app.MapHub<QuizHub>("/remote");
            await host._app.StartAsync();
            host.Url = host._app.Urls.First();
            host.Hub = host._app.Services.GetRequiredService<IHubContext<QuizHub>>();
            if (session.Kind == Session.Local)
            {
                host._discovery = new UdpClient(new IPEndPoint(IPAddress.Loopback, WifiConnection.DiscoveryPort));
                _ = host.AnswerDiscovery(host._discovery);
            }

            return host;
        }

        /// <summary>
        /// The people at the quiz: lockout K NAME QUESTION, tick MS POINTS, endquestion C I N, message TEXT, close,
        /// quizcenterclose.
        /// </summary>
        public Task CommandAsync(string line)
        {
            string[] w = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            IClientProxy remotes = Hub.Clients.Group(Remotes);
            switch (w.FirstOrDefault())
            {
                case "lockout":
                    return remotes.SendAsync("Lockout", int.Parse(w[1]), w[2], w.Length > 3 ? w[3] : string.Empty);
                case "tick":
                    return remotes.SendAsync("CountdownTick", new CountdownTick { TimeLeftMs = int.Parse(w[1]), Points = int.Parse(w[2]) });
                case "endquestion":
                    return remotes.SendAsync("EndQuestion", new EndQuestionSummary { Correct = int.Parse(w[1]), Incorrect = int.Parse(w[2]), NoVote = int.Parse(w[3]) });
                case "message":
                    return remotes.SendAsync("ShowMessage", new TextMessage { Message = line.Trim().Substring("message".Length).Trim() });
                case "close":
                    return remotes.SendAsync("Close");
                case "quizcenterclose":
                    return remotes.SendAsync("QuizCenterClose");
                default:
                    Console.WriteLine($"unknown command: {line}");
                    return Task.CompletedTask;
            }
        }

        public async Task StopAsync()
        {
            _discovery?.Dispose();
            _discovery = null;
            if (_app != null)
            {
                // As a server that goes away: it takes no new connection, not even a reconnect, and drops the ones it has.
                await _app.Services.GetRequiredService<IServer>().StopAsync(new CancellationToken(true));
                await _app.StopAsync();
                await _app.DisposeAsync();
                _app = null;
            }
        }

        public async ValueTask DisposeAsync()
        {
            await StopAsync();
        }

        internal void Record(string line)
        {
            lock (_calls)
            {
                _calls.Add(line);
            }

            Console.WriteLine(line);
        }

        private async Task AnswerDiscovery(UdpClient udp)
        {
            byte[] reply = Encoding.UTF8.GetBytes(Url);
            try
            {
                while (true)
                {
                    UdpReceiveResult request = await udp.ReceiveAsync();
                    if (Encoding.UTF8.GetString(request.Buffer) == WifiConnection.DiscoveryRequest)
                    {
                        await udp.SendAsync(reply, reply.Length, request.RemoteEndPoint);
                    }
                }
            }
            catch (ObjectDisposedException)
            {
            }
            catch (SocketException)
            {
            }
        }

        /// <summary>
        /// No console signal handling: in tests the host is one of many, and run by Program Ctrl+C simply ends it.
        /// </summary>
        private sealed class PlainLifetime : IHostLifetime
        {
            public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;
            public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
        }
    }
}
