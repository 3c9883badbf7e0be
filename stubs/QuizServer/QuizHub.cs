// Stand-in for the quiz server and the quiz player / quiz center behind it: the hub the remotes call.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Serialization;
using CYTEVIO.DataTypes;
using Microsoft.AspNetCore.SignalR;
using QX.Client.Shared;
using static QX.Client.Shared.RemoteControlProtocol;

namespace QuizServer
{
    /// <summary>
    /// Does the plain work each call asks of the quiz player or quiz center, on the host's session.
    /// </summary>
    public class QuizHub : Hub
    {
        private readonly QuizServerHost _host;
        private readonly Session _session;

        public QuizHub(QuizServerHost host)
        {
            _host = host;
            _session = host.Session;
        }

        private IClientProxy Remotes => Clients.Group(QuizServerHost.Remotes);

        public async Task RegisterRemote(RemoteControlRegistration registration)
        {
            _host.Record($"RegisterRemote {registration.Token}");
            if (registration.Token != _session.Token)
            {
                await Clients.Caller.SendAsync("UnknownPin", registration.Token);
                return;
            }

            await Groups.AddToGroupAsync(Context.ConnectionId, QuizServerHost.Remotes);
            if (_session.Kind == Session.QuizCenter && !_session.QuizPlayerRunning)
            {
                await Clients.Caller.SendAsync("QuizCenterWelcome", new QuizCenterWelcomePackage
                {
                    AvailableQuizFiles = _session.QuizFiles, Zones = _session.Zones, Plugins = _session.Plugins, Players = _session.Players.ToArray(),
                });
                return;
            }

            await Clients.Caller.SendAsync("RemoteControlWelcome", new RemoteControlWelcomePackage
            {
                SecretToken = _session.Token,
                Pin = _session.Kind == Session.Local ? null : _session.Pin,
                QuestionsXml = ToXml(_session.Questions.Select(Displayable).ToArray()),
                PluginsXml = ToXml(_session.Plugins),
                CurrentQuestionIndex = _session.CurrentQuestion,
                SoundPadJingles = _session.Jingles,
                IsHeadless = _session.Headless,
            });
            await Clients.Caller.SendAsync("Players", _session.Players.ToArray());
        }

        public Task UnregisterRemote()
        {
            _host.Record("UnregisterRemote");
            return Groups.RemoveFromGroupAsync(Context.ConnectionId, QuizServerHost.Remotes);
        }

        public Task SendKey(RemoteControlKey key)
        {
            _host.Record($"SendKey {key}");
            int n = _session.CurrentQuestion + 1;
            return key == RemoteControlKey.next ? Goto(n + 1) : key == RemoteControlKey.previous ? Goto(n - 1) : Task.CompletedTask;
        }

        public Task GotoQuestion(int n)
        {
            _host.Record($"GotoQuestion {n}");
            return Goto(n);
        }

        public Task StopQuizPlayer()
        {
            _host.Record("StopQuizPlayer");
            _session.QuizPlayerRunning = false;
            return Remotes.SendAsync("Close");
        }

        public Task SendPlayers()
        {
            _host.Record("SendPlayers");
            lock (_session)
            {
                return Clients.Caller.SendAsync("Players", _session.Players.ToArray());
            }
        }

        public void AddPlayer(string name, int keypad, int score)
        {
            _host.Record($"AddPlayer {name} {keypad} {score}");
            lock (_session)
            {
                _session.Players.Add(new Player { Id = Guid.NewGuid(), Name = name, Keypad = keypad, Score = score, Enabled = true });
            }
        }

        public void UpdatePlayer(Guid id, string name, int keypad, int score)
        {
            _host.Record($"UpdatePlayer {id} {name} {keypad} {score}");
            lock (_session)
            {
                foreach (Player player in _session.Players.Where(p => p.Id == id))
                {
                    player.Name = name;
                    player.Keypad = keypad;
                    player.Score = score;
                }
            }
        }

        public void EnablePlayer(Guid id, bool enable)
        {
            _host.Record($"EnablePlayer {id} {enable}");
            lock (_session)
            {
                _session.Players.Where(p => p.Id == id).ToList().ForEach(p => p.Enabled = enable);
            }
        }

        public void DeletePlayer(Guid id)
        {
            _host.Record($"DeletePlayer {id}");
            lock (_session)
            {
                _session.Players.RemoveAll(p => p.Id == id);
            }
        }

        public void StartPlugin(Guid id, string config, Guid[] players) => _host.Record($"StartPlugin {id} {config} {string.Join(" ", players)}");
        public void StopPlugin(Guid id) => _host.Record($"StopPlugin {id}");
        public void PluginNext() => _host.Record("PluginNext");
        public void PluginRedo() => _host.Record("PluginRedo");
        public void QuizCenterStartPlugin(Guid id, string config, string zone, Guid[] players) => _host.Record($"QuizCenterStartPlugin {id} {config} {zone} {string.Join(" ", players)}");
        public void QuizCenterStopPlugin(Guid id) => _host.Record($"QuizCenterStopPlugin {id}");
        public void QuizCenterPluginNext() => _host.Record("QuizCenterPluginNext");
        public void QuizCenterPluginRedo() => _host.Record("QuizCenterPluginRedo");
        public void PlayJingle(string path) => _host.Record($"PlayJingle {path}");

        public Task QuizCenterRunQuiz(string path, string zone)
        {
            _host.Record($"QuizCenterRunQuiz {path} {zone}");
            _session.QuizPlayerRunning = true;
            return Clients.Caller.SendAsync("QuizPlayerRunning");
        }

        /// <summary>
        /// Begins the vote now and ends it after the session's timeout; nobody at the stand-in votes, so every
        /// enabled player counts as no vote.
        /// </summary>
        public async Task StartAgreeDisagree()
        {
            _host.Record("StartAgreeDisagree");
            Question current = _session.Questions.ElementAtOrDefault(_session.CurrentQuestion);
            await Remotes.SendAsync("BeginAgreeOrDisagree", new AgreeOrDisagreeRequest
            {
                Identity = Guid.NewGuid(), TimeoutSec = _session.AgreeDisagreeTimeoutSec, Title = _session.Name, Question = current?.Text,
            });
            IHubContext<QuizHub> hub = _host.Hub;
            int noVote = _session.Players.Count(p => p.Enabled);
            _ = Task.Delay(TimeSpan.FromSeconds(_session.AgreeDisagreeTimeoutSec)).ContinueWith(_ =>
                hub.Clients.Group(QuizServerHost.Remotes).SendAsync("EndAgreeOrDisagree", new AgreeDisagreeSummary { NoVote = noVote }));
        }

        /// <summary>
        /// n is 1-based; outside the questions nothing moves.
        /// </summary>
        private Task Goto(int n)
        {
            if (n < 1 || n > _session.Questions.Length)
            {
                return Task.CompletedTask;
            }

            _session.CurrentQuestion = n - 1;
            return Remotes.SendAsync("QuestionChanged", n);
        }

        /// <summary>
        /// The quiz player shows each answer's text unless the session gives other wording.
        /// </summary>
        private static Question Displayable(Question question)
        {
            if (question.DisplayableAnswers.Length == 0)
            {
                question.DisplayableAnswers = question.Answers.Length > 0 ? question.Answers.Select(a => a.Text).ToArray()
                    : string.IsNullOrEmpty(question.CorrectAnswer) ? new string[0] : new[] { question.CorrectAnswer };
            }

            return question;
        }

        private static string ToXml<T>(T[] items)
        {
            using var writer = new StringWriter();
            new XmlSerializer(typeof(T[])).Serialize(writer, items);
            return writer.ToString();
        }
    }
}
