// Stands in for AndroidX.AppCompat.App.AppCompatActivity, ActionBar and ActionBarDrawerToggle.
using System.Reflection;
using Android.App;
using AndroidStandIn;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : AndroidX.Fragment.App.FragmentActivity
    {
        public ActionBar SupportActionBar { get; private set; }

        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportActionBar = new ActionBar();
            if (toolbar != null && toolbar.Title == null)
            {
                toolbar.Title = Res.Text(GetType().GetCustomAttribute<ActivityAttribute>()?.Label);
            }
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        /// <summary>
        /// An empty body in this stub, unlike Android, which shows or hides the up arrow.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
        }

        public void SetDisplayShowHomeEnabled(bool showHome)
        {
        }
    }

    /// <summary>The toolbar's drawer button; nothing is drawn, and Ui.Menu reaches the drawer's items directly.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object, AndroidX.DrawerLayout.Widget.DrawerLayout.IDrawerListener
    {
        public ActionBarDrawerToggle(Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout, AndroidX.AppCompat.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
        }

        /// <summary>
        /// An empty body in this stub; Android updates the drawer indicator to match whether the
        /// drawer is open.
        /// </summary>
        public void SyncState()
        {
        }
    }
}
