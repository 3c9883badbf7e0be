// Stands in for AndroidX.SwipeRefreshLayout.Widget.SwipeRefreshLayout: shows whether it is refreshing.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler Refresh;

        public bool Refreshing { get; set; }

        internal override string ScreenText => Refreshing ? "refreshing" : null;

        /// <summary>The user pulls it down: it shows its spinner, then raises Refresh.</summary>
        internal void Pull()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }

        public void SetColorSchemeResources(params int[] colorResIds)
        {
        }

        public void SetProgressBackgroundColorSchemeResource(int colorResId)
        {
        }
    }
}
