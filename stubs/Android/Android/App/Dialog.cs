// Stands in for Android.App.Dialog and AlertDialog: windows shown over an activity.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public class Dialog : Java.Lang.Object
    {
        private readonly Activity _activity;
        internal readonly FrameLayout Content;
        internal AndroidX.Fragment.App.DialogFragment Owner;
        internal bool Cancelable = true;

        public Dialog(Context context)
        {
            // A context that is not an Activity throws InvalidCastException here. Android's Dialog
            // constructor accepts any Context.
            _activity = (Activity)context;
            Content = new FrameLayout(context, null);
        }

        public Window Window { get; } = new Window();

        internal bool IsShowing => _activity.Dialogs.Contains(this);

        public void SetContentView(View view)
        {
            Content.RemoveAllViews();
            Content.AddView(view);
            Window.ContentAdded();
        }

        public void Show() => Looper.RunOnMain(() =>
        {
            if (!IsShowing)
            {
                _activity.Dialogs.Add(this);
            }
        });

        public void Dismiss() => Looper.RunOnMain(() => _activity.Dialogs.Remove(this));

        /// <summary>Back, or the app, cancels it: a dialog fragment's dialog dismisses its fragment.</summary>
        public void Cancel()
        {
            if (Owner != null)
            {
                Owner.Dismiss();
            }
            else
            {
                Dismiss();
            }
        }
    }

    public class AlertDialog : Dialog
    {
        internal string Title;
        internal string Message;
        internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons =
            new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)>(Comparer<int>.Create((a, b) => b.CompareTo(a)));

        protected AlertDialog(Context context) : base(context)
        {
        }

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler) => Buttons[whichButton] = (text, handler);

        /// <summary>The user presses a button: its handler runs, then the dialog closes.</summary>
        internal void Press(int which)
        {
            if (!Buttons.TryGetValue(which, out var button))
            {
                throw new InvalidOperationException($"The dialog \"{Title}\" has no {(DialogButtonType)which} button.");
            }
            button.Handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog _dialog;

            public Builder(Context context)
            {
                _dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title) => Set(() => _dialog.Title = title);

            public Builder SetMessage(string message) => Set(() => _dialog.Message = message);

            public Builder SetCancelable(bool cancelable) => Set(() => _dialog.Cancelable = cancelable);

            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) =>
                Set(() => _dialog.SetButton((int)DialogButtonType.Positive, AndroidStandIn.Res.String(textId), handler));

            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) =>
                Set(() => _dialog.SetButton((int)DialogButtonType.Negative, AndroidStandIn.Res.String(textId), handler));

            /// <summary>
            /// Returns the dialog the Builder made in its constructor, so repeated calls give the
            /// same object. Android's create builds a new dialog on each call.
            /// </summary>
            public AlertDialog Create() => _dialog;

            private Builder Set(Action change)
            {
                change();
                return this;
            }
        }
    }
}
