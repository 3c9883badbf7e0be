/*
 * Base dialog fragment that reports exceptions both as a timed HUD error on the UI thread and to
 * AppCenter Crashes, and offers title-bar hiding and a two-second info toast.
 */
using System;
using AndroidX.Fragment.App;
using AndroidX.AppCompat.App;
using Android.Views;
using Android.OS;
using Microsoft.AppCenter.Crashes;
using AndroidHUD;
using VirtualRemote.Helpers;

namespace VirtualRemote
{
    class DialogFragmentBase : DialogFragment
    {
        protected void ReportException(Exception exc)
        {
            if (this.Activity != null)
            {
                Helpers.Runner.RunWithLogOnUIThread(this.Activity, () =>
                {
                    AndroidHUD.AndHUD.Shared.Dismiss();
                    AndroidHUD.AndHUD.Shared.ShowError(this.Activity, exc.Message, AndroidHUD.MaskType.Black, System.TimeSpan.FromMilliseconds(VirtualRemote.Helpers.Globals.ErrorMessageTimeoutMs));
                });
            }

            // Tracking sits outside the Activity check, so the error is still recorded when the
            // dialog is detached and nothing is shown.
            Crashes.TrackError(exc);
        }

        protected void HideTitleBar()
        {
            // Android requires RequestFeature before the dialog's content is added, so this must
            // be called early in the dialog's setup.
            this.Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
        }

        protected void ShowInfo(string message)
        {
            AndroidHUD.AndHUD.Shared.Dismiss();
            AndHUD.Shared.ShowToast(this.Activity, message, MaskType.Black, System.TimeSpan.FromMilliseconds(2000));
        }
    }
}
