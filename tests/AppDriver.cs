using System;
using System.Threading.Tasks;
using Android.Widget;
using AndroidStandIn;
using QuizServer;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Drives the app as a person would, through the Android stand-in, from MainActivity's start.
    /// </summary>
    static class AppDriver
    {
        public static void Start()
        {
            Host.Reset();
            Host.Start();
        }

        public static string Text(string id) => (Ui.Find(id) as TextView)?.Text;

        public static string Str(int id) => Android.App.Application.Context.Resources.GetString(id);

        public static void WaitFor(Func<bool> condition, int timeoutMs = 5000)
        {
            Assert.True(Host.IdleUntil(condition, timeoutMs), Ui.Screen());
        }

        public static void Scan(string token, string name)
        {
            Camera.Code = $"{{\"Token\":\"{token}\",\"Name\":\"{name}\"}}";
            Ui.Tap("fabAdd");
        }

        public static void SetServerUrl(string url)
        {
            Ui.Menu("nav_settings");
            Ui.Type("pref_serverUrl", url);
            Ui.Menu("nav_remote");
        }

        /// <summary>
        /// Starts the server stand-in with the session and the app, stores the session's remote by
        /// scanning it, selects it and taps Connect.
        /// </summary>
        public static async Task<QuizServerHost> ConnectAsync(string sessionJson)
        {
            Session session = Session.FromJson(sessionJson);
            QuizServerHost server = await QuizServerHost.StartAsync(session);
            Start();
            SetServerUrl(server.Url);
            Scan(session.Token, session.Name);
            Ui.Item("remoteControlRecyclerView", 0);
            Ui.Menu("toolbar_action_connect");
            return server;
        }
    }
}
