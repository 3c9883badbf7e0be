/*
 * Shows a yes/no alert that only its buttons can close, and returns true for yes and false for no.
 * A background task registers the button handlers, has the UI thread show the dialog, and then
 * blocks on an AutoResetEvent until a handler sets the result and signals. The dialog is disposed
 * once the wait ends. A null button text falls back to "yes" or "no".
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;

namespace VirtualRemote.Helpers
{
	static class AlertHelper
	{
        public static async Task<bool> DisplayAlertAsync(Activity activity, string title, string message, string yesText, string noText)
        {
            AlertDialog objDialog = new AlertDialog.Builder(activity).SetTitle(title).SetMessage(message).SetCancelable(false).Create();
            var result = false;
            await Task.Run(() =>
            {
                AutoResetEvent waitHandle = new AutoResetEvent(false);
                objDialog.SetButton((int)DialogButtonType.Positive, yesText ?? "yes", (sender, e) =>
                {
                    result = true;
                    waitHandle.Set();
                });
                objDialog.SetButton((int)DialogButtonType.Negative, noText ?? "no", (sender, e) =>
                {
                    result = false;
                    waitHandle.Set();
                });
                activity.RunOnUiThread(() =>
                {
                    objDialog.Show();
                });
                waitHandle.WaitOne();
            });
            objDialog.Dispose();
            return result;
        }
	}
}
