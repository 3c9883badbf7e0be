// Stands in for AndroidX.AppCompat.Widget.Toolbar: a title and a menu from Resources/menu.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidStandIn;

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup, IMenuHost
    {
        private readonly Android.Views.Menu _menu = new Android.Views.Menu();

        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public string Title { get; set; }

        public IMenu Menu => _menu;

        internal override string ScreenText => Title;

        IReadOnlyList<MenuItem> IMenuHost.Items => _menu.Items;

        public void InflateMenu(int resId) => _menu.Inflate(resId);

        void IMenuHost.Select(IMenuItem item) => MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(true, item));

        public class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }
    }
}
