// Stands in for Google.Android.Material.Navigation.NavigationView: the drawer's menu (app:menu).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidStandIn;

namespace Google.Android.Material.Navigation
{
    public class NavigationView : FrameLayout, IMenuHost
    {
        private readonly global::Android.Views.Menu _menu = new global::Android.Views.Menu();

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            // Only app:menu is read in this stub; Android also inflates app:headerLayout and
            // applies the view's other attributes.
            string menu = attrs?.GetAttributeValue(Res.AppNs, "menu");
            if (menu != null)
            {
                _menu.Inflate(Res.Id(menu));
            }
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public IMenu Menu => _menu;

        IReadOnlyList<MenuItem> IMenuHost.Items => _menu.Items;

        void IMenuHost.Select(IMenuItem item) => NavigationItemSelected?.Invoke(this, new NavigationItemSelectedEventArgs(true, item));

        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem)
            {
                Handled = handled;
                MenuItem = menuItem;
            }

            public bool Handled { get; set; }

            public IMenuItem MenuItem { get; }
        }
    }
}
