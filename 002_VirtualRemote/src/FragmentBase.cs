/*
 * Base for fragments that talk to the remote-control server. Errors are shown as a timed HUD
 * overlay, with the first inner exception's message added, and logged to AppCenter Crashes. Info
 * messages appear as a two-second toast. Send forwards a key through the shared Connection only
 * while it reports Connected.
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
using Microsoft.AppCenter.Crashes;
using AndroidX.AppCompat.App;

namespace VirtualRemote
{
    class FragmentBase : AndroidX.Fragment.App.Fragment
    {
        protected void ReportException(Exception exc)
        {
            if (this.Activity != null)
            {
                Helpers.Runner.RunWithLogOnUIThread(this.Activity, () =>
                {
                    AndroidHUD.AndHUD.Shared.Dismiss();

                    var message = exc.Message;
                    if (exc.InnerException != null)
                    {
                        message += System.Environment.NewLine + exc.InnerException.Message;
                    }

                    AndroidHUD.AndHUD.Shared.ShowError(this.Activity, message, AndroidHUD.MaskType.Black, System.TimeSpan.FromMilliseconds(VirtualRemote.Helpers.Globals.ErrorMessageTimeoutMs));

                });
            }

            // Logging happens whether or not the fragment is attached, unlike the overlay above.
            this.LogException(exc);
        }

        protected void LogException(Exception exc)
        {
            Crashes.TrackError(exc);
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

        /// <summary>
        /// As an async void method its callers cannot await it, so failures are caught here and
        /// routed to ReportException instead of escaping.
        /// </summary>
        protected async void Send(QX.Client.Shared.RemoteControlProtocol.RemoteControlKey key)
        {
            try
            {
                // Without a connection no command is attempted, and the user gets the NoConnection
                // toast instead of an exception.
                if (Connection.Instance.State != QX.Client.Shared.Protocol.ConnectionState.Connected)
                {
                    this.ShowInfo(this.Resources.GetText(Resource.String.NoConnection));
                    return;
                }

                await Connection.Instance.SendCommand(key);
            }
            catch (Exception exc)
            {
                ReportException(exc);
            }
        }
    }
}
