// Stand-in-only: what the person holding the phone does and sees on the current screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.ViewPager.Widget;

namespace AndroidStandIn
{
    /// <summary>The current screen is the top activity with its shown dialogs over it. Views are named by
    /// Resource.Id name, or by preference key on a settings screen; rows count from 0. Each action then
    /// runs Host.Idle().</summary>
    public static class Ui
    {
        private static string _toast;

        /// <summary>The text of the last Toast or AndHUD toast shown.</summary>
        public static string LastToast => _toast;

        /// <summary>A shown, visible view by Resource.Id name or preference key; null if none.</summary>
        public static View Find(string idName) => Windows().SelectMany(Shown).FirstOrDefault(v => Name(v) == idName);

        /// <summary>Clicks the view, when it is enabled.</summary>
        public static void Tap(string idName) => Act(() =>
        {
            View view = Require(idName);
            if (view.Enabled)
            {
                view.PerformClick();
            }
        });

        /// <summary>Chooses the visible toolbar or drawer menu item with that id.</summary>
        public static void Menu(string idName) => Act(() =>
        {
            var (host, item) = Windows().SelectMany(Shown).OfType<IMenuHost>()
                .SelectMany(h => h.Items.Where(i => i.IsVisible && Res.Name(i.ItemId) == idName).Select(i => (h, i)))
                .FirstOrDefault();
            (host ?? throw new InvalidOperationException($"No menu item '{idName}' on the screen.")).Select(item);
        });

        /// <summary>Taps row n of the RecyclerView or ListView.</summary>
        public static void Item(string idName, int n) => Act(() =>
        {
            View list = Require(idName);
            if (list is RecyclerView recycler)
            {
                recycler.TapRow(n);
            }
            else
            {
                ((ListView)list).TapItem(n);
            }
        });

        /// <summary>Pulls the SwipeRefreshLayout down to refresh.</summary>
        public static void Pull(string idName) => Act(() => ((AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout)Require(idName)).Pull());

        /// <summary>Sets the text of the EditText (or text preference), when it is enabled.</summary>
        public static void Type(string idName, string text) => Act(() =>
        {
            var edit = (EditText)Require(idName);
            if (edit.Enabled)
            {
                edit.Text = text;
            }
        });

        /// <summary>Presses the positive or negative button of the top AlertDialog.</summary>
        public static void Dialog(bool positive) => Act(() =>
            (Host.Current?.Dialogs.OfType<AlertDialog>().LastOrDefault() ?? throw new InvalidOperationException("No alert dialog on the screen."))
                .Press((int)(positive ? DialogButtonType.Positive : DialogButtonType.Negative)));

        /// <summary>Moves the current activity's ViewPager to page n.</summary>
        public static void Page(int n) => Act(() =>
            ((Host.Current == null ? null : Shown(Host.Current.Content).OfType<ViewPager>().FirstOrDefault())
                ?? throw new InvalidOperationException("No pager on the screen.")).CurrentItem = n);

        /// <summary>The screen as text, a line per item: activity, views with ids, list rows, dialogs,
        /// HUD, last toast.</summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            Activity activity = Host.Current;
            text.AppendLine(activity?.GetType().Name ?? "(no activity)");
            Describe(text, activity?.Content);
            foreach (Dialog dialog in activity?.Dialogs.ToList() ?? new List<Dialog>())
            {
                var alert = dialog as AlertDialog;
                text.AppendLine($"dialog: {alert?.Title ?? dialog.Owner?.GetType().Name}");
                if (alert == null)
                {
                    Describe(text, dialog.Content);
                    continue;
                }
                text.Append(string.IsNullOrEmpty(alert.Message) ? string.Empty : $"  {alert.Message}\n");
                text.AppendLine("  buttons: " + string.Join(", ", alert.Buttons.Select(b => $"{((DialogButtonType)b.Key).ToString().ToLowerInvariant()}: {b.Value.Text}")));
            }
            text.Append(Hud.Visible ? $"hud ({Hud.Kind}): {Hud.Message}\n" : string.Empty);
            text.Append(LastToast != null ? $"toast: {LastToast}\n" : string.Empty);
            return text.ToString();
        }

        internal static void ShowToast(string text)
        {
            _toast = text;
        }

        internal static void Reset()
        {
            _toast = null;
        }

        private static void Act(Action action)
        {
            using (Looper.Enter())
            {
                action();
                Host.Idle();
            }
        }

        private static View Require(string idName) => Find(idName) ?? throw new InvalidOperationException($"No view '{idName}' on the screen.");

        private static string Name(View view) => view.Key ?? Res.Name(view.Id);

        /// <summary>The top dialog's content first, the activity's last.</summary>
        private static List<View> Windows()
        {
            Activity activity = Host.Current;
            return activity == null ? new List<View>() : activity.Dialogs.Select(d => (View)d.Content).Reverse().Append(activity.Content).ToList();
        }

        /// <summary>The view and the visible views inside it; list rows are shown as rows, not searched.</summary>
        private static IEnumerable<View> Shown(View view)
        {
            bool list = view is RecyclerView || view is ListView;
            return view.Visibility != ViewStates.Visible ? Enumerable.Empty<View>()
                : view is ViewGroup group && !list ? group.ShownChildren.ToList().SelectMany(Shown).Prepend(view)
                : new[] { view };
        }

        private static void Describe(StringBuilder text, View root)
        {
            foreach (View view in root == null ? Enumerable.Empty<View>() : Shown(root).Where(v => Name(v) != null))
            {
                text.AppendLine($"  {Name(view)}{(string.IsNullOrEmpty(view.ScreenText) ? string.Empty : ": " + view.ScreenText)}{Marks(view)}");
                var items = (view as IMenuHost)?.Items.Where(i => i.IsVisible).Select(i => $"{Res.Name(i.ItemId)} ({i.Title})").ToList();
                text.Append(items?.Count > 0 ? $"    menu: {string.Join(", ", items)}\n" : string.Empty);
                IReadOnlyList<View> rows = view is RecyclerView || view is ListView ? ((ViewGroup)view).Children : new View[0];
                for (int i = 0; i < rows.Count; i++)
                {
                    var texts = Shown(rows[i]).Select(v => v.ScreenText).Where(t => !string.IsNullOrEmpty(t));
                    Color? background = (rows[i].Background as ColorDrawable)?.Color;
                    string colour = background.HasValue && background.Value.ToArgb() != Color.White.ToArgb() ? $" [{background}]" : string.Empty;
                    text.AppendLine($"    row {i}: {string.Join(", ", texts)}{Marks(rows[i])}{colour}");
                }
            }
        }

        /// <summary>Disabled, checked, greyed out (drawn through a zero-saturation layer).</summary>
        private static string Marks(View view)
        {
            bool grey = (view.LayerPaint?.Filter as ColorMatrixColorFilter)?.Matrix.Saturation == 0;
            return (view.Enabled ? string.Empty : " [disabled]")
                + (view is ICheckable c && c.Checked ? " [checked]" : string.Empty)
                + (grey ? " [grey]" : string.Empty);
        }
    }
}
