/*
 * Exercises RemoteControlProtocol end to end against an in-process QuizServerHost built from
 * SessionJson, plus two small helpers, QrCodeParser and ColorHelper.Lighter. Each test starts a
 * host from _session, sometimes after changing its Kind, points the protocol's Url at it, and
 * awaits protocol events through Next, which turns the first value of an event into a task that
 * fails after five seconds. A listener is always hooked before the call that raises its event, so
 * an early event is not missed. xUnit builds a new instance for each test, so the protocol,
 * session and host belong to one test, and DisposeAsync closes the protocol and then stops the
 * host.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CYTEVIO.DataTypes;
using QuizServer;
using QX.Client.Shared;
using QX.Client.Shared.Helpers;
using Xunit;
using static QX.Client.Shared.Protocol;

namespace Tests
{
    /// <summary>
    /// RemoteControlProtocol against the quiz server stand-in started in-process on a free loopback port.
    /// </summary>
    public class ProtocolTests : IAsyncLifetime
    {
        /// <summary>
        /// The counts and indexes asserted below come from here: three questions, one player, one
        /// plugin with one config, one jingle, one quiz file and three zones. Token 't1' is what
        /// ConnectAsync registers with, and agreeDisagreeTimeoutSec 1 is what
        /// OnBeginAgreeOrDisagree is expected to report.
        /// </summary>
        private const string SessionJson = @"{ 'token': 't1', 'name': 'Quiz', 'pin': '1234', 'headless': true, 'agreeDisagreeTimeoutSec': 1,
            'questions': [ { 'type': 'HeadsUp', 'index': 1, 'text': 'Q1', 'answers': [ { 'text': 'A', 'correct': true } ] },
                           { 'type': 'Match', 'index': 2, 'text': 'Q2' }, { 'type': 'Steal', 'index': 3, 'text': 'Q3' } ],
            'players': [ { 'name': 'Ann', 'keypad': 1, 'enabled': true } ],
            'plugins': [ { 'id': '11111111-1111-1111-1111-111111111111', 'name': 'Wheel', 'configs': [ { 'name': 'Easy' } ], 'selectionMode': 'MultipleSelection' } ],
            'jingles': { 'n': [ { 't': 'File', 'n': 'Start', 'p': 'intro/start.mp3' } ] },
            'quizFiles': [ { 'name': 'Monday', 'path': 'q/monday.qx' } ], 'zones': [ 'Bar', 'Hall', 'Garden' ] }";

        private readonly RemoteControlProtocol _protocol = new RemoteControlProtocol();
        /// <summary>
        /// Not readonly, so a test can change Kind before the host is started from it.
        /// </summary>
        private Session _session = Session.FromJson(SessionJson);
        /// <summary>
        /// Stays null in tests that never start a server, which is why DisposeAsync checks it.
        /// </summary>
        private QuizServerHost _host;

        public Task InitializeAsync() => Task.CompletedTask;

        public async Task DisposeAsync()
        {
            // Runs for every test, including tests that never connected, and always before the
            // host is disposed.
            await _protocol.UnregisterAndClose();
            if (_host != null)
            {
                await _host.DisposeAsync();
            }
        }

        [Fact]
        public async Task KnownTokenIsWelcomed()
        {
            await ConnectAsync();
            Assert.Equal(ConnectionState.Connected, _protocol.State);
            // Right after registration only the first question is current.
            Assert.Equal(new[] { true, false, false }, _protocol.Questions.Select(q => q.Current));
            Assert.Equal(Question.SlideType.HeadsUp, _protocol.Questions[0].Type);
            Assert.True(_protocol.Questions[0].Answers[0].Correct);
            Assert.Equal("Easy", _protocol.Plugins[0].Configs[0].Name);
            Assert.Equal(QX.Client.Shared.Plugin.TeamSelectionMode.MultipleSelection, _protocol.Plugins[0].SelectionMode);
            Assert.Equal("1234", _protocol.Pin);
            // False because this session's Kind is not Local; the Wi-Fi discovery test sets Local
            // and expects true.
            Assert.False(_protocol.OnLocalServer);
            Assert.True(_protocol.IsHeadless);
            Assert.Equal("intro/start.mp3", _protocol.SoundPadJingles.Nodes[0].Path);
        }

        [Fact]
        public async Task UnknownTokenRaisesUnknownPin()
        {
            _host = await QuizServerHost.StartAsync(_session);
            _protocol.Url = _host.Url;
            // "nobody" is not the session's token, so the server does not know it, and the event
            // hands back the same token.
            Task<string> unknown = Next<string>(h => _protocol.OnUnknownPin += h);
            await _protocol.ConnectAndRegisterRemote("nobody", false);
            Assert.Equal("nobody", await unknown);
        }

        [Fact]
        public async Task UnreachableServerThrowsAndStaysClosed()
        {
            // Nothing listens on loopback port 1, so the connect fails; State must then be Closed
            // rather than Lost, which leaves no reconnect pending.
            _protocol.Url = "http://127.0.0.1:1";
            await Assert.ThrowsAnyAsync<Exception>(() => _protocol.ConnectAndRegisterRemote("t1", false));
            Assert.Equal(ConnectionState.Closed, _protocol.State);
        }

        [Fact]
        public async Task KeyAndJingleReachTheServer()
        {
            await ConnectAsync();
            await _protocol.SendCommand(RemoteControlProtocol.RemoteControlKey.Choose1);
            await _protocol.PlayJingle("intro/start.mp3");
            // Skip(1) drops the first recorded call, the registration made by ConnectAsync; the
            // other two must appear in the order they were sent.
            Assert.Equal(new[] { "SendKey Choose1", "PlayJingle intro/start.mp3" }, _host.Calls.Skip(1));
        }

        [Fact]
        public async Task QuestionChangedMovesCurrentAndDone()
        {
            await ConnectAsync();
            Task<int> changed = Next<int>(h => _protocol.OnQuestionChanged += h);
            await _protocol.GotoQuestion(3);
            Assert.Equal(3, await changed);
            Assert.Equal(new[] { false, false, true }, _protocol.Questions.Select(q => q.Current));
            // Going to question 3 marks questions 1 and 2 as Done and leaves the current and later
            // ones not done.
            Assert.Equal(new[] { true, true, false }, _protocol.Questions.Select(q => q.Done));

            // A fresh Next is needed for each event because a completed task can't take a second
            // value.
            changed = Next<int>(h => _protocol.OnQuestionChanged += h);
            await _protocol.SendCommand(RemoteControlProtocol.RemoteControlKey.previous);
            Assert.Equal(2, await changed);
            Assert.True(_protocol.Questions[1].Current);
        }

        [Fact]
        public async Task PlayerChangesShowInTheNextPlayersList()
        {
            await ConnectAsync();
            await _protocol.AddPlayer("Bob", 2, 5);
            // Players only change when the server sends the list, so each step asks for it through
            // PlayersAsync; Single fails if Bob is missing or appears twice.
            Player bob = (await PlayersAsync()).Single(p => p.Name == "Bob");
            Assert.True(bob.Enabled);

            await _protocol.UpdatePlayer(bob.Id, "Bobby", 7, 9);
            Player bobby = (await PlayersAsync()).Single(p => p.Id == bob.Id);
            // UpdatePlayer's two numbers arrive as Keypad 7 and Score 9.
            Assert.Equal(("Bobby", 7, 9), (bobby.Name, bobby.Keypad, bobby.Score));

            await _protocol.EnablePlayer(bob.Id, false);
            Assert.False((await PlayersAsync()).Single(p => p.Id == bob.Id).Enabled);

            await _protocol.DeletePlayer(bob.Id);
            // After the delete, only Ann from the session is left.
            Assert.Equal(new[] { "Ann" }, (await PlayersAsync()).Select(p => p.Name));
        }

        [Fact]
        public async Task AgreeDisagreeBeginsWithItsTimeoutAndEndsWithASummary()
        {
            await ConnectAsync();
            Task<int> begin = Next<int>(h => _protocol.OnBeginAgreeOrDisagree += h);
            Task<AgreeDisagreeSummary> end = Next<AgreeDisagreeSummary>(h => _protocol.OnEndAgreeOrDisagree += h);
            await _protocol.StartAgreeDisagree();
            // begin carries the session's timeout of 1; the summary comes after that timeout, with
            // the single player counted as not voting.
            Assert.Equal(1, await begin);
            Assert.Equal(1, (await end).NoVote);
        }

        [Fact]
        public async Task QuizCenterRunsAQuizAndTheRemoteRegistersWithTheQuizPlayer()
        {
            // With Kind set to QuizCenter, ConnectAsync is given the quiz-center registration
            // event and so does not wait for a players list.
            _session.Kind = Session.QuizCenter;
            await ConnectAsync(h => _protocol.OnRegisteredRemoteForQuizCenter += h);
            Assert.Equal(3, _protocol.Zones.Length);
            Assert.Equal("q/monday.qx", _protocol.AvailableQuizFiles[0].Path);
            Assert.Equal("Wheel", _protocol.QuizCenterPlugins[0].Name);
            Assert.Equal("Ann", _protocol.QuizCenterPlayers[0].Name);

            // The quiz player has to be running before the remote registers again on the same
            // connection; only then are the three questions filled in.
            Task running = Next(h => _protocol.OnQuizPlayerRunning += h);
            await _protocol.QuizCenterRunQuiz("q/monday.qx", "Hall");
            await running;
            Task registered = Next(h => _protocol.OnRegisteredRemote += h);
            await _protocol.RegisterRemoteOnExistingConnection();
            await registered;
            Assert.Equal(3, _protocol.Questions.Length);
            Assert.Contains("QuizCenterRunQuiz q/monday.qx Hall", _host.Calls);
        }

        [Fact]
        public async Task ServerGoingAwayGivesLostThenUnregisterAndCloseGivesConnectionClosed()
        {
            await ConnectAsync();
            // The two-argument state event is narrowed to pass only the new state.
            Task<ConnectionState> lost = Next<ConnectionState>(h => _protocol.OnConnectionStateChanged += (old, now) => h(now));
            await _host.StopAsync();
            Assert.Equal(ConnectionState.Lost, await lost);

            Task back = Next(h => _protocol.OnRegisteredRemote += h);
            // Restarting on the same URL lets the protocol reconnect by itself; back completes
            // once it has registered again.
            _host = await QuizServerHost.StartAsync(_session, _host.Url);
            await back;
            Assert.Equal(ConnectionState.Connected, _protocol.State);

            Task closed = Next(h => _protocol.OnConnectionClosed += h);
            await _protocol.UnregisterAndClose();
            await closed;
            Assert.Equal(ConnectionState.Closed, _protocol.State);
            // The restarted host records UnregisterRemote as its last call.
            Assert.Equal("UnregisterRemote", _host.Calls.Last());
        }

        [Fact]
        public async Task WifiDiscoveryFindsALocalServerWithoutPin()
        {
            // Points discovery at loopback so the search stays on this machine; the variable is
            // process-wide and stays set after this test.
            Environment.SetEnvironmentVariable("QX_DISCOVERY_ADDRESS", "127.0.0.1");
            _session.Kind = Session.Local;
            _host = await QuizServerHost.StartAsync(_session);
            var wifi = new WifiConnection();
            Task found = Next(h => wifi.OnServerFound += h);
            wifi.StartSearch();
            await found;
            Assert.Equal(_host.Url, wifi.ConnectServerUrl);

            _protocol.Url = wifi.ConnectServerUrl;
            Task registered = Next(h => _protocol.OnRegisteredRemote += h);
            await _protocol.ConnectAndRegisterRemote("t1", false);
            await registered;
            // A Local session makes OnLocalServer true, which KnownTokenIsWelcomed checks the
            // other way.
            Assert.True(_protocol.OnLocalServer);
        }

        [Fact]
        public void QrCodeParserNeedsTokenAndName()
        {
            // Parsing succeeds only when both Token and Name are present; missing Name or text
            // that is not JSON returns false.
            Assert.True(QrCodeParser.Parse("{\"Token\":\"t1\",\"Name\":\"Quiz\"}", out string token, out string name));
            Assert.Equal(("t1", "Quiz"), (token, name));
            Assert.False(QrCodeParser.Parse("{\"Token\":\"t1\"}", out _, out _));
            Assert.False(QrCodeParser.Parse("not json", out _, out _));
        }

        [Fact]
        public void LighterMovesEachChannelTowardWhiteAndKeepsAlpha()
        {
            var c = new UniColor(100, 0, 200, 50);
            Assert.Equal(c, ColorHelper.Lighter(c, 0));
            // At 50 each channel moves halfway to 255 and is truncated: 100 becomes 177, 0 becomes
            // 127 and 200 becomes 227, while alpha stays 50.
            Assert.Equal(new UniColor(177, 127, 227, 50), ColorHelper.Lighter(c, 50));
            Assert.Equal(new UniColor(255, 255, 255, 50), ColorHelper.Lighter(c, 100));
        }

        /// <summary>
        /// Without a hook it waits for OnRegisteredRemote and for the first players list, so
        /// Players is filled before a test asserts on it.
        /// </summary>
        private async Task ConnectAsync(Action<Action> hook = null)
        {
            _host = await QuizServerHost.StartAsync(_session);
            _protocol.Url = _host.Url;
            // Both listeners are attached before ConnectAndRegisterRemote, because the events can
            // fire before that call returns.
            Task welcomed = Next(hook ?? (h => _protocol.OnRegisteredRemote += h));
            Task<Player[]> players = Next<Player[]>(h => _protocol.OnPlayersChanged += () => h(_protocol.Players));
            await _protocol.ConnectAndRegisterRemote(_session.Token, false);
            await welcomed;
            // With a custom hook, the quiz-center path, no players list is awaited.
            if (hook == null)
            {
                await players;
            }
        }

        private async Task<Player[]> PlayersAsync()
        {
            // Completes with the protocol's Players as they stand when OnPlayersChanged fires
            // after the request.
            Task<Player[]> players = Next<Player[]>(h => _protocol.OnPlayersChanged += () => h(_protocol.Players));
            await _protocol.SendPlayersAsync();
            return await players;
        }

        /// <summary>
        /// The first value the hooked event gives, within a few seconds.
        /// </summary>
        private static Task<T> Next<T>(Action<Action<T>> hook)
        {
            // RunContinuationsAsynchronously keeps the awaiting test's code off the thread that
            // raises the event.
            var source = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            // TrySetResult lets later firings of the same event pass without effect; the handler
            // stays subscribed.
            hook(value => source.TrySetResult(value));
            // An event that never comes turns into a TimeoutException after five seconds instead
            // of a hanging test.
            return source.Task.WaitAsync(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// For parameterless events: each firing completes the task with true.
        /// </summary>
        private static Task Next(Action<Action> hook) => Next<bool>(h => hook(() => h(true)));
    }
}
