/*
 * Shows a two-button confirmation dialog whose button texts come from string resources. The
 * positive button closes the dialog and then runs confirm. The negative button only closes it, and
 * closing it any other way runs nothing.
 */
using System;
using Android.App;
using Android.Content;

namespace VirtualRemote.Helpers
{
	static class DialogHelper
	{
        public static void Confirm(Activity parent, string title, string message, System.Action confirm)
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(parent);
            builder.SetTitle(title);
            builder.SetMessage(message);
            builder.SetPositiveButton(Resource.String.DialogOkButtonText, (senderAlert, args) =>
            {
                (senderAlert as global::Android.App.Dialog).Cancel();
                confirm();
            });

            builder.SetNegativeButton(Resource.String.DialogNoButtonText, (senderAlert, args) =>
            {
                (senderAlert as global::Android.App.Dialog).Cancel();
            });
            builder.Create().Show();
        }

	}
}
