// Stands in for Android.App.Activity, ActivityAttribute and Application.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        private static readonly Application Instance = new Application();

        public static Context Context => Instance;
    }

    public class Activity : Context
    {
        /// <summary>Dialogs shown over this activity, bottom first.</summary>
        internal readonly List<Dialog> Dialogs = new List<Dialog>();
        internal readonly FrameLayout Content;
        private int _state;   // 0 not created or destroyed, 1 created, 2 started, 3 resumed

        public Activity()
        {
            Content = new FrameLayout(this, null);
        }

        public Intent Intent { get; set; }

        public bool IsFinishing { get; private set; }

        public Window Window { get; } = new Window();

        public Application Application => (Application)Android.App.Application.Context;

        /// <summary>Nothing takes the input focus here.</summary>
        public View CurrentFocus => null;

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public virtual void OnBackPressed() => Finish();

        public void SetContentView(int layoutResID)
        {
            Content.RemoveAllViews();
            LayoutInflater.From(this).Inflate(layoutResID, Content, true);
            Window.ContentAdded();
        }

        public T FindViewById<T>(int id) where T : View => Content.FindViewById<T>(id);

        /// <summary>Marks it finishing; the main looper then takes it off the stack and destroys it.</summary>
        public void Finish()
        {
            if (!IsFinishing)
            {
                IsFinishing = true;
                Looper.MainLooper.Post(() => AndroidStandIn.Host.Remove(this), 0);
            }
        }

        public void RunOnUiThread(Action action) => Looper.RunOnMain(action);

        /// <summary>Moves back to the given state if it is further along.</summary>
        internal void MoveDown(int state) => MoveTo(Math.Min(_state, state));

        /// <summary>Moves through the lifecycle to the given state: 3 resumed, 2 paused, 1 stopped, 0 destroyed.</summary>
        internal void MoveTo(int state)
        {
            // OnCreate always gets null in this stub, so a recreated activity never sees saved
            // state, unlike Android, which passes the Bundle its OnSaveInstanceState filled.
            Action[] up = { () => OnCreate(null), OnStart, OnResume };
            Action[] down = { Destroyed, Stopped, OnPause };
            for (; _state < state; _state++)
            {
                up[_state]();
            }
            for (; _state > state; _state--)
            {
                down[_state - 1]();
            }
        }

        private void Stopped()
        {
            if (!IsFinishing)
            {
                // This Bundle is dropped once OnSaveInstanceState returns, unlike Android, which
                // keeps it to restore the activity.
                OnSaveInstanceState(new Bundle());
            }
            OnStop();
        }

        private void Destroyed()
        {
            OnDestroy();
            Dialogs.Clear();
        }
    }
}
