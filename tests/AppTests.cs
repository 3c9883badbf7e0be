using System;
using System.Linq;
using Android.Views;
using AndroidStandIn;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using VirtualRemote;
using VirtualRemote.Helpers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The app's jobs that need no server, each from MainActivity started by the stand-in host.
    /// </summary>
    public class AppTests : IDisposable
    {
        public void Dispose() => Host.Reset();

        /// <summary>
        /// Entries are sorted as "Name=Token", so the checks do not depend on the order in which
        /// the registrations are stored.
        /// </summary>
        private static string[] Remotes() =>
            Settings.Registrations.Select(r => $"{r.Name}={r.Token}").OrderBy(s => s).ToArray();

        [Fact]
        public void StartShowsTheEmptyRemoteList()
        {
            AppDriver.Start();

            Assert.IsType<MainActivity>(Host.Current);
            Assert.Equal(ViewStates.Visible, Ui.Find("emptyListMessageTextView").Visibility);
            Assert.NotNull(Ui.Find("toolbar_action"));
            // Assert.Equal compares the arrays in order, so Analytics must be started before
            // Crashes.
            Assert.Equal(new[] { typeof(Analytics), typeof(Crashes) }, AppCenterRecord.Started);
        }

        [Fact]
        public void DrawerOpensEachPageAndBackReturnsToRemoteThenLeaves()
        {
            AppDriver.Start();
            AppDriver.Scan("t1", "Quiz night");
            Ui.Item("remoteControlRecyclerView", 0);
            Ui.Menu("toolbar_action_remove");
            // Back with the remove dialog open closes the dialog but keeps MainActivity.
            Host.Back();
            Assert.DoesNotContain("dialog:", Ui.Screen());
            Assert.IsType<MainActivity>(Host.Current);

            Ui.Menu("nav_settings");
            Assert.NotNull(Ui.Find("pref_serverUrl"));
            Ui.Menu("nav_privacy");
            Assert.NotNull(Ui.Find("webView"));
            Ui.Menu("nav_terms");
            Assert.NotNull(Ui.Find("webView"));
            Assert.Null(Ui.Find("fabAdd"));

            // Three drawer pages deep, the first Back still goes straight to the remote page,
            // where fabAdd is back; the next Back leaves the app.
            Host.Back();
            Assert.NotNull(Ui.Find("fabAdd"));
            Host.Back();
            Assert.Null(Host.Current);
        }

        [Fact]
        public void NewerStoreVersionOffersTheUpdate()
        {
            Host.Reset();
            // The version is set between Reset and Start, so the app sees 9.0 from its start.
            Store.Version = "9.0";
            Host.Start();
            string header = AppDriver.Str(Resource.String.UpdateHeader);
            // The offer need not be on screen right after Start, so the looper idles until the
            // header shows or 5000 ms pass.
            AppDriver.WaitFor(() => Ui.Screen().Contains(header));

            Ui.Dialog(true);
            AppDriver.WaitFor(() => Store.OpenedInStore == 1);
            Assert.DoesNotContain(header, Ui.Screen());

            AppDriver.Start();
            // The condition is never true, so this only lets queued work run for 300 ms before the
            // check.
            Host.IdleUntil(() => false, 300);
            Assert.DoesNotContain(header, Ui.Screen());
        }

        [Fact]
        public void ScanningAddsRenamesAndRetokensRemotesThatStay()
        {
            AppDriver.Start();

            // The scans show how identity is decided: t1 "Quiz night" is added; t1 "Friday"
            // renames it, since the token matches; t2 "Friday" gives that remote the new token,
            // since the name matches; t3 and t4 are added, and the '|' in a name is kept. That
            // leaves three remotes.
            AppDriver.Scan("t1", "Quiz night");
            Assert.Null(Ui.Find("emptyListMessageTextView"));
            AppDriver.Scan("t1", "Friday");
            AppDriver.Scan("t2", "Friday");
            AppDriver.Scan("t3", "Pub");
            AppDriver.Scan("t4", "Bar|Grill");
            Assert.Equal(new[] { "Bar|Grill=t4", "Friday=t2", "Pub=t3" }, Remotes());
            Assert.Contains("Friday", Ui.Screen());

            // A code that is not a remote's JSON shows the invalid-QR message and adds nothing.
            Camera.Code = "not a remote";
            Ui.Tap("fabAdd");
            Assert.Equal(AppDriver.Str(Resource.String.message_invalid_qr_code), Hud.Message);
            Assert.Equal(3, Settings.Registrations.Count);

            // The list is still there after the app is left and started again.
            Host.Back();
            Host.Start();
            Assert.Equal(new[] { "Bar|Grill=t4", "Friday=t2", "Pub=t3" }, Remotes());
            Assert.Contains("Pub", Ui.Screen());
        }

        [Fact]
        public void RemovingARemoteAsksFirst()
        {
            AppDriver.Start();
            AppDriver.Scan("t1", "Quiz night");
            Ui.Item("remoteControlRecyclerView", 0);

            Ui.Menu("toolbar_action_remove");
            // The negative button keeps the remote; the positive one removes it, and the
            // empty-list message comes back.
            Ui.Dialog(false);
            Assert.Single(Settings.Registrations);

            Ui.Menu("toolbar_action_remove");
            Ui.Dialog(true);
            Assert.Empty(Settings.Registrations);
            Assert.NotNull(Ui.Find("emptyListMessageTextView"));

            // After removing a row that is not the first, no row stays highlighted: Connect takes the
            // first row, unhighlighted as at the start.
            AppDriver.Scan("t1", "Bar");
            AppDriver.Scan("t2", "Den");
            AppDriver.Scan("t3", "Pub");
            // Row 1 is "Den", so "Bar" and "Pub" are left.
            Ui.Item("remoteControlRecyclerView", 1);
            Ui.Menu("toolbar_action_remove");
            Ui.Dialog(true);
            Assert.Equal(2, Settings.Registrations.Count);
            Assert.DoesNotContain("[#", Ui.Screen());
        }

        [Fact]
        public void ConnectUsesTheServerUrlFromTheSettingsScreen()
        {
            AppDriver.Start();
            AppDriver.SetServerUrl("http://127.0.0.1:1");
            AppDriver.Scan("t1", "Quiz night");
            Ui.Item("remoteControlRecyclerView", 0);

            Ui.Menu("toolbar_action_connect");

            // The URL typed on the settings page is stored and shown in the Hud when Connect
            // starts. The error only comes later, so the test waits for it.
            Assert.Equal("http://127.0.0.1:1", Settings.ServerUrl);
            Assert.Contains("http://127.0.0.1:1", Hud.Message);
            AppDriver.WaitFor(() => Hud.Kind == "error");
        }

        [Fact]
        public void PrivacyAndTermsShowTheirAssets()
        {
            AppDriver.Start();
            foreach (var (page, asset) in new[] { ("nav_privacy", "director_privacy_policy.html"), ("nav_terms", "director_terms_and_conditions.html") })
            {
                Ui.Menu(page);
                string html = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", asset));
                // The test takes the text between the asset's first <p> and the next </p>. For
                // "<h1>A</h1><p>We keep</p>" that is "We keep". An asset with no <p> throws.
                Assert.Contains(html.Split("<p>")[1].Split("</p>")[0], Ui.Screen());
            }
        }
    }
}
