/*
 * Covers the minigames page, the sound pad, lockout with agree or disagree, the quiz center, and
 * the keep-display-on and play-sound settings, each started from MainActivity. Most tests connect
 * with the QuizPlayer session through AppDriver.ConnectAsync, open a pager page by index (3 is
 * minigames, 4 is the sound pad), act on views by id, and check the server's Calls, view text,
 * toasts and device effects such as the KeepScreenOn flag and Device.Beeps. Server events such as
 * lockout, message and quizcenterclose are pushed into the app with CommandAsync, and the app's
 * reaction is polled for with AppDriver.WaitFor.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Views;
using Android.Widget;
using AndroidStandIn;
using QuizServer;
using VirtualRemote;
using Xunit;
using static QX.Client.Shared.Protocol;

namespace Tests
{
    /// <summary>
    /// Minigames, sound pad, lockout, quiz center and the settings the remote uses, each from
    /// MainActivity's start against the quiz server stand-in with a session made for the test.
    /// </summary>
    public class SessionTests : IDisposable
    {
        /// <summary>
        /// Fixed ids let the tests write the exact StartPlugin strings they expect, with Bob's id
        /// as the chosen player.
        /// </summary>
        private const string Buzzer = "11111111-1111-1111-1111-111111111111";
        private const string Wheel = "22222222-2222-2222-2222-222222222222";
        private const string Duel = "33333333-3333-3333-3333-333333333333";
        private const string Bob = "bbbbbbbb-bbbb-bbbb-bbbb-bbbbbbbbbbbb";

        /// <summary>
        /// The three plugins differ on purpose: Buzzer has no configs or mode, Wheel has two
        /// configs and multiple selection, and Duel has single selection without configs. Two
        /// jingles fill two of the three sound pad buttons, and a timeout of 3 sets the agree or
        /// disagree countdown.
        /// </summary>
        private const string QuizPlayer = @"{ 'token': 'qp', 'name': 'Pub', 'pin': '4711', 'agreeDisagreeTimeoutSec': 3,
            'questions': [ { 'type': 'Match', 'index': 1, 'questionIndex': 1, 'text': 'Capital of France?', 'hasQuestion': true } ],
            'players': [ { 'name': 'Ann', 'keypad': 1, 'enabled': true }, { 'id': '" + Bob + @"', 'name': 'Bob', 'keypad': 2, 'enabled': true } ],
            'plugins': [ { 'id': '" + Buzzer + @"', 'name': 'Buzzer' },
                         { 'id': '" + Wheel + @"', 'name': 'Wheel', 'configs': [ { 'name': 'Easy' }, { 'name': 'Hard' } ], 'selectionMode': 'MultipleSelection' },
                         { 'id': '" + Duel + @"', 'name': 'Duel', 'selectionMode': 'OnlySingleSelection' } ],
            'jingles': { 'n': [ { 't': 'File', 'n': 'Start', 'p': 'intro/start.mp3' }, { 't': 'File', 'n': 'Applause', 'p': 'fx/applause.mp3' } ] } }";

        public void Dispose() => Host.Reset();

        /// <summary>
        /// The pager is awaited as well as the activity, because pages can't be opened before it
        /// exists.
        /// </summary>
        private static void WaitForRemote() => AppDriver.WaitFor(() => Host.Current is RemoteControlActivity && Ui.Find("remotecontrolpager") != null);

        private static void WaitForCall(QuizServerHost server, string call) => AppDriver.WaitFor(() => server.Calls.Contains(call), 3000);

        private static bool Enabled(string id) => Ui.Find(id).Enabled;

        [Fact]
        public async Task MinigamesStartDirectlyOrThroughConfigAndPlayersThenStopNextRedo()
        {
            await using QuizServerHost server = await AppDriver.ConnectAsync(QuizPlayer);
            WaitForRemote();
            Ui.Page(3);

            Ui.Item("recyclerView", 0);
            Ui.Menu("start");
            // The call carries the plugin id, the config name and the player ids, each after a
            // space, so a plugin with no config or players ends in two spaces.
            WaitForCall(server, $"StartPlugin {Buzzer}  ");
            Assert.Null(Ui.Find("select_config_list"));

            Ui.Item("recyclerView", 1);
            Ui.Menu("start");
            // Wheel has configs, so its dialog opens on the config step.
            Assert.Equal(AppDriver.Str(Resource.String.pluginSelection_selectConfig), AppDriver.Text("select_config_title"));
            Ui.Item("select_config_list", 2);
            Ui.Tap("select_config_run");
            // Turning the phone recreates the dialog from its arguments, on the player step with the config kept.
            var fm = ((AndroidX.Fragment.App.FragmentActivity)Host.Current).SupportFragmentManager;
            var shown = (VirtualRemote.Dialogs.SelectPluginConfigDialog)fm.FindFragmentByTag("selectpluginconfig");
            var recreated = new VirtualRemote.Dialogs.SelectPluginConfigDialog { Arguments = shown.Arguments };
            recreated.SetTargetFragment(shown.TargetFragment, 1);
            shown.Dismiss();
            recreated.Show(fm.BeginTransaction(), "selectpluginconfig");
            Host.Idle();
            Assert.Equal(AppDriver.Str(Resource.String.pluginSelection_selectPlayers), AppDriver.Text("select_config_title"));
            // Run stays disabled on the player step until a player is picked.
            Assert.False(Enabled("select_config_run"));
            Ui.Item("select_config_list", 1);
            Ui.Tap("select_config_run");
            WaitForCall(server, $"StartPlugin {Wheel} Hard {Bob}");
            Assert.Null(Ui.Find("select_config_list"));

            // Stop, then next and redo, must be the last three calls, in that order.
            Ui.Menu("stop");
            Ui.Tap("buttonNextQuestion");
            Ui.Tap("buttonRedoQuestion");
            WaitForCall(server, "PluginRedo");
            Assert.Equal(new[] { $"StopPlugin {Wheel}", "PluginNext", "PluginRedo" }, server.Calls.TakeLast(3));

            // Single selection: a tap picks just that player, and tapping the checked one keeps it.
            Ui.Item("recyclerView", 2);
            Ui.Menu("start");
            Ui.Item("select_config_list", 0);
            Ui.Item("select_config_list", 1);
            Ui.Item("select_config_list", 1);
            Ui.Tap("select_config_run");
            WaitForCall(server, $"StartPlugin {Duel}  {Bob}");
        }

        [Fact]
        public async Task SoundPadButtonsPlayTheirJinglesAndWithoutJinglesAToastSays()
        {
            await using (QuizServerHost server = await AppDriver.ConnectAsync(QuizPlayer))
            {
                WaitForRemote();
                Ui.Page(4);
                // The third button has no jingle, so it is blank and disabled.
                Assert.Equal(new[] { "Start", "Applause", "" }, new[] { "button1", "button2", "button3" }.Select(AppDriver.Text));
                Assert.False(Enabled("button3"));

                Ui.Tap("button2");
                WaitForCall(server, "PlayJingle fx/applause.mp3");

                // Paged out of range and back, the page gets a new view, whose buttons are named too.
                var pad = ((AndroidX.Fragment.App.FragmentActivity)Host.Current).SupportFragmentManager
                    .FindFragmentByTag($"android:switcher:{Resource.Id.remotecontrolpager}:4");
                View again = pad.OnCreateView(LayoutInflater.From(Host.Current), null, null);
                Assert.Equal("Applause", again.FindViewById<Button>(Resource.Id.button2).Text);
            }

            // A session without jingles shows the no_jingles toast and leaves button1 disabled.
            await using QuizServerHost bare = await AppDriver.ConnectAsync("{ 'token': 'bare', 'name': 'Bare', 'pin': '1' }");
            WaitForRemote();
            Ui.Page(4);
            AppDriver.WaitFor(() => Ui.LastToast == AppDriver.Str(Resource.String.no_jingles), 3000);
            Assert.False(Enabled("button1"));
        }

        [Fact]
        public async Task LockoutShowsTheContestantAgreeDisagreeCountsDownAndRightSendsEnter()
        {
            await using QuizServerHost server = await AppDriver.ConnectAsync(QuizPlayer);
            WaitForRemote();

            await server.CommandAsync("lockout 7 Ann Capital of France?");
            // "lockout 7 Ann ..." shows the player as "Ann (#7)" and the rest as the question
            // text.
            AppDriver.WaitFor(() => AppDriver.Text("ask_question_player_info") == "Ann (#7)", 3000);
            Assert.Equal("Capital of France?", AppDriver.Text("ask_question_text"));

            Ui.Tap("agree_disagree_btn");
            // The countdown starts at the session's 3; both thumbs stay disabled until it reaches
            // 1 and ends.
            AppDriver.WaitFor(() => AppDriver.Text("agree_disagree_btn_text") == "3", 3000);
            Assert.Contains("StartAgreeDisagree", server.Calls);
            Assert.False(Enabled("thumb_up_btn"));
            Assert.False(Enabled("thumb_down_btn"));
            AppDriver.WaitFor(() => AppDriver.Text("agree_disagree_btn_text") == "1", 3000);
            AppDriver.WaitFor(() => Enabled("thumb_up_btn") && Enabled("thumb_down_btn"), 3000);

            // Thumbs up sends Enter, closes the lockout view and stays on the remote.
            Ui.Tap("thumb_up_btn");
            WaitForCall(server, "SendKey Enter");
            AppDriver.WaitFor(() => Ui.Find("thumb_up_btn") == null, 3000);
            Assert.IsType<RemoteControlActivity>(Host.Current);
        }

        [Fact]
        public async Task QuizCenterRunsAQuizInAZoneOnTheSameConnectionAndClosesWhenTold()
        {
            // A quiz-center session with two quiz files, three zones, one plugin and one question.
            string center = @"{ 'token': 'qc', 'name': 'Center', 'pin': '9000', 'kind': 'quizcenter',
                'quizFiles': [ { 'name': 'Monday Quiz', 'path': 'q/monday.qx' }, { 'name': 'Music Night', 'path': 'q/music.qx' } ],
                'zones': [ 'Bar', 'Garden', 'Hall' ], 'plugins': [ { 'id': '" + Buzzer + @"', 'name': 'Buzzer' } ],
                'questions': [ { 'type': 'Match', 'index': 1, 'text': 'Longest river?', 'hasQuestion': true } ] }";
            await using QuizServerHost server = await AppDriver.ConnectAsync(center);
            AppDriver.WaitFor(() => Host.Current is QuizCenterActivity);
            Assert.Contains("quizcenterpager: page 0 of 2", Ui.Screen());
            Assert.Contains("Music Night", Ui.Screen());

            // Any state change is recorded; the list has to stay empty to show that running a quiz
            // and going back keep the same connection.
            var stateChanges = new System.Collections.Generic.List<ConnectionState>();
            Action<ConnectionState, ConnectionState> changed = (from, to) => stateChanges.Add(to);
            Connection.Instance.OnConnectionStateChanged += changed;
            Ui.Item("quizCenterQuizListRecyclerView", 1);
            Ui.Menu("action_quizlist_runquiz");
            // zone3 is the third zone in the session, Hall.
            Assert.Equal("Hall", AppDriver.Text("select_zone_zone3"));
            Ui.Tap("select_zone_zone3");
            WaitForRemote();
            Ui.Page(1);
            Assert.Contains("Longest river?", Ui.Screen());
            // Registration, running the second quiz in Hall, then registering again for the quiz
            // player.
            Assert.Equal(new[] { "RegisterRemote qc", "QuizCenterRunQuiz q/music.qx Hall", "RegisterRemote qc" }, server.Calls.Take(3));

            // Back from the remote returns to the quiz center, not to MainActivity.
            Host.Back();
            Assert.IsType<QuizCenterActivity>(Host.Current);

            Ui.Page(1);
            Ui.Item("recyclerView", 0);
            Ui.Menu("start");
            Ui.Tap("select_zone_zone2");
            // Starts the plugin with an empty config, the Garden zone and no players, hence the
            // spaces in the call.
            WaitForCall(server, $"QuizCenterStartPlugin {Buzzer}  Garden ");
            Connection.Instance.OnConnectionStateChanged -= changed;
            Assert.Empty(stateChanges);
            Assert.Equal(ConnectionState.Connected, Connection.Instance.State);
            Assert.DoesNotContain("UnregisterRemote", server.Calls);

            await server.CommandAsync("message Half time!");
            AppDriver.WaitFor(() => Ui.LastToast == "Half time!", 3000);

            // The server closing the quiz center returns the app to MainActivity.
            await server.CommandAsync("quizcenterclose");
            AppDriver.WaitFor(() => Host.Current is MainActivity, 3000);

            // The quiz center closes when its connection drops.
            await using QuizServerHost again = await QuizServerHost.StartAsync(Session.FromJson(center));
            AppDriver.SetServerUrl(again.Url);
            Ui.Menu("toolbar_action_connect");
            AppDriver.WaitFor(() => Host.Current is QuizCenterActivity);
            await again.StopAsync();
            AppDriver.WaitFor(() => Host.Current is MainActivity, 3000);
            // Not left reconnecting for the next test.
            await Connection.Instance.UnregisterAndClose();
        }

        [Fact]
        public async Task KeepDisplayOnAndPlaySoundAreUsedAndWhenOffNeither()
        {
            await using QuizServerHost server = await AppDriver.ConnectAsync(QuizPlayer);
            WaitForRemote();
            // With the default settings the screen is kept on and a lockout beeps once.
            Assert.True(Host.Current.Window.Attributes.Flags.HasFlag(WindowManagerFlags.KeepScreenOn));
            await server.CommandAsync("lockout 1 Ann Q");
            AppDriver.WaitFor(() => Ui.Find("thumb_up_btn") != null, 3000);
            Assert.Equal(1, Device.Beeps);

            // Starts again from MainActivity, turns both settings off and points the app at the
            // same server.
            AppDriver.Start();
            Ui.Menu("nav_settings");
            Ui.Type("pref_serverUrl", server.Url);
            Ui.Tap("pref_keepDisplayOn");
            Ui.Tap("pref_playSound");
            Assert.False(((Switch)Ui.Find("pref_playSound")).Checked);
            Ui.Menu("nav_remote");
            // Scanning adds the qp session as entry 0, which Connect then uses.
            AppDriver.Scan("qp", "Pub");
            Ui.Item("remoteControlRecyclerView", 0);
            Ui.Menu("toolbar_action_connect");
            WaitForRemote();
            Assert.False(Host.Current.Window.Attributes.Flags.HasFlag(WindowManagerFlags.KeepScreenOn));
            await server.CommandAsync("lockout 1 Ann Q");
            AppDriver.WaitFor(() => Ui.Find("thumb_up_btn") != null, 3000);
            // With play-sound off, the lockout counts no beep.
            Assert.Equal(0, Device.Beeps);
        }
    }
}
