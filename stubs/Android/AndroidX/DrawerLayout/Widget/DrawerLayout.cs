// Stands in for AndroidX.DrawerLayout.Widget.DrawerLayout (nothing slides here).
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    public class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public interface IDrawerListener
        {
        }

        public void AddDrawerListener(IDrawerListener listener)
        {
        }

        /// <summary>
        /// An empty body in this stub, unlike Android, which closes any open drawer.
        /// </summary>
        public void CloseDrawers()
        {
        }
    }
}
