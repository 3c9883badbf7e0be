// Stand-in-only: a view that shows menu items the user can choose (toolbar, navigation drawer).
using System.Collections.Generic;
using Android.Views;

namespace AndroidStandIn
{
    internal interface IMenuHost
    {
        IReadOnlyList<MenuItem> Items { get; }

        void Select(IMenuItem item);
    }
}
