/*
 * Runs discovery in the background. StartSearch starts SearchAsync without awaiting it, and
 * results come back only through events: OnServerFound once ConnectServerUrl is set, or
 * OnShowMessage with a text when no reply arrives within five seconds or any step throws.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace QX.Client.Shared
{
    /// <summary>
    /// Finds the quiz player's own server on the local network: one UDP datagram to the discovery port,
    /// broadcast (or sent to QX_DISCOVERY_ADDRESS when set); the reply is the server's URL.
    /// </summary>
    public class WifiConnection
    {
        public const int DiscoveryPort = 47321;
        public const string DiscoveryRequest = "QX-DISCOVER";
        private const int ReplyTimeoutMs = 5000;

        public event Action OnServerFound;
        public event Action<string> OnShowMessage;

        public string ConnectServerUrl { get; private set; }

        public void StartSearch()
        {
            // SearchAsync catches every exception itself, so the discarded task never faults.
            _ = SearchAsync();
        }

        private async Task SearchAsync()
        {
            try
            {
                string address = Environment.GetEnvironmentVariable("QX_DISCOVERY_ADDRESS");
                // An unparsable QX_DISCOVERY_ADDRESS throws FormatException, which the catch turns
                // into a message.
                IPAddress target = string.IsNullOrEmpty(address) ? IPAddress.Broadcast : IPAddress.Parse(address);
                // Port 0 lets the system pick a free local port, where the reply must arrive.
                using var udp = new UdpClient(new IPEndPoint(IPAddress.IsLoopback(target) ? IPAddress.Loopback : IPAddress.Any, 0));
                udp.EnableBroadcast = true;
                byte[] request = Encoding.UTF8.GetBytes(DiscoveryRequest);
                await udp.SendAsync(request, request.Length, new IPEndPoint(target, DiscoveryPort));

                Task<UdpReceiveResult> receive = udp.ReceiveAsync();
                // WhenAny returns the delay task when no datagram arrives within 5000 ms. The
                // pending receive ends when udp is disposed.
                if (await Task.WhenAny(receive, Task.Delay(ReplyTimeoutMs)) != receive)
                {
                    OnShowMessage?.Invoke("No quiz server found on the local network.");
                    return;
                }

                // Only the first datagram counts; its text is trimmed and used as the URL without
                // any check.
                ConnectServerUrl = Encoding.UTF8.GetString((await receive).Buffer).Trim();
                OnServerFound?.Invoke();
            }
            catch (Exception exc)
            {
                OnShowMessage?.Invoke(exc.Message);
            }
        }
    }
}
