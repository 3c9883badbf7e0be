/*
 * Runs an action and logs any exception through Logger instead of letting it propagate; the action
 * can run directly, on the activity's UI thread, or after a delay.
 */
using System;
using System.Threading.Tasks;
using Android.App;

namespace VirtualRemote.Helpers
{
    static class Runner
    {
        public static void RunWithLog(System.Action action)
        {
            try
            {
                action();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        public static void RunWithLogOnUIThread(Activity activity, System.Action action)
        {
			activity.RunOnUiThread(() =>
			{
				RunWithLog(action);
            });
        }

        /// <summary>
        /// Because this is async void, the call returns at the first await, so callers can neither
        /// wait for the action nor see its failures.
        /// </summary>
        public static async void DelayAsync(int delay, System.Action action)
        {
            try
            {
                await Task.Delay(delay);
                action();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }
    }
}
