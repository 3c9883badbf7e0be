/*
 * Base activity whose ReportException, on the UI thread, dismisses any HUD already showing and
 * shows the exception message as a black-masked error for the configured timeout.
 */
using Android.App;
using AndroidX.AppCompat.App;

namespace VirtualRemote
{
    public class ActivityBase : AppCompatActivity
    {
        protected void ReportException(System.Exception exc)
        {
            Helpers.Runner.RunWithLogOnUIThread(this, () =>
            {
                AndroidHUD.AndHUD.Shared.Dismiss();
                AndroidHUD.AndHUD.Shared.ShowError(this, exc.Message, AndroidHUD.MaskType.Black, System.TimeSpan.FromMilliseconds(VirtualRemote.Helpers.Globals.ErrorMessageTimeoutMs));

            });
        }
    }
}
