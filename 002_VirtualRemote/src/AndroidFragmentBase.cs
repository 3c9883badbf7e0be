/*
 * Base fragment with helpers that show messages through the shared AndroidHUD overlay.
 * ReportException shows an exception as a timed error on the UI thread, and ShowInfo shows a
 * two-second toast, resolving a string resource id first when given one.
 */
using Android.App;
using AndroidHUD;
using Java.Util;
using Android.Widget;
using Android.Views;
using Android.OS;
using System;
using AndroidX.Fragment.App;
using VirtualRemote.Helpers;

namespace VirtualRemote
{
    class AndroidFragmentBase : AndroidX.Fragment.App.Fragment
    {
        protected void ReportException(Exception exc)
        {
            // A detached fragment has no Activity to host the overlay, so in that case the error
            // is not shown.
            if (this.Activity != null)
            {
                Helpers.Runner.RunWithLogOnUIThread(this.Activity, () =>
                {
                    AndroidHUD.AndHUD.Shared.Dismiss();

                    var message = exc.Message;
                    // Only one level of inner exception is added, as a second line under the outer
                    // message.
                    if (exc.InnerException != null)
                    {
                        message += System.Environment.NewLine + exc.InnerException.Message;
                    }

                    AndroidHUD.AndHUD.Shared.ShowError(this.Activity, message, AndroidHUD.MaskType.Black, System.TimeSpan.FromMilliseconds(VirtualRemote.Helpers.Globals.ErrorMessageTimeoutMs));

                });
            }
        }

        protected void ShowInfo(int messageId)
        {
            this.ShowInfo(this.Resources.GetString(messageId));
        }

        protected void ShowInfo(string message)
        {
            AndroidHUD.AndHUD.Shared.Dismiss();
            AndroidHUD.AndHUD.Shared.ShowToast(this.Activity, message, MaskType.Black, System.TimeSpan.FromMilliseconds(2000));
        }
    }
}
