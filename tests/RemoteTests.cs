/*
 * Drives the VirtualRemote app's connect screen, remote page, questions page and players page
 * through the Host, Ui, Hud and AppDriver helpers against QuizServerHost instances. Each test
 * connects with AppDriver.ConnectAsync or the connect menu, waits for the expected activity, taps
 * or types on views by id, and then checks the text from Ui.Screen, toasts, HUD messages and the
 * server's Calls log. Connection.Instance is shared between tests, so a test leaves with the
 * connection closed or back on MainActivity, and Dispose resets the host. Waits poll with
 * AppDriver.WaitFor because the app reacts to server messages asynchronously.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using AndroidStandIn;
using QuizServer;
using QX.Client.Shared;
using VirtualRemote;
using Xunit;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace Tests
{
    /// <summary>
    /// Connect, the remote, questions and players pages, each from MainActivity against its own quiz
    /// server stand-in.
    /// </summary>
    public class RemoteTests : IDisposable
    {
        /// <summary>
        /// Resets the app's host after every test so the next one starts from MainActivity.
        /// </summary>
        public void Dispose() => Host.Reset();

        /// <summary>
        /// more is inserted as written, so it must be valid JSON members; Json("t1", "Pub", "'pin':
        /// '1'") gives { 'token': 't1', 'name': 'Pub', 'pin': '1' }.
        /// </summary>
        private static string Json(string token, string name, string more) =>
            $"{{ 'token': '{token}', 'name': '{name}', {more} }}";

        private static string Title(string toolbar) => ((Toolbar)Ui.Find(toolbar)).Title;

        private static string Str(int id) => AppDriver.Str(id);

        private static void Connect() => Ui.Menu("toolbar_action_connect");

        /// <summary>Back from the remote screen, which closes the connection before the next Connect.</summary>
        private static void Leave()
        {
            Host.Back();
            // The activity can change before the connection has finished closing, so both
            // conditions are awaited.
            AppDriver.WaitFor(() => Host.Current is MainActivity && Connection.Instance.State == Protocol.ConnectionState.Closed);
        }

        [Fact]
        public async Task ConnectOpensTheRemoteOrShowsWhyNot()
        {
            string pub = Json("t1", "Pub", "'pin': '1'");
            await using QuizServerHost server = await AppDriver.ConnectAsync(pub);
            AppDriver.WaitFor(() => Host.Current is RemoteControlActivity);
            // A normal session gives five pager pages; the headless one below gives four, and the
            // local Wi-Fi one gives one.
            Assert.Contains("remotecontrolpager: page 0 of 5", Ui.Screen());
            Leave();

            // With its server stopped, Connect shows an error in the HUD and leaves the app on
            // MainActivity.
            await server.StopAsync();
            Connect();
            AppDriver.WaitFor(() => Hud.Kind == "error");
            Assert.IsType<MainActivity>(Host.Current);
            // A server on the old URL makes Connect work again without any change to the settings.
            await using QuizServerHost again = await QuizServerHost.StartAsync(Session.FromJson(pub), server.Url);
            Connect();
            AppDriver.WaitFor(() => Host.Current is RemoteControlActivity);
            Leave();

            // This server knows only token t2, but the selected entry is still Pub's, so the error
            // names Pub.
            await using QuizServerHost attic = await QuizServerHost.StartAsync(Session.FromJson(Json("t2", "Attic", "'pin': '2', 'headless': true")));
            AppDriver.SetServerUrl(attic.Url);
            Connect();
            AppDriver.WaitFor(() => Hud.Kind == "error");
            Assert.Equal(string.Format(Str(Resource.String.message_unknown_pin), "Pub"), Hud.Message);
            // Scanning adds Attic as the second list entry, and selecting it switches the token
            // for the next Connect.
            AppDriver.Scan("t2", "Attic");
            Ui.Item("remoteControlRecyclerView", 1);
            Connect();
            AppDriver.WaitFor(() => Host.Current is RemoteControlActivity);
            Assert.Contains("remotecontrolpager: page 0 of 4", Ui.Screen());
            Leave();

            Environment.SetEnvironmentVariable("QX_DISCOVERY_ADDRESS", "127.0.0.1");
            // "wifi" as the server URL makes Connect search for a server instead of using a fixed
            // address.
            AppDriver.SetServerUrl("wifi");
            AppDriver.Scan("t3", "Den");
            Ui.Item("remoteControlRecyclerView", 2);
            // Holding the discovery port lets the test answer discovery requests itself.
            using (var unreachable = new UdpClient(new IPEndPoint(IPAddress.Loopback, WifiConnection.DiscoveryPort)))
            {
                // A server found on Wi-Fi that can't be reached shows its error, and Connect works again.
                for (int i = 0; i < 2; i++)
                {
                    // Each Connect sends a discovery request; the reply names port 1, which can't
                    // be reached, so an error follows, and the second round shows that Connect
                    // still works after a failed attempt.
                    Connect();
                    UdpReceiveResult request = await unreachable.ReceiveAsync().WaitAsync(TimeSpan.FromSeconds(5));
                    await unreachable.SendAsync(Encoding.UTF8.GetBytes("http://127.0.0.1:1"), request.RemoteEndPoint);
                    AppDriver.WaitFor(() => Hud.Kind == "error");
                }
            }
            // Started only after the using block has released the discovery port; the local kind
            // is what lets discovery find it.
            await using QuizServerHost den = await QuizServerHost.StartAsync(Session.FromJson(Json("t3", "Den", "'kind': 'local'")));
            Connect();
            AppDriver.WaitFor(() => Host.Current is RemoteControlActivity);
            Assert.Contains("remotecontrolpager: page 0 of 1", Ui.Screen());
            // A server found over Wi-Fi titles the toolbar "Wi-Fi" instead of a PIN.
            Assert.Equal("Wi-Fi", Title("remoteControl_toolbar"));
            Assert.Contains("RegisterRemote t3", den.Calls);
        }

        [Fact]
        public async Task RemotePageSendsKeysFollowsTheLinkAndExits()
        {
            string json = Json("t1", "Pub", "'pin': '4711'");
            await using QuizServerHost server = await AppDriver.ConnectAsync(json);
            AppDriver.WaitFor(() => Host.Current is RemoteControlActivity);
            // The toolbar title is "PIN: " followed by the session's pin.
            Assert.Equal("PIN: 4711", Title("remoteControl_toolbar"));

            // Tap order matches the order of the expected keys below, one key for each button.
            string[] buttons = { "buttonFastBack", "buttonReload", "buttonReplayAudio", "buttonAnswer1", "buttonAnswer2", "buttonShuffle",
                "buttonPlayAudio", "buttonStop", "buttonPlayPause", "buttonSkipBack", "buttonSkipForward", "buttonSkipForwardMore" };
            foreach (string button in buttons)
            {
                Ui.Tap(button);
            }
            // Substring(8) removes the "SendKey " prefix.
            string[] Keys() => server.Calls.Where(c => c.StartsWith("SendKey ")).Select(c => c.Substring(8)).ToArray();
            // Taps may be sent asynchronously, so all twelve keys are awaited before the order is
            // compared.
            AppDriver.WaitFor(() => Keys().Length == 12);
            Assert.Equal(new[] { "FastBack", "RefetchQuestion", "PlayCurrentAudio", "Choose1", "Choose2", "Shuffle", "PlayAllAudio", "Stop",
                "PlayPause", "SkipBack", "SkipForward10", "SkipForward25" }, Keys());

            await server.StopAsync();
            // A lost connection disables every button and adds the connection-lost text to the
            // title.
            AppDriver.WaitFor(() => buttons.All(b => !Ui.Find(b).Enabled));
            Assert.Equal("PIN: 4711 - " + Str(Resource.String.remote_connectionlost), Title("remoteControl_toolbar"));
            await using QuizServerHost back = await QuizServerHost.StartAsync(Session.FromJson(json), server.Url);
            // Waits up to 8000 ms so the app has time to reconnect on its own to the server on the
            // same URL.
            AppDriver.WaitFor(() => buttons.All(b => Ui.Find(b).Enabled), 8000);
            Assert.Equal("PIN: 4711", Title("remoteControl_toolbar"));

            // Exiting asks first; Yes returns to MainActivity, and the restarted server records
            // StopQuizPlayer.
            Ui.Menu("action_exitquizcenter");
            Assert.Contains(Str(Resource.String.remote_askexit_message), Ui.Screen());
            Ui.Dialog(true);
            AppDriver.WaitFor(() => Host.Current is MainActivity);
            Assert.Contains("StopQuizPlayer", back.Calls);
        }

        [Fact]
        public async Task QuestionsPageFollowsAndMovesTheQuiz()
        {
            // The first two questions carry question numbers and correct answers; the third, a
            // Steal, has neither.
            await using QuizServerHost server = await AppDriver.ConnectAsync(Json("t1", "Pub", @"'pin': '1', 'questions': [
                { 'type': 'HeadsUp', 'index': 1, 'questionIndex': 1, 'text': 'Capital?', 'hasQuestion': true, 'correctAnswer': 'Paris',
                  'notes': 'Easy one', 'answers': [ { 'text': 'Paris', 'correct': true }, { 'text': 'Lyon' } ] },
                { 'type': 'Match', 'index': 2, 'questionIndex': 2, 'text': 'Moon year?', 'hasQuestion': true, 'correctAnswer': '1969' },
                { 'type': 'Steal', 'index': 3, 'text': 'Break' } ]"));
            AppDriver.WaitFor(() => Host.Current is RemoteControlActivity);
            Ui.Page(1);
            // A row shows type, index with question number, correct answer, text and notes, then
            // the background: the current question is #B2FF59.
            Assert.Contains("row 0: Heads up, 1 (Q1) - Paris, Capital?, Easy one [#B2FF59]", Ui.Screen());

            Ui.Menu("action_goto_question");
            // Goto with no row selected only shows a toast.
            Assert.Equal(Str(Resource.String.please_select_a_question_in_the_list), Ui.LastToast);

            // Opens the current question's details, with each answer as a row.
            Ui.Tap("buttonCurrentQuestion");
            Assert.Equal("1 (Q1)", AppDriver.Text("textViewIndex"));
            Assert.Contains("row 0: Paris\n", Ui.Screen());
            Assert.Contains("row 1: Lyon\n", Ui.Screen());
            // Sends "SendKey next"; the detail view follows the server to question 2.
            Ui.Tap("buttonNext");
            AppDriver.WaitFor(() => AppDriver.Text("textViewIndex") == "2 (Q2)");
            Assert.Equal("Moon year?", AppDriver.Text("textViewQuestion"));
            Assert.Contains("row 0: 1969\n", Ui.Screen());
            Ui.Tap("buttonCurrentQuestion");
            // Once question 2 is current, question 1's row takes #FEFFCD and question 2's row
            // #B2FF59.
            Assert.Contains("row 0: Heads up, 1 (Q1) - Paris, Capital?, Easy one [#FEFFCD]", Ui.Screen());
            Assert.Contains("row 1: Match, 2 (Q2) - 1969, Moon year? [#B2FF59]", Ui.Screen());

            // Selecting row 2 and choosing Goto sends GotoQuestion 3; the Steal row shows no
            // question number or answer.
            Ui.Item("questionsRecyclerView", 2);
            Ui.Menu("action_goto_question");
            AppDriver.WaitFor(() => Ui.Screen().Contains("row 2: Steal, 3 [#B2FF59]"));
            Assert.Equal(new[] { "SendKey next", "GotoQuestion 3" }, server.Calls.Where(c => c.StartsWith("SendKey") || c.StartsWith("Goto")));

            // CommandAsync makes the server push an event to the app; the countdown view shows the
            // first number.
            await server.CommandAsync("tick 5000 40");
            AppDriver.WaitFor(() => AppDriver.Text("textViewCountdown") == "5000");
            // The three numbers arrive as the correct, incorrect and no-vote counts, in that
            // order.
            await server.CommandAsync("endquestion 3 2 1");
            AppDriver.WaitFor(() => Ui.Find("answerSummaryLayout") != null);
            Assert.Equal(new[] { "3", "2", "1" }, new[] { "textViewCorrect", "textViewIncorrect", "textViewNoVote" }.Select(AppDriver.Text));
        }

        [Fact]
        public async Task PlayersPageAddsEditsPausesAndDeletes()
        {
            await using QuizServerHost server = await AppDriver.ConnectAsync(Json("t1", "Pub", @"'pin': '1', 'players': [
                { 'name': 'Ann', 'keypad': 1, 'score': 30, 'enabled': true }, { 'name': 'Bob', 'keypad': 2, 'score': 10, 'enabled': true } ]"));
            AppDriver.WaitFor(() => Host.Current is RemoteControlActivity);
            Ui.Page(2);
            // Awaited first because the list arrives after the page opens.
            AppDriver.WaitFor(() => Ui.Screen().Contains("row 1: 2, Bob, # 2, 10"));
            Assert.Contains("row 0: 1, Ann, # 1, 30", Ui.Screen());
            Ui.Menu("action_edit_player");
            // Editing with no row selected only shows a toast.
            Assert.Equal(Str(Resource.String.please_select_a_player), Ui.LastToast);

            Ui.Menu("action_add_player");
            // "bob" is refused because Bob exists, so the name check ignores case.
            Ui.Type("name", "bob");
            Ui.Type("keypad", "3");
            Ui.Tap("saveButton");
            Assert.Equal(Str(Resource.String.a_player_with_this_name_already_exists), Ui.LastToast);
            Ui.Type("name", "Cid");
            // Keypad 1 belongs to Ann; the dialog stays open after the refusal.
            Ui.Type("keypad", "1");
            Ui.Tap("saveButton");
            Assert.Equal(Str(Resource.String.another_player_has_this_number_on_their_remote), Ui.LastToast);
            Assert.NotNull(Ui.Find("saveButton"));
            Ui.Type("keypad", "3");
            Ui.Tap("saveButton");
            // A valid save closes the dialog, and the new player appears with score 0.
            Assert.Null(Ui.Find("saveButton"));
            AppDriver.WaitFor(() => Ui.Screen().Contains("row 2: 3, Cid, # 3, 0"));

            Ui.Item("recyclerView", 2);
            Ui.Menu("action_edit_player");
            // Renaming to an existing name is reported in the HUD, not a toast, and the dialog
            // stays open.
            Ui.Type("name", "Ann");
            Ui.Tap("saveButton");
            Assert.Equal(Str(Resource.String.duplicate_player_name), Hud.Message);
            Assert.NotNull(Ui.Find("saveButton"));
            Ui.Type("name", "Cy");
            Ui.Tap("saveButton");
            // The edited row stays selected, shown with #BBDEFB.
            AppDriver.WaitFor(() => Ui.Screen().Contains("row 2: 3, Cy, # 3, 0 [#BBDEFB]"));

            // Pausing greys the row, and its menu then offers resume instead of pause.
            Ui.Menu("action_pause_player");
            AppDriver.WaitFor(() => Ui.Screen().Contains("row 2: 3, Cy, # 3, 0 [grey]"));
            Ui.Item("recyclerView", 2);
            Assert.Contains("action_resume_player", Ui.Screen());
            Assert.DoesNotContain("action_pause_player", Ui.Screen());

            Ui.Menu("action_delete_player");
            Assert.Contains(string.Format(Str(Resource.String.are_you_sure_you_wish_to_delete), "Cy"), Ui.Screen());
            Ui.Dialog(true);
            AppDriver.WaitFor(() => !Ui.Screen().Contains("row 2:"));
            // Only the valid attempts reach the server: one AddPlayer and one UpdatePlayer
            // carrying the new name, keypad and score.
            Assert.Equal(new[] { "AddPlayer Cid 3 0" }, server.Calls.Where(c => c.StartsWith("AddPlayer")));
            Assert.EndsWith(" Cy 3 0", Assert.Single(server.Calls.Where(c => c.StartsWith("UpdatePlayer"))));
            Assert.Contains(server.Calls, c => c.StartsWith("DeletePlayer "));

            // Another remote deletes Ann while the confirmation for Ann is open and the list refreshes:
            // Yes still deletes Ann, not Bob who moved into her row.
            Guid ann = Connection.Instance.Players[0].Id;
            Ui.Item("recyclerView", 0);
            Ui.Menu("action_delete_player");
            // A second protocol on the same token acts as the other remote.
            var other = new RemoteControlProtocol { Url = server.Url };
            await other.ConnectAndRegisterRemote("t1", false);
            await other.DeletePlayer(ann);
            await other.UnregisterAndClose();
            // Forces the list refresh while the confirmation is still open.
            await Connection.Instance.SendPlayersAsync();
            AppDriver.WaitFor(() => !Ui.Screen().Contains("Ann, # 1"));
            Ui.Dialog(true);
            // Three deletes in all: Cy, the other remote's delete of Ann, and the one confirmed
            // here.
            AppDriver.WaitFor(() => server.Calls.Count(c => c.StartsWith("DeletePlayer ")) == 3);
            Assert.Equal($"DeletePlayer {ann}", server.Calls.Last(c => c.StartsWith("DeletePlayer ")));

            // A pull to refresh that can't send stops its spinner.
            await server.StopAsync();
            // The pull is made only once the connection is known to be lost, so sending fails.
            AppDriver.WaitFor(() => Connection.Instance.State == Protocol.ConnectionState.Lost);
            Ui.Pull("refresher");
            AppDriver.WaitFor(() => !Ui.Screen().Contains("refreshing"));
            // Not left reconnecting for the next test.
            await Connection.Instance.UnregisterAndClose();
        }
    }
}
