// Stands in for Android.Content.Context, Intent, DialogButtonType and DialogClickEventArgs.
using System;
using Android.OS;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string VibratorService = "vibrator";
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";

        public Res.Resources Resources => Res.Resources.Instance;

        public Context ApplicationContext => Android.App.Application.Context;

        /// <summary>
        /// Any other name gives null here, whereas Android returns its service for many more
        /// documented names.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name switch
        {
            VibratorService => new Vibrator(),
            InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
            LayoutInflaterService => Android.Views.LayoutInflater.From(this),
            _ => null
        };

        /// <summary>Like on a phone, the activity starts once the main looper gets to it.</summary>
        public void StartActivity(Intent intent) => Looper.MainLooper.Post(() => AndroidStandIn.Host.Launch(intent), 0);
    }

    public class Intent : Java.Lang.Object
    {
        private readonly Bundle _extras = new Bundle();

        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        internal Type Component { get; }

        public Intent PutExtra(string name, bool value)
        {
            _extras.PutBoolean(name, value);
            return this;
        }

        public bool GetBooleanExtra(string name, bool defaultValue) => _extras.GetBoolean(name, defaultValue);
    }

    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}
