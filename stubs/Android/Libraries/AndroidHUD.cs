// Stands in for AndHUD (namespace AndroidHUD): the progress/error/toast overlay. Nothing is drawn; what
// it shows is kept in AndroidStandIn.Hud, which the screen text reads, and Hud.Cancel() is the user
// cancelling it. A timeout hides it on the main looper after that time.
using System;
using Android.Content;
using Android.OS;

namespace AndroidHUD
{
    public enum MaskType
    {
        None = 1,
        Clear,
        Black
    }

    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null, bool centered = true, Action cancelCallback = null)
        {
            AndroidStandIn.Hud.Set(status, "progress", timeout, cancelCallback);
        }

        public void ShowError(Context context, string status = null, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, Action clickCallback = null)
        {
            AndroidStandIn.Hud.Set(status, "error", timeout, null);
        }

        public void ShowToast(Context context, string status, MaskType maskType = MaskType.Black, TimeSpan? timeout = null, bool centered = true)
        {
            AndroidStandIn.Hud.Set(status, "toast", timeout, null);
            AndroidStandIn.Ui.ShowToast(status);
        }

        public void Dismiss(Context context = null)
        {
            AndroidStandIn.Hud.Hide(null);
        }
    }
}

namespace AndroidStandIn
{
    public static class Hud
    {
        private static readonly object _lock = new object();
        private static Action _cancel;
        private static int _shown;

        public static string Message { get; private set; }
        public static string Kind { get; private set; }
        public static bool Visible { get; private set; }

        /// <summary>The user cancels the shown HUD (Back on it): it hides, then its cancel callback runs.</summary>
        public static void Cancel()
        {
            Action cancel;
            lock (_lock)
            {
                if (!Visible || _cancel == null)
                {
                    return;
                }
                cancel = _cancel;
                Hide(null);
            }
            cancel();
        }

        internal static void Set(string message, string kind, TimeSpan? timeout, Action cancel)
        {
            int shown;
            lock (_lock)
            {
                shown = ++_shown;
                Message = message;
                Kind = kind;
                Visible = true;
                _cancel = cancel;
            }
            if (timeout.HasValue)
            {
                new Handler(Looper.MainLooper).PostDelayed(() => Hide(shown), (long)timeout.Value.TotalMilliseconds);
            }
        }

        /// <summary>Hides the HUD; with a number, only while that showing is still the one shown.</summary>
        internal static void Hide(int? shown)
        {
            lock (_lock)
            {
                if (shown == null || shown == _shown)
                {
                    Visible = false;
                    _cancel = null;
                }
            }
        }

        internal static void Reset()
        {
            lock (_lock)
            {
                _shown++;
                Message = null;
                Kind = null;
                Visible = false;
                _cancel = null;
            }
        }
    }
}
