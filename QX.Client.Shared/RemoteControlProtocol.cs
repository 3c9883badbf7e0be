/*
 * Keeps the remote control's link to the quiz server. ConnectAndRegisterRemote builds and starts a
 * connection, then registers with a token. The server's welcome fills the quiz data (questions,
 * plugins, players, quiz files), and each later message updates that data or raises its event.
 * Commands wrap a hub method invoked by name on the current connection and throw when there is
 * none. The _connection field is shared state: connecting, unregistering and the Closed handler
 * take or clear it, and a handler compares against it to ignore a connection already let go. State
 * runs Opening, Connected, then Lost while the automatic reconnect retries.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CYTEVIO.DataTypes;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.DependencyInjection;

namespace QX.Client.Shared
{
    /// <summary>
    /// The remote control's side of the quiz server's SignalR hub at Url + "/remote": each call is one hub
    /// invocation, each server message raises its event. The link reconnects by itself and then registers
    /// again with the stored token.
    /// </summary>
    public class RemoteControlProtocol : Protocol
    {
        /// <summary>
        /// SendCommand passes these through the Newtonsoft JSON protocol, which writes enums as
        /// numbers by default. Inserting or reordering members therefore changes the number the
        /// server gets for a key.
        /// </summary>
        public enum RemoteControlKey
        {
            FastBack,
            RefetchQuestion,
            PlayCurrentAudio,
            Choose1,
            Choose2,
            Shuffle,
            PlayAllAudio,
            Stop,
            PlayPause,
            SkipBack,
            SkipForward10,
            SkipForward25,
            next,
            previous,
            exit,
            blackout,
            normalMode,
            Enter,
            Escape
        }

        /// <summary>
        /// Sent with every registration, including the one after a reconnect.
        /// </summary>
        private const int ProtocolVersion = 1;

        /// <summary>
        /// Automatic reconnect makes one attempt per entry, waiting that long first: ten attempts
        /// over 0+1+1+2+2+5+5+10+10+30 = 66 seconds. When the last attempt fails, the connection
        /// raises Closed, which leads to the Closed handler below.
        /// </summary>
        private static readonly TimeSpan[] ReconnectDelays =
        {
            TimeSpan.Zero, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(2),
            TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(30)
        };

        private HubConnection _connection;
        /// <summary>
        /// Stored so that the Reconnected handler can register again without the caller.
        /// </summary>
        private string _token;

        public string Url { get; set; }
        public string Pin { get; private set; }
        public bool OnLocalServer { get; private set; }
        public bool IsHeadless { get; private set; }
        public Jingles SoundPadJingles { get; private set; }
        public Question[] Questions { get; private set; } = new Question[0];
        public Player[] Players { get; private set; } = new Player[0];
        public Plugin[] Plugins { get; private set; } = new Plugin[0];
        public Plugin[] QuizCenterPlugins { get; private set; } = new Plugin[0];
        public Player[] QuizCenterPlayers { get; private set; } = new Player[0];
        public AvailableQuizFile[] AvailableQuizFiles { get; private set; } = new AvailableQuizFile[0];
        public string[] Zones { get; private set; } = new string[0];

        public event Action OnRegisteredRemote;
        public event Action OnRegisteredRemoteForQuizCenter;
        public event Action OnClose;
        public event Action OnQuizCenterClose;
        public event Action OnConnectionClosed;
        public event Action OnPlayersChanged;
        public event Action OnQuizPlayerRunning;
        public event Action OnSlowConnection;
        public event Action<string> OnUnknownPin;
        public event Action<Exception> OnError;
        public event Action<int> OnQuestionChanged;
        public event Action<CountdownTick> OnCountdownTick;
        public event Action<EndQuestionSummary> OnEndQuestion;
        public event Action<int> OnBeginAgreeOrDisagree;
        public event Action<AgreeDisagreeSummary> OnEndAgreeOrDisagree;
        public event Action<TextMessage> OnShowMessage;
        public event Action<int, string, string> OnLockout;

        /// <summary>
        /// Opens a new connection to Url and registers with the token; with reconnect true it only registers
        /// again on the connection that came back. Throws when the server can't be reached.
        /// </summary>
        public async Task ConnectAndRegisterRemote(string token, bool reconnect)
        {
            // The token is stored first, so a reconnect on the new connection registers with it.
            _token = token;
            if (!reconnect)
            {
                // The field is cleared before the old connection is disposed, so the old
                // connection's Closed handler sees it no longer matches _connection. It then
                // raises no state change or events.
                HubConnection old = _connection;
                _connection = null;
                await CloseConnection(old);
                HubConnection connection = Build();
                _connection = connection;
                SetState(ConnectionState.Opening);
                try
                {
                    await connection.StartAsync();
                }
                catch
                {
                    // The field is cleared so commands throw instead of using a connection that
                    // never started. The state goes back to Closed and the caller gets the
                    // exception.
                    _connection = null;
                    await connection.DisposeAsync();
                    SetState(ConnectionState.Closed);
                    throw;
                }

                // The welcome handlers set Connected again; SetState raises nothing when the state
                // is unchanged.
                SetState(ConnectionState.Connected);
            }

            // Both paths end here. With reconnect true, the connection the automatic reconnect
            // restored is reused as it is.
            await RegisterRemoteOnExistingConnection();
        }

        public Task RegisterRemoteOnExistingConnection()
        {
            // Invoke throws InvalidOperationException when there is no connection, for example
            // after UnregisterAndClose.
            return Invoke("RegisterRemote", new RemoteControlRegistration { Token = _token, ProtocolVersion = ProtocolVersion });
        }

        public async Task UnregisterAndClose()
        {
            HubConnection connection = _connection;
            // Clearing the field first makes the Closed handler ignore this connection, and later
            // commands throw.
            _connection = null;
            try
            {
                // A null connection, or one still reconnecting, gets no UnregisterRemote call.
                if (connection?.State == HubConnectionState.Connected)
                {
                    await connection.InvokeAsync("UnregisterRemote");
                }
            }
            finally
            {
                // Runs even when UnregisterRemote throws, so the connection is always disposed;
                // that exception still reaches the caller afterwards.
                await CloseConnection(connection);
                // A connect made meanwhile owns the state now.
                if (_connection == null)
                {
                    // This path, not the Closed handler, reports the close, because the field was
                    // cleared before disposing.
                    SetState(ConnectionState.Closed);
                    OnConnectionClosed?.Invoke();
                }
            }
        }

        public Task SendCommand(RemoteControlKey key) => Invoke("SendKey", key);
        public Task GotoQuestion(int n) => Invoke("GotoQuestion", n);
        public Task StopQuizPlayer() => Invoke("StopQuizPlayer");
        public Task SendPlayersAsync() => Invoke("SendPlayers");
        public Task AddPlayer(string name, int keypad, int score) => Invoke("AddPlayer", name, keypad, score);
        public Task UpdatePlayer(Guid id, string name, int keypad, int score) => Invoke("UpdatePlayer", id, name, keypad, score);
        public Task EnablePlayer(Guid id, bool enable) => Invoke("EnablePlayer", id, enable);
        public Task DeletePlayer(Guid id) => Invoke("DeletePlayer", id);
        public Task StartPlugin(Guid id, string config, Guid[] players) => Invoke("StartPlugin", id, config, players);
        public Task StopPlugin(Guid id) => Invoke("StopPlugin", id);
        public Task PluginNext() => Invoke("PluginNext");
        public Task PluginRedo() => Invoke("PluginRedo");
        public Task QuizCenterStartPlugin(Guid id, string config, string zone, Guid[] players) => Invoke("QuizCenterStartPlugin", id, config, zone, players);
        public Task QuizCenterStopPlugin(Guid id) => Invoke("QuizCenterStopPlugin", id);
        public Task QuizCenterPluginNext() => Invoke("QuizCenterPluginNext");
        public Task QuizCenterPluginRedo() => Invoke("QuizCenterPluginRedo");
        public Task QuizCenterRunQuiz(string path, string zone) => Invoke("QuizCenterRunQuiz", path, zone);
        public Task PlayJingle(string path) => Invoke("PlayJingle", path);
        public Task StartAgreeDisagree() => Invoke("StartAgreeDisagree");

        private Task Invoke(string method, params object[] args)
        {
            // Reads the field once into a local, so a close that clears it between the check and
            // the call can't cause a null reference.
            HubConnection connection = _connection ?? throw new InvalidOperationException("Not connected to the quiz server.");
            // The returned task completes when the server has run the method, and faults when the
            // server call fails.
            return connection.InvokeCoreAsync(method, args);
        }

        private HubConnection Build()
        {
            HubConnection connection = new HubConnectionBuilder()
                .WithUrl(Url.TrimEnd('/') + "/remote")
                .AddNewtonsoftJsonProtocol()
                .WithAutomaticReconnect(ReconnectDelays)
                .Build();

            connection.Reconnecting += error => { SetState(ConnectionState.Lost); return Task.CompletedTask; };
            // Registers again on the restored connection. The state stays Lost until the server's
            // welcome sets Connected.
            connection.Reconnected += id => ConnectAndRegisterRemote(_token, true);
            // The lambda captures this connection, so Closed can tell whether it is still the
            // current one.
            connection.Closed += error => Closed(connection, error);

            connection.On<RemoteControlWelcomePackage>("RemoteControlWelcome", Welcome);
            connection.On<QuizCenterWelcomePackage>("QuizCenterWelcome", QuizCenterWelcome);
            connection.On<string>("UnknownPin", pin => OnUnknownPin?.Invoke(pin));
            connection.On<int>("QuestionChanged", QuestionChanged);
            connection.On<CountdownTick>("CountdownTick", tick => OnCountdownTick?.Invoke(tick));
            connection.On<EndQuestionSummary>("EndQuestion", summary => OnEndQuestion?.Invoke(summary));
            // Only the request's TimeoutSec reaches listeners.
            connection.On<AgreeOrDisagreeRequest>("BeginAgreeOrDisagree", request => OnBeginAgreeOrDisagree?.Invoke(request.TimeoutSec));
            connection.On<AgreeDisagreeSummary>("EndAgreeOrDisagree", summary => OnEndAgreeOrDisagree?.Invoke(summary));
            connection.On<Player[]>("Players", PlayersReceived);
            connection.On<int, string, string>("Lockout", (keypad, name, question) => OnLockout?.Invoke(keypad, name, question));
            connection.On<TextMessage>("ShowMessage", message => OnShowMessage?.Invoke(message));
            connection.On("QuizPlayerRunning", () => OnQuizPlayerRunning?.Invoke());
            connection.On("Close", () => OnClose?.Invoke());
            connection.On("QuizCenterClose", () => OnQuizCenterClose?.Invoke());
            connection.On("SlowConnection", () => OnSlowConnection?.Invoke());
            return connection;
        }

        private Task Closed(HubConnection connection, Exception error)
        {
            // A connection this object already let go of (closed by UnregisterAndClose or replaced) says nothing.
            if (connection == _connection)
            {
                _connection = null;
                SetState(ConnectionState.Closed);
                if (error != null)
                {
                    // Listeners get the error before OnConnectionClosed; a null error means the
                    // connection closed without one.
                    OnError?.Invoke(error);
                }

                OnConnectionClosed?.Invoke();
            }

            return Task.CompletedTask;
        }

        private static async Task CloseConnection(HubConnection connection)
        {
            if (connection != null)
            {
                await connection.DisposeAsync();
            }
        }

        private void Welcome(RemoteControlWelcomePackage welcome)
        {
            Pin = welcome.Pin;
            // A null or empty Pin marks a local server. RemoteControlActivity then shows only the
            // first page.
            OnLocalServer = string.IsNullOrEmpty(welcome.Pin);
            IsHeadless = welcome.IsHeadless;
            SoundPadJingles = welcome.SoundPadJingles;
            // Malformed XML makes Deserialize throw InvalidOperationException. The rest of Welcome
            // then doesn't run: no state change and no OnRegisteredRemote.
            Questions = FromXml<Question>(welcome.QuestionsXml);
            Plugins = FromXml<Plugin>(welcome.PluginsXml);
            // Used directly as a 0-based index, whereas QuestionChanged receives a 1-based number.
            MarkCurrent(welcome.CurrentQuestionIndex);
            // After an automatic reconnect, this call moves the state from Lost back to Connected.
            SetState(ConnectionState.Connected);
            OnRegisteredRemote?.Invoke();
        }

        private void QuizCenterWelcome(QuizCenterWelcomePackage welcome)
        {
            // Null arrays from the server are replaced by empty ones, so readers never get null.
            AvailableQuizFiles = welcome.AvailableQuizFiles ?? new AvailableQuizFile[0];
            Zones = welcome.Zones ?? new string[0];
            QuizCenterPlugins = welcome.Plugins ?? new Plugin[0];
            QuizCenterPlayers = welcome.Players ?? new Player[0];
            SetState(ConnectionState.Connected);
            OnRegisteredRemoteForQuizCenter?.Invoke();
        }

        /// <summary>
        /// n is 1-based: question n becomes current and the ones before it done.
        /// </summary>
        private void QuestionChanged(int n)
        {
            // Example: n = 3 gives index 2, so slides 0 and 1 become Done and slide 2 Current. n =
            // 0 leaves nothing current or done. An n past the end marks every slide Done and none
            // Current.
            MarkCurrent(n - 1);
            OnQuestionChanged?.Invoke(n);
        }

        private void MarkCurrent(int index)
        {
            for (int i = 0; i < Questions.Length; i++)
            {
                // Changes the Question objects in place, so anyone holding the Questions array
                // sees the new flags.
                Questions[i].Current = i == index;
                Questions[i].Done = i < index;
            }
        }

        private void PlayersReceived(Player[] players)
        {
            // The whole array is replaced, never merged, and a null becomes an empty array.
            Players = players ?? new Player[0];
            OnPlayersChanged?.Invoke();
        }

        /// <summary>
        /// XmlSerializer expects the default array root element for T[], for example
        /// ArrayOfQuestion for Question.
        /// </summary>
        private static T[] FromXml<T>(string xml)
        {
            if (string.IsNullOrEmpty(xml))
            {
                return new T[0];
            }

            using var reader = new StringReader(xml);
            return (T[])new XmlSerializer(typeof(T[])).Deserialize(reader);
        }
    }
}
