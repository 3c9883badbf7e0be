// Stand-in-only: what Android's launcher and system do (start, activity stack, main looper, Back).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;

namespace AndroidStandIn
{
    public static class Host
    {
        private static readonly List<Activity> Stack = new List<Activity>();

        /// <summary>The top of the activity stack, or null.</summary>
        public static Activity Current => Stack.Count == 0 ? null : Stack[Stack.Count - 1];

        /// <summary>Starts the app's [Activity(MainLauncher = true)] activity, then runs Idle().</summary>
        public static Activity Start()
        {
            using (Looper.Enter())
            {
                Type main = Res.App.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                    ?? throw new InvalidOperationException("The app has no [Activity(MainLauncher = true)].");
                Launch(new Intent(Application.Context, main));
                Idle();
                return Current;
            }
        }

        /// <summary>Runs the main looper until nothing due is queued.</summary>
        public static void Idle()
        {
            using (Looper.Enter())
            {
                while (Looper.MainLooper.RunOne())
                {
                }
            }
        }

        /// <summary>Runs the main looper, waiting for posts from other threads, until the condition holds.</summary>
        public static bool IdleUntil(Func<bool> condition, int timeoutMs = 5000)
        {
            using (Looper.Enter())
            {
                var clock = System.Diagnostics.Stopwatch.StartNew();
                while (true)
                {
                    Idle();
                    if (condition())
                    {
                        return true;
                    }
                    long left = timeoutMs - clock.ElapsedMilliseconds;
                    if (left <= 0)
                    {
                        return false;
                    }
                    Looper.MainLooper.Wait((int)Math.Min(10, left));
                }
            }
        }

        /// <summary>Back: cancels a cancellable progress HUD or the top dialog, else goes to the top activity.</summary>
        public static void Back()
        {
            using (Looper.Enter())
            {
                Dialog dialog = Current?.Dialogs.LastOrDefault();
                if (Hud.Visible && Hud.Kind == "progress")
                {
                    Hud.Cancel();
                }
                else if (dialog == null)
                {
                    Current?.OnBackPressed();
                }
                else if (dialog.Cancelable)
                {
                    dialog.Cancel();
                }
                Idle();
            }
        }

        /// <summary>Finishes every activity and clears the preferences, HUD, toasts, camera, store, App Center record and beeps.</summary>
        public static void Reset()
        {
            using (Looper.Enter())
            {
                while (Current != null)
                {
                    Activity activity = Current;
                    activity.Finish();
                    Remove(activity);
                }
                Looper.MainLooper.Clear();
                PreferenceManager.Clear();
                Libraries.ResetLibraries();
                Ui.Reset();
                Device.Reset();
            }
        }

        /// <summary>The previous top activity pauses, the new one is created, started and resumed, then the previous one stops.</summary>
        internal static void Launch(Intent intent)
        {
            Activity previous = Current;
            previous?.MoveDown(2);
            var activity = (Activity)Activator.CreateInstance(intent.Component, true);
            activity.Intent = intent;
            Stack.Add(activity);
            activity.MoveTo(3);
            previous?.MoveDown(1);
        }

        /// <summary>A finishing activity pauses, the one below it resumes, then it stops and is destroyed.</summary>
        internal static void Remove(Activity activity)
        {
            if (!Stack.Contains(activity))
            {
                return;
            }
            bool top = activity == Current;
            activity.MoveDown(2);
            Stack.Remove(activity);
            if (top)
            {
                Current?.MoveTo(3);
            }
            activity.MoveTo(0);
        }
    }
}
